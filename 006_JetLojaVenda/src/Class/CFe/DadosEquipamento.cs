/*
 * Holds equipment status data as plain public fields under the CFe namespace, with no methods or
 * checks; whatever code fills an instance assigns the fields directly.
 */
using System;

namespace JetLojaVenda.Class.CFe
{
    public class DadosEquipamento
    {
        #region Campos

        public string numeroSerieSat = string.Empty;
        /// <summary>
        /// The DateTime fields have no initializer, so until assigned they hold DateTime.MinValue,
        /// which readers can't tell apart from a real date.
        /// </summary>
        public DateTime Dh_Atual;
        public DateTime Dh_CFe;
        public DateTime Dh_Ultima;
        public DateTime Cert_Emissao;
        public DateTime Cert_Vencimento;
        /// <summary>
        /// Every string field starts as string.Empty rather than null, so an unfilled instance can
        /// be read without null checks.
        /// </summary>
        public string Tipo_Lan = string.Empty;
        public string Lan_Ip = string.Empty;
        public string Lan_Mac = string.Empty;
        public string Lan_Mask = string.Empty;
        public string Lan_Gw = string.Empty;
        public string Lan_Dns1 = string.Empty;
        public string Lan_Dns2 = string.Empty;
        public string Status_Lan = string.Empty;
        public string Nivel_Bateria = string.Empty;
        public string Mt_Total = string.Empty;
        public string Mt_Usada = string.Empty;
        public string Ver_Sb = string.Empty;
        public string Ver_Layout = string.Empty;
        public string Ultimo_CFe_Sat = string.Empty;
        public string Lista_Inicial = string.Empty;
        public string Lista_Final = string.Empty;
        public string Estado_Operacao = string.Empty;

        #endregion
    }
}
