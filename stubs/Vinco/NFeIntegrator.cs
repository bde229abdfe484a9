// Stand-in for the Vinco iContNFe integrator (Vinco.iContNFe.NFeIntegratorInterOpCOMLess.dll), a vendor library that no
// registry serves. It does the integrator's work on the sale it is given: the sale is read from the "Retaguarda" data
// source (the ODBC connection string it receives, opened here with SqlClient), the NFC-e is built with its access key and
// signed with the emitter's certificate (CurrentUser\My, the one whose name carries the emitter's CNPJ); it is sent to
// the SEFAZ through the project's own NF-e component (007, ProxyNfe: batch, SOAP clients, answer read for cStat/nProt,
// procNFe filed under EnderecoAutorizada), or, in contingency, issued offline and sent later; status query, cancellation
// and voiding go the same way. URLBaseWebService is the iContNFe portal, which is not rebuilt: VerificaPortaliContNFe
// only checks that its port answers. The SAT side (the integrator that ntSat_Vinco gives a VendorSAT) reads the cupom
// (SAT_Pedido) the same way, writes the CF-e of the commercial application and calls the SAT library: the standard
// "Sat.dll" (VendorSAT Padrao; under Mono the SAT stand-in libSat.so); the other makers' libraries are not loaded and
// answer so. Only the members 006 calls.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using Nfe;
using Vinco.iContNFe.NFeIntegratorInterOp.Interface;

namespace Vinco.iContNFe.NFeIntegratorInterOp.Interface
{
    public interface IRetornoAutorizar
    {
        int cStat { get; }
        string xMotivo { get; }
        string ChaveNFe { get; }
        string Protocolo { get; }
        string DataRecebimento { get; }
        string XMLProc { get; }
        string XMLRetorno { get; }
        string ErrorEnvioEmail { get; }
        string EnderecoArquivoNFCeOffLine { get; }
        string Base64NFCeOffLine { get; }
        string SATCCCC { get; }
        string SATNumeroCFe { get; }
        string SATmensagem { get; }
        string SATmensagemSEFAZ { get; }
        string SATchaveConsulta { get; }
        string SATtimeStamp { get; }
    }

    public interface IRetornoEvento
    {
        string cStat { get; }
        string xMotivo { get; }
        string Id { get; }
        string nProt { get; }
        string ProcEventoNFe { get; }
        string SATEEEEE { get; }
        string SATmensagem { get; }
        string SATmensagemSEFAZ { get; }
        string SATchaveConsulta { get; }
    }
}

namespace Vinco.iContNFe.NFeIntegratorInterOp
{
    public class Retorno : IRetornoAutorizar, IRetornoEvento
    {
        public int cStat { get; set; }
        public string xMotivo { get; set; }
        public string ChaveNFe { get; set; }
        public string Protocolo { get; set; }
        public string DataRecebimento { get; set; }
        public string XMLProc { get; set; }
        public string XMLRetorno { get; set; }
        public string ErrorEnvioEmail { get; set; }
        public string EnderecoArquivoNFCeOffLine { get; set; }
        public string Base64NFCeOffLine { get; set; }
        public string SATCCCC { get; set; }
        public string SATNumeroCFe { get; set; }
        public string SATmensagem { get; set; }
        public string SATmensagemSEFAZ { get; set; }
        public string SATchaveConsulta { get; set; }
        public string SATtimeStamp { get; set; }
        public string Id { get; set; }
        public string nProt { get; set; }
        public string ProcEventoNFe { get; set; }
        public string SATEEEEE { get; set; }
        public string SATConteudoRetorno { get; set; }
        string IRetornoEvento.cStat => cStat.ToString();
    }

    public class ErroXSD
    {
        public string Titulo { get; set; }
        public string Descricao { get; set; }
    }

    public class NFeIntegrator
    {
        public string CacheFolder { get; set; }
        public bool DebugLog { get; set; }
        public bool Contingencia { get; set; }
        public bool Throwable { get; set; }
        public bool Expect100Continue { get; set; }
        public string URLBaseWebService { get; set; } = "";
        public string IdKeyEmpresa { get; set; }
        public string EnderecoAutorizada { get; set; } = "";
        public string EnderecoCancelada { get; set; } = "";
        public string EnderecoInutilizada { get; set; } = "";
        public string EnderecoEvento { get; set; } = "";
        public bool PrintToDefaultPrinter { get; set; }
        public string CodigoDeAtivacaoSAT { get; set; }
        public string VendorSAT { get; set; }
        public string DllPathSAT { get; set; }

        private readonly Dictionary<string, string> fontes = new Dictionary<string, string>();
        private readonly List<string> parametros = new List<string>();
        private readonly List<ErroXSD> erros = new List<ErroXSD>();
        private int ambiente = 2, tipoEmissao = 1;
        private string idKeySistema = "";
        private bool iniciado;

