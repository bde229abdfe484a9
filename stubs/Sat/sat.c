/*
 * Stand-in for the SAT CF-e device and its maker's library "Sat.dll" (imported by DllPadrao in 008/009; Mono
 * loads it as libSat.so). The entry points carry the names and C signatures of the SAT library (cdecl,
 * ANSI char* in, a char* reply that stays valid until the calling thread's next call; the caller frees nothing)
 * and answer in the pipe-separated formats and with the codes of the SAT specification. The device's state
 * (activation code, block, association with the commercial application, numbering, last sale, replies of the
 * last sessions, log) lives in files of the folder that SAT_DIRETORIO names (default: the current folder).
 */
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include "sat.h"

#define EXPORTA __attribute__((visibility("default")))
#define S(x) ((x) ? (x) : "")
#define SESSOES_GUARDADAS 50

/* ---------- texto ---------- */

void tx_addn(Texto *t, const char *s, size_t n)
{
    if (t->n + n + 1 > t->cap)
    {
        t->cap = (t->n + n + 1) * 2;
        t->p = realloc(t->p, t->cap);
    }
    memcpy(t->p + t->n, s, n);
    t->n += n;
    t->p[t->n] = 0;
}

void tx_add(Texto *t, const char *s)
{
    tx_addn(t, s, strlen(s));
}

void tx_fmt(Texto *t, const char *fmt, ...)
{
    va_list a;
    int n;
    va_start(a, fmt);
    n = vsnprintf(NULL, 0, fmt, a);
    va_end(a);
    tx_addn(t, "", 0);
    if (t->n + n + 1 > t->cap)
    {
        t->cap = (t->n + n + 1) * 2;
        t->p = realloc(t->p, t->cap);
    }
    va_start(a, fmt);
    vsnprintf(t->p + t->n, n + 1, fmt, a);
    va_end(a);
    t->n += n;
}

void tx_limpar(Texto *t)
{
    t->n = 0;
    if (t->p)
        t->p[0] = 0;
}

void tx_liberar(Texto *t)
{
    free(t->p);
    memset(t, 0, sizeof *t);
}

/* ---------- arquivos do equipamento ---------- */

static const char *arquivo(const char *nome)
{
    static char c[4096];
    const char *d = getenv("SAT_DIRETORIO");
    snprintf(c, sizeof c, "%s/%s", d && *d ? d : ".", nome);
    return c;
}

char *ler_arquivo(const char *nome)
{
    FILE *f = fopen(arquivo(nome), "rb");
    Texto t = { 0 };
    char b[8192];
    size_t n;
    if (!f)
        return NULL;
    tx_add(&t, "");
    while ((n = fread(b, 1, sizeof b, f)) > 0)
        tx_addn(&t, b, n);
    fclose(f);
    return t.p;
}

void gravar_arquivo(const char *nome, const char *conteudo)
{
    FILE *f = fopen(arquivo(nome), "wb");
    if (!f)
        return;
    fputs(conteudo, f);
    fclose(f);
}

/* ---------- estado: sat_estado.txt, chave=valor ---------- */

#define MAX_EST 64
static char *chaves[MAX_EST], *valores[MAX_EST];
static int nEst;

static int indice(const char *chave)
{
    int i;
    for (i = 0; i < nEst; i++)
        if (strcmp(chaves[i], chave) == 0)
            return i;
    return -1;
}

const char *est(const char *chave)
{
    int i = indice(chave);
    return i < 0 ? "" : valores[i];
}

void est_def(const char *chave, const char *valor)
{
    int i = indice(chave);
    if (i < 0)
    {
        if (nEst == MAX_EST)
            return;
        i = nEst++;
        chaves[i] = strdup(chave);
        valores[i] = NULL;
    }
    free(valores[i]);
    valores[i] = strdup(valor);
}

long est_long(const char *chave)
{
    return atol(est(chave));
}

void est_def_long(const char *chave, long valor)
{
    char b[32];
    snprintf(b, sizeof b, "%ld", valor);
    est_def(chave, b);
}

static void padrao(const char *chave, const char *valor)
{
    if (indice(chave) < 0)
        est_def(chave, valor);
}

