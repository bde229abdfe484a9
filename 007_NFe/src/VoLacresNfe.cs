/*
 * Wraps one seal number as text tagged X34 under X33, declared as exactly one occurrence of 1 to
 * 60 characters; the property stores the value as given and starts null.
 */
namespace Nfe
{
    using LorviRex.Fiscal.Serializacao;

    public class VoLacresNfe
    {
        private string numeroLacres;

        [InformacaoFiscal(
           TipoElemento = TipoElementoXml.E,
           TipoPropriedade = TipoPropriedadeXml.texto,
           Nome = "nLacre",
           Id = "X34",
           IdPai = "X33",
           MinimoOcorrencias = 1,
           MaximoOcorrencias = 1,
           ComprimentoMinimo = 1,
           ComprimentoMaximo = 60)]
        public string NumeroLacres
        {
            get { return this.numeroLacres; }
            set { this.numeroLacres = value; }
        }
    }
}
