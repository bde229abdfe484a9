/*
 * Stand-in for the SAT CF-e device ("Sat.dll"): what the device does with the CF-e it is sent.
 * Sale (EnviarDadosVenda, TesteFimAFim): reads the XML of the commercial application (AC), checks its link to
 * the device (ide/CNPJ and signAC of the software house, emit/CNPJ, against the association), fills what the
 * SAT fills (infCFe Id with the access key, ide, the emitter's registered data, item, tax and total values,
 * change, signature) and numbers it. Cancellation (CancelarUltimaVenda): builds the CF-e of cancellation of
 * the last sale. The XML is read by plain string scanning into a small tree; no schema.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include "sat.h"

typedef struct Atr { char *nome, *valor; struct Atr *prox; } Atr;
typedef struct No { char *nome; Atr *atr; char *texto; struct No *filho, *irmao; } No;

/* ---------- árvore ---------- */

static char *copiar(const char *s, size_t n)
{
    char *r = malloc(n + 1);
    memcpy(r, s, n);
    r[n] = 0;
    return r;
}

static const char *local(const char *nome)
{
    const char *p = strchr(nome, ':');
    return p ? p + 1 : nome;
}

static int comeca(const char *p, const char *s)
{
    return strncmp(p, s, strlen(s)) == 0;
}

static void liberar_atr(Atr *a)
{
    while (a)
    {
        Atr *p = a->prox;
        free(a->nome);
        free(a->valor);
        free(a);
        a = p;
    }
}

static void liberar(No *no)
{
    while (no)
    {
        No *p = no->irmao;
        free(no->nome);
        free(no->texto);
        liberar_atr(no->atr);
        liberar(no->filho);
        free(no);
        no = p;
    }
}

static const char *pular_especiais(const char *p)
{
    for (;;)
    {
        const char *f;
        while (isspace((unsigned char)*p))
            p++;
        if (comeca(p, "<?"))
            f = strstr(p, "?>"), p = f ? f + 2 : NULL;
        else if (comeca(p, "<!--"))
            f = strstr(p, "-->"), p = f ? f + 3 : NULL;
        else if (comeca(p, "<!"))
            f = strchr(p, '>'), p = f ? f + 1 : NULL;
        else
            return p;
        if (!p)
            return NULL;
    }
}

static No *ler_elemento(const char **pp)
{
    const char *p = *pp, *s, *f;
    Texto txt = { 0 };
    No *no, **uf;
    Atr *a, **ua;
    size_t tam;
    char aspa;

    if (*p++ != '<')
        return NULL;
    s = p;
    while (*p && !isspace((unsigned char)*p) && *p != '>' && *p != '/')
        p++;
    if (p == s)
        return NULL;
    no = calloc(1, sizeof *no);
    no->nome = copiar(s, p - s);
    ua = &no->atr;
    for (;;)
    {
        while (isspace((unsigned char)*p))
            p++;
        if (p[0] == '/' && p[1] == '>')
        {
            *pp = p + 2;
            return no;
        }
        if (*p == '>')
        {
            p++;
            break;
        }
        s = p;
        while (*p && !isspace((unsigned char)*p) && *p != '=' && *p != '>' && *p != '/')
            p++;
        if (p == s)
            goto erro;
        a = calloc(1, sizeof *a);
        a->nome = copiar(s, p - s);
        *ua = a;
        ua = &a->prox;
        while (isspace((unsigned char)*p))
            p++;
        if (*p++ != '=')
            goto erro;
        while (isspace((unsigned char)*p))
            p++;
        aspa = *p++;
        if (aspa != '"' && aspa != '\'')
            goto erro;
        s = p;
        while (*p && *p != aspa)
            p++;
        if (!*p)
            goto erro;
        a->valor = copiar(s, p - s);
        p++;
    }
    uf = &no->filho;
    for (;;)
    {
        if (!*p)
            goto erro;
        if (comeca(p, "</"))
        {
            tam = strlen(no->nome);
            if (strncmp(p + 2, no->nome, tam) != 0 || (p[2 + tam] != '>' && !isspace((unsigned char)p[2 + tam])))
                goto erro;
            f = strchr(p, '>');
            p = f + 1;
            break;
        }
        if (comeca(p, "<!--"))
        {
            if (!(f = strstr(p, "-->")))
                goto erro;
            p = f + 3;
        }
        else if (comeca(p, "<![CDATA["))
        {
            if (!(f = strstr(p, "]]>")))
                goto erro;
            tx_addn(&txt, p, f + 3 - p);
            p = f + 3;
        }
        else if (*p == '<')
        {
            No *filho = ler_elemento(&p);
            if (!filho)
                goto erro;
            *uf = filho;
            uf = &filho->irmao;
        }
        else
        {
            s = p;
            while (*p && *p != '<')
                p++;
            tx_addn(&txt, s, p - s);
        }
    }
    for (s = txt.p; s && *s && isspace((unsigned char)*s); s++)
        ;
    if (!no->filho && s && *s)
        no->texto = txt.p;
    else
        tx_liberar(&txt);
    *pp = p;
    return no;
erro:
    tx_liberar(&txt);
    liberar(no);
    return NULL;
}

