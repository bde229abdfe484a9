/*
 * Resolves an address from a postal code (CEP) and looks up IBGE municipality codes, both through
 * Util.LerDBF with a WHERE clause built as text. buscarEnderecoPorCep reads the first matching CEP
 * row by column position. It then calls buscarMunicipioIBGE with that row's state and city to fill
 * the municipality code. Single quotes are stripped from each value placed in a clause. Results
 * come back as the nested EnderecoCEP and MunicipioIBGE classes.
 */
using NtClass.Code;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace JalbeRix.DAL
{
    public class daoCEP
    {
        /// <summary>
        /// Pesquisar endereço pelo CEP no NT.CEP
        /// </summary>
        /// <param name="cep">CEP a ser usado na pesquisa</param>
        /// <returns>Caso encontre retorna EnderecoCEP, com o código do município IBGE se encontrado; caso não encontre, retorna null</returns>
        public static EnderecoCEP buscarEnderecoPorCep(string cep)
        {
            EnderecoCEP retorno = null;

            // cep.Replace runs before the blank check, so a null cep throws. A value made only of
            // dashes skips the lookup and returns null.
            if (!String.IsNullOrWhiteSpace(cep.Replace("-", "")))
            {                
                // The cep is compared as given, with any dash kept. Only quotes are removed.
                DataTable dt = Util.LerDBF(@"..\cep\ntcep", "*", "WHERE Cep_cep9 = '" + cep.Replace("'", "") + "'");

                if (dt.Rows.Count > 0)
                {
                    retorno = new EnderecoCEP();

                    retorno.CEP = cep;
                    // Columns are read by position: 1 is the street, 2 the district, 3 the city
                    // and 4 the state. Column 0 is not read.
                    retorno.Logradouro = dt.Rows[0][1].ToString().Trim();
                    retorno.Bairro = dt.Rows[0][2].ToString().Trim();
                    retorno.Cidade = dt.Rows[0][3].ToString().Trim();
                    retorno.UF = dt.Rows[0][4].ToString().Trim();

                    List<MunicipioIBGE> munic = buscarMunicipioIBGE(retorno.UF, retorno.Cidade);
                    // Only the first municipality found is used. When none matches,
                    // CodigoMunicipioIBGE stays null.
                    if (munic.Count > 0)
                        retorno.CodigoMunicipioIBGE = munic.First().CodigoIBGE;
                }
            }
            return retorno;
        }

        public static List<MunicipioIBGE> buscarMunicipioIBGE()
        {
            // Empty filters produce an empty criterion, so this overload returns every row of the
            // municipality table.
            return buscarMunicipioIBGE("", "");
        }

        public static List<MunicipioIBGE> buscarMunicipioIBGE(string uf, string cidade)
        {
            List<MunicipioIBGE> retorno = new List<MunicipioIBGE>();

            String criterio = "";

            if (!String.IsNullOrWhiteSpace(uf))
                criterio += " AND uf = '" + uf.Trim().ToUpper().Replace("'", "") + "' ";

            if (!String.IsNullOrWhiteSpace(cidade))
                criterio += " AND nome = '" + Util.TiraAcentos(cidade.Trim().ToUpper()).Replace("'", "") + "' ";

            // Each filter starts with AND, and only the first occurrence is replaced. So " AND uf
            // = 'SP'  AND nome = 'X' " becomes " WHERE uf = 'SP'  AND nome = 'X' ". A lone city
            // filter becomes " WHERE nome = ... ".
            Regex regex = new Regex(Regex.Escape("AND"));
            criterio = regex.Replace(criterio, "WHERE", 1);

            var dtMunic = Util.LerDBF(@"..\comum\municipios", "*", criterio);

            for (int i = 0; i < dtMunic.Rows.Count; i++)
            {
                // Municipality columns are 0 state, 1 IBGE code and 2 name.
                var i1 = new MunicipioIBGE()
                {
                    CodigoIBGE = dtMunic.Rows[i][1].ToString().Trim(),
                    UF = dtMunic.Rows[i][0].ToString().Trim(),
                    NomeMunicipio = dtMunic.Rows[i][2].ToString().Trim()
                };
                retorno.Add(i1);
            }
            return retorno;
        }

        public static List<MunicipioIBGE> buscarMunicipioIBGE(string codigoIbge)
        {
            List<MunicipioIBGE> retorno = new List<MunicipioIBGE>();

            // Blank codes and codes made only of zeros, such as "0000000", return an empty list
            // without reading the table.
            if (String.IsNullOrWhiteSpace(codigoIbge) || String.IsNullOrWhiteSpace(codigoIbge.Replace("0", "")))
                return retorno;

            String criterio = " WHERE codigo = '" + codigoIbge.Replace("'", "") + "'";

            var dtMunic = Util.LerDBF(@"..\comum\municipios", "*", criterio);

            for (int i = 0; i < dtMunic.Rows.Count; i++)
            {
                var i1 = new MunicipioIBGE()
                {
                    CodigoIBGE = dtMunic.Rows[i][1].ToString().Trim(),
                    UF = dtMunic.Rows[i][0].ToString().Trim(),
                    NomeMunicipio = dtMunic.Rows[i][2].ToString().Trim()
                };
                retorno.Add(i1);
            }
            return retorno;
        }

        /// <summary>
        /// Numero and Complemento are never filled by the lookups in this class.
        /// </summary>
        public class EnderecoCEP
        {
            public string CEP { get; set; }
            public string Logradouro { get; set; }
            public string Numero { get; set; }
            public string Complemento { get; set; }
            public string CodigoMunicipioIBGE { get; set; }
            public string Bairro { get; set; }
            public string Cidade { get; set; }
            public string UF { get; set; }
        }

        public class MunicipioIBGE
        {
            public string CodigoIBGE { get; set; }
            public string UF { get; set; }
            public string NomeMunicipio { get; set; }            
        }
    }
}
