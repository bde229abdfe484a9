/*
 * Carries the additional-information block: two free-text fields, one for the tax authority and
 * one for the taxpayer, plus three lists of observation and referenced-process groups. Each
 * property only stores what it is given. The InformacaoFiscal attributes record the element names,
 * the common parent Z01, and the length and count limits for whatever processes them.
 */
using System.Collections.Generic;
using LorviRex.Fiscal.Serializacao;

namespace Nfe
{
   public class VoInformacoesAdicionaisNFe
   {
      private string infAdFisco;
      private string infCpl;
      /// <summary>
      /// The three lists are never created here, so they stay null until a caller assigns one.
      /// Calling Add through a getter on a fresh object throws NullReferenceException.
      /// </summary>
      private List<VoCampoUsoLivreContribuinteNfe> obsCont;
      private List<VoCampoUsoLivreFiscoNfe> obsFisco;
      private List<VoProcessoReferenciadoNfe> procRef;

      /// <summary>
      /// Informações complementares de interesse do Fisco
      /// </summary>
      [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                        TipoPropriedade = TipoPropriedadeXml.texto,
                        Nome = "infAdFisco",
                        Id = "Z02",
                        IdPai = "Z01",
                        MinimoOcorrencias = 0,
                        MaximoOcorrencias = 1,
                        ComprimentoMaximo = 2000)]
      public string InformacoesAdicionaisInteresseFisco
      {
         // The setter accepts any length. Text longer than the declared ComprimentoMaximo of 2000
         // (5000 for infCpl) is stored unchanged; the limit exists only as attribute metadata.
         get { return this.infAdFisco; }
         set { this.infAdFisco = value; }
      }
      /// <summary>
      /// Informações complementares de interesse do contribuinte
      /// </summary>
      [InformacaoFiscal(TipoElemento = TipoElementoXml.E,
                        TipoPropriedade = TipoPropriedadeXml.texto,
                        Nome = "infCpl",
                        Id = "Z03",
                        IdPai = "Z01",
                        MinimoOcorrencias = 0,
                        MaximoOcorrencias = 1,
                        ComprimentoMaximo = 5000)]
      public string InformacoesComplementaresInteresseContribuinte
      {
         get { return this.infCpl; }
         set { this.infCpl = value; }
      }
      /// <summary>
      /// Grupo de uso livre do contribuinte
      /// </summary>
      [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                        Nome = "obsCont",
                        Id = "Z04",
                        IdPai = "Z01",
                        MinimoOcorrencias = 0,
                        MaximoOcorrencias = 10)]
      public List<VoCampoUsoLivreContribuinteNfe> CampoUsoLivreContribuinte
      {
         // A List has no size cap. The MaximoOcorrencias limits of 10 here, 10 for obsFisco and
         // 100 for procRef hold only if whoever fills or reads the list checks them.
         get { return this.obsCont; }
         set { this.obsCont = value; }
      }
      /// <summary>
      /// Grupo de uso livre do Fisco
      /// </summary>
      [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                        Nome = "obsFisco",
                        Id = "Z07",
                        IdPai = "Z01",
                        MinimoOcorrencias = 0,
                        MaximoOcorrencias = 10)]
      public List<VoCampoUsoLivreFiscoNfe> CampoUsoLivreFisco
      {
         get { return this.obsFisco; }
         set { this.obsFisco = value; }
      }
      /// <summary>
      /// Grupo de informações do processo referenciado
      /// </summary>
      [InformacaoFiscal(TipoElemento = TipoElementoXml.G,
                        Nome = "procRef",
                        Id = "Z10",
                        IdPai = "Z01",
                        MinimoOcorrencias = 0,
                        MaximoOcorrencias = 100)]
      public List<VoProcessoReferenciadoNfe> ProcessoReferenciado
      {
         // The setter stores the caller's own list instance without copying it. Later changes the
         // caller makes to that list therefore show up here too.
         get { return this.procRef; }
         set { this.procRef = value; }
      }
   }
}
