using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Data.OleDb;
using System.Data;


namespace JalbeRix.DAL
{
    public class daoFormasPgto
    {


        /// <summary>
        /// Função criada para cuidar da string de connecção.
        /// </summary>        
        private static List<FormasPgto> _buscaFormaPagamento()
        {
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                // Only active payment forms are listed.
                var lista = from pgto in bd.FormasPgto where pgto.Inativa == false select pgto;
                return lista.ToList();
            }
        }

        /// <summary>
        /// Trás todas as Formas de Pagamento.
        /// </summary>        
        public static List<FormasPgto> BuscaFormaPagamento()
        {
            return daoUtil.TrataErroSQL(() => _buscaFormaPagamento());
        }

        /// <summary>
        /// Utiliza a busca principal mas retorna apenas o primeiro resultado que engloba o valor "id"
        /// Pode retornar nulo.
        /// </summary>        
        public static FormasPgto BuscaFormaPagamento(int id)
        {
            // Loads every active form and filters in memory. Returns null when no code matches.
            return daoUtil.TrataErroSQL(() => _buscaFormaPagamento()).Where(pgto => pgto.CodForma == id).FirstOrDefault();
        }

        /// <summary>
        /// Busca a Forma de Pagamento pelo nome.
        /// Pode retornar nulo.
        /// </summary>        
        public static FormasPgto BuscaFormaPagamento(string nomeFormaPgto)
        {
            // The comparison ignores case and surrounding spaces. nomeFormaPgto must not be null,
            // since ToUpper is called on it.
            return daoUtil.TrataErroSQL(() => _buscaFormaPagamento()).Where(pgto => pgto.DescForma.ToUpper().Trim() == nomeFormaPgto.ToUpper().Trim()).FirstOrDefault();
        }

        public static AdministradoraCDC BuscaAdministradoraCDC(int? codAdm)
        {
            // A null code returns null without querying.
            if (!codAdm.HasValue)
                return null;

            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                return bd.AdministradoraCDC.Where(a => a.CodigoAdministradora == codAdm).FirstOrDefault();
            }
        }

        /// <summary>
        /// Busca uma administradora CDC usando o id por parâmetro.
        /// </summary>        
        public static AdministradoraCDC BuscarAdministradoraPorId(int id)
        {
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                var busca = bd.AdministradoraCDC
                    .Where(admCDC => admCDC.CodigoAdministradora == id)
                    .Select(admCDC => admCDC).FirstOrDefault();
                return busca;
            }
        }

        /// <summary>
        /// The aliases below share the value of the member they name and compare equal to it.
        /// NaoForem is 0, a value no other member uses.
        /// </summary>
        public enum TipoFormaPagamento
        {
            Dinheiro = 1,
            Cheque = 2,
            CartaoCredito = 3,
            CartaoDebito = 4,
            CreditoLoja = 5,
            ValeAlimentacao = 10,
            ValeRefeicao = 11,
            ValePresente = 12,
            ValeCombustivel = 13,
            Duplicata = 14,
            Boleto = 15,
            Deposito = 16,
            PIX = 17,
            Transferencia = 18,
            ProgramaFidelidade = 19,
            SemPagamento = 90,
            Outros = 99,

            // Grafias usadas pelos TEFs do 006
            NaoForem = 0,
            CreditoVista = CartaoCredito,
            CARTAO_CREDITO = CartaoCredito,
            DebitoVista = CartaoDebito,
            CARTAO_DEBITO = CartaoDebito,
            VoucherAlimentacao = ValeAlimentacao,
        }
    }
}
