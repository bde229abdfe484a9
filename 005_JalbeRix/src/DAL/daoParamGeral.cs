using System;
using System.Collections.Generic;
using System.Linq;

namespace JalbeRix.DAL
{
    /// <summary>
    /// Classe para acessar e fazer operações com a tabela Paramentros
    /// </summary>
    public class daoParamGeral
    {
        public const string pDIRETORIO_ORC_IMPORTACAO = "ARQ_ORC.DIR_IMPORT";
        public const string pDIRETORIO_ORC_EXPORTACAO = "ARQ_ORC.DIR_EXPORT";

        /// <summary>
        /// Filled by the first Load and kept for the life of the instance. Changing NumeroHD
        /// afterwards does not reload it.
        /// </summary>
        private List<Param_Geral> param_geral;
        private string numeroHD;

        /// <summary>
        /// Carrega conexão com o BD dentro do método e mante os dados na memória
        /// para agilizar os acessos subsequentes.
        /// </summary>
        /// <returns></returns>
        private bool Load()
        {
            //verifica se ja carregou a lista de parametros
            if (param_geral == null)
            {
                using (var context = new Entities(WelroRelSQL.StringConnection()))
                {
                    var hd = NumeroHD;
                    // Rows with an empty ntNumeroHD are shared by all HDs, so they load together
                    // with this HD's rows.
                    param_geral = context.Param_Geral.Where(p => 
                        (p.ntNumeroHD == hd || p.ntNumeroHD == "") 
                        && p.inativa == false
                    ).ToList();
                }
            }
            return true;
        }

        public daoParamGeral()
        {
        }

        /// <summary>
        /// Lista Parametros por NumeroHD
        /// </summary>
        /// <param name="numeroHD">Número do HD</param>
        /// <returns>Returna Parametros na forma de lista</returns>
        public List<Param_Geral> ListaParametros(string numeroHD)
        {
            // Queries the database on every call and does not use or fill the cached list.
            using (var context = new Entities(WelroRelSQL.StringConnection()))
            {
                return context.Param_Geral.Where(p => 
                    (p.ntNumeroHD == numeroHD || p.ntNumeroHD == "") 
                    && p.inativa == false
                ).ToList();
            }
        }

        /// <summary>
        /// Filled lazily from ProtNt.dadosProtecao.NumeroHD when empty. Setting null or "" makes
        /// the next read fetch it again.
        /// </summary>
        public string NumeroHD { get {
                if (string.IsNullOrEmpty(numeroHD)) numeroHD = NtClass.ProtNt.dadosProtecao.NumeroHD;
                return numeroHD;
            } set {
                numeroHD = value;
            }
        }

        /// <summary>
        /// Lê o valor de um parametro
        /// </summary>
        /// <param name="nomeParametro">Nome definido do parametro</param>
        /// <returns>Retorna parametro em formato sting</returns>
        public string LerParametro(string nomeParametro)
        {
            //Carrega a lista de parametros na memória
            if (!daoUtil.TrataErroSQL<bool>(() => Load()))
                throw new Exception("Falha de comunicação com o servidor "+WelroRelSQL.Servidor);

            //busca o parametro, caso não encontre retorna uma string vazia
            var sp = param_geral.Where(p => p.NomeParametro.ToUpper() == nomeParametro.ToUpper()).FirstOrDefault();
            // Names are matched after ToUpper, so case is ignored. If a name exists both for this
            // HD and as shared, the first one loaded wins.
            if (sp == null) {
                // Callers cannot tell a missing parameter from one whose value is empty.
                return "";
            }else
                return sp.ValorParam.Substring(1).Trim(); //remove primeiro char
        }

        /// <summary>
        /// EXPERIMENTAL
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="valorParametro"></param>
        public void GravarParametro<T>(T valorParametro)
        {
            if (valorParametro is int) { }
        }

        public void GravarParametro(string nomeParametro, object valorParametro, string numeroHD = "")
        {
            string valorConvertido = "";
            if (valorParametro is int) { }
            using (var context = new Entities(WelroRelSQL.StringConnection()))
            {
                var sp = context.Param_Geral
                    .Where(p => p.NomeParametro == nomeParametro 
                    && (p.ntNumeroHD == numeroHD || p.ntNumeroHD == "") && p.inativa == false)
                    .FirstOrDefault();

                if (sp == null) sp = new Param_Geral();
                sp.ntNumeroHD = numeroHD;//HD a ser gravado, em branco não filtrado pelo numero do HD
                sp.ValorParam = valorConvertido;
            }
        }
    }
}
