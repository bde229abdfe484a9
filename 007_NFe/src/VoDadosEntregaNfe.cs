/*
 * Holds a delivery address as six plain string properties with no InformacaoFiscal metadata, no
 * validation and no behavior, so every value stays null until a caller sets it.
 */
namespace Nfe
{
    /// <summary>
    /// Classe VO para conter as informações de endereço da NFe.
    /// </summary>
    public class VoDadosEntregaNfe
    {
        #region Atributos
        private string logradouro;
        private string numero;
        private string complemento;
        private string bairro;
        private string municipio;
        private string siglaUf;
        #endregion
        #region Propriedades

        public string Logradouro
        {
            get { return logradouro; }
            set { logradouro = value; }
        }
         
        public string Numero
        {
            get { return numero; }
            set { numero = value; }
        }
         
        public string Complemento
        {
            get { return complemento; }
            set { complemento = value; }
        }
         
        public string Bairro
        {
            get { return bairro; }
            set { bairro = value; }
        }

        public string Municipio
        {
            get { return municipio; }
            set { municipio = value; }
        }

        public string Uf
        {
            // Uf reads and writes the siglaUf field, so the property name differs from its field,
            // unlike the other five pairs here.
            get { return siglaUf; }
            set { siglaUf = value; }
        }
        #endregion
    }
}
