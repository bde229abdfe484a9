/*
 * Declares the SAT settings as static parameters keyed by SAT names and adds two helpers over
 * them. FabricanteEnum reads the stored manufacturer number as a SatFabricante.
 * AtualizarConfiguracoes copies graphic mode, margins, a logo path and a print mode into
 * ImpressaoNaoFiscal.ModoGraficoPDF.Settings, which is shared static state. Settings keeps the
 * values from the last call, so it has to run again after these parameters change.
 */
using System;
using System.IO;
using System.Windows.Forms;
using JalbeRix.ParametrosSQL;
using SyroRo.Infra;

namespace JetLojaVenda.Class.ParametrosSQL
{
    public class SAT
    {
        public static ParametroSQL_string CNPJ_SofwareHouse = new ParametroSQL_string("SAT.CNPJ_SofwareHouse", false, "11222333000181");
        public static ParametroSQL_int NumeroCaixa = new ParametroSQL_int("SAT.NumeroCaixa", true, 0);
        public static ParametroSQL_string AssinaturaAC = new ParametroSQL_string("SAT.AssinaturaAC", true, "");
        public static ParametroSQL_string CodigoAtivacao = new ParametroSQL_string("SAT.CodigoAtivacao", true, "");
        public static ParametroSQL_string VersaoDadosAC = new ParametroSQL_string("SAT.VersaoDadosAC", true, "0.08");
        public static ParametroSQL_bool ExtratoResumido = new ParametroSQL_bool("SAT.ExtratoResumido", false, false);
        public static ParametroSQL_bool GerarDadosEntrega = new ParametroSQL_bool("SAT.GerarDadosEntrega", false, false);
        public static ParametroSQL_int Fabricante = new ParametroSQL_int("SAT.Fabricante", true, 0);
        public static ParametroSQL_bool ModoGrafico = new ParametroSQL_bool("SAT.ModoGraficoPDF", false, false);
        public static ParametroSQL_decimal MargemDireita = new ParametroSQL_decimal("SAT.PdfMargemDireita", false, 1);
        public static ParametroSQL_decimal MargemEsquerda = new ParametroSQL_decimal("SAT.PdfMargemEsquerda", false, 1);

        /// <summary>
        /// Busca o valor do campo com modelo de Fabricante, mas como tipo do enumerador relativo ao fabricante.
        /// </summary>
        /// <returns></returns>
        public static SatFabricante FabricanteEnum()
        {
            // An enum cast does no range check, so a stored number with no matching SatFabricante
            // member still comes back as that raw number.
            return (SatFabricante)Fabricante.Valor;
        }

        /// <summary>
        /// Configura a classe ModoGraficoPDF com os dados da Configuração.
        /// </summary>
        public static void AtualizarConfiguracoes()
        {
            ImpressaoNaoFiscal.ModoGraficoPDF.Settings.Ativo = ModoGrafico.Valor;
            ImpressaoNaoFiscal.ModoGraficoPDF.Settings.MargemDireita = MargemDireita.Valor;
            ImpressaoNaoFiscal.ModoGraficoPDF.Settings.MargemEsquerda = MargemEsquerda.Valor;

            // The logo is looked for one folder above the executable's folder, in Comum; for an
            // executable in a Bin folder this gives Bin\..\Comum\LogoCabecalho.bmp, and
            // Path.Combine leaves the ".." segment unresolved.
            var logoPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), @"..\Comum", @"LogoCabecalho.bmp");

            // A missing file sets Logotipo to an empty string instead of leaving it unchanged, so
            // a logo from an earlier call does not linger.
            if (File.Exists(logoPath))
                ImpressaoNaoFiscal.ModoGraficoPDF.Settings.Logotipo = logoPath;
            else
                ImpressaoNaoFiscal.ModoGraficoPDF.Settings.Logotipo = "";

            // The graphic mode, margins and logo are already in Settings at this point. If reading
            // or casting Impressora.PrgImpressao throws, the assignment below is skipped and
            // ModoImpressao keeps whatever value it held before.
            try
            {
                ImpressaoNaoFiscal.ModoGraficoPDF.PrgImpressao modoImp = ImpressaoNaoFiscal.ModoGraficoPDF.PrgImpressao.Spire;
                modoImp = (ImpressaoNaoFiscal.ModoGraficoPDF.PrgImpressao)Impressora.PrgImpressao.Valor;
                ImpressaoNaoFiscal.ModoGraficoPDF.Settings.ModoImpressao = modoImp;
            }
            catch (Exception)
            {
            }
        }
    }
}
