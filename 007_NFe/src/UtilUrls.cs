/*
 * Maps a Brazilian state (UfHomologada) and an environment (TipoAmbiente) to the address of each
 * SEFAZ NFC-e service: the public QR-code query page, the access-key query page, batch
 * authorization, service status, note query, number voiding (inutilização) and event reception.
 * Each lookup method holds two switch tables, one for Homologacao and one for Producao, and runs
 * only the table that matches the environment. A state missing from a table raises a plain
 * Exception naming the method and the table. ApontarServidorSefaz is separate: it takes an address
 * already chosen and, when the SEFAZ_SERVIDOR environment variable is set, moves its path onto
 * that server. No lookup method in this class calls it.
 */
using System;

namespace Nfe
{
    /// <summary>
    /// Stateless static class, so every method can be called from any thread. The lookups depend
    /// only on their two enum arguments, while ApontarServidorSefaz also depends on the process
    /// environment at the moment of the call.
    /// </summary>
    public static class UtilUrls
    {
        /// <summary>
        /// Com a variável de ambiente SEFAZ_SERVIDOR (ex.: http://127.0.0.1:8085) os web services da SEFAZ são chamados
        /// nesse servidor, no mesmo caminho da url; sem ela, a própria url
        /// </summary>
        internal static string ApontarServidorSefaz(string url)
        {
            // The variable is read again on each call and never cached, so changing it inside the
            // running process affects the next call.
            string servidor = Environment.GetEnvironmentVariable("SEFAZ_SERVIDOR");
            // An unset variable (null) and an empty one are treated alike: the address comes back
            // unchanged and is not parsed, so even a relative or malformed url passes through here
            // without error.
            if (string.IsNullOrEmpty(servidor))
                return url;
            // TrimEnd keeps the join to a single slash, and PathAndQuery drops the scheme, host
            // and port of the original address while keeping its path and query string. For
            // example, a servidor value ending in "/" joined with an address whose path is
            // "/ws/nfeconsulta2.asmx" yields the server followed by exactly one
            // "/ws/nfeconsulta2.asmx". new Uri throws UriFormatException when url is not an
            // absolute URI.
            return servidor.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        /// <summary>
        /// Returns the public page used for the NFC-e QR code. Note the parameter order (uf,
        /// tipoAmbiente), which is the reverse of most lookups below; both are enums of different
        /// types, so swapping them fails to compile rather than silently misrouting.
        /// </summary>
        internal static string ObterUrlConsultaNfceQrCode(UfHomologada uf, TipoAmbiente tipoAmbiente)
        {
            // The empty string is what the method returns when tipoAmbiente matches neither
            // Homologacao nor Producao, because then neither switch runs.
            string url = "";
            // Each of the two tables lists the same fourteen states, so a state added to one table
            // must also be added to the other or it will throw in only one environment.
            if (tipoAmbiente == TipoAmbiente.Homologacao)
                switch (uf)
                {
                    case UfHomologada.AM: url = "http://homnfce.sefaz.am.gov.br/nfceweb/consultarNFCe.jsp"; break;
                    case UfHomologada.BA: url = "http://hnfe.sefaz.ba.gov.br/servicos/nfce/modulos/geral/NFCEC_consulta_chave_acesso.aspx"; break; ;
                    case UfHomologada.MT: url = "http://homologacao.sefaz.mt.gov.br/nfce/consultanfce"; break;
                    // For RJ, DF, PR, RS and RO the same address appears in both tables, so
                    // updating it in one table does not update it in the other.
                    case UfHomologada.RJ: url = "http://www4.fazenda.rj.gov.br/consultaNFCe/QRCode"; break;
                    case UfHomologada.PA: url = "https://appnfc.sefa.pa.gov.br/portal-homologacao/view/consultas/nfce/nfceForm.seam"; break;
                    case UfHomologada.DF: url = "http://dec.fazenda.df.gov.br/ConsultarNFCe.aspx"; break;
                    case UfHomologada.PR: url = "http://www.dfeportal.fazenda.pr.gov.br/dfe-portal/rest/servico/consultaNFCe"; break;
                    case UfHomologada.SP: url = "https://www.homologacao.nfce.fazenda.sp.gov.br/NFCeConsultaPublica/Paginas/ConsultaQRCode.aspx"; break;
                    case UfHomologada.RR: url = "http://200.174.88.103:8080/nfce/servlet/qrcode"; break;
                    case UfHomologada.RS: url = "https://www.sefaz.rs.gov.br/NFCE/NFCE-COM.aspx"; break;
                    case UfHomologada.AC: url = "http://www.hml.sefaznet.ac.gov.br/nfce/qrcode"; break;
                    case UfHomologada.RO: url = "http://www.nfce.sefin.ro.gov.br/consultanfce/consulta.jsp"; break;
                    case UfHomologada.PI: url = "http://webas.sefaz.pi.gov.br/nfceweb-homologacao/consultarNFCe.jsf"; break;
                    case UfHomologada.PB: url = "http://www.receita.pb.gov.br/nfcehom"; break;
                    // The message names the method and ends in H for the homologação table or P
                    // for the produção table, followed by the enum name of the state, which shows
                    // which table lacks the entry.
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlConsultaNfceQrCode H):" + uf);
                };

            // A separate if rather than an else: the two conditions cannot both hold, so at most
            // one table runs, and url keeps its empty value when neither does.
            if (tipoAmbiente == TipoAmbiente.Producao)
                switch (uf)
                {
                    case UfHomologada.AM: url = "http://sistemas.sefaz.am.gov.br/nfceweb/consultarNFCe.jsp"; break;
                    case UfHomologada.BA: url = "http://nfe.sefaz.ba.gov.br/servicos/nfce/modulos/geral/NFCEC_consulta_chave_acesso.aspx"; break;
                    case UfHomologada.MT: url = "http://www.sefaz.mt.gov.br/nfce/consultanfce"; break;
                    case UfHomologada.RJ: url = "http://www4.fazenda.rj.gov.br/consultaNFCe/QRCode"; break;
                    case UfHomologada.DF: url = "http://dec.fazenda.df.gov.br/ConsultarNFCe.aspx"; break;
                    case UfHomologada.PA: url = "https://appnfc.sefa.pa.gov.br/portal/view/consultas/nfce/consultanfce.seam"; break;
                    case UfHomologada.PR: url = "http://www.dfeportal.fazenda.pr.gov.br/dfe-portal/rest/servico/consultaNFCe"; break;
                    case UfHomologada.SP: url = "https://www.nfce.fazenda.sp.gov.br/NFCeConsultaPublica/Paginas/ConsultaQRCode.aspx"; break;
                    case UfHomologada.RR: url = "https://www.sefaz.rr.gov.br/nfce/servlet/qrcode"; break;
                    case UfHomologada.RS: url = "https://www.sefaz.rs.gov.br/NFCE/NFCE-COM.aspx"; break;
                    case UfHomologada.AC: url = "http://www.sefaznet.ac.gov.br/nfce/qrcode"; break;
                    case UfHomologada.RO: url = "http://www.nfce.sefin.ro.gov.br/consultanfce/consulta.jsp"; break;
                    case UfHomologada.PI: url = "http://webas.sefaz.pi.gov.br/nfceweb/consultarNFCe.jsf"; break;
                    case UfHomologada.PB: url = "http://www.receita.pb.gov.br/nfce"; break;
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlConsultaNfceQrCode P):" + uf);
                };
            // Holds the address from whichever table ran, or the empty string from the
            // initialization when no table matched the environment.
            return url;

        }