static No *ler_documento(const char *xml)
{
    const char *p = xml ? pular_especiais(xml) : NULL;
    return p ? ler_elemento(&p) : NULL;
}

static No *filho(No *no, const char *nome)
{
    No *f;
    for (f = no ? no->filho : NULL; f; f = f->irmao)
        if (strcmp(local(f->nome), nome) == 0)
            return f;
    return NULL;
}

static No *caminho(No *no, const char *c)
{
    char parte[64];
    const char *b;
    while (no && *c)
    {
        b = strchr(c, '/');
        size_t n = b ? (size_t)(b - c) : strlen(c);
        if (n >= sizeof parte)
            return NULL;
        memcpy(parte, c, n);
        parte[n] = 0;
        no = filho(no, parte);
        c += n + (b ? 1 : 0);
    }
    return no;
}

/* texto do elemento sem espaços nas pontas; "" se não houver (o chamador libera) */
static char *valor(No *no, const char *c)
{
    const char *s;
    size_t n;
    no = caminho(no, c);
    s = no && no->texto ? no->texto : "";
    while (isspace((unsigned char)*s))
        s++;
    n = strlen(s);
    while (n && isspace((unsigned char)s[n - 1]))
        n--;
    return copiar(s, n);
}

static const char *atributo(No *no, const char *nome)
{
    Atr *a;
    for (a = no ? no->atr : NULL; a; a = a->prox)
        if (strcmp(a->nome, nome) == 0)
            return a->valor;
    return NULL;
}

static void def_atributo(No *no, const char *nome, const char *v)
{
    Atr **u = &no->atr;
    while (*u)
        u = &(*u)->prox;
    *u = calloc(1, sizeof **u);
    (*u)->nome = strdup(nome);
    (*u)->valor = strdup(v);
}

static char *escapar(const char *s)
{
    Texto t = { 0 };
    tx_add(&t, "");
    for (; *s; s++)
    {
        if (*s == '&') tx_add(&t, "&amp;");
        else if (*s == '<') tx_add(&t, "&lt;");
        else if (*s == '>') tx_add(&t, "&gt;");
        else tx_addn(&t, s, 1);
    }
    return t.p;
}

static No *novo(const char *nome, const char *texto)
{
    No *n = calloc(1, sizeof *n);
    n->nome = strdup(nome);
    n->texto = texto && *texto ? escapar(texto) : NULL;
    return n;
}

static void anexar(No *pai, No *f)
{
    No **u = &pai->filho;
    while (*u)
        u = &(*u)->irmao;
    *u = f;
}