        public void Start()
        {
            if (!string.IsNullOrWhiteSpace(CacheFolder))
                Directory.CreateDirectory(CacheFolder);
            iniciado = true;
        }

        public void AlterarStringDeConexaoDaFonteDeDados(string fonte, string conexaoOdbc) => fontes[fonte] = conexaoOdbc;
        public void SetIdKeySistema(string id) => idKeySistema = id ?? "";
        public void SetEnvironment(int ambiente, int versao, int modelo, int tipoEmissao) { this.ambiente = ambiente; this.tipoEmissao = tipoEmissao; }
        public void SetTipoNota(int tipo) { }
        public void SetNumeroCopias(int n) { }
        public void ClearParams() => parametros.Clear();
        public void AddParams(string valor) => parametros.Add(valor ?? "");
        public ErroXSD[] GetErroXSD() => erros.ToArray();

        /// <summary>Emite o documento da venda do último parâmetro (id_Venda da NFC-e ou id_SAT do cupom)</summary>
        public IRetornoAutorizar Autorizar()
        {
            erros.Clear();
            VerificarIniciado();
            if (idKeySistema.Contains("VENDA"))
                return Sat(s => EnviarDadosVenda(s, parametros[10], CFeDaVenda(int.Parse(parametros.Last()))));
            Nota nota = LerNota(int.Parse(parametros.Last()));
            if (nota == null)
                return new Retorno { cStat = 217, xMotivo = "Rejeição: venda não consta na base de dados" };
            if (nota.Itens.Count == 0)
                erros.Add(new ErroXSD { Titulo = "det", Descricao = "A nota não tem itens" });
            if (Math.Abs(nota.Itens.Sum(i => i.Valor) - nota.Total) > 0.01M)
                erros.Add(new ErroXSD { Titulo = "vNF", Descricao = "Total da nota difere da soma dos itens" });
            if (erros.Count > 0)
                return new Retorno { cStat = 225, xMotivo = "Rejeição: Falha no Schema XML da NFC-e" };

            string chave = Chave(nota, Contingencia ? 9 : tipoEmissao);
            ProxyNfe nfe = Proxy(nota.Cnpj);
            string arquivo = Path.Combine(PastaDeTrabalho(), chave + "-nfe.xml");
            File.WriteAllText(arquivo, XmlNota(nota, chave));
            Assinar(nfe, arquivo, "infNFe");
            Directory.CreateDirectory(EnderecoAutorizada);
            if (Contingencia)
            {
                string xml = File.ReadAllText(arquivo), offline = Path.Combine(EnderecoAutorizada, chave + "-nfce.xmlvco");
                File.WriteAllText(offline, xml);
                File.Delete(arquivo);
                return new Retorno { cStat = 0, ChaveNFe = chave, EnderecoArquivoNFCeOffLine = offline, Base64NFCeOffLine = Convert.ToBase64String(Encoding.UTF8.GetBytes(xml)) };
            }
            return Transmitir(nfe, nota.Uf, arquivo, chave);
        }

        /// <summary>Consulta na SEFAZ a nota da venda do último parâmetro</summary>
        public IRetornoAutorizar Verificar()
        {
            erros.Clear();
            VerificarIniciado();
            Nota nota = LerNota(int.Parse(parametros.Last()));
            if (nota == null)
                return new Retorno { cStat = 217, xMotivo = "Rejeição: NF-e não consta na base de dados da SEFAZ" };
            string chave = string.IsNullOrWhiteSpace(nota.Chave) ? Chave(nota, tipoEmissao) : nota.Chave;
            ProxyNfe nfe = Proxy(nota.Cnpj);
            int status = 0, amb = 0;
            string motivo = "", versao = "", digest = "", protocolo = "", xmlProtocolo = "";
            DateTime recebimento = DateTime.Now;
            string arquivo = Path.Combine(PastaDeTrabalho(), chave + "-ped-sit.xml");
            bool consultado = nfe.ConsultarStatusNfe(arquivo, ambiente, int.Parse(nota.Uf), chave, ref status, ref motivo, ref amb, ref versao, ref recebimento,
                ref digest, ref protocolo, ref xmlProtocolo);
            File.Delete(arquivo);
            if (!consultado)
                throw new WebException(Erro(nfe));
            return new Retorno { cStat = status, xMotivo = motivo, ChaveNFe = chave, Protocolo = protocolo, DataRecebimento = Data(recebimento), XMLProc = xmlProtocolo, XMLRetorno = xmlProtocolo };
        }