static void carregar_estado(void)
{
    char *conteudo = ler_arquivo("sat_estado.txt"), *linha, *fim, *igual, agora[16], hoje[16], vence[16];
    time_t t = time(NULL);
    struct tm tm;

    while (nEst > 0)
        nEst--, free(chaves[nEst]), free(valores[nEst]);
    for (linha = conteudo; linha && *linha; linha = fim)
    {
        fim = strchr(linha, '\n');
        fim = fim ? (*fim = 0, fim + 1) : linha + strlen(linha);
        if ((igual = strchr(linha, '=')))
        {
            *igual = 0;
            est_def(linha, igual + 1);
        }
    }
    free(conteudo);

    /* equipamento novo: ativado, vinculado à software house de desenvolvimento da SEFAZ-SP */
    localtime_r(&t, &tm);
    strftime(agora, sizeof agora, "%Y%m%d%H%M%S", &tm);
    strftime(hoje, sizeof hoje, "%Y%m%d", &tm);
    snprintf(vence, sizeof vence, "%04d%.4s", tm.tm_year + 1900 + 5, hoje + 4);
    padrao("codigoAtivacao", getenv("SAT_CODIGO_ATIVACAO") && *getenv("SAT_CODIGO_ATIVACAO") ? getenv("SAT_CODIGO_ATIVACAO") : "12345678");
    padrao("codigoEmergencia", "87654321");
    padrao("ativado", "1");
    padrao("bloqueado", "0");
    padrao("numeroSerie", "900000001");
    padrao("cUF", "35");
    padrao("tpAmb", "2");
    padrao("versaoSB", "010000");
    padrao("versaoLayout", "00.08");
    padrao("cnpjSoftwareHouse", "16716114000172");
    padrao("assinaturaAC", "SGR-SAT SISTEMA DE GESTAO E RETAGUARDA DO SAT");
    padrao("cnpjContribuinte", "");
    padrao("xNome", "CONTRIBUINTE DE TESTE");
    padrao("xFant", "LOJA DE TESTE");
    padrao("xLgr", "RUA DE TESTE");
    padrao("nro", "100");
    padrao("xCpl", "");
    padrao("xBairro", "CENTRO");
    padrao("xMun", "SAO PAULO");
    padrao("CEP", "01001000");
    padrao("cRegTrib", "1");
    padrao("ultimoNCFe", "0");
    padrao("ultimaChave", "");
    padrao("ultimaCancelada", "0");
    padrao("ultimaSessaoFiscal", "");
    padrao("dhUltimoCFe", "");
    padrao("dhUltimaTransmissao", agora);
    padrao("certEmissao", hoje);
    padrao("certVencimento", vence);
}

static void salvar_estado(void)
{
    Texto t = { 0 };
    int i;
    tx_add(&t, "");
    for (i = 0; i < nEst; i++)
        tx_fmt(&t, "%s=%s\n", chaves[i], valores[i]);
    gravar_arquivo("sat_estado.txt", t.p);
    tx_liberar(&t);
}

/* ---------- sessões: respostas das últimas sessões, uma por linha em sat_sessoes.txt ---------- */

static char *buscar_sessao(int sessao)
{
    char *conteudo = ler_arquivo("sat_sessoes.txt"), *linha, *fim, *achada = NULL, prefixo[16];
    snprintf(prefixo, sizeof prefixo, "%06d|", sessao);
    for (linha = conteudo; linha && *linha; linha = fim)
    {
        fim = strchr(linha, '\n');
        fim = fim ? (*fim = 0, fim + 1) : linha + strlen(linha);
        if (strncmp(linha, prefixo, strlen(prefixo)) == 0)
        {
            free(achada);
            achada = strdup(linha);
        }
    }
    free(conteudo);
    return achada;
}

static void guardar_sessao(int sessao, const char *resposta)
{
    char *conteudo = ler_arquivo("sat_sessoes.txt"), *linha, *fim, *linhas[SESSOES_GUARDADAS], prefixo[16];
    int n = 0, i;
    Texto t = { 0 };
    snprintf(prefixo, sizeof prefixo, "%06d|", sessao);
    for (linha = conteudo; linha && *linha; linha = fim)
    {
        fim = strchr(linha, '\n');
        fim = fim ? (*fim = 0, fim + 1) : linha + strlen(linha);
        if (strncmp(linha, prefixo, strlen(prefixo)) == 0)
            continue;
        if (n == SESSOES_GUARDADAS - 1)
            memmove(linhas, linhas + 1, sizeof linhas[0] * --n);
        linhas[n++] = linha;
    }
    tx_add(&t, "");
    for (i = 0; i < n; i++)
        tx_fmt(&t, "%s\n", linhas[i]);
    tx_fmt(&t, "%s\n", resposta);
    gravar_arquivo("sat_sessoes.txt", t.p);
    tx_liberar(&t);
    free(conteudo);
}

