/*
 * Turns each spreadsheet row into a mercadoria. The code is looked up with
 * daoMercadorias.BuscaCodigoSQL, and an unknown code is registered with all mapped values. A known
 * code gets its description, price, NCM, tax rate and active flags updated before AlterarCadastro
 * saves it.
 */
using System;
using JalbeRix;
using JalbeRix.DAL;

namespace ImportarExcel{
    /// <summary>Importação de mercadorias: código novo é cadastrado, código existente tem descrição, preço, NCM e alíquota alterados.</summary>
    public class MercadoriaCfg : BaseImportarCfg{
        public MercadoriaCfg()
            : base("Mercadoria", new[] { "Código", "Descrição", "Preço Venda", "Unid. Medida", "NCM", "CST ICMS", "% ICMS" }, "Código", "Descrição"){
        }

        protected override void GravarRegistro(Func<string, string> valor){
            string codBar = valor("Código");
            decimal precoVenda;
            // An unparsable or empty price leaves precoVenda at 0, which a new item stores as is
            // but an update ignores.
            decimal.TryParse(valor("Preço Venda"), out precoVenda);
            string ncm = valor("NCM").Replace(".", "").Replace(" ", "");
            string cst = valor("CST ICMS");
            decimal? aliquotaICMS = null;
            decimal ali;
            if (decimal.TryParse(valor("% ICMS").Replace("%", ""), out ali)){
                // A rate given as a fraction is turned into a percentage: 0.18 becomes 18, while
                // 18 or 18% stays 18.
                if (ali > 0 && ali < 1) ali *= 100;
                aliquotaICMS = ali;
            }

            M_Item mitem = daoMercadorias.BuscaCodigoSQL(codBar, true);
            if (mitem == null){
                string sigla = valor("Unid. Medida");
                // The unit of measure is used only here, defaulting to UN when empty; updates
                // never change it.
                daoMercadorias.CadastrarNovaMercadoria(codBar, valor("Descrição"), precoVenda, "M", sigla == "" ? "UN" : sigla, aliquotaICMS, cst, ncm);
                return;
            }
            mitem.Mercadoria.descricao = valor("Descrição");
            if (precoVenda != 0)
                mitem.Mercadoria.venda = precoVenda;
            if (ncm != "")
                mitem.Mercadoria.clas_fisc = ncm;
            if (cst != "" || aliquotaICMS.GetValueOrDefault() != 0)
                mitem.Mercadoria.id_aliq = daoAliquotas.Get_IdAliq(aliquotaICMS, cst, false);
            mitem.Mercadoria.@operator = NtClass.Login.Operador;
            mitem.Mercadoria.dtmodify = DateTime.Now;
            mitem.inativa = false;
            mitem.Mercadoria.inativa = false;
            daoMercadorias.AlterarCadastro(mitem);
        }
    }
}