        /// <summary>
        /// Returns the access-key query address, again with uf first. For PR, SP and RS the entries
        /// here are the same service addresses that ObterUrlConsultaStatusNfe returns for those
        /// states, so a change there may need the same change here.
        /// </summary>
        internal static string ObterUrlConsultaNfceChaveAcesso(UfHomologada uf, TipoAmbiente tipoAmbiente)
        {
            // Same pattern as the QR-code lookup: empty string when the environment matches
            // neither table, and an exception for a state missing from the table that runs.
            string url = "";
            if (tipoAmbiente == TipoAmbiente.Homologacao)
                switch (uf)
                {
                    case UfHomologada.AM: url = "http://homnfce.sefaz.am.gov.br/nfceweb/formConsulta.do"; break;
                    case UfHomologada.BA: url = "http://hnfe.sefaz.ba.gov.br/servicos/nfce/default.aspx"; break;
                    case UfHomologada.MT: url = "http://www.sefaz.mt.gov.br/nfce/consultanfce"; break;
                    case UfHomologada.RJ: url = "http://www4.fazenda.rj.gov.br/consultaNFCe/paginas/consultaChaveAcesso.faces"; break;
                    case UfHomologada.PA: url = "https://appnfc.sefa.pa.gov.br/portal-homologacao/view/consultas/nfce/consultanfce.seam"; break;
                    case UfHomologada.DF: url = "http://dec.fazenda.df.gov.br/NFCE/"; break;
                    case UfHomologada.PR: url = "https://homologacao.nfce.fazenda.pr.gov.br/nfce/NFeConsulta3"; break;
                    case UfHomologada.SP: url = "https://homologacao.nfce.fazenda.sp.gov.br/ws/nfeconsulta2.asmx"; break;
                    case UfHomologada.RR: url = "http://200.174.88.103:8080/nfce/servlet/wp_consulta_nfce"; break;
                    case UfHomologada.RS: url = "https://nfce-homologacao.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx"; break;
                    case UfHomologada.AC: url = "http://www.hml.sefaznet.ac.gov.br/nfce/consulta"; break;
                    case UfHomologada.RO: url = "http://www.nfce.sefin.ro.gov.br"; break;
                    case UfHomologada.PI: url = "http://webas.sefaz.pi.gov.br/nfceweb-homologacao"; break;
                    case UfHomologada.PB: url = "http://www.receita.pb.gov.br/nfcehom"; break;
                    // Raised for any UfHomologada value outside the fourteen listed. The H suffix
                    // separates this failure from the produção one.
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlConsultaNfceChaveAcesso H):" + uf);
                };

