/*
 * Exposes the establishment's identification and address settings as static database parameters,
 * most under ESTABELECIMENTO keys, and each read through its Valor property. Every one except
 * AplicativoEmail is a shared row not tied to a machine. String settings built without a default
 * read as empty until a row exists.
 */
namespace JalbeRix.ParametrosSQL
{
    public class Emitente
    {
        // Identificação

        public static ParametroSQL_string Cnpj = new ParametroSQL_string("ESTABELECIMENTO.CNPJ",false);
        public static ParametroSQL_string Razao = new ParametroSQL_string("ESTABELECIMENTO.RAZAOSOCIAL", false);
        public static ParametroSQL_string Fantasia = new ParametroSQL_string("ESTABELECIMENTO.NOMEFANTASIA", false);
        public static ParametroSQL_string IE = new ParametroSQL_string("ESTABELECIMENTO.IE", false);
        public static ParametroSQL_string IM = new ParametroSQL_string("ESTABELECIMENTO.IM", false);
        /// <summary>
        /// Reads 3 while no row exists, but a stored value that fails int.TryParse reads as 0, not
        /// 3.
        /// </summary>
        public static ParametroSQL_int CRT = new ParametroSQL_int("ESTABELECIMENTO.REGIME_TRIBUT", false ,3);
        public static ParametroSQL_string CNAE = new ParametroSQL_string("ESTABELECIMENTO.CNAE",false);        
        public static ParametroSQL_int REGIME_ISSQN = new ParametroSQL_int("ESTABELECIMENTO.REGIME_ISSQN", false, 0);
        public static ParametroSQL_int RATITE_ISSQN = new ParametroSQL_int("ESTABELECIMENTO.RATITE_ISSQN", false, 0);

        /// <summary>
        /// Unlike its neighbours, this is a property with a setter, so the parameter object can be
        /// swapped at run time. Its key sits under PisCofins rather than ESTABELECIMENTO, and it
        /// defaults to false.
        /// </summary>
        public static ParametroSQL_bool ExcluirIcmsBasePisCofins { get; set; } = new ParametroSQL_bool("PisCofins.ExcluirIcmsBase", false, false);


        // Endereco
        public static ParametroSQL_string CEP = new ParametroSQL_string("ESTABELECIMENTO.CEP", false);
        public static ParametroSQL_string Endereco = new ParametroSQL_string("ESTABELECIMENTO.ENDERECO", false);
        public static ParametroSQL_string Numero = new ParametroSQL_string("ESTABELECIMENTO.NUMERO", false);        
        public static ParametroSQL_string Complemento = new ParametroSQL_string("ESTABELECIMENTO.COMPLEMENTO", false);        
        public static ParametroSQL_string Bairro = new ParametroSQL_string("ESTABELECIMENTO.BAIRRO", false);
        public static ParametroSQL_string UF = new ParametroSQL_string("ESTABELECIMENTO.ESTADO", false);
        public static ParametroSQL_string Cod_IBGE = new ParametroSQL_string("ESTABELECIMENTO.COD_MUNIC_IBGE", false);
        public static ParametroSQL_string Municipio = new ParametroSQL_string("ESTABELECIMENTO.MUNICIPIO", false);

        public static ParametroSQL_string Telefone = new ParametroSQL_string("ESTABELECIMENTO.FONE", false);

        /// <summary>
        /// Passing true matches this row on ProtNt.dadosProtecao.NumeroHD, so each machine keeps
        /// its own value instead of sharing one row.
        /// </summary>
        public static ParametroSQL_string AplicativoEmail = new ParametroSQL_string("ESTABELECIMENTO.APP_EMAIL", true);


    }
}