/* tira do pai o primeiro filho com o nome e o devolve solto */
static No *retirar(No *pai, const char *nome)
{
    No **u;
    for (u = pai ? &pai->filho : NULL; u && *u; u = &(*u)->irmao)
        if (strcmp(local((*u)->nome), nome) == 0)
        {
            No *r = *u;
            *u = r->irmao;
            r->irmao = NULL;
            return r;
        }
    return NULL;
}

static No *definir(No *pai, const char *nome, const char *texto)
{
    No *n;
    while ((n = retirar(pai, nome)))
        liberar(n);
    n = novo(nome, texto);
    anexar(pai, n);
    return n;
}

/* põe os filhos na ordem do leiaute; os que a lista não nomeia ficam no fim */
static void ordenar(No *pai, const char *const *ordem)
{
    No *resto, *n;
    int i;
    resto = pai->filho;
    pai->filho = NULL;
    for (i = 0; ordem[i]; i++)
    {
        No **u = &resto;
        while (*u)
            if (strcmp(local((*u)->nome), ordem[i]) == 0)
            {
                n = *u;
                *u = n->irmao;
                n->irmao = NULL;
                anexar(pai, n);
            }
            else
                u = &(*u)->irmao;
    }
    if (resto)
        anexar(pai, resto);
}

static void serializar(No *no, Texto *t)
{
    Atr *a;
    No *f;
    tx_fmt(t, "<%s", no->nome);
    for (a = no->atr; a; a = a->prox)
        tx_fmt(t, " %s=\"%s\"", a->nome, a->valor);
    if (!no->filho && !no->texto)
    {
        tx_add(t, "/>");
        return;
    }
    tx_add(t, ">");
    if (no->texto)
        tx_add(t, no->texto);
    for (f = no->filho; f; f = f->irmao)
        serializar(f, t);
    tx_fmt(t, "</%s>", no->nome);
}

/* ---------- números (sem depender do locale do processo) ---------- */

static double numero(No *no, const char *c)
{
    char *s = valor(no, c), *p = s;
    double v = 0, esc = 1;
    int neg = 0;
    if (*p == '-')
        neg = 1, p++;
    while (isdigit((unsigned char)*p))
        v = v * 10 + (*p++ - '0');
    if (*p == '.' || *p == ',')
        for (p++; isdigit((unsigned char)*p); p++)
            esc /= 10, v += (*p - '0') * esc;
    free(s);
    return neg ? -v : v;
}

static long long centavos(double v)
{
    return (long long)(v * 100 + (v < 0 ? -0.5 - 1e-7 : 0.5 + 1e-7));
}

static double r2(double v)
{
    return centavos(v) / 100.0;
}

static const char *fmt2(double v, char *o)
{
    long long c = centavos(v);
    sprintf(o, "%s%lld.%02lld", c < 0 ? "-" : "", (c < 0 ? -c : c) / 100, (c < 0 ? -c : c) % 100);
    return o;
}

static No *definir_valor(No *pai, const char *nome, double v)
{
    char b[40];
    return definir(pai, nome, fmt2(v, b));
}

/* ---------- o que o SAT preenche ---------- */

static const char *const ORDEM_PROD[] = { "cProd", "cEAN", "xProd", "NCM", "CEST", "CFOP", "uCom", "qCom", "vUnCom", "vProd",
    "indRegra", "vDesc", "vOutro", "vItem", "vRatDesc", "vRatAcr", "obsFiscoDet", NULL };
static const char *const ORDEM_ISSQN[] = { "vDeducISSQN", "vBC", "vAliq", "vISSQN", "cMunFG", "cListServ", "cServTribMun",
    "cNatOp", "indIncFisc", NULL };
