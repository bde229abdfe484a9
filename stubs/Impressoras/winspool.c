/*
 * Stand-in for the Windows spooler (winspool.drv) on Linux/Mono: Mono loads it as libwinspool.drv.so.
 * Each raw print job is appended, byte for byte, to the file <WINSPOOL_DIR>/<printer name>.prn
 * (WINSPOOL_DIR is an environment variable, /tmp/winspool when unset; '/' and '\' in the printer name become '_').
 * Jobs are written when sent, so the queue is always empty. Only the entry points the project calls.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef struct { char *pDocName; char *pOutputFile; char *pDatatype; } DOC_INFO_1A;
typedef struct { char nome[512]; FILE *trabalho; } Impressora;

static uint32_t ultimo_trabalho;

static const char *pasta(void)
{
    const char *p = getenv("WINSPOOL_DIR");
    return (p && *p) ? p : "/tmp/winspool";
}

int OpenPrinterA(const char *nome, void **hPrinter, void *defaults)
{
    Impressora *imp;
    if (!nome || !*nome || !hPrinter || strlen(nome) >= sizeof(imp->nome)) return 0;
    imp = calloc(1, sizeof(Impressora));
    if (!imp) return 0;
    strcpy(imp->nome, nome);
    *hPrinter = imp;
    return 1;
}

int ClosePrinter(void *h)
{
    Impressora *imp = h;
    if (!imp) return 0;
    if (imp->trabalho) fclose(imp->trabalho);
    free(imp);
    return 1;
}

uint32_t StartDocPrinterA(void *h, uint32_t level, DOC_INFO_1A *doc)
{
    Impressora *imp = h;
    char arquivo[1024], *c;
    size_t n;
    if (!imp || imp->trabalho || level != 1 || !doc) return 0;
    mkdir(pasta(), 0777);
    n = snprintf(arquivo, sizeof arquivo, "%s/", pasta());
    snprintf(arquivo + n, sizeof arquivo - n, "%s.prn", imp->nome);
    for (c = arquivo + n; *c; c++) if (*c == '/' || *c == '\\') *c = '_';
    imp->trabalho = fopen(arquivo, "ab");
    return imp->trabalho ? ++ultimo_trabalho : 0;
}

int StartPagePrinter(void *h) { return h && ((Impressora *)h)->trabalho != NULL; }
int EndPagePrinter(void *h) { return h && ((Impressora *)h)->trabalho != NULL; }

int WritePrinter(void *h, const void *bytes, uint32_t quantidade, uint32_t *escritos)
{
    Impressora *imp = h;
    if (!imp || !imp->trabalho || !escritos) return 0;
    *escritos = (uint32_t)fwrite(bytes, 1, quantidade, imp->trabalho);
    return *escritos == quantidade;
}

int EndDocPrinter(void *h)
{
    Impressora *imp = h;
    int ok;
    if (!imp || !imp->trabalho) return 0;
    ok = fclose(imp->trabalho) == 0;
    imp->trabalho = NULL;
    return ok;
}

/* The jobs are already on file: the queue has none. */
int EnumJobsA(void *h, uint32_t primeiro, uint32_t quantos, uint32_t level, void *buffer, uint32_t tamanho,
              uint32_t *necessario, uint32_t *retornados)
{
    if (!h || !necessario || !retornados) return 0;
    *necessario = 0;
    *retornados = 0;
    return 1;
}

/* Level 6 (PRINTER_INFO_6): status 0 when the spool folder takes files, PRINTER_STATUS_ERROR (2) otherwise. */
int GetPrinterA(void *h, uint32_t level, void *buffer, uint32_t tamanho, uint32_t *necessario)
{
    uint32_t status;
    if (!h || level != 6 || !necessario) return 0;
    *necessario = sizeof(uint32_t);
    if (!buffer || tamanho < sizeof(uint32_t)) return 0;
    mkdir(pasta(), 0777);
    status = access(pasta(), W_OK) == 0 ? 0 : 2;
    memcpy(buffer, &status, sizeof status);
    return 1;
}

/* PRINTER_CONTROL_PURGE (3) and the others: nothing is pending. */
int SetPrinterA(void *h, uint32_t level, void *buffer, uint32_t comando)
{
    return h != NULL;
}