/* ---------- resposta de cada chamada ---------- */

static pthread_mutex_t trava = PTHREAD_MUTEX_INITIALIZER;
static __thread Texto resposta;

static void comecar(void)
{
    pthread_mutex_lock(&trava);
    carregar_estado();
    tx_limpar(&resposta);
    tx_add(&resposta, "");
}

/* registra no log do equipamento, guarda a resposta da sessão e o estado */
static const char *terminar(int sessao, const char *funcao, int guardar)
{
    char agora[16], eeeee[8] = "";
    time_t t = time(NULL);
    struct tm tm;
    FILE *f;
    const char *p = strchr(resposta.p, '|');

    localtime_r(&t, &tm);
    strftime(agora, sizeof agora, "%Y%m%d%H%M%S", &tm);
    if (p)
        snprintf(eeeee, sizeof eeeee, "%.5s", p + 1);
    if ((f = fopen(arquivo("sat_log.txt"), "a")))
    {
        fprintf(f, "%s|%06d|%s|%s\n", agora, sessao, funcao, eeeee);
        fclose(f);
    }
    if (guardar)
        guardar_sessao(sessao, resposta.p);
    salvar_estado();
    pthread_mutex_unlock(&trava);
    return resposta.p;
}

/* numeroSessao|EEEEE|mensagem|cod|mensagemSEFAZ */
static void responder(int sessao, const char *eeeee, const char *mensagem)
{
    tx_fmt(&resposta, "%06d|%s|%s||", sessao, eeeee, mensagem);
}

/* erro de venda e cancelamento: numeroSessao|EEEEE|CCCC|mensagem|cod|mensagemSEFAZ */
static void responder_erro_fiscal(int sessao, const char *eeeee, const char *cccc, const char *mensagem)
{
    tx_fmt(&resposta, "%06d|%s|%s|%s||", sessao, eeeee, cccc, mensagem);
}

/* numeroSessao|EEEEE|CCCC|mensagem|cod|mensagemSEFAZ|CF-e em base64|timeStamp|chaveConsulta|valorTotalCFe|CPFCNPJValue|assinaturaQRCODE */
static void responder_emissao(int sessao, const char *eeeee, const char *mensagem, Emissao *e)
{
    tx_fmt(&resposta, "%06d|%s|0000|%s|||", sessao, eeeee, mensagem);
    base64((const unsigned char *)e->xml.p, e->xml.n, &resposta);
    tx_fmt(&resposta, "|%s|%s|%s|%s|%s", e->timeStamp, e->chave, e->vCFe, e->documentoDest, e->assinaturaQr.p);
}

static void registrar_emissao(Emissao *e, int venda)
{
    est_def("ultimoNCFe", e->nCFe);
    est_def("ultimaChave", e->chave + 3);
    est_def("dhUltimoCFe", e->timeStamp);
    est_def("dhUltimaTransmissao", e->timeStamp);
    est_def("ultimaCancelada", venda ? "0" : "1");
    if (venda)
        gravar_arquivo("sat_ultimo_cfe.xml", e->xml.p);
}

static int codigo_ok(const char *codigo)
{
    return codigo && strcmp(codigo, est("codigoAtivacao")) == 0;
}

int so_digitos(const char *s, size_t n)
{
    size_t i;
    for (i = 0; s[i]; i++)
        if (s[i] < '0' || s[i] > '9')
            return 0;
    return i == n;
}

/* ---------- funções do SAT ---------- */

EXPORTA const char *AtivarSAT(int numeroSessao, int subComando, const char *codigoDeAtivacao, const char *CNPJ, int cUF)
{
    comecar();
    (void)subComando;
    if (est_long("ativado"))
        responder(numeroSessao, "04003", "SAT já ativado.");
    else if (!so_digitos(S(CNPJ), 14))
        responder(numeroSessao, "04002", "SEFAZ não reconhece este SAT (CNPJ inválido).");
    else
    {
        est_def("ativado", "1");
        est_def("codigoAtivacao", S(codigoDeAtivacao));
        est_def("cnpjContribuinte", CNPJ);
        est_def_long("cUF", cUF);
        responder(numeroSessao, "04000", "Ativado corretamente.");
    }
    return terminar(numeroSessao, "AtivarSAT", 1);
}

