/*
 * Records cash withdrawals and additions as FundoDeCaixa rows, with the movement kind carried only
 * by the sign of Valor. Withdrawals (sangria) are stored negative and additions (suprimento)
 * positive. Both go through daoUtil.TrataErroSQL into one private insert that takes its coo/cro
 * from daoRetaguarda's FundoDeCaixa sequence. The listings split rows back apart by that sign.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using ntClass.Extensions;
using NtClass;


namespace JalbeRix.DAL
{
    public class daoFundoDeCaixa
    {
        /// <summary>
        /// Process-wide and shared by every caller: the coo of the most recent insert that saved.
        /// </summary>
        public static int UltimoID;
        //Caso consiga inserir retorna verdadeiro.
        public static bool InserirSangria(int codForma, string descForma, decimal valor, DateTime dataEmisao, string texto, int turno, string operador, DateTime dtRef)
        {
            // The amount is negated, so a 50.00 withdrawal is saved as -50.00. A zero amount is
            // saved but appears in neither listing, since those test Valor < 0 and Valor > 0.
            return daoUtil.TrataErroSQL(() => InserirFundoDeCaixa(codForma, descForma, valor * -1, dataEmisao, texto, turno, operador, dtRef));
        }
        //Caso consiga inserir retorna verdadeiro.
        public static bool InserirSuprimento(int codForma, string descForma, decimal valor, DateTime dataEmisao, string texto, int turno, string operador, DateTime dtRef)
        {
            return daoUtil.TrataErroSQL(() => InserirFundoDeCaixa(codForma, descForma, valor, dataEmisao, texto, turno, operador, dtRef));
        }

        private static bool InserirFundoDeCaixa(int codForma, string descForma, decimal valor, DateTime dataEmisao, string texto, int turno, string operador, DateTime dtRef)
        {
            // The sequence is taken before the context opens; its Codigo becomes coo and its Serie
            // becomes cro.
            var DadoSeq = daoRetaguarda.CodigoSequencial(daoRetaguarda.CodigoSequencial_Modelo.FundoDeCaixa);
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                int Serie = DadoSeq.Serie;
                int Codigo = DadoSeq.Codigo;

                // CodForma is zero-padded to two digits (3 → "03"). DtRef keeps only the date.
                // id_emissor is the machine name padded or cut to exactly 8 characters ("CX1" →
                // "CX1" plus five spaces, "CAIXAFRENTE01" → "CAIXAFRE").
                FundoDeCaixa FundoDeCaixa = new FundoDeCaixa
                {
                    CodForma = codForma.ToString("00"),
                    coo = Codigo,
                    cro = Serie,
                    CRZ = 0,
                    DataEmissao = dataEmisao,
                    DescForma = descForma,
                    DtRef = dtRef.Date,
                    id_emissor = Environment.MachineName.PadRight(8, ' ').Substring(0, 8),
                    id_turno = turno,
                    obs = texto,
                    Valor = valor,
                    @operator = operador,
                };

                bd.FundoDeCaixa.Add(FundoDeCaixa);
                bd.SaveChanges();
                // Set only after SaveChanges succeeds, so a failed insert leaves the previous
                // value.
                UltimoID = Codigo;

                return true;
            }
        }

        public static List<FundoDeCaixa> ListarSangria(DateTime dia)
        {
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                // Compares DtRef exactly. DtRef is saved as a date, so callers must pass a
                // midnight value, as ListarFundos does with .Date.
                return bd.FundoDeCaixa.Where(x => x.DtRef == dia && x.Valor < 0).ToList();
            }
        }

        public static List<FundoDeCaixa> ListarSuprimento(DateTime dia)
        {
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                return bd.FundoDeCaixa.Where(x => x.DtRef == dia && x.Valor > 0).ToList();
            }
        }

        /// <summary>
        /// Withdrawals are added first, then additions. Operator and turno are filtered in memory,
        /// and the defaults "" and 0 match only rows holding exactly those values.
        /// </summary>
        public static ClassesAuxiliares.RelatorioFechamento_FundoDeCaixa ListarFundos(DateTime diaMovimento, string operador = "", int turno = 0)
        {
            var retorno = new ClassesAuxiliares.RelatorioFechamento_FundoDeCaixa();
            retorno.FundosDeCaixa = new List<FundoDeCaixa>();
            retorno.FundosDeCaixa.AddRange(ListarSangria(diaMovimento.Date).Where(fdc => fdc.@operator == operador && fdc.id_turno == turno).ToList());
            retorno.FundosDeCaixa.AddRange(ListarSuprimento(diaMovimento.Date).Where(fdc => fdc.@operator == operador && fdc.id_turno == turno).ToList());

            return retorno;
        }
    }
}