        /// <summary>Transmite uma NFC-e emitida (e assinada) em contingência: o XML em base64 guardado na emissão</summary>
        public IRetornoAutorizar AutorizarNFCeOffLine(string base64)
        {
            erros.Clear();
            VerificarIniciado();
            string xml = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
            string chave = xml.Substring(xml.IndexOf("Id=\"NFe", StringComparison.Ordinal) + 7, 44);
            string arquivo = Path.Combine(PastaDeTrabalho(), chave + "-nfe.xml");
            File.WriteAllText(arquivo, xml);
            return Transmitir(Proxy(chave.Substring(6, 14)), chave.Substring(0, 2), arquivo, chave);
        }

        public IRetornoEvento CancelarPorEvento(string justificativa)
        {
            erros.Clear();
            VerificarIniciado();
            if (VendorSAT != null) // o integrador do SAT (ntSat_Vinco); o da NFC-e recebe o ID do cancelamento (VendasCancelamento)
            {
                string chave = ChaveDoCupom(int.Parse(parametros.Last()));
                return Sat(s => CancelarUltimaVenda(s, parametros[10], chave, "<CFeCanc><infCFe chCanc=\"" + chave + "\">" + IdeDoAC()
                    + "<emit/><dest/><total/></infCFe></CFeCanc>"));
            }
            Nota nota = LerNota(Convert.ToInt32(Escalar("SELECT IdNotaCancelada FROM VendasCancelamento WHERE ID = @id", int.Parse(parametros.Last()))));
            if (nota == null || string.IsNullOrWhiteSpace(nota.Chave))
                return new Retorno { cStat = 217, xMotivo = "Rejeição: NF-e não consta na base de dados da SEFAZ" };
            ProxyNfe nfe = Proxy(nota.Cnpj);
            string id = "", arquivo = Path.Combine(PastaDeTrabalho(), "NFe" + nota.Chave + "-canc.xml"), lote = "";
            if (!nfe.IniciarCancelamentoVenda() || !nfe.DefinirDadosCancelamento(nota.Chave, nota.Cnpj, (UfHomologada)int.Parse(nota.Uf), DateTime.Now, 1,
                    (TipoAmbiente)ambiente, justificativa, nota.Protocolo) || !nfe.CalcularIdCancelamento(ref id) || !nfe.SerializarCancelamentoParaArquivo(arquivo))
                throw new ApplicationException(Erro(nfe));
            Assinar(nfe, arquivo, "infEvento");
            if (!nfe.CriarXmlLoteCancelamento(arquivo, ref lote))
                throw new ApplicationException(Erro(nfe));
            string chaveRetorno = "", motivo = "", protocolo = "", codigo = "", nome = "", versao = "", xmlRecibo = "";
            int status = 0, amb = 0, sequencia = 0;
            DateTime recebimento = DateTime.Now;
            bool enviado = nfe.EnviarLoteEventoDoArquivo(arquivo, (UfHomologada)int.Parse(nota.Uf), (TipoAmbiente)ambiente, ref chaveRetorno, ref status, ref motivo,
                ref protocolo, ref amb, ref codigo, ref recebimento, ref nome, ref sequencia, ref versao, ref xmlRecibo);
            File.Delete(arquivo);
            if (!enviado)
                throw new WebException(Erro(nfe));
            Retorno r = new Retorno { cStat = status, xMotivo = motivo, ChaveNFe = nota.Chave, Id = "ID" + id, nProt = protocolo, Protocolo = protocolo, DataRecebimento = Data(recebimento),
                ProcEventoNFe = xmlRecibo, XMLProc = xmlRecibo, XMLRetorno = xmlRecibo };
            if (status == 135)
                Arquivar(string.IsNullOrWhiteSpace(EnderecoCancelada) ? EnderecoEvento : EnderecoCancelada, nota.Chave + "-procEventoNFe.xml", xmlRecibo);
            return r;
        }

        public IRetornoAutorizar InutilizarSemIntegracao(string motivo, string cnpj, string cUF, int ano, int serie, int numeroInicial, int numeroFinal)
        {
            erros.Clear();
            VerificarIniciado();
            ProxyNfe nfe = Proxy(cnpj);
            string arquivo = Path.Combine(PastaDeTrabalho(), cnpj + "-65-" + serie + "-" + numeroInicial + "-" + numeroFinal + "-ped-inu.xml");
            if (!nfe.GravarXmlInutilizacao((TipoAmbiente)ambiente, (UfHomologada)int.Parse(cUF), ano % 100, cnpj, 65, serie, numeroInicial, numeroFinal, motivo, arquivo))
                throw new ApplicationException(Erro(nfe));
            Assinar(nfe, arquivo, "infInut");
            int amb = 0, status = 0, anoRetorno = 0, modelo = 0, inicial = 0, final = 0;
            string versao = "", xMotivo = "", ufRetorno = "", cnpjRetorno = "", protocolo = "", assinatura = "", xmlRecibo = "";
            DateTime recebimento = DateTime.Now;
            bool enviado = nfe.EnviarSolicitacaoInutilizacaoNumeroDoArquivo(arquivo, (UfHomologada)int.Parse(cUF), (TipoAmbiente)ambiente, ref amb, ref versao, ref status,
                ref xMotivo, ref ufRetorno, ref anoRetorno, ref cnpjRetorno, ref modelo, ref inicial, ref final, ref recebimento, ref protocolo, ref assinatura, ref xmlRecibo);
            File.Delete(arquivo);
            if (!enviado)
                throw new WebException(Erro(nfe));
            if (status == 102)
                Arquivar(EnderecoInutilizada, Path.GetFileName(arquivo).Replace("-ped-inu", "-procInutNFe"), xmlRecibo);
            return new Retorno { cStat = status, xMotivo = xMotivo, Protocolo = protocolo, DataRecebimento = Data(recebimento), XMLProc = xmlRecibo, XMLRetorno = xmlRecibo };
        }