EXPORTA const char *EnviarDadosVenda(int numeroSessao, const char *codigoDeAtivacao, const char *dadosVenda)
{
    Emissao e;
    comecar();
    memset(&e, 0, sizeof e);
    if (!est_long("ativado"))
        responder_erro_fiscal(numeroSessao, "06002", "0000", "SAT ainda não ativado.");
    else if (!codigo_ok(codigoDeAtivacao))
        responder_erro_fiscal(numeroSessao, "06001", "0000", "Código de ativação inválido.");
    else if (est_long("bloqueado"))
        responder_erro_fiscal(numeroSessao, "06006", "0000", "SAT bloqueado pelo contribuinte.");
    else
        switch (emitir_venda(S(dadosVenda), &e))
        {
        case EMITIDO:
            registrar_emissao(&e, 1);
            responder_emissao(numeroSessao, "06000", "Emitido com sucesso + conteúdo notas.", &e);
            break;
        case NAO_VINCULADO:
            responder_erro_fiscal(numeroSessao, "06003", "0000", "SAT não vinculado ao AC.");
            break;
        case VINCULACAO_NAO_CONFERE:
            responder_erro_fiscal(numeroSessao, "06004", "0000", "Vinculação do AC não confere.");
            break;
        default:
            responder_erro_fiscal(numeroSessao, "06010", e.cccc, "Erro de validação do conteúdo.");
        }
    liberar_emissao(&e);
    est_def_long("ultimaSessaoFiscal", numeroSessao);
    return terminar(numeroSessao, "EnviarDadosVenda", 1);
}

EXPORTA const char *CancelarUltimaVenda(int numeroSessao, const char *codigoDeAtivacao, const char *chave, const char *dadosCancelamento)
{
    Emissao e;
    comecar();
    memset(&e, 0, sizeof e);
    if (!codigo_ok(codigoDeAtivacao))
        responder_erro_fiscal(numeroSessao, "07001", "0000", "Código ativação inválido.");
    else if (est_long("bloqueado"))
        responder_erro_fiscal(numeroSessao, "07003", "0000", "SAT bloqueado pelo contribuinte.");
    else
        switch (emitir_cancelamento(chave, S(dadosCancelamento), &e))
        {
        case EMITIDO:
            registrar_emissao(&e, 0);
            responder_emissao(numeroSessao, "07000", "Cupom cancelado com sucesso + conteúdo CF-e-SAT cancelado.", &e);
            break;
        case CUPOM_INVALIDO:
            responder_erro_fiscal(numeroSessao, "07002", "0000", "Cupom inválido.");
            break;
        default:
            responder_erro_fiscal(numeroSessao, "07007", e.cccc, "Erro de validação do conteúdo.");
        }
    liberar_emissao(&e);
    est_def_long("ultimaSessaoFiscal", numeroSessao);
    return terminar(numeroSessao, "CancelarUltimaVenda", 1);
}

EXPORTA const char *ConsultarSAT(int numeroSessao)
{
    comecar();
    responder(numeroSessao, "08000", "SAT em operação.");
    return terminar(numeroSessao, "ConsultarSAT", 1);
}

/* numeroSessao|EEEEE|mensagem|cod|mensagemSEFAZ|CF-e em base64|timeStamp|numDocFiscal|chaveConsulta; nada é numerado nem guardado */
EXPORTA const char *TesteFimAFim(int numeroSessao, const char *codigoDeAtivacao, const char *dadosVenda)
{
    Emissao e;
    comecar();
    memset(&e, 0, sizeof e);
    if (!est_long("ativado"))
        responder(numeroSessao, "09002", "SAT ainda não ativado.");
    else if (!codigo_ok(codigoDeAtivacao))
        responder(numeroSessao, "09001", "Código de ativação inválido.");
    else if (emitir_venda(S(dadosVenda), &e) != EMITIDO)
        responder(numeroSessao, "09099", "Erro desconhecido.");
    else
    {
        tx_fmt(&resposta, "%06d|09000|Emitido com sucesso.|||", numeroSessao);
        base64((const unsigned char *)e.xml.p, e.xml.n, &resposta);
        tx_fmt(&resposta, "|%s|%s|%s", e.timeStamp, e.nCFe, e.chave);
    }
    liberar_emissao(&e);
    return terminar(numeroSessao, "TesteFimAFim", 1);
}