static const char *const ORDEM_TOTAL[] = { "ICMSTot", "vCFe", "ISSQNtot", "DescAcrEntr", "vCFeLei12741", NULL };
static const char *const ORDEM_EMIT[] = { "CNPJ", "xNome", "xFant", "enderEmit", "IE", "IM", "cRegTrib", "cRegTribISSQN",
    "indRatISSQN", NULL };

static int aleatorio(void)
{
    static unsigned int semente;
    if (!semente)
        semente = (unsigned int)time(NULL) ^ (unsigned int)getpid() << 8;
    return rand_r(&semente);
}

/* valor de PIS/COFINS de um grupo: vBC x alíquota, ou quantidade x valor da alíquota */
static int calcular_contribuicao(No *g, const char *aliquota, double *v)
{
    if (filho(g, "vBC") && filho(g, aliquota))
        *v = r2(numero(g, "vBC") * numero(g, aliquota));
    else if (filho(g, "qBCProd") && filho(g, "vAliqProd"))
        *v = r2(numero(g, "qBCProd") * numero(g, "vAliqProd"));
    else
        return 0;
    return 1;
}

static void chave_acesso(const char *cnpjEmit, const char *nCFe, const char *cNF, const struct tm *tm, char *chave)
{
    int i, peso = 2, soma = 0, dv;
    char d[64];
    snprintf(d, sizeof d, "%.2s%02d%02d%.14s59%.9s%.6s%.6s", est("cUF"), tm->tm_year % 100, tm->tm_mon + 1, cnpjEmit,
        est("numeroSerie"), nCFe, cNF);
    for (i = 42; i >= 0; i--)
    {
        soma += (d[i] - '0') * peso;
        peso = peso == 9 ? 2 : peso + 1;
    }
    dv = 11 - soma % 11;
    sprintf(chave, "CFe%.43s%d", d, dv >= 10 ? 0 : dv);
}

/* ide do CF-e (venda ou cancelamento), com a chave e a assinatura do QR Code */
static No *montar_ide(No *ideAC, const char *cnpjEmit, int venda, Emissao *e, const char *documentoDest)
{
    char cNF[8], dEmi[9], hEmi[7], *cnpjSH, *signAC, *caixa;
    Texto dados = { 0 };
    time_t agora = time(NULL);
    struct tm tm;
    No *ide = novo("ide", NULL);

    localtime_r(&agora, &tm);
    snprintf(e->nCFe, sizeof e->nCFe, "%06ld", est_long("ultimoNCFe") % 999999 + 1);
    snprintf(cNF, sizeof cNF, "%06d", aleatorio() % 1000000);
    strftime(dEmi, sizeof dEmi, "%Y%m%d", &tm);
    strftime(hEmi, sizeof hEmi, "%H%M%S", &tm);
    snprintf(e->timeStamp, sizeof e->timeStamp, "%s%s", dEmi, hEmi);
    chave_acesso(cnpjEmit, e->nCFe, cNF, &tm, e->chave);

    tx_fmt(&dados, "%s|%s|%s|%s", e->chave + 3, e->timeStamp, e->vCFe, documentoDest);
    assinar_b64(est("numeroSerie"), dados.p, &e->assinaturaQr);
    tx_liberar(&dados);

    cnpjSH = valor(ideAC, "CNPJ");
    signAC = valor(ideAC, "signAC");
    caixa = valor(ideAC, "numeroCaixa");
    anexar(ide, novo("cUF", est("cUF")));
    anexar(ide, novo("cNF", cNF));
    anexar(ide, novo("mod", "59"));
    anexar(ide, novo("nserieSAT", est("numeroSerie")));
    anexar(ide, novo("nCFe", e->nCFe));
    anexar(ide, novo("dEmi", dEmi));
    anexar(ide, novo("hEmi", hEmi));
    anexar(ide, novo("cDV", e->chave + 46));
    if (venda)
        anexar(ide, novo("tpAmb", est("tpAmb")));
    anexar(ide, novo("CNPJ", cnpjSH));
    anexar(ide, novo("signAC", signAC));
    anexar(ide, novo("assinaturaQRCODE", e->assinaturaQr.p));
    anexar(ide, novo("numeroCaixa", caixa));
    free(cnpjSH);
    free(signAC);
    free(caixa);
    return ide;
}

