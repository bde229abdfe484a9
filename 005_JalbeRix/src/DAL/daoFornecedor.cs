/*
 * Looks up suppliers by code, by name or by CPF/CNPJ, each call opening and disposing its own
 * context. BuscaPorCpfCnpj strips separators first and treats short all-digit input as a supplier
 * code, delegating to BuscaPorCodigo. The prefix search works on the raw text as given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NtClass.Code;
using ntClass.Extensions;
using System.Data.SqlClient;

namespace JalbeRix.DAL
{
    public static class daoFornecedor
    {

        /// <summary>
        /// Busca o fornecedor pelo código do fornecedor.
        /// </summary>
        public static Fornecedor BuscaPorCodigo(int id_fornec)
        {
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                var forncedor = (from i in bd.Fornecedor where i.Cod_Fornecedor.Equals(id_fornec) select i).FirstOrDefault();
                return forncedor;
            }
        }

        /// <summary>
        /// Busca todos os fornecedores pelo nome do fornecedor.
        /// </summary>
        public static List<Fornecedor> BuscaPorNome(string nome, bool apenasTransportadora = false)
        {
            // Both the argument and Nome_Fornecedor are uppercased, so the Contains test is a
            // case-insensitive substring match.
            nome = nome.ToUpper();
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                nome = nome.ToUpper();
                // With the flag set, only rows whose Transportadora is true are returned.
                if (apenasTransportadora)
                {
                    return (from i in bd.Fornecedor where i.Nome_Fornecedor.ToUpper().Contains(nome) && i.Transportadora == true select i).ToList();
                }
                else
                {
                    return (from i in bd.Fornecedor where i.Nome_Fornecedor.ToUpper().Contains(nome) select i).ToList();
                }
            }
        }


        /// <summary>
        /// Busca um fornecedor na base pelo CPF/CNPJ ou pelo código.
        /// Caso não encontre retorna nulo.
        /// </summary>        
        public static Fornecedor BuscaPorCpfCnpj(string Cpf_Cnpj)
        {
            // Passes the input through ChrTran with '/', '\', '.', '-' and space as the characters
            // to drop and an empty replacement.
            Cpf_Cnpj = NtClass.Code.Util.ChrTran(Cpf_Cnpj, "/\\.- ", "");
            // Short numeric input is taken as a code. "123456" (6 characters) looks up
            // Cod_Fornecedor 123456. "1234567" skips this branch and is matched as a CPF/CNPJ.
            if (Cpf_Cnpj.Length <= 6 && Cpf_Cnpj.IsInteger())
                return BuscaPorCodigo(Convert.ToInt32(Cpf_Cnpj));
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                // Exact comparison of the stripped text with the stored Cpf_Cnpj; null if nothing
                // matches.
                var forncedor = (from i in bd.Fornecedor where i.Cpf_Cnpj.Equals(Cpf_Cnpj) select i).FirstOrDefault();
                return (forncedor);
            }
        }

        /// <summary>
        /// Busca os fornecedores cujo CPF/CNPJ começa com o valor informado.
        /// </summary>        
        public static List<Fornecedor> BuscaPorCpfCnpj_incompleto(string Cpf_Cnpj)
        {
            using (var bd = new Entities(WelroRelSQL.StringConnection()))
            {
                // Prefix match on the unstripped argument. Rows with a null Cpf_Cnpj are excluded.
                var forncedor = (from c in bd.Fornecedor where c.Cpf_Cnpj != null && c.Cpf_Cnpj.StartsWith(Cpf_Cnpj) select c).ToList();
                return forncedor;
            }
        }
    }
}
