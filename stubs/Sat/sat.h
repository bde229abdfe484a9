/*
 * Stand-in for the SAT CF-e device and its maker's library ("Sat.dll", imported by DllPadrao in 008/009):
 * declarations shared by sat.c (entry points, state), cfe.c (the CF-e the device authorises) and cripto.c.
 */
#ifndef SAT_H
#define SAT_H

#include <stddef.h>

/* Texto que cresce */
typedef struct { char *p; size_t n, cap; } Texto;
void tx_addn(Texto *t, const char *s, size_t n);
void tx_add(Texto *t, const char *s);
void tx_fmt(Texto *t, const char *fmt, ...);
void tx_limpar(Texto *t);
void tx_liberar(Texto *t);

/* Estado do equipamento (sat.c): chave=valor */
const char *est(const char *chave);
void est_def(const char *chave, const char *valor);
long est_long(const char *chave);
void est_def_long(const char *chave, long valor);
char *ler_arquivo(const char *nome);
void gravar_arquivo(const char *nome, const char *conteudo);
int so_digitos(const char *s, size_t n);

/* cripto.c */
void sha256(const unsigned char *dados, size_t n, unsigned char saida[32]);
void base64(const unsigned char *dados, size_t n, Texto *saida);
void digest_b64(const char *dados, Texto *saida);
void assinar_b64(const char *segredo, const char *dados, Texto *saida);

/* cfe.c: resultado de uma emissão */
typedef struct {
    Texto xml;            /* CF-e autorizado */
    char chave[48];       /* "CFe" + 44 dígitos */
    char timeStamp[16];   /* AAAAMMDDhhmmss */
    char nCFe[8];
    char vCFe[32];
    char documentoDest[20];
    Texto assinaturaQr;
    char cccc[8];         /* código de rejeição quando há erro de conteúdo */
} Emissao;

enum { EMITIDO = 0, NAO_VINCULADO = 3, VINCULACAO_NAO_CONFERE = 4, ERRO_CONTEUDO = 10, CUPOM_INVALIDO = 2 };

int emitir_venda(const char *xmlVenda, Emissao *e);
int emitir_cancelamento(const char *chave, const char *xmlCancelamento, Emissao *e);
void liberar_emissao(Emissao *e);

#endif