/* assina o infCFe e escreve o documento inteiro */
static void fechar_documento(const char *raiz, No *inf, const char *cnpjEmit, Texto *saida)
{
    Texto t = { 0 }, assinado = { 0 }, digest = { 0 };
    serializar(inf, &t);
    digest_b64(t.p, &digest);
    tx_fmt(&assinado, "<SignedInfo><CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"/>"
        "<SignatureMethod Algorithm=\"http://www.w3.org/2001/04/xmldsig-more#rsa-sha256\"/><Reference URI=\"#%s\"><Transforms>"
        "<Transform Algorithm=\"http://www.w3.org/2000/09/xmldsig#enveloped-signature\"/>"
        "<Transform Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"/></Transforms>"
        "<DigestMethod Algorithm=\"http://www.w3.org/2001/04/xmlenc#sha256\"/><DigestValue>%s</DigestValue></Reference></SignedInfo>",
        atributo(inf, "Id"), digest.p);
    tx_fmt(saida, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><%s>%s<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\">%s<SignatureValue>",
        raiz, t.p, assinado.p);
    assinar_b64(est("numeroSerie"), assinado.p, saida);
    tx_add(saida, "</SignatureValue><KeyInfo><X509Data><X509Certificate>");
    assinar_b64("certificado", cnpjEmit, saida);
    tx_fmt(saida, "</X509Certificate></X509Data></KeyInfo></Signature></%s>", raiz);
    tx_liberar(&t);
    tx_liberar(&assinado);
    tx_liberar(&digest);
}

/* o AC está vinculado a este SAT? (AssociarAssinatura: CNPJ da software house + CNPJ do contribuinte, signAC) */
static int conferir_vinculo(No *ideAC, const char *cnpjEmit)
{
    char *cnpjSH = valor(ideAC, "CNPJ"), *signAC = valor(ideAC, "signAC");
    int r = EMITIDO;
    if (!*est("cnpjSoftwareHouse"))
        r = NAO_VINCULADO;
    else if (strcmp(cnpjSH, est("cnpjSoftwareHouse")) || strcmp(signAC, est("assinaturaAC"))
             || (*est("cnpjContribuinte") && strcmp(cnpjEmit, est("cnpjContribuinte"))))
        r = VINCULACAO_NAO_CONFERE;
    free(cnpjSH);
    free(signAC);
    return r;
}

static void emitente_registrado(No *emit)
{
    No *ender = novo("enderEmit", NULL);
    definir(emit, "xNome", est("xNome"));
    if (*est("xFant"))
        definir(emit, "xFant", est("xFant"));
    anexar(ender, novo("xLgr", est("xLgr")));
    anexar(ender, novo("nro", est("nro")));
    if (*est("xCpl"))
        anexar(ender, novo("xCpl", est("xCpl")));
    anexar(ender, novo("xBairro", est("xBairro")));
    anexar(ender, novo("xMun", est("xMun")));
    anexar(ender, novo("CEP", est("CEP")));
    liberar(retirar(emit, "enderEmit"));
    anexar(emit, ender);
    definir(emit, "cRegTrib", est("cRegTrib"));
    ordenar(emit, ORDEM_EMIT);
}

static void documento_destinatario(No *dest, char *doc, size_t n)
{
    char *cpf = valor(dest, "CPF"), *cnpj = valor(dest, "CNPJ");
    snprintf(doc, n, "%s", *cpf ? cpf : cnpj);
    free(cpf);
    free(cnpj);
}