static long tamanho(const char *nome)
{
    struct stat s;
    return stat(arquivo(nome), &s) == 0 ? (long)s.st_size : 0;
}

EXPORTA const char *ConsultarStatusOperacional(int numeroSessao, const char *codigoDeAtivacao)
{
    char agora[16], zeros[45];
    time_t t = time(NULL);
    struct tm tm;
    comecar();
    if (!codigo_ok(codigoDeAtivacao))
        responder(numeroSessao, "10001", "Código de ativação inválido.");
    else
    {
        localtime_r(&t, &tm);
        strftime(agora, sizeof agora, "%Y%m%d%H%M%S", &tm);
        memset(zeros, '0', 44);
        zeros[44] = 0;
        /* todo CF-e é transmitido ao ser emitido: a lista de CF-e a transmitir está vazia */
        tx_fmt(&resposta, "%06d|10000|Resposta com Sucesso.|||%s|DHCP|127.000.000.001|00:00:00:00:00:00|255.000.000.000|"
            "127.000.000.001|127.000.000.001|127.000.000.001|CONECTADO|ALTO|%ld|%ld|%s|%s|%s|%s|%s|%s|%s|%s|%s|%s|%s",
            numeroSessao, est("numeroSerie"), 4L * 1024 * 1024 * 1024,
            tamanho("sat_estado.txt") + tamanho("sat_ultimo_cfe.xml") + tamanho("sat_sessoes.txt") + tamanho("sat_log.txt"),
            agora, est("versaoSB"), est("versaoLayout"), *est("ultimaChave") ? est("ultimaChave") : zeros, zeros, zeros,
            est("dhUltimoCFe"), est("dhUltimaTransmissao"), est("certEmissao"), est("certVencimento"),
            est_long("bloqueado") ? "2" : "0");
    }
    return terminar(numeroSessao, "ConsultarStatusOperacional", 1);
}

EXPORTA const char *ConsultarNumeroSessao(int numeroSessao, const char *codigoDeAtivacao, int numeroSessaoConsulta)
{
    char *guardada = NULL;
    comecar();
    if (!est_long("ativado"))
        responder(numeroSessao, "11002", "SAT ainda não ativado.");
    else if (!codigo_ok(codigoDeAtivacao))
        responder(numeroSessao, "11001", "Código de ativação inválido.");
    else if (!(guardada = buscar_sessao(numeroSessaoConsulta)))
        responder(numeroSessao, "11003", "Sessão não existe.");
    else
        tx_add(&resposta, guardada);
    free(guardada);
    return terminar(numeroSessao, "ConsultarNumeroSessao", 0);
}

/* CNPJvalue: CNPJ da software house + CNPJ do contribuinte; assinaturaCNPJs: o signAC que o AC enviará */
EXPORTA const char *AssociarAssinatura(int numeroSessao, const char *codigoDeAtivacao, const char *CNPJvalue, const char *assinaturaCNPJs)
{
    comecar();
    if (!codigo_ok(codigoDeAtivacao))
        responder(numeroSessao, "13001", "Código de ativação inválido.");
    else if (!*S(assinaturaCNPJs) || strpbrk(assinaturaCNPJs, "|\r\n"))
        responder(numeroSessao, "13003", "Assinatura fora do padrão especificado.");
    else if (!so_digitos(S(CNPJvalue), 28))
        responder(numeroSessao, "13004", "Erro de validação do conteúdo.");
    else if (*est("cnpjContribuinte") && strcmp(CNPJvalue + 14, est("cnpjContribuinte")) != 0)
        responder(numeroSessao, "13007", "CNPJ do contribuinte difere daquele constante da parametrização de uso.");
    else
    {
        char cnpj[16];
        snprintf(cnpj, sizeof cnpj, "%.14s", CNPJvalue);
        est_def("cnpjSoftwareHouse", cnpj);
        est_def("cnpjContribuinte", CNPJvalue + 14);
        est_def("assinaturaAC", assinaturaCNPJs);
        responder(numeroSessao, "13000", "Assinatura do AC Registrada.");
    }
    return terminar(numeroSessao, "AssociarAssinatura", 1);
}

