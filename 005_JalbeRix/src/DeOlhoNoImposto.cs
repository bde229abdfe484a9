/*
 * Estimates the approximate taxes in a sale and keeps the local NCM_NBS SQL table of tax rates
 * current. On the sale side, BuscarNCM_SQL turns an NCM code into a Registro_Ncm_Nbs with federal,
 * state and municipal percentages. Each AdicionarItem call on an instance adds that item's rounded
 * amounts to the purchase totals, and MensagemDONI formats those totals as receipt text. On the
 * table side, VerificarValidadeTabelaSQL checks the newest IBPT validity in SQL and takes a file
 * lock against other machines. It then runs Passo01 (download), Passo02 (merge the CSV files in
 * memory) and Passo03 (replace the table in one transaction). The static settings Pasta, UF,
 * TipoMensagem and OptanteCartaz are shared by every instance, so LerConfiguracoes must run before
 * the download steps and before messages follow the configuration file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using ntClass.Extensions;
using JalbeRix;
using NtClass;
using ntClass.Code;
using Newtonsoft.Json;

namespace JalbeRix
{

    public class DeOlhoNoImposto
    {
        #region Propriedades
        /// <summary>
        /// Shared by all instances; when true, MensagemDONI returns an empty string. It is set from
        /// the OptanteCartaz tag of the configuration file.
        /// </summary>
        public static bool OptanteCartaz { get; set; }
        /// <summary>
        /// A value of 1 selects MensagemCompleta; any other value selects MensagemSimplificada,
        /// including the default 0 before the configuration is read.
        /// </summary>
        public static int TipoMensagem { get; set; }
        /// <summary>
        /// State code read from ParametrosSQL in LerConfiguracoes. It names the IBPT file to
        /// download, and a blank value stops the download unless a specific IBPT file is supplied.
        /// </summary>
        private static string UF { get; set; }
        /// <summary>
        /// Working folder, ending in a backslash after LerConfiguracoes. It holds the downloaded
        /// CSV files, the configuration file and the AtualizandoNCM.json lock file.
        /// </summary>
        private static string Pasta { get; set; }

        /// <summary>
        /// Chave and Fonte are copied from each item with valid IBPT data, so the last such item
        /// decides what the message prints.
        /// </summary>
        private string Chave { get; set; }
        private string Fonte { get; set; }

        /// <summary>
        /// Running purchase totals; only items whose data passes InformacaoIbpt_IsValid add to
        /// them.
        /// </summary>
        private decimal ValorFederal { get; set; }
        private decimal ValorEstadual { get; set; }
        private decimal ValorMunicipal { get; set; }
        public decimal ValorGeral { get; set; }

        /// <summary>
        /// Amounts for the most recent AdicionarItem call; they are reset to zero when that item
        /// had no usable IBPT data.
        /// </summary>
        public decimal ValorFederalUltimoItem { get; set; }
        public decimal ValorEstadualUltimoItem { get; set; }
        public decimal ValorMunicipalUltimoItem { get; set; }
        public decimal ValorGeralUltimoItem { get; set; }

        /// <summary>
        /// Sum of every subTotal passed to AdicionarItem, including items without tax data;
        /// MensagemCompleta subtracts the tax totals from it.
        /// </summary>
        private decimal TotalCompra { get; set; }
        #endregion

        public DeOlhoNoImposto()
        { }

        #region BuscarDados do SQL

        
        /// <summary>
        /// Contents of the AtualizandoNCM.json lock file: which machine started a table update and
        /// when.
        /// </summary>
        internal class CpuAtualizando
        {
            public string NomeDaMaquina { get; set; }
            public DateTime Inicio { get; set; }
        }
        /// <summary>
        /// One row of the NCM_NBS table, built from a Siscomex line, an IBPT line or a SQL row. In
        /// this code id_tabela is 0 for eight-character codes and -1 for shorter heading codes. It
        /// is 1 for the service shortcut, 500 for a code that was malformed or not found, or else
        /// whatever integer the IBPT type column holds.
        /// </summary>
        public class Registro_Ncm_Nbs
        {
            public string Descricao { get; set; } = string.Empty;
            public string Chave { get; set; }
            public DateTime? DtFim { get; set; }
            public DateTime? DtInicio { get; set; }
            public decimal Estadual { get; set; }
            public string Fonte { get; set; }
            public string id_ncm_nbs { get; set; }
            public string id_ncmex { get; set; }
            public int id_tabela { get; set; }
            public decimal ImportadosFederal { get; set; }
            public decimal Municipal { get; set; }
            public decimal NacionalFederal { get; set; }
            public DateTime? ValidadeIBPT { get; set; }
            public string Versao { get; set; }
            /// <summary>
            /// Set by BuscarNCM_SQL and Ncm_IsValid, and stays empty when no problem was recorded.
            /// Because it is a field and not a property, it does not become a column when the list
            /// is turned into a DataTable.
            /// </summary>
            private string _mensagemErro = string.Empty;

            /// <summary>
            /// Fills code, ex, dates, source and description from one semicolon-separated Siscomex
            /// line, and returns false when the line has fewer than six fields. Rates and IBPT
            /// validity stay zero or null until PreencherDadosIBPT runs on the same record.
            /// </summary>
            public bool CarregarLinhaSiscomex(string linhaSiscomex)
            {
                //ID_NCM_NBS; ID_NCMEX; DT_INICIO; DT_FIM; FONTE; DESCR_SUFRAMA 
                //34029011; 00; 01/01/2012; 31/12/9999; Ato Declaratório Executivo n째 34 de 01/08/2011, ; - Pastas, sabonetes, em barras e a df 
                string[] linha = linhaSiscomex.Split(';');
                if (linha.Count() < 6)
                {
                    return false;
                }
                this.id_ncm_nbs = linha[0];
                this.id_ncmex = linha[1];
                // Only full eight-character codes get id_tabela 0. Shorter codes become -1, the
                // heading rows BuscarNCM_SQL collects for the long description.
                if (id_ncm_nbs.Length == 8)
                    id_tabela = 0;
                else
                    id_tabela = -1;

                // ParseExact throws on any other format, and the exception is not caught here.
                this.DtInicio = DateTime.ParseExact(linha[2], "dd/MM/yyyy", CultureInfo.InvariantCulture);
                // The end date 31/12/9999 marks an open-ended code, so DtFim is left null and
                // Ncm_IsValid skips the expiry check.
                if (linha[3] != "31/12/9999")
                    this.DtFim = DateTime.ParseExact(linha[3], "dd/MM/yyyy", CultureInfo.InvariantCulture);

                // Strips surrounding quotes and spaces from the text fields.
                this.Fonte = linha[4].Trim('\"', ' ');
                this.Descricao = linha[5].Trim('\"', ' ');

                return true;
            }

            /// <summary>
            /// Dictionary key shared with PreencherDadosIBPT: id_tabela as text, then the code
            /// padded to nine and the ex padded to two. Example: id_tabela 0, code 34029011 and ex
            /// 00 give "034029011 00".
            /// </summary>
            public string ChaveBusca()
            {
                return id_tabela.ToString() + id_ncm_nbs.Trim().PadRight(9, ' ') + id_ncmex.Trim().PadRight(2, ' ');
            }

            /// <summary>
            /// True only when ValidadeIBPT exists and is no more than three days past. With today
            /// as day 10, a validity on day 7 passes and one on day 6 fails. AdicionarItem ignores
            /// the rates of an item that fails.
            /// </summary>
            public bool InformacaoIbpt_IsValid()
            {
                if (ValidadeIBPT == null)
                    return false;

                if (ValidadeIBPT.Value.Date < DateTime.Now.AddDays(-3).Date)
                    return false;

                return true;
            }

            /// <summary>
            /// Returns false for the not-found marker 500 without setting a message, because
            /// BuscarNCM_SQL already set one. Otherwise it checks the Siscomex start and end dates
            /// against today and records the reason when the code is out of range.
            /// </summary>
            public bool Ncm_IsValid()
            {
                if (id_tabela == 500)
                {//ncm  ou ncm_ex nao encontrado na tablea
                    return false;
                }

                if (DtFim != null && DtFim.Value.Date < DateTime.Now.Date)
                {
                    SetMensagemErro("NCM fora da validade.\nNCM [" + id_ncm_nbs + "] expirado em " + DtFim.Value.ToString("dd/MM/yyyy"));
                    return false;
                }

                if (DtInicio != null && DtInicio.Value.Date > DateTime.Now.Date)
                {
                    SetMensagemErro("NCM fora da validade.\nNCM [" + id_ncm_nbs + "] válido a partir de " + DtInicio.Value.ToString("dd/MM/yyyy"));
                    return false;
                }

                return true;
            }

            public void SetMensagemErro(string mensagemErro)
            {
                _mensagemErro = mensagemErro;
            }

            public string GetMensagemErro()
            {
                return _mensagemErro;
            }

            /// <summary>
            /// Applies one IBPT line to the matching Siscomex record, or adds a new record when the
            /// key is absent, and returns that record. Lines with fewer than 13 fields return null.
            /// The record object stays in the dictionary, so its fields are updated in place.
            /// </summary>
            public static Registro_Ncm_Nbs PreencherDadosIBPT(string linhaIBPT, Dictionary<string, Registro_Ncm_Nbs> listaSiscomex)
            {
                //Codigo;Ex;Tipo;Descricao;Nacional Federal;Importado Federal;Estadual;Municipal;Vigencia Inicio;Vigencia fim;Chave;Versao;Fonte
                //id_ncm_nbs;id_ncmex;id_tabela;descricao_reduzida;Nacional Federal;Importado Federal;Estadual;Municipal;Vigencia Inicio;Vigencia fim;Chave;Versao;Fonte
                string[] linha = linhaIBPT.Split(';');
                if (linha.Length < 13)
                {
                    return null;
                }
                string id_ncm_nbs = linha[0].Trim();
                string id_ncmex = linha[1].Trim();
                int id_tabela = 0;
                // A type column that does not parse leaves id_tabela at 0.
                int.TryParse(linha[2], out id_tabela);

                // Same layout as ChaveBusca, so an IBPT row lands on the Siscomex record with the
                // same id_tabela, code and ex.
                string chave = id_tabela.ToString() + id_ncm_nbs.PadRight(9, ' ') + id_ncmex.PadRight(2, ' ');

                Registro_Ncm_Nbs linhaTabela;
                if (!listaSiscomex.TryGetValue(chave, out linhaTabela))
                {//ncm não encontrado no siscomex, será acrescentado na tabela com os dados que vêm no IBPT
                    linhaTabela = new Registro_Ncm_Nbs
                    {
                        id_ncm_nbs = id_ncm_nbs,
                        id_ncmex = id_ncmex,
                        id_tabela = id_tabela,
                        Descricao = linha[3].Trim('\"', ' '),//PRODUTOS DE PADARIA, CONFEITARIA OU DA PASTELARIA, MESMO COM ADICOES DE CACAU EM QUALQUER PROPORCAO:-- De furos "tipo africano"
                    };
                    listaSiscomex.Add(chave, linhaTabela);
                }
                // Dots are turned into commas before decimal.Parse, which uses the current
                // culture. The values read as intended only where the comma is the decimal
                // separator, and any malformed number throws.
                linhaTabela.NacionalFederal = decimal.Parse(linha[4].Replace('.', ','));
                linhaTabela.ImportadosFederal = decimal.Parse(linha[5].Replace('.', ','));
                linhaTabela.Estadual = decimal.Parse(linha[6].Replace('.', ','));
                linhaTabela.Municipal = decimal.Parse(linha[7].Replace('.', ','));
                // Field 9 is the end of the IBPT validity; InformacaoIbpt_IsValid and Passo02
                // compare against it.
                linhaTabela.ValidadeIBPT = DateTime.ParseExact(linha[9], "dd/MM/yyyy", CultureInfo.InvariantCulture);
                linhaTabela.Chave = linha[10];
                linhaTabela.Versao = linha[11];
                linhaTabela.Fonte = linha[12];

                return linhaTabela;
            }
        }

        /// <summary>
        /// Looks up the rates for an NCM and optional ex code, and never returns null. A match
        /// yields the id_tabela 0 row, and the service codes 99 and 00 yield a rate-free id_tabela
        /// 1 record. A malformed, missing or unreadable code yields id_tabela 500 with a message in
        /// GetMensagemErro. With descricaoCompleta, Descricao also lists the heading rows of the
        /// code's prefixes.
        /// </summary>
        public static Registro_Ncm_Nbs BuscarNCM_SQL(string ncm, string ncm_ex, bool descricaoCompleta = false)
        {
            Registro_Ncm_Nbs resultado = new Registro_Ncm_Nbs();
            // Null inputs become empty strings, so the Trim calls below cannot fail.
            if (ncm == null) ncm = string.Empty;
            if (ncm_ex == null) ncm_ex = string.Empty;

            // The service record has no ValidadeIBPT, so AdicionarItem adds no tax for it.
            if (ncm.Trim().InList(new string[] { "99", "00" }))
            {
                resultado.id_tabela = 1;
                resultado.id_ncm_nbs = ncm.Trim();
                resultado.id_ncmex = "";
                resultado.Descricao = "Serviço";
                resultado.Fonte = "";
                return resultado;
            }

            // Anything that is not eight characters after trimming never reaches SQL.
            if (ncm.Trim().Length != 8)
            {
                resultado.id_tabela = 500;
                resultado.id_ncm_nbs = ncm.Trim();
                resultado.id_ncmex = ncm_ex.Trim();
                resultado.Fonte = "";
                if (String.IsNullOrEmpty(ncm))
                    resultado.SetMensagemErro("Mercadoria sem NCM informado");
                else
                resultado.SetMensagemErro("NCM " + resultado.id_ncm_nbs + " incorreto");
                return resultado;
            }

            // A one-character ex is zero-padded to match the stored values; for example, 1 becomes
            // 01.
            if (ncm_ex.Trim().Length == 1)
                ncm_ex = ncm_ex.Trim().PadLeft(2, '0');

            SqlDataReader rs = null;
            using (SqlConnection conn = new SqlConnection(JetLojaSQL.AdoStringConnection()))
            {
                try
                {
                    conn.Open();
                    string comandoSQL = "SELECT [id_ncm_nbs],[id_ncmex],[id_tabela],[Descricao],[DtInicio],[DtFim],[ValidadeIBPT],[NacionalFederal],[ImportadosFederal],[Estadual],[Municipal],[Chave],[Versao],[Fonte]" +
                                        " FROM NCM_NBS WHERE (id_ncm_nbs = @ncm AND id_tabela = 0";
                    comandoSQL += " AND id_ncmex = @ncm_ex";
                    comandoSQL += ")";

                    // Also selects heading rows whose code equals a prefix of the NCM. Ncm_In
                    // builds the placeholder list and the loop below binds each placeholder.
                    if (descricaoCompleta)
                        comandoSQL += @" OR (id_tabela = -1 AND id_ncm_nbs IN (" + Ncm_In(ncm) + "))";
                    using (SqlCommand cmd = new SqlCommand(comandoSQL, conn))
                    {
                        cmd.Parameters.AddWithValue("@ncm", ncm);
                        cmd.Parameters.AddWithValue("@ncm_ex", ncm_ex);
                        if (descricaoCompleta)
                        {
                            // For 34029011 this binds @prefixo7 to 3402901 and so on down to
                            // @prefixo2 to 34, the same names Ncm_In produced.
                            for (int tamanho = ncm.Length - 1; tamanho >= 2; tamanho--)
                                cmd.Parameters.AddWithValue("@prefixo" + tamanho, ncm.Substring(0, tamanho));
                        }
                        rs = cmd.ExecuteReader();
                        while (rs.Read())
                        {
                            // Heading rows are appended to Descricao one per line. The first
                            // non-heading row fills the record and ends the method, so any rows
                            // after it are not read.
                            if (rs.GetInt32(2) == -1)
                            {
                                resultado.Descricao += rs.GetString(0).Trim() + "-" + rs.GetString(3).Trim() + "\n";
                            }
                            else
                            {
                                resultado.id_ncm_nbs = rs.GetString(0).Trim();
                                resultado.id_ncmex = rs.GetString(1).Trim();
                                resultado.id_tabela = rs.GetInt32(2);
                                resultado.Descricao += rs.GetString(0).Trim() + "-" + rs.GetString(3).Trim();
                                // Date and text columns may be NULL and are then left unset.
                                if (!rs.IsDBNull(4)) resultado.DtInicio = rs.GetDateTime(4);
                                if (!rs.IsDBNull(5)) resultado.DtFim = rs.GetDateTime(5);
                                if (!rs.IsDBNull(6)) resultado.ValidadeIBPT = rs.GetDateTime(6);
                                resultado.NacionalFederal = rs.GetDecimal(7);
                                resultado.ImportadosFederal = rs.GetDecimal(8);
                                resultado.Estadual = rs.GetDecimal(9);
                                resultado.Municipal = rs.GetDecimal(10);
                                if (!rs.IsDBNull(11)) resultado.Chave = rs.GetString(11);
                                if (!rs.IsDBNull(12)) resultado.Versao = rs.GetString(12);
                                if (!rs.IsDBNull(13)) resultado.Fonte = rs.GetString(13);
                                rs.Dispose();
                                return resultado;
                            }
                        }
                        rs.Dispose();
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged and swallowed, so a database failure ends in the same
                    // not-registered result as a missing code.
                    Login.Log(e.ToString(), "DeOlhoNoImposto.BuscarNCM_SQL(" + ncm + ")");
                }
                finally
                {
                    if (rs != null) rs.Close();
                    conn.Close();
                }
            }

            // Reached when no matching row was read or an exception occurred; any heading lines
            // already added remain in Descricao.
            resultado.id_tabela = 500;
            resultado.id_ncm_nbs = ncm.Trim();
            resultado.id_ncmex = ncm_ex.Trim();
            string complemento = "NCM " + resultado.id_ncm_nbs;
            // The ex part is shown only when present, e.g. NCM 34029011-01 não cadastrado.
            if (!String.IsNullOrWhiteSpace(resultado.id_ncmex))
                complemento += "-" + resultado.id_ncmex;
            resultado.SetMensagemErro(complemento + " não cadastrado");
            return resultado;
        }

        private static string Ncm_In(string ncm)
        {
            ncm = ncm.Substring(0, ncm.Length - 1);
            if (ncm.Length > 2)
                return "@prefixo" + ncm.Length + ", " + Ncm_In(ncm);
            return "@prefixo" + ncm.Length;
        }

        #endregion

        #region AdicionarItem
        /// <summary>
        /// Adds one sale item to the running totals. Each tax part is the rounded percentage of
        /// subTotal, and origem picks the imported or the national federal rate. Example: subTotal
        /// 50 with NacionalFederal 4.20, Estadual 18 and Municipal 0 gives 2.10, 9.00 and 0, so
        /// ValorGeralUltimoItem is 11.10.
        /// </summary>
        public void AdicionarItem(Registro_Ncm_Nbs item, decimal subTotal, string origem)
        {
            if (item == null || !item.InformacaoIbpt_IsValid())
            {
                this.ValorFederalUltimoItem = 0;
                this.ValorEstadualUltimoItem = 0;
                this.ValorMunicipalUltimoItem = 0;
                this.ValorGeralUltimoItem = 0;
            }
            else
            {
                this.Fonte = item.Fonte;
                this.Chave = item.Chave;
                this.ValorFederalUltimoItem = ValorMedioFederal(item, subTotal, origem);
                this.ValorEstadualUltimoItem = ValorMedioEstadual(item, subTotal);
                this.ValorMunicipalUltimoItem = ValorMedioMunicipal(item, subTotal);
                this.ValorGeralUltimoItem = this.ValorFederalUltimoItem + this.ValorEstadualUltimoItem + this.ValorMunicipalUltimoItem;

                this.ValorFederal += this.ValorFederalUltimoItem;
                this.ValorEstadual += this.ValorEstadualUltimoItem;
                this.ValorMunicipal += this.ValorMunicipalUltimoItem;
                this.ValorGeral += this.ValorGeralUltimoItem;

            }
            // Added whether or not the item had tax data, so the product share in MensagemCompleta
            // includes untaxed items.
            this.TotalCompra += subTotal;
        }

        /// <summary>
        /// Returns the receipt tax text, or an empty string when no tax was accumulated or
        /// OptanteCartaz is set.
        /// </summary>
        public string MensagemDONI()
        {
            if (this.ValorGeral == 0)
                return "";

            else if (OptanteCartaz)
                return "";

            else if (TipoMensagem == 1)
                return MensagemCompleta();
            else
                return MensagemSimplificada();

        }

        /// <summary>
        /// Semicolon-separated text listing each nonzero tax total, the rest of TotalCompra
        /// attributed to products, and the source and key of the last valid item. Example:
        /// TotalCompra 100 with 4.20 federal and 18 state tax reports 77.80 for the products.
        /// Amounts use two decimals in the current culture.
        /// </summary>
        private string MensagemCompleta()
        {
            string ret = "Voce pagou aproximadamente:; ";
            if (this.ValorFederal != 0) ret += "R$ " + this.ValorFederal.ToString("0.00").Trim() + " de impostos federais; ";
            if (this.ValorEstadual != 0) ret += "R$ " + this.ValorEstadual.ToString("0.00").Trim() + " de impostos estaduais; ";
            if (this.ValorMunicipal != 0) ret += "R$ " + this.ValorMunicipal.ToString("0.00").Trim() + " de impostos municipais; ";

            ret += "R$ " + (this.TotalCompra - this.ValorFederal - this.ValorEstadual - this.ValorMunicipal).ToString("0.00").Trim() + " pelos produtos; ";
            if (this.ValorMunicipal != 0) ret += "/servicos";
            ret += "Fonte: " + this.Fonte + "       " + this.Chave + "; ";
            return ret;
        }

        /// <summary>
        /// Produces a single compact line, and existemTipos, the count of nonzero totals, decides
        /// the wording. With all three it prints short labels, e.g. 4.20 Fed, 18.00 Est e 1.00 Mun.
        /// With two it prints full names joined by e, e.g. 4.20 Federal e 18.00 Estadual.
        /// </summary>
        private string MensagemSimplificada()
        {

            string ret = "Trib aprox R$:";
            int existemTipos = 0;
            if (this.ValorFederal != 0) existemTipos++;
            if (this.ValorEstadual != 0) existemTipos++;
            if (this.ValorMunicipal != 0) existemTipos++;

            if (this.ValorFederal != 0)
            {
                ret += this.ValorFederal.ToString("0.00").Trim();
                if (existemTipos == 3)
                    ret += " Fed, ";
                else
                    ret += " Federal ";

                if (existemTipos == 2) ret += "e ";
            }

            if (this.ValorEstadual != 0)
            {
                ret += this.ValorEstadual.ToString("0.00").Trim();
                if (existemTipos == 3)
                    ret += " Est ";
                else
                    ret += " Estadual ";

                if (this.ValorMunicipal != 0) ret += "e ";
            }

            if (this.ValorMunicipal != 0)
            {
                ret += this.ValorMunicipal.ToString("0.00").Trim();
                if (existemTipos == 3)
                    ret += " Mun ";
                else
                    ret += " Municipal ";
            }
            ret += "; Fonte: " + this.Fonte + "       " + this.Chave + "; ";
            return ret;
        }
        #endregion

        #region Cálculo dos impostos
        /// <summary>
        /// Federal share of totalItem. It uses ImportadosFederal when origem is a substring of the
        /// text 1267, such as the single digits 1, 2, 6 or 7, and NacionalFederal otherwise. Rates
        /// are percentages.
        /// </summary>
        public decimal ValorMedioFederal(Registro_Ncm_Nbs item, decimal totalItem, string origem)
        {
            if ("1267".Contains(origem))
                return Decimal.Round(totalItem * item.ImportadosFederal / 100, 2);
            return Decimal.Round(totalItem * item.NacionalFederal / 100, 2);
        }
        public decimal ValorMedioEstadual(Registro_Ncm_Nbs item, decimal totalItem)
        {
            return Decimal.Round(totalItem * item.Estadual / 100, 2);
        }
        public decimal ValorMedioMunicipal(Registro_Ncm_Nbs item, decimal totalItem)
        {
            return Decimal.Round(totalItem * item.Municipal / 100, 2);
        }
        /// <summary>
        /// Rounds each part before adding, so the total can differ by a cent from rounding the
        /// combined rate once.
        /// </summary>
        public decimal ValorMedioGeral(Registro_Ncm_Nbs item, decimal totalItem, string origem)
        {
            return ValorMedioFederal(item, totalItem, origem) + ValorMedioEstadual(item, totalItem) + ValorMedioMunicipal(item, totalItem);
        }
        #endregion


        #region Atualizar Tabelas no SQL
        /// <summary>
        /// Verifica se a Tabela do IBPT no SQL é válida. Caso contrario, importa os novos dados.
        /// Se já hoje for sendo realizada a verificação por outra máquina, não faz nada.
        /// </summary>
        /// <param name="pastaDestino">Para onde baixar as tabelas</param>
        public static void VerificarValidadeTabelaSQL(string pastaDestino)
        {
            // Sets Pasta, UF and the message settings before anything else, because Passo01
            // depends on Pasta and UF.
            LerConfiguracoes(pastaDestino);
            bool importacaoForcada = false;
            SqlDataReader rs = null;
            using (SqlConnection conn = new SqlConnection(JetLojaSQL.AdoStringConnection()))
            {
                try
                {
                    conn.Open();
                    // The newest IBPT validity across all rows decides whether an import is
                    // needed.
                    using (SqlCommand cmd = new SqlCommand("SELECT TOP 1 ValidadeIBPT FROM NCM_NBS ORDER BY ValidadeIBPT DESC", conn))
                    {

                        rs = cmd.ExecuteReader();
                        if (rs.Read())
                        {

                            // A NULL newest validity means no row has IBPT data, so the import
                            // proceeds without being forced.
                            if (rs.IsDBNull(0))
                            {
                                //Não entra, atualiza a tabela!
                            }
                            else
                            {
                                if (rs.GetDateTime(0).Date > DateTime.Now.Date) // ValidadeIBPT > DataAtual
                                {
                                    rs.Dispose();
                                    return; // Tabela em dia, retorna no finally que fecha a conexão.
                                }
                            }
                        }
                        else
                        {
                            // An empty table forces the import, which then goes on even if the
                            // IBPT download fails and saves Siscomex data alone.
                            importacaoForcada = true;
                        }
                        rs.Dispose();
                    }
                }
                catch (Exception e)
                {
                    // A query failure is only logged, and the update still proceeds.
                    Login.Log(e.ToString(), "DeOlhoNoImposto.VerificarTabelaSQL");
                }
                finally
                {
                    if (rs != null) rs.Close();
                    conn.Close();
                }
            }

            // A recent lock from another machine stops this one; otherwise this call writes its
            // own lock file.
            if (TemOutraMaquinaAtualizando()) return;

            // The result is not checked, so the lock file is deleted whether the import succeeded
            // or failed.
            Passo01_BaixarTabelasCSV(importacaoForcada);

            try
            {
                // Errors while deleting the lock are ignored; a stale lock expires after 20
                // minutes in TemOutraMaquinaAtualizando.
                if (File.Exists(Pasta + "AtualizandoNCM.json"))
                    File.Delete(Pasta + "AtualizandoNCM.json");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Downloads the Siscomex CSV and the state's IBPT CSV into Pasta, then imports them
        /// through Passo02. arquivoIbptEspecifico replaces the IBPT download with a local file.
        /// importacaoForcada lets the import go on with Siscomex data alone when the IBPT download
        /// fails. Returns false when a required download or the import fails.
        /// </summary>
        public static bool Passo01_BaixarTabelasCSV(bool importacaoForcada, string arquivoIbptEspecifico = "")
        {
            var fileSiscomex = Pasta + "NCM_Completo.CSV";
            var fileIBPT = string.Format(Pasta + "TabelaIBPTax{0}.csv", UF);

            // With no UF the state file name cannot be built, so the method continues only when a
            // specific IBPT file is given; that path is assigned further down.
            if (String.IsNullOrWhiteSpace(UF))
            {
                if (importacaoForcada)
                    fileIBPT = String.Empty;
                if (!String.IsNullOrWhiteSpace(arquivoIbptEspecifico))
                    fileIBPT = String.Empty;
                else
                {
                    Login.Log("UF ainda não definido. Não foi possível baixar a TabelaIBPTax__.csv", "Passo01_BaixarTabelasCSV");
                    return false;
                }
            }

            var servidor = "https://www.fornecedor.example/tabelas/";
            // The timestamp gives each request a distinct URL.
            var complemento = "?cache=" + DateTime.Now.ToString("yyyyMMddHHmmss");
            var urlSiscomex = servidor + "NCM_Completo.CSV" + complemento;

            // If the first server fails, the Siscomex file is fetched from the NTWeb server.
            // servidor then stays pointed there for the IBPT download too.
            if (!NTWeb.downloadFile(urlSiscomex, fileSiscomex))
            {
                servidor = "http://" + NTWeb.getUrlServidorNT() + "/ibpt/";
                urlSiscomex = servidor + "NCM_Completo.CSV" + complemento;

                if (!NTWeb.downloadFile(urlSiscomex, fileSiscomex))
                    return false;
            }

            if (String.IsNullOrWhiteSpace(arquivoIbptEspecifico))
            {
                if (!String.IsNullOrWhiteSpace(fileIBPT))
                {
                    var arquivo = String.Format("TabelaIBPTax{0}.csv", UF);
                    var urlIBPT = servidor + arquivo + complemento;
                    // A failed IBPT download is tolerated only for a forced import, which then
                    // saves Siscomex data without rates.
                    if (!NTWeb.downloadFile(urlIBPT, fileIBPT))
                    {
                        if (importacaoForcada)
                            fileIBPT = String.Empty;
                        else
                            return false;
                    }
                }
            }
            else
            {
                fileIBPT = arquivoIbptEspecifico;
            }

            return Passo02_ImportarTabelasCSV(fileSiscomex, fileIBPT);
        }

        /// <summary>
        /// Builds the new table in memory keyed by ChaveBusca, reading Siscomex lines first and
        /// then merging IBPT lines into them. It returns false without touching SQL when the
        /// Siscomex file is missing, a named IBPT file is missing, or the first IBPT line with a
        /// validity date is already expired.
        /// </summary>
        private static bool Passo02_ImportarTabelasCSV(string fileSiscomex, string fileIBPT)
        {
            var novaTabela = new Dictionary<string, Registro_Ncm_Nbs>();

            if (File.Exists(fileSiscomex))
            {
                string[] linhasSiscomex = File.ReadAllLines(fileSiscomex, Encoding.Default);
                for (int i = 0; i < linhasSiscomex.Length; i++)
                {
                    Registro_Ncm_Nbs novoItem = new Registro_Ncm_Nbs();
                    if (!novoItem.CarregarLinhaSiscomex(linhasSiscomex[i]))
                        continue;
                    // The first line for a key is kept; later lines with the same key are skipped,
                    // except in the branch below.
                    if (!novaTabela.ContainsKey(novoItem.ChaveBusca()))
                        novaTabela.Add(novoItem.ChaveBusca(), novoItem);
                    else
                    {
                        if (Environment.MachineName.ToUpper() == "DEV1") // linha para capturar erro na importação
                            novaTabela.Add(novoItem.ChaveBusca(), novoItem);
                    }
                }
            }
            else
                return false;

            // An empty IBPT path means Siscomex-only data: rates stay zero and ValidadeIBPT stays
            // null.
            if (String.IsNullOrWhiteSpace(fileIBPT))
            {
                // Vai sair do if e ir para o passo03, pois não encontrou o arquivo IBPT,
                // mas também não queria que atualizasse o IBPT, e sim somente os dados do siscomex
            }
            else if (File.Exists(fileIBPT))
            {
                bool ibtpValido = false;
                string[] linhasIBPT = File.ReadAllLines(fileIBPT, Encoding.Default);

                if (linhasIBPT.Length > 1)
                {
                    // Starts at index 1 to skip the header line.
                    for (int i = 1; i < linhasIBPT.Length; i++)
                    {
                        var linhaIBPT = Registro_Ncm_Nbs.PreencherDadosIBPT(linhasIBPT[i], novaTabela);

                        // Only the first parsed line with a validity date is tested. If it is not
                        // later than now, the whole import is abandoned, so an expired IBPT file
                        // never replaces the table.
                        if (!ibtpValido && linhaIBPT != null && linhaIBPT.ValidadeIBPT != null)
                        {
                            if (linhaIBPT.ValidadeIBPT > DateTime.Now)
                                ibtpValido = true;
                            else
                                return false;
                        }

                    }
                }
            }
            else
                return false;

            // Every dictionary value is saved, including IBPT-only rows added by
            // PreencherDadosIBPT.
            return Passo03_SalvarTabelaNoSQL(novaTabela.Select(nl => nl.Value).ToList());
        }

        /// <summary>
        /// Replaces the whole Ncm_Nbs table by deleting all rows and bulk-inserting the list inside
        /// one transaction. If anything throws before Commit, the error is logged and the
        /// transaction rolls back when the connection closes, so the old rows remain and the method
        /// returns false.
        /// </summary>
        private static bool Passo03_SalvarTabelaNoSQL(List<Registro_Ncm_Nbs> list)
        {
            bool erro = false;

            DataTable dtResultado = new DataTable("MyTable");
            // SqlBulkCopy without column mappings matches columns by position, so the order of the
            // public properties returned by TypeDescriptor must line up with the Ncm_Nbs columns.
            dtResultado = ConvertToDataTable(list);

            using (SqlConnection conn = new SqlConnection(JetLojaSQL.AdoStringConnection()))
            {
                using (SqlCommand cmd = new SqlCommand("", conn))
                {
                    try
                    {
                        conn.Open();
                        cmd.Transaction = conn.BeginTransaction();

                        cmd.CommandText = "DELETE FROM Ncm_Nbs";
                        cmd.ExecuteNonQuery();

                        using (SqlBulkCopy bc = new SqlBulkCopy(conn, SqlBulkCopyOptions.Default, cmd.Transaction))
                        {
                            // Timeout in seconds for the bulk insert.
                            bc.BulkCopyTimeout = 660;
                            bc.DestinationTableName = "Ncm_Nbs";
                            bc.WriteToServer(dtResultado);
                            bc.Close();
                        }
                        cmd.Transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        Login.Log(e.ToString(), "DeOlhoNoImposto.UpdateData");
                        erro = true;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
            return (!erro);
        }

        #endregion

        #region LerConfiguracoes
        /// <summary>
        /// Loads the shared settings. It makes pastaDestino end in a backslash, reads TipoMensagem
        /// and OptanteCartaz from DeOlhoNoImposto.CFG when that file exists, and always reads UF
        /// from ParametrosSQL. When the file is absent, the previous static values are kept.
        /// </summary>
        public static void LerConfiguracoes(string pastaDestino)
        {
            Pasta = pastaDestino.Trim();
            if (!Pasta.EndsWith(@"\"))
                Pasta += @"\";
            if (Pasta.Trim() == "")
                return;

            string file = Pasta + "DeOlhoNoImposto.CFG";
            if (File.Exists(file))
            {
                string s = File.ReadAllText(file);
                // Each setting is the text between its tags on one line, since the dot in the
                // pattern does not cross line breaks; a missing tag yields an empty string.
                var TipoMensagemSTR = Regex.Match(s, @"<TipoMensagem>(.*)</TipoMensagem>").Groups[1].Value;
                // OptanteCartaz is true only for s or S.
                OptanteCartaz = Regex.Match(s, @"<OptanteCartaz>(.*)</OptanteCartaz>").Groups[1].Value.ToUpper().CompareTo("S") == 0;
                var token = Regex.Match(s, @"<TokenIBPT>(.*)</TokenIBPT>").Groups[1].Value;
                // Only exactly 1 after trimming selects the complete message; anything else,
                // including a missing tag, gives 2.
                if (TipoMensagemSTR.Trim() == "1")
                    TipoMensagem = 1;
                else
                    TipoMensagem = 2;

                if (OptanteCartaz)
                {
                }
            }
            UF = ParametrosSQL.Emitente.UF.Valor;
        }
        #endregion

        #region Métodos Auxiliares
        /// <summary>
        /// Lock between machines that share Pasta. Returns true when AtualizandoNCM.json exists and
        /// was started less than 20 minutes ago; otherwise it writes this machine's name and the
        /// current time to that file and returns false. Any read, parse or write error is logged
        /// and also returns false, so the update goes ahead.
        /// </summary>
        private static bool TemOutraMaquinaAtualizando()
        {
            try
            {
                if (File.Exists(Pasta + "AtualizandoNCM.json"))
                {
                    var outraCpuAtualizando = JsonConvert.DeserializeObject<CpuAtualizando>(File.ReadAllText(Pasta + "AtualizandoNCM.json"));

                    // Example: a lock started 12 minutes ago blocks this machine; one started 25
                    // minutes ago is taken over.
                    if (outraCpuAtualizando.Inicio.AddMinutes(20) > DateTime.Now)
                    {//Passaram-se menos de 20 minutos da atualização da outra máquina, logo ela ainda esta atualizando
                        return true;
                    }
                }
                // Passaram-se mais de 20 min, não existe o arquivo ou não esta lendo parametros, cria o arquivo com dados dessa máquina.
                var json = JsonConvert.SerializeObject(new CpuAtualizando() { NomeDaMaquina = Environment.MachineName, Inicio = DateTime.Now }); ;
                File.WriteAllText(Pasta + "AtualizandoNCM.json", json);

            }
            catch (Exception e)
            {
                Login.Log(e.ToString(), "DeOlhoNoImposto.VerificarValidadeTabelaSQL()");
            }
            return false;
        }

        /// <summary>
        /// Turns a list into a DataTable with one column per public property of T. Nullable
        /// property types are unwrapped because DataColumn does not accept Nullable&lt;T&gt;, and
        /// null values are stored as DBNull.
        /// </summary>
        private static DataTable ConvertToDataTable<T>(IList<T> data)
        {
            PropertyDescriptorCollection properties =
               TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
            foreach (PropertyDescriptor prop in properties)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in properties)
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }

        #endregion


    }
}
