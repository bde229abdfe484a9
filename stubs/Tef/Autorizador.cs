// The card host behind the stand-in's TEF managers: it approves a purchase up to the card's limit
// (declines above it), keeps each transaction (NSU, authorisation, value, date, instalments, receipt), confirms or undoes
// it when the point of sale says so, and cancels a confirmed one found by NSU, value and date.
using System.Globalization;

namespace TefStandIn;

class Autorizador
{
    public class Transacao
    {
        public int Nsu;
        public string Autorizacao;
        public long Centavos;
        public DateTime Data;
        public bool Credito;
        public int Parcelas;
        public bool Confirmada, Desfeita, Cancelada;
        public Transacao Original; // num cancelamento, a compra cancelada
        public List<string> Comprovante = new();

        public string NsuTexto => Nsu.ToString("000000");
        public string Produto => Credito ? "VISA CREDITO" : "VISA ELECTRON";
        public const string Rede = "CIELO";

        /// <summary>Valor de cada parcela (a primeira leva o resto da divisão) e o vencimento, um mês após o outro.</summary>
        public IEnumerable<(int Seq, DateTime Vencimento, long Centavos)> ValoresParcelas() =>
            Enumerable.Range(1, Parcelas).Select(p => (p, Data.Date.AddMonths(p), Centavos / Parcelas + (p == 1 ? Centavos % Parcelas : 0)));
    }

    static readonly CultureInfo ptBR = CultureInfo.GetCultureInfo("pt-BR");
    readonly long limite;
    readonly List<Transacao> transacoes = new();
    int ultimoNsu;

    readonly bool credito;
    readonly int parcelas;

    public Autorizador(long limiteCentavos, bool credito, int parcelas)
    {
        limite = limiteCentavos;
        this.credito = credito;
        this.parcelas = parcelas;
    }

    public static string Reais(long centavos) => (centavos / 100m).ToString("N2", ptBR);

    /// <summary>Compra no cartão do cliente; null (com o motivo) quando recusada.</summary>
    public Transacao Comprar(long centavos, out string recusa)
    {
        lock (transacoes)
        {
            recusa = centavos <= 0 ? "VALOR INVALIDO" : centavos > limite ? "TRANSACAO NEGADA - LIMITE INSUFICIENTE" : null;
            if (recusa != null)
            {
                Log($"COMPRA {Reais(centavos)} recusada: {recusa}");
                return null;
            }
            var t = Nova(centavos);
            t.Credito = credito;
            t.Parcelas = credito ? Math.Max(1, parcelas) : 1;
            t.Comprovante.Add(credito ? "COMPROVANTE DE CREDITO" : "COMPROVANTE DE DEBITO");
            Corpo(t);
            if (t.Parcelas > 1)
                t.Comprovante.Add($"{t.Parcelas} PARCELAS DE R$ {Reais(t.ValoresParcelas().Last().Centavos)}");
            t.Comprovante.Add("TRANSACAO AUTORIZADA MEDIANTE SENHA");
            Log($"COMPRA NSU {t.NsuTexto} {Reais(centavos)} aprovada");
            return t;
        }
    }

    /// <summary>Cancela a compra confirmada de mesmo NSU, valor e data; null (com o motivo) quando não a encontra.</summary>
    public Transacao Cancelar(string nsu, long centavos, DateTime data, out string recusa)
    {
        lock (transacoes)
        {
            var original = transacoes.FirstOrDefault(t => t.Original == null && t.NsuTexto == nsu.Trim().PadLeft(6, '0')
                && t.Centavos == centavos && t.Data.Date == data.Date && t.Confirmada && !t.Desfeita && !t.Cancelada);
            recusa = original == null ? "TRANSACAO NAO ENCONTRADA" : null;
            if (original == null)
            {
                Log($"CANCELAMENTO NSU {nsu} {Reais(centavos)} recusado: {recusa}");
                return null;
            }
            var t = Nova(centavos);
            t.Credito = original.Credito;
            t.Original = original;
            t.Comprovante.Add("COMPROVANTE DE CANCELAMENTO");
            Corpo(t);
            t.Comprovante.Add($"NSU CANCELADO: {original.NsuTexto} DE {original.Data:dd/MM/yyyy}");
            Log($"CANCELAMENTO NSU {t.NsuTexto} da compra {original.NsuTexto} aprovado");
            return t;
        }
    }

    /// <summary>Confirmação (a compra ou o cancelamento vale) ou desfazimento (não vale) pedido pelo caixa.</summary>
    public void Confirmar(string nsu, bool confirmar)
    {
        lock (transacoes)
        {
            var t = transacoes.LastOrDefault(x => x.NsuTexto == nsu.Trim().PadLeft(6, '0'));
            if (t == null || t.Confirmada || t.Desfeita)
                return;
            if (confirmar)
            {
                t.Confirmada = true;
                if (t.Original != null) t.Original.Cancelada = true;
            }
            else
                t.Desfeita = true;
            Log($"{(confirmar ? "CONFIRMADA" : "DESFEITA")} NSU {t.NsuTexto}");
        }
    }

    /// <summary>Última transação confirmada (reimpressão).</summary>
    public Transacao Ultima()
    {
        lock (transacoes)
            return transacoes.LastOrDefault(t => t.Confirmada);
    }

    Transacao Nova(long centavos)
    {
        var t = new Transacao
        {
            Nsu = ++ultimoNsu,
            Autorizacao = Random.Shared.Next(100000, 1000000).ToString(),
            Centavos = centavos,
            Data = DateTime.Now
        };
        transacoes.Add(t);
        return t;
    }

    static void Corpo(Transacao t)
    {
        t.Comprovante.Add(t.Produto + " - " + Transacao.Rede);
        t.Comprovante.Add(t.Data.ToString("dd/MM/yyyy HH:mm:ss"));
        t.Comprovante.Add($"NSU: {t.NsuTexto}  AUT: {t.Autorizacao}");
        t.Comprovante.Add("VALOR: R$ " + Reais(t.Centavos));
    }

    /// <summary>O diário do autorizador, na saída de erros (os testes o leem).</summary>
    public static void Log(string texto)
    {
        Console.Error.WriteLine(texto);
    }
}
