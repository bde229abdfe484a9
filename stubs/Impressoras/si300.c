/*
 * Stand-in for Sweda's SI300.DLL on Linux/Mono: Mono loads it as libSI300.DLL.so.
 * What the program sends to the printer is appended to <WINSPOOL_DIR>/SI300.prn
 * (WINSPOOL_DIR as for the spooler stand-in, /tmp/winspool when unset). Only the entry points the project calls;
 * the return codes are the DLL's: 1 ok, 0 communication error, -99 invalid parameter.
 */
#include <string.h>
#include "prn.h"

static char bmp_memoria[1024];


int SI300_iImprimirTexto(const char *texto, int tamanho)
{
    if (!texto || tamanho < 0 || tamanho > 8) return -99;
    return gravar_prn("SI300.prn", texto, strlen(texto));
}

/* Loads a BMP file into the printer's memory. */
int SI300_iCarregarBMPMemoria(const char *arquivo, int tipo)
{
    FILE *f = arquivo ? fopen(arquivo, "rb") : NULL;
    if (!f || strlen(arquivo) >= sizeof bmp_memoria)
    {
        if (f) fclose(f);
        return -99;
    }
    fclose(f);
    strcpy(bmp_memoria, arquivo);
    return 1;
}

/* Prints the BMP loaded in memory. */
int SI300_iImprimirBMPMemoria(void)
{
    char tag[1100];
    if (!*bmp_memoria) return -99;
    snprintf(tag, sizeof tag, "<bmp>%s</bmp>", bmp_memoria);
    return gravar_prn("SI300.prn", tag, strlen(tag));
}
