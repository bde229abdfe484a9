/*
 * Declares the members a sale-document emitter must supply: loading, finalizing, saving,
 * cancelling and printing a sale, and returning its identifiers, number, series and protocol; the
 * interface itself enforces no call order.
 */
using ImpressaoNaoFiscal.Infra;
using JalbeRix.DAL;

namespace JetLojaVenda.Class.CFe
{
    public interface iCFe
    {
        int Id_VendaSQL { get; set; }
        CodigoModeloDocumento codigoModeloDocumento { get; set; }
        DadosEquipamento DadosEquipamento { get; set; }
        bool EmissorAtivo();
        bool CarregarVenda(boVenda oVenda);
        /// <summary>
        /// A call passing only the sale binds to the one-parameter overload above, because C#
        /// prefers the candidate that needs no default argument filled in.
        /// </summary>
        bool CarregarVenda(boVenda oVenda, object pedido = null);
        bool CancelarVendaXML(string xml);
        bool CancelarVendaXML(int idVenda, string justificativa);
        bool FinalizarVenda();
        bool SalvarSQL();
        bool SalvarXMLSQL(string xml);
        void CopiarVendaErroSQL();

        void Imprimir(NaoFiscalBase impressora = null);
        string IdentificadorVenda();
        string ChaveDeAcesso();
        int NumeroNF();
        int SerieNF();
        string Protocolo();
    }
}
