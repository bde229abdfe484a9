// A TEF manager that exchanges IntPos.001 files with the point of sale (SiTef client, TEF Dial, TEF Disc, HiperCard:
// the same files, each in its folder). The point of sale writes <pasta>REQ\IntPos.001; the manager takes it, acknowledges
// with IntPos.Sts and, for a purchase (CRT), cancellation (CNC) or administrative function (ADM: reprint of the last
// receipt), answers in IntPos.001; CNF/NCN (confirm/undo) and ATV (is it running?) get the acknowledgement only.
// Under Mono a Windows path is the name of a file in the working directory, backslashes included. The stand-in runs in
// the point of sale's directory and uses its names: it reads <pasta>REQ\IntPos.001 and answers under <pasta>\RESP\, the
// name ClientSiTef reads the answers by (on Windows "C:\CLIENT\\RESP\" is "C:\CLIENT\RESP\").
using System.Globalization;
using System.Text;

namespace TefStandIn;

class GerenciadorArquivos
{
    readonly string pasta;
    readonly Autorizador autorizador;

    public GerenciadorArquivos(string pasta, Autorizador autorizador)
    {
        this.pasta = pasta;
        this.autorizador = autorizador;
        // as pastas que o caixa confere (REQ\, RESP\) e a que ele lista (\RESP\)
        foreach (string p in new[] { pasta + @"REQ\", pasta + @"RESP\", pasta + @"\RESP\" })
            Directory.CreateDirectory(p);
    }

    string Requisicao => pasta + @"REQ\IntPos.001";

    /// <summary>Atende a requisição pendente, se houver.</summary>
    public void Verificar()
    {
        if (!File.Exists(Requisicao))
            return;
        var campos = new Dictionary<string, string>();
        foreach (string linha in File.ReadAllLines(Requisicao, Encoding.Latin1))
            if (linha.Length >= 9 && linha[7] == ' ' && linha[8] == '=')
                campos[linha.Substring(0, 7)] = linha.Substring(9).Trim();
        File.Delete(Requisicao);

        string comando = Campo(campos, "000-000");
        Gravar("IntPos.Sts", new List<string> { "000-000 = " + comando, "001-000 = " + Campo(campos, "001-000"), "999-999 = 0" });
        Autorizador.Log($"{pasta} {comando}");

        List<string> resposta;
        switch (comando)
        {
            case "ATV":
                return;
            case "CNF":
            case "NCN":
                autorizador.Confirmar(Campo(campos, "012-000"), comando == "CNF");
                return;
            case "CRT":
                {
                    var t = autorizador.Comprar(Centavos(campos), out string recusa);
                    if (t == null)
                        resposta = Recusa(campos, "51", recusa);
                    else
                    {
                        var extras = new List<string> { "011-000 = " + (t.Credito ? "56" : "32") };
                        if (t.Parcelas > 1)
                        {
                            extras.Add("017-000 = 1");
                            extras.Add("018-000 = " + t.Parcelas);
                            extras.AddRange(t.ValoresParcelas().Select(p => $"019-{p.Seq:000} = {p.Vencimento:ddMMyyyy}"));
                            extras.AddRange(t.ValoresParcelas().Select(p => $"020-{p.Seq:000} = {Autorizador.Reais(p.Centavos)}"));
                        }
                        resposta = Aprovada(campos, t, t.Comprovante, extras);
                    }
                    break;
                }
            case "CNC":
                {
                    DateTime.TryParseExact(Campo(campos, "022-000"), "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime data);
                    var t = autorizador.Cancelar(Campo(campos, "012-000"), Centavos(campos), data, out string recusa);
                    resposta = t == null ? Recusa(campos, "25", recusa) : Aprovada(campos, t, t.Comprovante,
                        new List<string> { "025-000 = " + t.Original.NsuTexto, "026-000 = " + t.Original.Data.ToString("ddMMHHmmss") });
                    break;
                }
            case "ADM":
                {
                    var t = autorizador.Ultima();
                    resposta = t == null ? Recusa(campos, "12", "NAO HA TRANSACAO PARA REIMPRIMIR")
                        : Aprovada(campos, t, new[] { "REIMPRESSAO" }.Concat(t.Comprovante).ToList(), new List<string>());
                    break;
                }
            default:
                resposta = Recusa(campos, "12", "OPERACAO NAO SUPORTADA");
                break;
        }
        Gravar("IntPos.001", resposta);
    }

    static string Campo(Dictionary<string, string> campos, string codigo) => campos.TryGetValue(codigo, out string v) ? v : "";

    static long Centavos(Dictionary<string, string> campos) => long.TryParse(Campo(campos, "003-000"), out long c) ? c : 0;

    static List<string> Cabecalho(Dictionary<string, string> campos)
    {
        var linhas = new List<string> { "000-000 = " + Campo(campos, "000-000"), "001-000 = " + Campo(campos, "001-000") };
        if (campos.ContainsKey("002-000")) linhas.Add("002-000 = " + Campo(campos, "002-000"));
        return linhas;
    }

    static List<string> Recusa(Dictionary<string, string> campos, string status, string mensagem)
    {
        var linhas = Cabecalho(campos);
        linhas.Add("009-000 = " + status);
        linhas.Add("030-000 = " + mensagem);
        linhas.Add("999-999 = 0");
        return linhas;
    }

    static List<string> Aprovada(Dictionary<string, string> campos, Autorizador.Transacao t, List<string> comprovante, List<string> extras)
    {
        var linhas = Cabecalho(campos);
        linhas.Add("003-000 = " + t.Centavos);
        linhas.Add("009-000 = 0");
        linhas.Add("010-000 = " + t.Produto);
        linhas.Add("010-001 = " + Autorizador.Transacao.Rede);
        linhas.Add("012-000 = " + t.NsuTexto);
        linhas.Add("013-000 = " + t.Autorizacao);
        linhas.AddRange(extras);
        linhas.Add("022-000 = " + t.Data.ToString("ddMMyyyy"));
        linhas.Add("023-000 = " + t.Data.ToString("HHmmss"));
        linhas.Add("027-000 = " + t.NsuTexto + t.Data.ToString("ddMMyyyyHHmmss"));
        linhas.Add("028-000 = " + comprovante.Count);
        for (int i = 0; i < comprovante.Count; i++)
            linhas.Add($"029-{i + 1:000} = \"{comprovante[i]}\"");
        linhas.Add("030-000 = TRANSACAO APROVADA");
        linhas.Add("999-999 = 0");
        return linhas;
    }

    /// <summary>Grava a resposta de uma vez (o caixa a lê assim que ela existe).</summary>
    void Gravar(string nome, List<string> linhas)
    {
        string arquivo = pasta + @"\RESP\" + nome;
        File.WriteAllLines(arquivo + ".tmp", linhas, Encoding.Latin1);
        File.Move(arquivo + ".tmp", arquivo, true);
    }
}