            if (tipoAmbiente == TipoAmbiente.Producao)
                switch (uf)
                {
                    case UfHomologada.AM: url = "http://sistemas.sefaz.am.gov.br/nfceweb/formConsulta.do"; break;
                    case UfHomologada.BA: url = "http://nfe.sefaz.ba.gov.br/servicos/nfce/default.aspx"; break;
                    case UfHomologada.MT: url = "http://www.sefaz.mt.gov.br/nfce/consultanfce"; break;
                    case UfHomologada.RJ: url = "http://www4.fazenda.rj.gov.br/consultaNFCe/paginas/consultaChaveAcesso.faces"; break;
                    case UfHomologada.PA: url = "https://appnfc.sefa.pa.gov.br/portal/view/consultas/nfce/consultanfce.seam"; break;
                    case UfHomologada.DF: url = "http://dec.fazenda.df.gov.br/NFCE/"; break;
                    case UfHomologada.PR: url = "https://nfce.fazenda.pr.gov.br/nfce/NFeConsulta3"; break;
                    case UfHomologada.SP: url = "https://nfce.fazenda.sp.gov.br/ws/nfeconsulta2.asmx"; break;
                    case UfHomologada.RR: url = "https://www.sefaz.rr.gov.br/nfce/servlet/wp_consulta_nfce"; break;
                    case UfHomologada.RS: url = "https://nfce.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx"; break;
                    case UfHomologada.AC: url = "http://www.sefaznet.ac.gov.br/nfce/consulta"; break;
                    case UfHomologada.RO: url = "http://www.nfce.sefin.ro.gov.br"; break;
                    case UfHomologada.PI: url = "http://webas.sefaz.pi.gov.br/nfceweb/"; break;
                    case UfHomologada.PB: url = "http://www.receita.pb.gov.br/nfce"; break;
                    // The P suffix marks a failure in the produção table, so callers can tell from
                    // the message alone which environment is incomplete.
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlConsultaNfceChaveAcesso P):" + uf);
                };
            return url;
        }

        /// <summary>
        /// Batch authorization address. From here on tipoAmbiente comes first. Each case returns at
        /// once instead of assigning a variable, so no break is needed.
        /// </summary>
        internal static string ObterUrlRecepcaoLote(TipoAmbiente tipoAmbiente, UfHomologada uf)
        {
            if (tipoAmbiente == TipoAmbiente.Homologacao)
                switch (uf)
                {
                    // AM, MT, PR, SP and RS each have their own authorization endpoint, while the
                    // remaining nine states share one.
                    case UfHomologada.AM: return "https://homnfce.sefaz.am.gov.br/nfce-services/services/NfeAutorizacao";
                    case UfHomologada.MT: return "https://homologacao.sefaz.mt.gov.br/nfcews/services/NfeAutorizacao";
                    case UfHomologada.PR: return "https://homologacao.nfce.fazenda.pr.gov.br/nfce/NFeAutorizacao3";
                    case UfHomologada.SP: return "https://homologacao.nfce.fazenda.sp.gov.br/ws/nfeautorizacao.asmx";
                    case UfHomologada.RS: return "https://nfce-homologacao.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                    // These nine case labels fall through to one return, so all nine states share
                    // one endpoint; moving a state into or out of the shared service means adding
                    // or removing its label here and in the matching produção group.
                    case UfHomologada.AC:
                    case UfHomologada.BA:
                    case UfHomologada.RJ:
                    case UfHomologada.PA:
                    case UfHomologada.DF:
                    case UfHomologada.RO:
                    case UfHomologada.RR:
                    case UfHomologada.PI:
                    case UfHomologada.PB: return "https://nfce-homologacao.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                    // Any state not listed in the homologação table ends here, before the produção
                    // check is reached.
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlRecepcaoLote H):" + uf);
                }

            // Reached only when the environment is not Homologacao; if it is not Producao either,
            // control falls through to the fallback return below.
            if (tipoAmbiente == TipoAmbiente.Producao)
                switch (uf)
                {
                    case UfHomologada.AM: return "https://nfce.sefaz.am.gov.br/nfce-services/services/NfeAutorizacao";
                    case UfHomologada.MT: return "https://nfce.sefaz.mt.gov.br/nfcews/services/NfeAutorizacao";
                    case UfHomologada.PR: return "https://nfce.fazenda.pr.gov.br/nfce/NFeAutorizacao3";
                    case UfHomologada.SP: return "https://nfce.fazenda.sp.gov.br/ws/nfeautorizacao.asmx";
                    case UfHomologada.RS: return "https://nfce.sefazrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                    case UfHomologada.AC: 
                    case UfHomologada.BA: 
                    case UfHomologada.RJ: 
                    case UfHomologada.PA: 
                    case UfHomologada.DF: 
                    case UfHomologada.RO:
                    case UfHomologada.RR: 
                    case UfHomologada.PI: 
                    case UfHomologada.PB: return "https://nfce.svrs.rs.gov.br/ws/NfeAutorizacao/NFeAutorizacao.asmx";
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlRecepcaoLote P):" + uf);
                }
            // The fallback is a non-empty text rather than the empty string returned by the
            // assigning lookups, so a caller that checks only for an empty result will not catch
            // this case.
            return "Url Não definida";
        }

        /// <summary>
        /// Service-status address. Like the other assigning lookups, it returns the empty string
        /// when the environment matches neither table.
        /// </summary>
        internal static string ObterUrlConsultaStatusServico(TipoAmbiente tipoAmbiente, UfHomologada uf)
        {
            string url = "";
            if (tipoAmbiente == TipoAmbiente.Homologacao)
                switch (uf)
                {
                    // AM, MT, PR, SP and RS again have their own endpoints in this table, and the
                    // nine other states share one through the grouped labels below.
                    case UfHomologada.AM: url = "https://homnfce.sefaz.am.gov.br/nfce-services/services/NfeStatusServico2"; break;
                    case UfHomologada.MT: url = "https://homologacao.sefaz.mt.gov.br/nfcews/services/NfeStatusServico2"; break;
                    case UfHomologada.PR: url = "https://homologacao.nfce.fazenda.pr.gov.br/nfce/NFeStatusServico3"; break;
                    case UfHomologada.SP: url = "https://homologacao.nfce.fazenda.sp.gov.br/ws/nfestatusservico2.asmx"; break;
                    case UfHomologada.RS: url = "https://nfce-homologacao.sefazrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx"; break;
                    case UfHomologada.AC:
                    case UfHomologada.BA:
                    case UfHomologada.RJ:
                    case UfHomologada.PA:
                    case UfHomologada.DF:
                    case UfHomologada.RO:
                    case UfHomologada.RR:
                    case UfHomologada.PI:
                    case UfHomologada.PB: url = "https://nfce-homologacao.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx"; break;
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlConsultaStatusServico H):" + uf);
                }

            if (tipoAmbiente == TipoAmbiente.Producao)
                switch (uf)
                {
                    // Case order carries no meaning in a switch. This table lists the shared
                    // nine-state group first but maps the same states to the shared endpoint as
                    // the homologação table does.
                    case UfHomologada.AC:
                    case UfHomologada.BA: 
                    case UfHomologada.RJ:
                    case UfHomologada.PA: 
                    case UfHomologada.DF:
                    case UfHomologada.RO: 
                    case UfHomologada.RR:
                    case UfHomologada.PI: 
                    case UfHomologada.PB: url = "https://nfce.svrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx"; break;
                    case UfHomologada.AM: url = "https://nfce.sefaz.am.gov.br/nfce-services/services/NfeStatusServico2"; break;
                    case UfHomologada.MT: url = "https://nfce.sefaz.mt.gov.br/nfcews/services/NfeStatusServico2"; break;
                    case UfHomologada.PR: url = "https://nfce.fazenda.pr.gov.br/nfce/NFeStatusServico3"; break;
                    case UfHomologada.SP: url = "https://nfce.fazenda.sp.gov.br/ws/nfestatusservico2.asmx"; break;
                    case UfHomologada.RS: url = "https://nfce.sefazrs.rs.gov.br/ws/NfeStatusServico/NfeStatusServico2.asmx"; break;
                    // Same failure rule as the other tables: only the fourteen listed states
                    // resolve, and any other value throws with the P suffix.
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlConsultaStatusServico P):" + uf);
                }
            // Returns the address chosen by the table that ran, or the empty string when
            // tipoAmbiente was neither value.
            return url;

        }

        /// <summary>
        /// Address of the service that queries an already issued note. Its PR, SP and RS entries
        /// match those of ObterUrlConsultaNfceChaveAcesso.
        /// </summary>
        internal static string ObterUrlConsultaStatusNfe(TipoAmbiente tipoAmbiente, UfHomologada uf)
        {
            string url = "";
            if (tipoAmbiente == TipoAmbiente.Homologacao)
                switch (uf)
                {
                    case UfHomologada.AM: url = "https://homnfce.sefaz.am.gov.br/nfce-services-nac/services/NfeConsulta2"; break;
                    case UfHomologada.MT: url = "https://homologacao.sefaz.mt.gov.br/nfcews/services/NfeConsulta2"; break;
                    case UfHomologada.PR: url = "https://homologacao.nfce.fazenda.pr.gov.br/nfce/NFeConsulta3"; break;
                    case UfHomologada.SP: url = "https://homologacao.nfce.fazenda.sp.gov.br/ws/nfeconsulta2.asmx"; break;
                    case UfHomologada.RS: url = "https://nfce-homologacao.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx"; break;
                    // Shared nine-state group for note queries in homologação; each label falls
                    // through to the single assignment on the last one.
                    case UfHomologada.AC: 
                    case UfHomologada.BA: 
                    case UfHomologada.RJ: 
                    case UfHomologada.PA:
                    case UfHomologada.DF: 
                    case UfHomologada.RO: 
                    case UfHomologada.RR: 
                    case UfHomologada.PI: 
                    case UfHomologada.PB: url = "https://nfce-homologacao.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx"; break;
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlConsultaStatusNfe H):" + uf);
                }

            if (tipoAmbiente == TipoAmbiente.Producao)
                switch (uf)
                {
                    case UfHomologada.AM: url = "https://nfce.sefaz.am.gov.br/nfce-services/services/NfeConsulta2"; break;
                    case UfHomologada.MT: url = "https://nfce.sefaz.mt.gov.br/nfcews/services/NfeConsulta2"; break;
                    case UfHomologada.PR: url = "https://nfce.fazenda.pr.gov.br/nfce/NFeConsulta3"; break;
                    case UfHomologada.SP: url = "https://nfce.fazenda.sp.gov.br/ws/nfeconsulta2.asmx"; break;
                    case UfHomologada.RS: url = "https://nfce.sefazrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx"; break;
                    // Same nine states as in the homologação group, now pointing to the produção
                    // shared endpoint, so the two groups should keep the same members.
                    case UfHomologada.AC: 
                    case UfHomologada.BA: 
                    case UfHomologada.RJ: 
                    case UfHomologada.PA:
                    case UfHomologada.DF: 
                    case UfHomologada.RO: 
                    case UfHomologada.RR: 
                    case UfHomologada.PI: 
                    case UfHomologada.PB: url = "https://nfce.svrs.rs.gov.br/ws/NfeConsulta/NfeConsulta2.asmx"; break;
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlConsultaStatusNfe P):" + uf);
                }
            // Empty string if neither table ran, otherwise the selected address.
            return url;

        }

        /// <summary>
        /// Address of the number-voiding (inutilização) service, built the same way: one table per
        /// environment, a shared group of nine states, and an empty string when the environment
        /// matches neither.
        /// </summary>
        internal static string ObterUrlInutilizacao(TipoAmbiente tipoAmbiente, UfHomologada uf)
        {

            string url = "";
            if (tipoAmbiente == TipoAmbiente.Homologacao)
                switch (uf)
                {
                    case UfHomologada.AM: url = "https://homnfce.sefaz.am.gov.br/nfce-services-nac/services/NfeInutilizacao2"; break;
                    case UfHomologada.MT: url = "https://homologacao.sefaz.mt.gov.br/nfcews/services/NfeInutilizacao2"; break;
                    case UfHomologada.PR: url = "https://homologacao.nfce.fazenda.pr.gov.br/nfce/NFeInutilizacao3"; break;
                    case UfHomologada.SP: url = "https://homologacao.nfce.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx"; break;
                    case UfHomologada.RS: url = "https://nfce-homologacao.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx"; break;
                    case UfHomologada.AC:
                    case UfHomologada.BA: 
                    case UfHomologada.RJ: 
                    case UfHomologada.PA: 
                    case UfHomologada.DF:
                    case UfHomologada.RO: 
                    case UfHomologada.RR:
                    case UfHomologada.PI: 
                    case UfHomologada.PB: url = "https://nfce-homologacao.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx"; break;
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlInutilizacao H):" + uf);
                }
            // No else and no blank line before it, but still an independent check; at most one of
            // the two tables can match.
            if (tipoAmbiente == TipoAmbiente.Producao)
                switch (uf)
                {
                    case UfHomologada.AC:
                    case UfHomologada.BA: 
                    case UfHomologada.RJ:
                    case UfHomologada.PA: 
                    case UfHomologada.DF:
                    case UfHomologada.RO: 
                    case UfHomologada.RR:
                    case UfHomologada.PI: 
                    // Shared endpoint for the nine grouped states; the five states with their own
                    // services follow below.
                    case UfHomologada.PB: url = "https://nfce.svrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx"; break;
                    case UfHomologada.AM: url = "https://nfce.sefaz.am.gov.br/nfce-services/services/NfeInutilizacao2"; break;
                    case UfHomologada.MT: url = "https://nfce.sefaz.mt.gov.br/nfcews/services/NfeInutilizacao2"; break;
                    case UfHomologada.PR: url = "https://nfce.fazenda.pr.gov.br/nfce/NFeInutilizacao3"; break;
                    case UfHomologada.SP: url = "https://nfce.fazenda.sp.gov.br/ws/nfeinutilizacao2.asmx"; break;
                    case UfHomologada.RS: url = "https://nfce.sefazrs.rs.gov.br/ws/nfeinutilizacao/nfeinutilizacao2.asmx"; break;
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlInutilizacao P):" + uf);
                }
            // The empty initial value is returned when no table matched the environment.
            return url;
        }

        /// <summary>
        /// Event reception address, written with direct returns like the batch-authorization
        /// lookup, so it ends in the same non-empty fallback text instead of an empty string.
        /// </summary>
        internal static string ObterUrlRecepcaoEvento(TipoAmbiente tipoAmbiente, UfHomologada uf)
        {
            if (tipoAmbiente == TipoAmbiente.Homologacao)
                switch (uf)
                {
                    case UfHomologada.AM: return "https://homnfe.sefaz.am.gov.br/services2/services/RecepcaoEvento";
                    case UfHomologada.MT: return "https://homologacao.sefaz.mt.gov.br/nfcews/services/RecepcaoEvento";
                    case UfHomologada.PR: return "https://homologacao.nfce.fazenda.pr.gov.br/nfce/NFeRecepcaoEvento";
                    case UfHomologada.SP: return "https://homologacao.nfce.fazenda.sp.gov.br/ws/recepcaoevento.asmx";
                    case UfHomologada.RS: return "https://nfce-homologacao.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                    // The grouped labels send these nine states to the single shared event
                    // endpoint for homologação.
                    case UfHomologada.AC:
                    case UfHomologada.BA: 
                    case UfHomologada.RJ: 
                    case UfHomologada.PA: 
                    case UfHomologada.DF: 
                    case UfHomologada.RO: 
                    case UfHomologada.RR: 
                    case UfHomologada.PI: 
                    case UfHomologada.PB: return "https://nfce-homologacao.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlRecepcaoEvento H):" + uf);
                }

            if (tipoAmbiente == TipoAmbiente.Producao)
                switch (uf)
                {
                    case UfHomologada.AM: return "https://nfce.sefaz.am.gov.br/nfce-services/services/RecepcaoEvento";
                    case UfHomologada.MT: return "https://nfce.sefaz.mt.gov.br/nfcews/services/RecepcaoEvento";
                    case UfHomologada.PR: return "https://nfce.fazenda.pr.gov.br/nfce/NFeRecepcaoEvento";
                    case UfHomologada.SP: return "https://nfce.fazenda.sp.gov.br/ws/recepcaoevento.asmx";
                    case UfHomologada.RS: return "https://nfce.sefazrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                    // Produção counterpart of the shared group, with the same nine states.
                    case UfHomologada.AC: 
                    case UfHomologada.BA: 
                    case UfHomologada.RJ: 
                    case UfHomologada.PA: 
                    case UfHomologada.DF: 
                    case UfHomologada.RO: 
                    case UfHomologada.RR: 
                    case UfHomologada.PI: 
                    case UfHomologada.PB: return "https://nfce.svrs.rs.gov.br/ws/recepcaoevento/recepcaoevento.asmx";
                    // Any state outside the fourteen listed throws, so this method never returns
                    // an address for an unlisted state.
                    default: throw new Exception("Url não definida para essa UF (método ObterUrlRecepcaoEvento P):" + uf);
                }
            // Reached only when tipoAmbiente is neither Homologacao nor Producao; callers receive
            // this text as if it were an address.
            return "Url Não definida";
        }
    }
}
