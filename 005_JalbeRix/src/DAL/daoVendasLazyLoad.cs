/*
 * Loads one day's sales as a single list of light rows drawn from two sources: SAT records from
 * daoSAT_Pedido and NFe/NFCe sales from the Vendas table. BuscarDataRef picks the sources from the
 * requested model codes, can filter by document number, and merges both results into a sortable
 * binding list. Each row carries its key, total, client, cancellation state and XML. The full
 * record is fetched only later, by CarregarTabelaSQL into TabelaSQL, when a caller needs it. The
 * generic methods can build any subtype of dtoVendaLazyLoad.
 */
using JalbeRix.DAL;
using static NtClass.Controls.ntGrid;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace JalbeRix.DAL
{
    public static class daoVendasLazyLoad
    {
        /// <summary>
        /// A row shared by both sources; CFe records which source produced it, and
        /// CarregarTabelaSQL uses it to choose where to load the full record from.
        /// </summary>
        public class dtoVendaLazyLoad
        {
            public int Id { get; set; }
            public string IdVenda { get; set; }
            public int Numero { get; set; }
            public DateTime DataHoraEmissao { get; set; }
            public string Cliente { get; set; }
            public int idCliente { get; set; }
            public decimal Total { get; set; }
            public bool Cancelado { get; set; }
            public string JustificativaCancelamento { get; set; } = string.Empty;
            public string Chave { get; set; } = string.Empty;
            public CodigoModeloDocumento CFe { get; set; }
            /// <summary>
            /// Stays null until CarregarTabelaSQL stores the Vendas entity or the SAT record here;
            /// a non-null value means the record is already loaded.
            /// </summary>
            public object TabelaSQL { get; set; } = null;
            public string Xml { get; set; } = string.Empty;
            public string Xml_Cancelamento { get; set; } = string.Empty;

        }

        /// <summary>
        /// Non-generic shortcut for callers that only need the base row type.
        /// </summary>
        public static SortableBindingList<dtoVendaLazyLoad> BuscarDataRef(DateTime Dia, string[] modelosCFe, int numero = 0)
        {
            return BuscarDataRef<dtoVendaLazyLoad>(Dia, modelosCFe, numero);
        }

        /// <summary>
        /// Busca cupom(s) e converte para o formato comum
        /// </summary>
        public static SortableBindingList<dtoType> BuscarDataRef<dtoType>(DateTime Dia, string[] modelosCFe, int numero = 0) where dtoType : dtoVendaLazyLoad
        {
            string where = string.Empty;
            // Only the date part of Dia is used, and the query window ends at the following
            // midnight.
            DateTime dataRef = Dia.Date;
            DateTime proximoDia = dataRef.AddDays(1);

            var retorno = new SortableBindingList<dtoType>();

            var values = new List<SqlParameter>();

            // SAT rows are read only when "59" is requested. They are fetched for the whole day
            // and filtered here by number, since daoSAT_Pedido is queried by date alone.
            if (modelosCFe.Contains("59"))
            {
                // Traz os SAT
                var lista = daoVendasLazyLoad.BuscarEmSAT_Pedido<dtoType>(dataRef);
                foreach (var itm in lista)
                {
                    // The number is the text after the last underscore of IdVenda, e.g.
                    // SAT_123_456 gives 456. When a number was requested, a tail that fails
                    // TryParse drops the row.
                    if (numero == 0 || (int.TryParse(itm.IdVenda.Substring(itm.IdVenda.LastIndexOf('_') + 1), out int numCFe) && numCFe == numero))
                        retorno.Add(itm);
                }
            }

            // The codes are joined only to test whether any non-empty code other than 59 is left;
            // e.g. {"59"} or {"59",""} reduces to an empty string once the separator is removed,
            // so no SQL query runs.
            string modelos = String.Join("' ,'", modelosCFe.Where(m => m != "59"));

            if (!string.IsNullOrWhiteSpace(modelos.Replace("' ,'", "")))
            {
                // Traz do arquivo SQL
                where += " ISNULL(Vendas.dt_nota, Vendas.dt_Recebimento) between @dtInicial AND @dtFinal ";
                values.Add(new SqlParameter("dtInicial", dataRef));
                values.Add(new SqlParameter("dtFinal", proximoDia));

                var nomesModelos = new List<string>();
                // Each code gets its own parameter, @modelo0, @modelo1 and so on, so {"55","65"}
                // produces IN (@modelo0, @modelo1); a null code is sent as an empty string.
                foreach (var modeloCFe in modelosCFe.Where(m => m != "59"))
                {
                    string nomeParametro = "@modelo" + nomesModelos.Count;
                    nomesModelos.Add(nomeParametro);
                    values.Add(new SqlParameter(nomeParametro, modeloCFe ?? string.Empty));
                }
                where += $" AND Vendas.Modelo IN ({String.Join(", ", nomesModelos)})";

                // Zero means any number, so the number filter is added only for a non-zero value.
                if (numero != 0)
                {
                    where += $" AND Vendas.Numero=@numero ";
                    values.Add(new SqlParameter("numero", numero));
                }

                var lista = daoVendasLazyLoad.BuscarEmVendas<dtoType>(where, values.ToArray());

                // SQL rows are appended after any SAT rows, so SAT sales come first in the result.
                foreach (var itm in lista) { retorno.Add(itm); }
            }

            return retorno;
        }

        /// <summary>
        /// Busca cupom(s) e converte para o formato comum
        /// </summary>
        private static List<dtoType> BuscarEmVendas<dtoType>(string where, SqlParameter[] values) where dtoType : dtoVendaLazyLoad
        {
            var retorno = new List<dtoType>();

            // A new connection is opened for each call and closed by the using block when reading
            // ends.
            using (SqlConnection con = new SqlConnection(JetLojaSQL.AdoStringConnection()))
            {
                con.Open();
                using (SqlCommand cmd = con.CreateCommand())
                {
                    cmd.CommandText = @"SELECT Vendas.id_Venda,
                                Vendas.Numero,
                                Vendas.dt_Recebimento,
		                        Vendas.Modelo,
		                        Vendas.CHV_NFE,

		                        VendaCliente.id_cliente,
		                        VendaCliente.nome_razao,
		                        VendaCliente.cpf_cnpj,

		                        Vendas.TotalLiquido,

		                        Vendas.cod_sit,
		                        VendasCancelamento.IdCancelamento,
		                        VendasCancelamento.Justificativa,
		                        VendasCancelamento.XmlCancelamento,

		                        Vendas.NFe_XML, 
                                Vendas.Xml_Autorizacao,
		                        Vendas.dt_nota,
		                        Vendas.Serie

                            FROM Vendas
		                        LEFT JOIN VendaCliente ON Vendas.id_Venda = VendaCliente.id_Venda
		                        LEFT JOIN VendasCancelamento ON Vendas.id_Venda = VendasCancelamento.IdNotaCancelada ";

                    if (!String.IsNullOrWhiteSpace(where))
                        cmd.CommandText += $" WHERE {where}";
                    cmd.Parameters.AddRange(values);

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The requested subtype is created through a public parameterless
                            // constructor. Columns are then read by position, so the column order
                            // of the SELECT must not change.
                            var dto = (dtoType)Activator.CreateInstance(typeof(dtoType));

                            dto.Id = reader.GetInt32(0);       // Id
                            // Modelo and Serie are read with GetString without a null check, so
                            // these columns must hold text.
                            string modelo = reader.GetString(3);

                            dto.Numero = reader.GetInt32(1);   // Número
                            string serie = reader.GetString(16);      // Serie
                            // A negative number on a model 55 row is keyed by its nine-digit id
                            // instead, e.g. id 42 gives préNF_000000042.
                            if (dto.Numero < 0 && modelo == ((int)CodigoModeloDocumento.NFe).ToString())
                            {
                                dto.IdVenda = $"préNF_{dto.Id.ToString("000000000")}";
                                dto.CFe = CodigoModeloDocumento.NFe;
                            }
                            else if ((dto.Numero > 0) && modelo == ((int)CodigoModeloDocumento.NFe).ToString()) // NFe
                            {
                                dto.IdVenda = $"NFe_{serie}_{dto.Numero.ToString()}";
                                dto.CFe = CodigoModeloDocumento.NFe;
                            }
                            else if ((dto.Numero > 0) && modelo == ((int)CodigoModeloDocumento.NFCe).ToString()) // NFCe
                            {
                                dto.IdVenda = $"NFCe_{serie}_{dto.Numero.ToString()}";
                                dto.CFe = CodigoModeloDocumento.NFCe;
                            }
                            else
                            {
                                // Any other model, or a non-positive number outside model 55, is
                                // keyed from the raw model code, e.g. 65_1_0. It is treated as
                                // NFe, so CarregarTabelaSQL still loads it from Vendas.
                                dto.IdVenda = $"{modelo}_{serie}_{dto.Numero.ToString()}";
                                dto.CFe = CodigoModeloDocumento.NFe;
                            }

                            // dt_nota takes precedence, as in the date filter; dt_Recebimento is
                            // read only when dt_nota is null.
                            if (reader.IsDBNull(15))
                                dto.DataHoraEmissao = reader.GetDateTime(2);   // Data e Hora
                            else
                                dto.DataHoraEmissao = reader.GetDateTime(15);   // Data e Hora

                            dto.Chave = reader.IsDBNull(4) ? "" : reader.GetString(4); // Chave
                            dto.idCliente = reader.IsDBNull(5) ? 0 : reader.GetInt32(5);         // Cod Cliente
                            dto.Cliente = reader.IsDBNull(6) ? "" : reader.GetString(6);      // Cliente
                            // When the name is blank or only says CONSUMIDOR in any case, cpf_cnpj
                            // is shown instead if it has a value.
                            if (String.IsNullOrWhiteSpace(dto.Cliente.ToUpper().Replace("CONSUMIDOR", "")))
                                if (!reader.IsDBNull(7) && !String.IsNullOrWhiteSpace(reader.GetString(7)))
                                    dto.Cliente = reader.GetString(7);
                            dto.Total = reader.IsDBNull(8) ? 0 : reader.GetDecimal(8);          // Total da Nota

                            int cod_sit = reader.IsDBNull(9) ? 0 : reader.GetInt32(9);
                            string idNotaCanc = reader.IsDBNull(10) ? null : reader.GetString(10);
                            // A row counts as cancelled when its status is in this set, is 200 or
                            // more, or has a joined cancellation record. A null status reads as 0,
                            // which is in the set. E.g. status 100 with no cancellation is active,
                            // while 539 counts as cancelled.
                            dto.Cancelado = ((new int[] {  (int)COD_SIT.ErroAoEnviar,
                                                            (int)COD_SIT.EmDigitacao,
                                                            (int)COD_SIT.DocumentoCancelado,
                                                            (int)COD_SIT.NumeracaoInutilizada,
                                                            (int)COD_SIT.UsoDenegado,
                                                            (int)COD_SIT.EventoRegistradoDocumentoCancelado,
                                                            (int)COD_SIT.CancelamentoForaDoPrazo
                                                            }).Contains(cod_sit) || cod_sit >= 200) || idNotaCanc != null;

                            // Justification and cancellation XML are read only for cancelled rows;
                            // active rows keep the empty defaults.
                            if (dto.Cancelado)
                            {
                                dto.JustificativaCancelamento = reader.IsDBNull(11) ? "" : reader.GetString(11);
                                dto.Xml_Cancelamento = reader.IsDBNull(12) ? "" : reader.GetString(12);
                            }

                            dto.Xml = reader.IsDBNull(13) ? "" : reader.GetString(13);

                            // The authorisation XML is used when NFe_XML is blank.
                            if (String.IsNullOrWhiteSpace(dto.Xml))
                                dto.Xml = reader.IsDBNull(14) ? "" : reader.GetString(14);

                            retorno.Add(dto);
                        }
                    }
                }
            }
            return retorno;
        }

        /// <summary>
        /// Busca SAT e converte para formato comum
        /// </summary>
        private static List<dtoType> BuscarEmSAT_Pedido<dtoType>(DateTime Dia) where dtoType : dtoVendaLazyLoad
        {
            var retorno = new List<dtoType>();

            // A null result from daoSAT_Pedido yields an empty list.
            var lstSAT = daoSAT_Pedido.BuscarPorData(Dia);

            if (lstSAT == null)
                return retorno;

            foreach (var itm in lstSAT)
            {
                var dto = (dtoType)Activator.CreateInstance(typeof(dtoType));

                dto.Id = itm.id_SAT;

                // Only COD_SIT 2 marks a SAT record as cancelled, a scale separate from the
                // COD_SIT enum used for Vendas.
                dto.Cancelado = itm.COD_SIT == 2;
                if (dto.Cancelado)
                {
                    dto.JustificativaCancelamento = itm.Justificativa ?? "";
                    // The cancellation and sale documents are both cut out of SAT_XML, by their
                    // CFeCanc and CFe tags.
                    dto.Xml_Cancelamento = NtClass.Code.Util.StrExtract(itm.SAT_XML ,"<CFeCanc>", "</CFeCanc>", 1, false, true);
                }

                dto.DataHoraEmissao = itm.DT_DOC;

                dto.Chave = itm.CHV_SAT;
                dto.Xml = NtClass.Code.Util.StrExtract(itm.SAT_XML, "<CFe>", "</CFe>", 1, false, true);
                // NR_SAT and NUM_CFE are trimmed, so the tail after the last underscore parses in
                // BuscarDataRef.
                dto.IdVenda = "SAT_" + itm.NR_SAT.Trim() + "_" + itm.NUM_CFE.Trim();

                dto.Total = itm.Total_Liquido;

                if (itm.SAT_Cliente != null)
                {
                    dto.idCliente = itm.SAT_Cliente.id_cliente.GetValueOrDefault();
                    // Here the CPF/CNPJ is preferred over the name; Cliente stays null when both
                    // are blank or no client is attached.
                    if (!String.IsNullOrWhiteSpace(itm.SAT_Cliente.cpf_cnpj)) dto.Cliente = itm.SAT_Cliente.cpf_cnpj;
                    else if (!String.IsNullOrWhiteSpace(itm.SAT_Cliente.nome_razao)) dto.Cliente = itm.SAT_Cliente.nome_razao.Trim();
                }

                // TabelaSQL fica para CarregarTabelaSQL (Buscar_Id_SAT): este pedido vem sem os itens e os pagamentos
                dto.CFe = CodigoModeloDocumento.SAT;

                retorno.Add(dto);

            }

            return retorno;
        }

        public static void CarregarTabelaSQL(dtoVendaLazyLoad dto)
        {
            // Loads at most once per row; a later call returns at once.
            if (dto.TabelaSQL != null)
                return;

            using (Entities EF = new Entities(JetLojaSQL.StringConnection()))
            {
                // NFe and NFCe rows, including those keyed from other models, load from Vendas
                // with their items, payments, client and cancellation; SAT rows load by id.
                if (new int[] { (int)CodigoModeloDocumento.NFe, (int)CodigoModeloDocumento.NFCe }.Contains((int)dto.CFe))
                {
                    // Traz do arquivo SQL
                    var venda = EF.Vendas.Where(v => v.id_Venda == dto.Id).FirstOrDefault();
                    // If no sale has this id, TabelaSQL stays null, so a later call tries again.
                    if (venda != null)
                    {
                        daoVendas.preencherNFe(venda, EF, "VendaItens, VendaPag, VendaCliente, VendasCancelamento");
                        dto.TabelaSQL = venda;
                    }
                }

                else if (dto.CFe == CodigoModeloDocumento.SAT)
                {
                    dto.TabelaSQL = JalbeRix.DAL.daoSAT_Pedido.Buscar_Id_SAT(dto.Id);
                }
            }
        }
    }
}