        /// <summary>O portal do iContNFe responde (porta do serviço configurado aberta)</summary>
        public bool VerificaPortaliContNFe()
        {
            Uri uri;
            if (!Uri.TryCreate(URLBaseWebService, UriKind.Absolute, out uri))
                return false;
            try
            {
                using (TcpClient tcp = new TcpClient())
                {
                    tcp.Connect(uri.Host, uri.Port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void AtualizaCadeiaDeCertificados(string arquivoZip)
        {
            string destino = Path.Combine(CacheFolder ?? ".", "Certificados");
            Directory.CreateDirectory(destino);
            File.Copy(arquivoZip, Path.Combine(destino, Path.GetFileName(arquivoZip)), true);
        }

        public Retorno ConsultarSAT() => Sat(s => ConsultarSAT(s));
        public Retorno ConsultarStatusOperacional() => Sat(s => ConsultarStatusOperacional(s, CodigoDeAtivacaoSAT));

        #region SAT
        [DllImport("Sat.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr EnviarDadosVenda(int numeroSessao, string codigoDeAtivacao, string dadosVenda);
        [DllImport("Sat.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CancelarUltimaVenda(int numeroSessao, string codigoDeAtivacao, string chave, string dadosCancelamento);
        [DllImport("Sat.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarSAT(int numeroSessao);
        [DllImport("Sat.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ConsultarStatusOperacional(int numeroSessao, string codigoDeAtivacao);

        private static readonly Random sessoes = new Random();

        /// <summary>
        /// Chama a função do SAT e lê a resposta (sessão|EEEEE|CCCC|mensagem|cod|mensagemSEFAZ|base64|timeStamp|chave|...)
        /// </summary>
        private Retorno Sat(Func<int, IntPtr> funcao)
        {
            if (VendorSAT != "Padrao")
                return SemSat();
            string[] campos = (Marshal.PtrToStringAnsi(funcao(sessoes.Next(100000, 999999))) ?? "").Split('|');
            string Campo(int i) => i < campos.Length ? campos[i] : "";
            Retorno r = new Retorno { SATEEEEE = Campo(1), SATmensagem = Campo(3), SATmensagemSEFAZ = Campo(5), SATConteudoRetorno = string.Join("|", campos.Skip(2)) };
            bool documento = campos.Length > 8 && (r.SATEEEEE == "06000" || r.SATEEEEE == "07000");
            r.SATCCCC = documento ? Campo(2) : "-1";
            if (documento)
            {
                r.XMLProc = Encoding.UTF8.GetString(Convert.FromBase64String(Campo(6)));
                r.SATNumeroCFe = Tag(r.XMLProc, "nCFe");
                DateTime momento;
                if (DateTime.TryParseExact(Campo(7), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out momento))
                    r.SATtimeStamp = momento.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                r.SATchaveConsulta = Campo(8);
            }
            return r;
        }

        /// <summary>ide do CF-e do AC: CNPJ e assinatura da software house, número do caixa (parâmetros de SetVinco)</summary>
        private string IdeDoAC() => "<ide><CNPJ>" + parametros[6] + "</CNPJ><signAC>" + WebUtility.HtmlEncode(parametros[8]) + "</signAC><numeroCaixa>"
            + int.Parse("0" + parametros[9]).ToString("000") + "</numeroCaixa></ide>";

        private string ChaveDoCupom(int idSat) => Convert.ToString(Escalar("SELECT CHV_SAT FROM SAT_Pedido WHERE id_SAT = @id", idSat)).Trim();

        private object Escalar(string sql, int id)
        {
            using (SqlConnection con = new SqlConnection(ConexaoSql()))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand(sql, con);
                cmd.Parameters.AddWithValue("@id", id);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>Os números como o SQL os devolve (decimal, inteiro ou real, conforme a expressão)</summary>
        private static decimal Numero(SqlDataReader r, int i) => Convert.ToDecimal(r.GetValue(i), CultureInfo.InvariantCulture);

        /// <summary>O CF-e que o AC envia ao SAT, do cupom gravado (SAT_Pedido, itens, pagamentos, consumidor)</summary>
        private string CFeDaVenda(int idSat)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            string cnpj = new string(parametros[0].Where(char.IsDigit).ToArray()), ie = new string(parametros[1].Where(char.IsDigit).ToArray());
            StringBuilder sb = new StringBuilder("<CFe><infCFe versaoDadosEnt=\"" + parametros[7] + "\">" + IdeDoAC() + "<emit><CNPJ>" + cnpj + "</CNPJ><IE>" + ie
                + "</IE>" + (parametros[2].Trim().Length > 0 ? "<IM>" + parametros[2].Trim() + "</IM>" : "") + "<indRatISSQN>" + parametros[5] + "</indRatISSQN></emit>");
            using (SqlConnection con = new SqlConnection(ConexaoSql()))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand("SELECT cpf_cnpj, nome_razao FROM SAT_Cliente WHERE id_SAT = @id", con);
                cmd.Parameters.AddWithValue("@id", idSat);
                using (SqlDataReader r = cmd.ExecuteReader())
                {
                    string doc = r.Read() && !r.IsDBNull(0) ? r.GetString(0).Trim() : "";
                    sb.Append(doc.Length == 11 ? "<dest><CPF>" + doc + "</CPF></dest>" : doc.Length == 14 ? "<dest><CNPJ>" + doc + "</CNPJ></dest>" : "<dest/>");
                }
                cmd = new SqlCommand("SELECT codbar, Descricao, quantidade, ValorUnitario, ISNULL(Desconto, 0) + DescontoRateio, ISNULL(Acrescimo, 0) + AcrescimoRateio, "
                    + "ISNULL(CFOP, '5102'), ISNULL(sigla_unid, 'UN'), ISNULL(ICMS_CST, '000'), ISNULL(ICMS_Aliq, 0), ISNULL(PIS_CST, '49'), ISNULL(PIS_Aliq, 0), "
                    + "ISNULL(COFINS_CST, '49'), ISNULL(COFINS_Aliq, 0) FROM SAT_Item WHERE id_SAT = @id AND Kit <= 0 AND Cancelado = 0 ORDER BY seq_item", con);
                cmd.Parameters.AddWithValue("@id", idSat);
                int n = 0;
                using (SqlDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        decimal qtd = Numero(r, 2), unitario = Numero(r, 3), desconto = Numero(r, 4), acrescimo = Numero(r, 5);
                        decimal baseCalculo = decimal.Round(qtd * unitario - desconto + acrescimo, 2);
                        string icms = r.GetString(8).Trim(), orig = icms.Substring(0, 1), cst = icms.Substring(1);
                        sb.Append("<det nItem=\"" + (++n) + "\"><prod><cProd>" + WebUtility.HtmlEncode(r.GetString(0).Trim()) + "</cProd><xProd>" + WebUtility.HtmlEncode(r.GetString(1).Trim())
                            + "</xProd><CFOP>" + r.GetString(6).Trim() + "</CFOP><uCom>" + r.GetString(7).Trim() + "</uCom><qCom>" + qtd.ToString("0.0000", ci) + "</qCom><vUnCom>"
                            + unitario.ToString("0.00", ci) + "</vUnCom><indRegra>A</indRegra>" + (desconto > 0 ? "<vDesc>" + desconto.ToString("0.00", ci) + "</vDesc>" : "")
                            + (acrescimo > 0 ? "<vOutro>" + acrescimo.ToString("0.00", ci) + "</vOutro>" : "") + "</prod><imposto><ICMS>");
                        if (cst == "00" || cst == "20" || cst == "90")
                            sb.Append("<ICMS00><Orig>" + orig + "</Orig><CST>" + cst + "</CST><pICMS>" + Numero(r, 9).ToString("0.00", ci) + "</pICMS></ICMS00>");
                        else if (cst.Length == 2)
                            sb.Append("<ICMS40><Orig>" + orig + "</Orig><CST>" + cst + "</CST></ICMS40>");
                        else
                            sb.Append("<ICMSSN102><Orig>" + orig + "</Orig><CSOSN>" + cst + "</CSOSN></ICMSSN102>");
                        sb.Append("</ICMS>" + Contribuicao("PIS", r.GetString(10).Trim(), Numero(r, 11), baseCalculo) + Contribuicao("COFINS", r.GetString(12).Trim(), Numero(r, 13), baseCalculo)
                            + "</imposto></det>");
                    }
                cmd = new SqlCommand("SELECT ISNULL(VL_DESC, 0), ISNULL(VL_ACRES, 0) FROM SAT_Pedido WHERE id_SAT = @id", con);
                cmd.Parameters.AddWithValue("@id", idSat);
                using (SqlDataReader r = cmd.ExecuteReader())
                {
                    r.Read();
                    sb.Append("<total>" + (Numero(r, 0) > 0 || Numero(r, 1) > 0 ? "<DescAcrEntr>" + (Numero(r, 0) > 0 ? "<vDescSubtot>" + Numero(r, 0).ToString("0.00", ci) + "</vDescSubtot>"
                        : "<vAcresSubtot>" + Numero(r, 1).ToString("0.00", ci) + "</vAcresSubtot>") + "</DescAcrEntr>" : "") + "</total><pgto>");
                }
                cmd = new SqlCommand("SELECT TipoFormaPagamento, Valor, ISNULL(CodAdmCDC, 0) FROM SAT_Pag WHERE id_SAT = @id AND Valor > 0", con);
                cmd.Parameters.AddWithValue("@id", idSat);
                using (SqlDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        sb.Append("<MP><cMP>" + ((int)Numero(r, 0)).ToString("00") + "</cMP><vMP>" + Numero(r, 1).ToString("0.00", ci) + "</vMP>"
                            + (Numero(r, 2) > 0 ? "<cAdmC>" + ((int)Numero(r, 2)).ToString("000") + "</cAdmC>" : "") + "</MP>");
            }
            return sb.Append("</pgto></infCFe></CFe>").ToString();
        }

        /// <summary>PIS ou COFINS do item: alíquota (CST 01, 02), não tributado (04 a 09) ou outras (as demais)</summary>
        private static string Contribuicao(string imposto, string cst, decimal aliquota, decimal baseCalculo)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            string grupo = cst == "01" || cst == "02" ? "Aliq" : string.CompareOrdinal(cst, "04") >= 0 && string.CompareOrdinal(cst, "09") <= 0 ? "NT" : "Outr";
            string valores = grupo == "NT" ? "" : "<vBC>" + baseCalculo.ToString("0.00", ci) + "</vBC><p" + imposto + ">" + (aliquota / 100).ToString("0.0000", ci) + "</p" + imposto + ">";
            return "<" + imposto + "><" + imposto + grupo + "><CST>" + cst + "</CST>" + valores + "</" + imposto + grupo + "></" + imposto + ">";
        }
        #endregion

        private Retorno SemSat()
        {
            string dll = DllPathSAT ?? "";
            string mensagem = File.Exists(dll) ? "Biblioteca do SAT " + dll + " não pode ser carregada pelo integrador" : "Biblioteca do SAT não encontrada: " + dll;
            erros.Add(new ErroXSD { Titulo = "SAT", Descricao = mensagem });
            return new Retorno { SATCCCC = "-1", SATEEEEE = "-1", SATNumeroCFe = "", SATmensagem = mensagem, SATmensagemSEFAZ = "", SATchaveConsulta = "", SATConteudoRetorno = "" };
        }

        private void VerificarIniciado()
        {
            if (!iniciado)
                throw new ApplicationException("NFeIntegrator não iniciado (Start)");
        }

        #region Envio à SEFAZ (pelo componente de NF-e 007: assinatura com o certificado do emitente, clientes SOAP)
        /// <summary>O componente com o certificado do repositório do usuário (CurrentUser\My) cujo nome traz o CNPJ do emitente</summary>
        private static ProxyNfe Proxy(string cnpj)
        {
            ProxyNfe nfe = new ProxyNfe();
            if (!nfe.SelecionarCertificadoNome(cnpj))
                throw new ApplicationException(Erro(nfe));
            return nfe;
        }

        private static string Erro(ProxyNfe nfe)
        {
            string erro = "";
            nfe.ObterUltimoErro(ref erro);
            return erro;
        }

        /// <summary>
        /// Os arquivos de trabalho (nota assinada, lote, recibo) ficam na pasta temporária: o componente lê alguns pelo nome
        /// como URI, o que as pastas do programa com "\" não aceitam fora do Windows
        /// </summary>
        private static string PastaDeTrabalho() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "iContNFe")).FullName;

        private static string Data(DateTime data) => data.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

        private static void Assinar(ProxyNfe nfe, string arquivo, string tag)
        {
            string assinatura = "", digest = "", certificado = "", valor = "", assinado = "";
            if (!nfe.AssinarXml(arquivo, tag, ref assinatura, ref digest, ref certificado, ref valor, ref assinado, arquivo))
                throw new ApplicationException(Erro(nfe));
        }

        /// <summary>Envia a NFC-e assinada em lote síncrono e lê o protocolo; a autorizada vai (procNFe) para EnderecoAutorizada</summary>
        private Retorno Transmitir(ProxyNfe nfe, string uf, string arquivo, string chave)
        {
            string lote = "";
            if (!nfe.CriarLoteNfe(arquivo, ref lote))
                throw new ApplicationException(Erro(nfe));
            int statusLote = 0, status = 0, amb = 0;
            string motivoLote = "", recibo = "", motivo = "", chaveRetorno = "", protocolo = "", digest = "", versao = "", xmlNfe = "", xmlRecibo = "", xmlProtocolo = "";
            DateTime recebimento = DateTime.Now;
            bool enviado = nfe.EnviarLoteNfeDoArquivo(lote, (UfHomologada)int.Parse(uf), (TipoAmbiente)ambiente, ref statusLote, ref motivoLote, ref recibo, ref status,
                ref motivo, ref amb, ref chaveRetorno, ref protocolo, ref digest, ref recebimento, ref versao, ref xmlNfe, ref xmlRecibo, ref xmlProtocolo);
            File.Delete(lote);
            File.Delete(lote.Replace("-lote.xml", "-rec.xml"));
            File.Delete(arquivo);
            if (!enviado)
                throw new WebException(Erro(nfe));
            Retorno r = new Retorno { cStat = status != 0 ? status : statusLote, xMotivo = status != 0 ? motivo : motivoLote, ChaveNFe = chave, Protocolo = protocolo,
                DataRecebimento = Data(recebimento), XMLRetorno = xmlRecibo };
            if (status == 100 || status == 150)
            {
                string proc = Path.Combine(EnderecoAutorizada, chave + "-procNFe.xml");
                if (!nfe.GravarArquivoProcNfe(xmlNfe, xmlProtocolo, proc))
                    throw new ApplicationException(Erro(nfe));
                r.XMLProc = File.ReadAllText(proc);
            }
            return r;
        }

        private static void Arquivar(string pasta, string nome, string xml)
        {
            if (string.IsNullOrWhiteSpace(pasta))
                return;
            Directory.CreateDirectory(pasta);
            File.WriteAllText(Path.Combine(pasta, nome), xml);
        }

        private static string Tag(string xml, string tag)
        {
            int i = xml.IndexOf("<" + tag + ">", StringComparison.Ordinal);
            if (i < 0) return "";
            i += tag.Length + 2;
            int f = xml.IndexOf("</" + tag + ">", i, StringComparison.Ordinal);
            return f < 0 ? "" : xml.Substring(i, f - i);
        }
        #endregion

        #region A venda na base de dados
        private class Nota
        {
            public int Id, Numero, CNF;
            public string Serie = "", Chave = "", Protocolo = "", Cnpj = "", Uf = "35";
            public DateTime Data;
            public decimal Total;
            public List<(string Codigo, string Descricao, decimal Qtd, decimal Unitario, decimal Valor)> Itens = new List<(string, string, decimal, decimal, decimal)>();
            public List<(string Forma, decimal Valor)> Pagamentos = new List<(string, decimal)>();
        }

        /// <summary>Converte a string ODBC (Driver={SQL Server};Server=;Database=;Uid=;Pwd=) para o SqlClient</summary>
        private string ConexaoSql()
        {
            string odbc;
            if (!fontes.TryGetValue("Retaguarda", out odbc))
                throw new ApplicationException("Fonte de dados Retaguarda não informada");
            SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder { Encrypt = false };
            foreach (string parte in odbc.Split(';'))
            {
                int igual = parte.IndexOf('=');
                if (igual < 0) continue;
                string valor = parte.Substring(igual + 1).Trim();
                switch (parte.Substring(0, igual).Trim().ToUpperInvariant())
                {
                    case "SERVER": sb.DataSource = valor; break;
                    case "DATABASE": sb.InitialCatalog = valor; break;
                    case "UID": sb.UserID = valor; break;
                    case "PWD": sb.Password = valor; break;
                    case "TRUSTED_CONNECTION": sb.IntegratedSecurity = valor.ToUpperInvariant() == "YES"; break;
                }
            }
            return sb.ConnectionString;
        }

        private Nota LerNota(int idVenda)
        {
            Nota nota = null;
            using (SqlConnection con = new SqlConnection(ConexaoSql()))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand("SELECT Numero, Serie, ISNULL(dt_nota, dt_recebimento), ISNULL(TotalLiquido, 0), ISNULL(CHV_NFE, ''), ISNULL(ProtocoloAutorizacao, ''), ISNULL(cNF, 0) FROM Vendas WHERE id_Venda = @id", con);
                cmd.Parameters.AddWithValue("@id", idVenda);
                using (SqlDataReader r = cmd.ExecuteReader())
                {
                    if (!r.Read()) return null;
                    nota = new Nota { Id = idVenda, Numero = r.GetInt32(0), Serie = r.IsDBNull(1) ? "1" : r.GetString(1).Trim(), Data = r.GetDateTime(2), Total = r.GetDecimal(3), Chave = r.GetString(4).Trim(), Protocolo = r.GetString(5).Trim(), CNF = r.GetInt32(6) };
                }
                cmd = new SqlCommand("SELECT codbar, Descricao, quantidade, ISNULL(ValorUnitario, 0), SubTotal FROM VendaItens WHERE id_Venda = @id AND Kit <= 0 AND CanceladoItem = 0 ORDER BY seq_item", con);
                cmd.Parameters.AddWithValue("@id", idVenda);
                using (SqlDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        nota.Itens.Add((r.GetString(0).Trim(), r.GetString(1).Trim(), r.GetDecimal(2), r.GetDecimal(3), r.GetDecimal(4)));
                cmd = new SqlCommand("SELECT CodForma, Valor FROM VendaPag WHERE id_Venda = @id", con);
                cmd.Parameters.AddWithValue("@id", idVenda);
                using (SqlDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        nota.Pagamentos.Add((r.GetString(0).Trim(), r.GetDecimal(1)));
                cmd = new SqlCommand("SELECT NomeParametro, ValorParam FROM Param_Geral WHERE NomeParametro IN ('ESTABELECIMENTO.CNPJ', 'ESTABELECIMENTO.COD_MUNIC_IBGE')", con);
                using (SqlDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        string valor = new string(r.GetString(1).Where(char.IsDigit).ToArray());
                        if (r.GetString(0).EndsWith("CNPJ")) nota.Cnpj = valor;
                        else if (valor.Length >= 2) nota.Uf = valor.Substring(0, 2);
                    }
            }
            return nota;
        }

        /// <summary>Chave de acesso: cUF AAMM CNPJ mod série número tpEmis cNF e o dígito (módulo 11)</summary>
        private static string Chave(Nota nota, int tipoEmissao)
        {
            // When the sale row has no cNF, this stub derives the code from the sale id and
            // number, so the same sale always gets the same access key. In the NF-e layout, cNF is
            // a random numeric code that the emitter generates.
            int cnf = nota.CNF != 0 ? nota.CNF : (nota.Id * 7919 + nota.Numero) % 100000000;
            string semDv = nota.Uf.PadLeft(2, '0') + nota.Data.ToString("yyMM") + nota.Cnpj.PadLeft(14, '0') + "65" + int.Parse("0" + nota.Serie).ToString("000")
                + nota.Numero.ToString("000000000") + tipoEmissao + cnf.ToString("00000000");
            int soma = 0, peso = 2;
            for (int i = semDv.Length - 1; i >= 0; i--)
            {
                soma += (semDv[i] - '0') * peso;
                peso = peso == 9 ? 2 : peso + 1;
            }
            int dv = 11 - soma % 11;
            return semDv + (dv >= 10 ? 0 : dv);
        }

        /// <summary>
        /// The infNFe built here holds only ide (cUF, cNF, mod, serie, nNF, dhEmi, tpEmis, cDV,
        /// tpAmb), the emitter's CNPJ, each item's code, description, quantity, unit price and
        /// value, vNF and the payments. An NFC-e under the 4.00 layout needs more: its schema also
        /// requires groups such as natOp, the emitter's name, address, IE and CRT, the taxes of
        /// each item, and transport.
        /// </summary>
        private string XmlNota(Nota nota, string chave)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            StringBuilder sb = new StringBuilder();
            sb.Append("<NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infNFe Id=\"NFe" + chave + "\" versao=\"4.00\"><ide><cUF>" + nota.Uf + "</cUF><cNF>" + chave.Substring(35, 8)
                + "</cNF><mod>65</mod><serie>" + nota.Serie + "</serie><nNF>" + nota.Numero + "</nNF><dhEmi>" + nota.Data.ToString("yyyy-MM-ddTHH:mm:ss", ci) + "</dhEmi><tpEmis>"
                + chave[34] + "</tpEmis><cDV>" + chave[43] + "</cDV><tpAmb>" + ambiente + "</tpAmb></ide><emit><CNPJ>" + nota.Cnpj + "</CNPJ></emit>");
            int n = 0;
            foreach (var item in nota.Itens)
                sb.Append("<det nItem=\"" + (++n) + "\"><prod><cProd>" + WebUtility.HtmlEncode(item.Codigo) + "</cProd><xProd>" + WebUtility.HtmlEncode(item.Descricao) + "</xProd><qCom>"
                    + item.Qtd.ToString("0.0000", ci) + "</qCom><vUnCom>" + item.Unitario.ToString("0.00########", ci) + "</vUnCom><vProd>" + item.Valor.ToString("0.00", ci) + "</vProd></prod></det>");
            sb.Append("<total><ICMSTot><vNF>" + nota.Total.ToString("0.00", ci) + "</vNF></ICMSTot></total><pag>");
            foreach (var pag in nota.Pagamentos)
                sb.Append("<detPag><tPag>" + pag.Forma + "</tPag><vPag>" + pag.Valor.ToString("0.00", ci) + "</vPag></detPag>");
            sb.Append("</pag></infNFe></NFe>");
            return sb.ToString();
        }
        #endregion
    }
}