int emitir_venda(const char *xmlVenda, Emissao *e)
{
    No *raiz = ler_documento(xmlVenda), *inf, *ide, *emit, *total, *pgto, *det, *prod, *imp, *g, *iss, *icmsTot, *novoIde, **u;
    char *cnpjEmit = NULL, *versao;
    double vProdT = 0, vDescT = 0, vOutroT = 0, somaBase = 0, descSub, acresSub, ratDescAcum = 0, ratAcresAcum = 0;
    double vICMS = 0, pis[2] = { 0 }, cofins[2] = { 0 }, pisSt[2] = { 0 }, cofinsSt[2] = { 0 }, vBCIss = 0, vISS = 0;
    double vCFe, vPagos = 0, v, base, ratDesc, ratAcres;
    int nItens = 0, i, temIss = 0, r = ERRO_CONTEUDO;

    memset(e, 0, sizeof *e);
    strcpy(e->cccc, "1999");
    inf = filho(raiz, "infCFe");
    ide = filho(inf, "ide");
    emit = filho(inf, "emit");
    pgto = filho(inf, "pgto");
    if (!raiz || strcmp(local(raiz->nome), "CFe") || !ide || !emit || !pgto || !filho(inf, "det"))
        goto fim;
    cnpjEmit = valor(emit, "CNPJ");
    if (!so_digitos(cnpjEmit, 14))
        goto fim;
    if ((r = conferir_vinculo(ide, cnpjEmit)) != EMITIDO)
        goto fim;
    r = ERRO_CONTEUDO;

    if (!(total = filho(inf, "total")))
        anexar(inf, total = novo("total", NULL));
    descSub = numero(total, "DescAcrEntr/vDescSubtot");
    acresSub = numero(total, "DescAcrEntr/vAcresSubtot");

    /* itens: vProd, vItem */
    for (det = inf->filho; det; det = det->irmao)
        if (strcmp(local(det->nome), "det") == 0)
        {
            if (!(prod = filho(det, "prod")))
                goto fim;
            v = r2(numero(prod, "qCom") * numero(prod, "vUnCom"));
            base = r2(v - numero(prod, "vDesc") + numero(prod, "vOutro"));
            if (v <= 0 || base < 0)
                goto fim;
            vProdT += v;
            vDescT += numero(prod, "vDesc");
            vOutroT += numero(prod, "vOutro");
            somaBase += base;
            nItens++;
        }
    if (somaBase - descSub + acresSub < 0)
        goto fim;

    /* itens: rateio do desconto/acréscimo sobre o subtotal e impostos */
    for (i = 0, det = inf->filho; det; det = det->irmao)
    {
        if (strcmp(local(det->nome), "det") != 0)
            continue;
        prod = filho(det, "prod");
        v = r2(numero(prod, "qCom") * numero(prod, "vUnCom"));
        base = r2(v - numero(prod, "vDesc") + numero(prod, "vOutro"));
        i++;
        ratDesc = i == nItens ? r2(descSub - ratDescAcum) : r2(somaBase > 0 ? descSub * base / somaBase : 0);
        ratAcres = i == nItens ? r2(acresSub - ratAcresAcum) : r2(somaBase > 0 ? acresSub * base / somaBase : 0);
        ratDescAcum += ratDesc;
        ratAcresAcum += ratAcres;
        definir_valor(prod, "vProd", v);
        definir_valor(prod, "vItem", base);
        if (descSub > 0)
            definir_valor(prod, "vRatDesc", ratDesc);
        if (acresSub > 0)
            definir_valor(prod, "vRatAcr", ratAcres);
        ordenar(prod, ORDEM_PROD);
        base = base - ratDesc + ratAcres;

        if (!(imp = filho(det, "imposto")))
            continue;
        if ((g = filho(imp, "ICMS")) && (g = g->filho) && filho(g, "pICMS"))
        {
            v = r2(base * numero(g, "pICMS") / 100);
            definir_valor(g, "vICMS", v);
            vICMS += v;
        }
        if ((iss = filho(imp, "ISSQN")))
        {
            temIss = 1;
            v = r2(base - numero(iss, "vDeducISSQN"));
            definir_valor(iss, "vBC", v);
            vBCIss += v;
            v = r2(v * numero(iss, "vAliq") / 100);
            definir_valor(iss, "vISSQN", v);
            vISS += v;
            ordenar(iss, ORDEM_ISSQN);
        }
        if ((g = filho(imp, "PIS")) && (g = g->filho) && calcular_contribuicao(g, "pPIS", &v))
            definir_valor(g, "vPIS", v), pis[iss != NULL] += v;
        if ((g = filho(imp, "PISST")) && calcular_contribuicao(g, "pPIS", &v))
            definir_valor(g, "vPIS", v), pisSt[iss != NULL] += v;
        if ((g = filho(imp, "COFINS")) && (g = g->filho) && calcular_contribuicao(g, "pCOFINS", &v))
            definir_valor(g, "vCOFINS", v), cofins[iss != NULL] += v;
        if ((g = filho(imp, "COFINSST")) && calcular_contribuicao(g, "pCOFINS", &v))
            definir_valor(g, "vCOFINS", v), cofinsSt[iss != NULL] += v;
    }

    /* totais */
    vCFe = r2(vProdT - vDescT + vOutroT - descSub + acresSub);
    fmt2(vCFe, e->vCFe);
    liberar(retirar(total, "ICMSTot"));
    anexar(total, icmsTot = novo("ICMSTot", NULL));
    definir_valor(icmsTot, "vICMS", vICMS);
    definir_valor(icmsTot, "vProd", vProdT);
    definir_valor(icmsTot, "vDesc", vDescT);
    definir_valor(icmsTot, "vPIS", pis[0]);
    definir_valor(icmsTot, "vCOFINS", cofins[0]);
    definir_valor(icmsTot, "vPISST", pisSt[0]);
    definir_valor(icmsTot, "vCOFINSST", cofinsSt[0]);
    definir_valor(icmsTot, "vOutro", vOutroT);
    definir_valor(total, "vCFe", vCFe);
    liberar(retirar(total, "ISSQNtot"));
    if (temIss)
    {
        anexar(total, g = novo("ISSQNtot", NULL));
        definir_valor(g, "vBC", vBCIss);
        definir_valor(g, "vISS", vISS);
        definir_valor(g, "vPIS", pis[1]);
        definir_valor(g, "vCOFINS", cofins[1]);
        definir_valor(g, "vPISST", pisSt[1]);
        definir_valor(g, "vCOFINSST", cofinsSt[1]);
    }
    ordenar(total, ORDEM_TOTAL);

    /* pagamento e troco */
    for (g = pgto->filho; g; g = g->irmao)
        if (strcmp(local(g->nome), "MP") == 0)
            vPagos += numero(g, "vMP");
    if (r2(vPagos) < vCFe)
        goto fim;
    definir_valor(pgto, "vTroco", r2(vPagos - vCFe));

    /* emitente, destinatário, identificação e chave */
    emitente_registrado(emit);
    documento_destinatario(filho(inf, "dest"), e->documentoDest, sizeof e->documentoDest);
    novoIde = montar_ide(ide, cnpjEmit, 1, e, e->documentoDest);
    for (u = &inf->filho; *u != ide; u = &(*u)->irmao)
        ;
    novoIde->irmao = ide->irmao;
    *u = novoIde;
    ide->irmao = NULL;
    liberar(ide);

    versao = strdup(atributo(inf, "versaoDadosEnt") ? atributo(inf, "versaoDadosEnt") : "0.08");
    liberar_atr(inf->atr);
    inf->atr = NULL;
    def_atributo(inf, "Id", e->chave);
    def_atributo(inf, "versao", versao);
    def_atributo(inf, "versaoDadosEnt", versao);
    def_atributo(inf, "versaoSB", est("versaoSB"));
    free(versao);

    fechar_documento("CFe", inf, cnpjEmit, &e->xml);
    r = EMITIDO;
fim:
    free(cnpjEmit);
    liberar(raiz);
    return r;
}

