/*
 * Hands out the next document number and series for a model from the stored procedure, with a
 * random eight-digit security key. When the procedure fails for lack of a sequence row, it creates
 * that model's row on first use. It also holds one shared instance of several data-access classes,
 * so callers reuse them and any state they keep, such as the parameter cache in daoParamGeral, for
 * the life of the process.
 */
using JalbeRix.DAL;
using NtClass;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
namespace JalbeRix.DAL
{
    public static class daoRetaguarda
    {
        /// <summary>
        /// Enumerador dos modelos de cupons
        /// </summary>
        public enum CodigoSequencial_Modelo { NFCe = 65, PreNFe = -1, FundoDeCaixa = -3, SeqCatraca = -10, PosControleIdCobranca = -11 }

        public class CodigoSequencial_Result
        {
            public int Codigo { get; set; }
            public int Serie { get; set; }
            public int ChaveSeguranca { get; set; }
        }

        public static daoRetaguarda.CodigoSequencial_Result CodigoSequencial(CodigoSequencial_Modelo modelo)
        {
            return CodigoSequencial((int)modelo);
        }
        /// <summary>
        /// Retorna o número do cupom e o número da série
        /// </summary>
        /// <param name="modelo">Modelo do cupom fiscal</param>
        /// <returns></returns>
        public static daoRetaguarda.CodigoSequencial_Result CodigoSequencial(int modelo)
        {
            // Codigo and Serie start at 0 and stay 0 only when the procedure returns no row; a new
            // key is drawn on every call, including each recursive retry.
            CodigoSequencial_Result ret = new CodigoSequencial_Result { Codigo = 0, Serie = 0, ChaveSeguranca = ChaveAleatoria() };


            using (var context = new Entities(WelroRelSQL.StringConnection()))
            {
                try {
                    var tabelaNfe = context.sp_GerarNumeracaoNFe(1, modelo, Login.Operador).FirstOrDefault();
                    if (tabelaNfe != null)
                    {
                        ret.Codigo = tabelaNfe.numNota.Value;
                        ret.Serie = tabelaNfe.numSerie.Value;
                        return ret;
                    }
                }
                catch (EntityCommandExecutionException ex)
                {
                    if (ex.InnerException is SqlException)
                    {
                        SqlException er = (SqlException)ex.InnerException;
                        // A severity 16 SQL error is treated as a missing sequence for this model;
                        // when a row for the model already exists, the error is rethrown below.
                        if (er.Errors[0].Class == 16) {
                            SequenciaNFe sequencia = context.SequenciaNFe.Where(sn => sn.modelo == modelo).FirstOrDefault();
                            if (sequencia == null) { //primeira emissão deste modelo no BD
                                sequencia = new SequenciaNFe
                                {
                                    modelo = modelo,
                                    ProximoNumeroNota = 1,
                                    ProximoNumeroSerie = 1
                                };
                                context.SequenciaNFe.Add(sequencia);
                                context.SaveChanges();
                                // Retries once the row is saved; a second severity 16 failure
                                // finds the row and rethrows, so the recursion goes at most one
                                // level deep.
                                return CodigoSequencial(modelo);//recursão
                            }

                        }
                    }
                    throw ex;
                }
                catch (System.Data.Entity.Core.EntityException ex1)
                {
                    if (ex1.InnerException != null) throw ex1.InnerException; throw;
                }
            }
            return ret;
        }

        private static int ChaveAleatoria()
        {
            byte[] bytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            // The remainder lies in 0 to 89999998, giving keys from 10000000 to 99999998; for
            // example a drawn value of 90000000 leaves remainder 1 and key 10000001.
            return 10000000 + (int)(BitConverter.ToUInt32(bytes, 0) % 89999999u);
        }

        public static daoFuncionarios Funcionarios = new daoFuncionarios();
        public static daoTurno Turnos = new daoTurno();
        public static daoParamGeral ParamGeral = new daoParamGeral();
        public static daoFormasPgto FormasPgto = new daoFormasPgto();
        public static daoTefVenda TefVenda = new daoTefVenda();
    }
}
