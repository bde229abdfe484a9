/*
 * Looks up tax rate (Aliquota) rows: all of them, one by id, or one matching an ICMS percentage
 * and a CST/CSOSN code. The matching search first tries an exact pair among active ICMS or ISSQN
 * rows. When that fails for ICMS, it maps the code between CSOSN and CST numbering and tries
 * again. The emitter's CRT chooses the direction of that mapping.
 */
using NtClass.Code;
using ntClass.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalbeRix.DAL
{
    public class daoAliquotas
    {

        public static List<Aliquota> ListaAliquotas()
        {
            using (var ctx = new JalbeRix.Entities(JetLojaSQL.StringConnection()))
            {
                return ctx.Aliquota.ToList();
            }
        }

        public static Aliquota BuscaAliquota(int idAliq)
        {
            using (var ctxdb = new JalbeRix.Entities(JetLojaSQL.StringConnection()))
            {
                return ctxdb.Aliquota.Where(a => a.id_aliq == idAliq).FirstOrDefault();
            }
        }

        /// <summary>
        /// Busca id de uma aliquota
        /// </summary>
        /// <param name="porcentagemIcms">Porcentagem de ICMS</param>
        /// <param name="cst_csosn">CST ou CSOSN</param>        
        public static Int32? Get_IdAliq(Decimal? porcentagemIcms, String cst_csosn, Boolean isServico = false)
        {
            // Null inputs become 0 and an empty code. When both are empty there is nothing to
            // match, so null is returned before any query.
            porcentagemIcms = porcentagemIcms ?? 0;
            cst_csosn = (cst_csosn ?? "").Trim();

            if (String.IsNullOrWhiteSpace(cst_csosn) && porcentagemIcms == 0)
                return null;

            using (var ctx = new JalbeRix.Entities(JetLojaSQL.StringConnection()))
            {

                var lista = new List<Aliquota>();

                // Active rows of the requested type are loaded into memory, comparing the type
                // text case-insensitively. All later matching runs over this list.
                if (isServico)
                    lista = ctx.Aliquota.Where(iss => iss.inativa == false && iss.tipo.ToUpper().Contains("ISSQN")).ToList();
                else
                    lista = ctx.Aliquota.Where(iss => iss.inativa == false && iss.tipo.ToUpper().Contains("ICMS")).ToList();

                // The stored cst is compared untrimmed against the trimmed input, and the stored
                // Valor must equal the percentage.
                var aliq = (from a in lista where (a.Valor == porcentagemIcms && a.cst == cst_csosn) select a).FirstOrDefault();

                if (aliq != null)
                    return aliq.id_aliq;

                if (!isServico)
                {
                    if (ParametrosSQL.Emitente.CRT.Valor.InList(new[] { 1, 4 })) //Simples nacional
                    {
                        // Only the last three characters are kept, so a four-character code such
                        // as "1102" is reduced to "102".
                        if (cst_csosn.Length > 3)
                            cst_csosn = cst_csosn.Substring(cst_csosn.Length - 3, 3);

                        Int32 r;
                        // Prefixing "0" lets an empty code parse as 0. A non-numeric code ends the
                        // search with null.
                        if (!Int32.TryParse("0" + cst_csosn, out r))
                            return null;

                        // A value of 100 or more is already CSOSN-style, so it is tried by code
                        // alone, ignoring the percentage.
                        if (r >= 100)
                        {
                            aliq = (from a in lista where (a.cst == cst_csosn) select a).FirstOrDefault();
                            if (aliq != null)
                                return aliq.id_aliq;
                        }

                        string cstEquivalente = "";

                        // Codes are mapped to a CSOSN equivalent. For example, "060" ends with
                        // "60" and maps to "500". An empty code gives r == 0 and maps to "102".
                        // "101" and "102" map to each other.
                        if (cst_csosn.EndsWith("60") || cst_csosn.EndsWith("10"))
                            cstEquivalente = "500";
                        else if (r == 0 || cst_csosn.EndsWith("20") || cst_csosn.Equals("101"))
                            cstEquivalente = "102";
                        else if (cst_csosn.EndsWith("40") || cst_csosn.EndsWith("41"))
                            cstEquivalente = "300";
                        else if (cst_csosn.Equals("102"))
                            cstEquivalente = "101";

                        // The equivalent is matched on the trimmed stored code only, without the
                        // percentage. No equivalent leaves aliq null.
                        if (!String.IsNullOrWhiteSpace(cstEquivalente))
                            aliq = (from p in lista where (p.cst.Trim() == cstEquivalente) select p).FirstOrDefault();

                        if (aliq != null)
                            return aliq.id_aliq;
                    }
                    else//Lucro real
                    {
                        string cstEquivalente = "";

                        // This is the reverse mapping: "500" becomes "60". The match below uses
                        // EndsWith, so stored codes "060" and "160" both match "60", and the
                        // percentage must also be equal.
                        if (cst_csosn.EndsWith("500"))
                            cstEquivalente = "60";
                        else if (cst_csosn.EndsWith("102") || cst_csosn.EndsWith("101"))
                            cstEquivalente = "00";
                        else if (cst_csosn.EndsWith("300"))
                            cstEquivalente = "40";

                        if (!String.IsNullOrWhiteSpace(cstEquivalente))
                            aliq = (from p in lista where (p.cst.EndsWith(cstEquivalente) && p.Valor == porcentagemIcms) select p).FirstOrDefault();

                        if (aliq != null)
                            return aliq.id_aliq;
                    }
                }
                // Null also covers an ISSQN pair with no exact match and a code with no
                // equivalent.
                return null;
            }
        }
    }
}