EXPORTA const char *AtualizarSoftwareSAT(int numeroSessao, const char *codigoDeAtivacao)
{
    comecar();
    if (!codigo_ok(codigoDeAtivacao))
        responder(numeroSessao, "14001", "Código de ativação inválido.");
    else
        responder(numeroSessao, "14000", "Software atualizado com sucesso.");
    return terminar(numeroSessao, "AtualizarSoftwareSAT", 1);
}

/* numeroSessao|EEEEE|mensagem|cod|mensagemSEFAZ|log em base64 */
EXPORTA const char *ExtrairLogs(int numeroSessao, const char *codigoDeAtivacao)
{
    char *log;
    comecar();
    if (!codigo_ok(codigoDeAtivacao))
        responder(numeroSessao, "15001", "Código de ativação inválido.");
    else
    {
        log = ler_arquivo("sat_log.txt");
        tx_fmt(&resposta, "%06d|15000|Transferência completa.|||", numeroSessao);
        base64((const unsigned char *)S(log), strlen(S(log)), &resposta);
        free(log);
    }
    return terminar(numeroSessao, "ExtrairLogs", 1);
}

EXPORTA const char *BloquearSAT(int numeroSessao, const char *codigoDeAtivacao)
{
    comecar();
    if (!codigo_ok(codigoDeAtivacao))
        responder(numeroSessao, "16001", "Código de ativação inválido.");
    else if (est_long("bloqueado"))
        responder(numeroSessao, "16002", "Equipamento SAT já está bloqueado.");
    else
    {
        est_def("bloqueado", "1");
        responder(numeroSessao, "16000", "Equipamento SAT bloqueado com sucesso.");
    }
    return terminar(numeroSessao, "BloquearSAT", 1);
}

EXPORTA const char *DesbloquearSAT(int numeroSessao, const char *codigoDeAtivacao)
{
    comecar();
    if (!codigo_ok(codigoDeAtivacao))
        responder(numeroSessao, "17001", "Código de ativação inválido.");
    else if (!est_long("bloqueado"))
        responder(numeroSessao, "17005", "SAT já desbloqueado.");
    else
    {
        est_def("bloqueado", "0");
        responder(numeroSessao, "17000", "Equipamento SAT desbloqueado com sucesso.");
    }
    return terminar(numeroSessao, "DesbloquearSAT", 1);
}

/* opcao 1: codigoDeAtivacao é o código de ativação; opcao 2: é o código de ativação de emergência */
EXPORTA const char *TrocarCodigoDeAtivacao(int numeroSessao, const char *codigoDeAtivacao, int opcao, const char *novoCodigo, const char *confNovoCodigo)
{
    comecar();
    if (opcao == 2 ? strcmp(S(codigoDeAtivacao), est("codigoEmergencia")) != 0 : !codigo_ok(codigoDeAtivacao))
        responder(numeroSessao, opcao == 2 ? "18002" : "18001",
            opcao == 2 ? "Código de ativação de emergência incorreto." : "Código de ativação inválido.");
    else if (!*S(novoCodigo) || strcmp(novoCodigo, S(confNovoCodigo)) != 0 || strpbrk(novoCodigo, "\r\n"))
        responder(numeroSessao, "18099", "Erro desconhecido.");
    else
    {
        est_def("codigoAtivacao", novoCodigo);
        responder(numeroSessao, "18000", "Código de ativação alterado com sucesso.");
    }
    return terminar(numeroSessao, "TrocarCodigoDeAtivacao", 1);
}

/* a resposta da última sessão de venda ou cancelamento */
EXPORTA const char *ConsultarUltimaSessaoFiscal(int numeroSessao, const char *codigoDeAtivacao)
{
    char *guardada = NULL;
    comecar();
    if (!est_long("ativado"))
        responder(numeroSessao, "19002", "SAT ainda não ativado.");
    else if (!codigo_ok(codigoDeAtivacao))
        responder(numeroSessao, "19001", "Código de ativação inválido.");
    else if (!*est("ultimaSessaoFiscal") || !(guardada = buscar_sessao((int)est_long("ultimaSessaoFiscal"))))
        responder(numeroSessao, "19003", "Não existe sessão fiscal.");
    else
        tx_add(&resposta, guardada);
    free(guardada);
    return terminar(numeroSessao, "ConsultarUltimaSessaoFiscal", 0);
}