static int mesma_chave(const char *a, const char *b)
{
    while (*a && !isdigit((unsigned char)*a))
        a++;
    while (*b && !isdigit((unsigned char)*b))
        b++;
    return strlen(a) == 44 && strcmp(a, b) == 0;
}

int emitir_cancelamento(const char *chave, const char *xmlCancelamento, Emissao *e)
{
    char *ultima = ler_arquivo("sat_ultimo_cfe.xml");
    No *raiz = ler_documento(xmlCancelamento), *venda = ler_documento(ultima), *inf, *vinf, *ide, *emit, *dest, *n;
    const char *chCanc, *vendaId;
    char *cnpjEmit = NULL, *s;
    int r = ERRO_CONTEUDO;

    memset(e, 0, sizeof *e);
    strcpy(e->cccc, "1999");
    inf = filho(raiz, "infCFe");
    vinf = filho(venda, "infCFe");
    if (!raiz || strcmp(local(raiz->nome), "CFeCanc") || !filho(inf, "ide"))
        goto fim;
    r = CUPOM_INVALIDO;
    vendaId = atributo(vinf, "Id");
    chCanc = atributo(inf, "chCanc");
    if (!vendaId || strcmp(est("ultimaCancelada"), "1") == 0 || !chave || !mesma_chave(chave, vendaId)
        || (chCanc && !mesma_chave(chCanc, vendaId)))
        goto fim;
    cnpjEmit = valor(vinf, "emit/CNPJ");
    if ((r = conferir_vinculo(filho(inf, "ide"), cnpjEmit)) != EMITIDO)
        goto fim;

    /* o CF-e de cancelamento leva a data, o emitente, o destinatário e o total da venda */
    s = valor(vinf, "total/vCFe");
    snprintf(e->vCFe, sizeof e->vCFe, "%s", s);
    free(s);
    documento_destinatario(filho(vinf, "dest"), e->documentoDest, sizeof e->documentoDest);
    ide = montar_ide(filho(inf, "ide"), cnpjEmit, 0, e, e->documentoDest);

    n = novo("infCFe", NULL);
    def_atributo(n, "Id", e->chave);
    def_atributo(n, "chCanc", vendaId);
    def_atributo(n, "versao", atributo(vinf, "versao") ? atributo(vinf, "versao") : "0.08");
    s = valor(vinf, "ide/dEmi");
    anexar(n, novo("dEmi", s));
    free(s);
    s = valor(vinf, "ide/hEmi");
    anexar(n, novo("hEmi", s));
    free(s);
    anexar(n, ide);
    emit = retirar(vinf, "emit");
    liberar(retirar(emit, "cRegTrib"));
    liberar(retirar(emit, "cRegTribISSQN"));
    liberar(retirar(emit, "indRatISSQN"));
    anexar(n, emit);
    dest = novo("dest", NULL);
    if (*e->documentoDest)
        anexar(dest, novo(strlen(e->documentoDest) == 14 ? "CNPJ" : "CPF", e->documentoDest));
    anexar(n, dest);
    anexar(n, emit = novo("total", NULL));
    anexar(emit, novo("vCFe", e->vCFe));
    anexar(n, (emit = retirar(inf, "infAdic")) ? emit : novo("infAdic", NULL));

    fechar_documento("CFeCanc", n, cnpjEmit, &e->xml);
    liberar(n);
    r = EMITIDO;
fim:
    free(cnpjEmit);
    free(ultima);
    liberar(raiz);
    liberar(venda);
    return r;
}

void liberar_emissao(Emissao *e)
{
    tx_liberar(&e->xml);
    tx_liberar(&e->assinaturaQr);
}
