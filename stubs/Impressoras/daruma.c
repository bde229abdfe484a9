/*
 * Stand-in for Daruma's DarumaFrameWork.dll on Linux/Mono: Mono loads it as libDarumaFrameWork.so.
 * What the program sends to the printer is appended to <WINSPOOL_DIR>/DarumaFrameWork.prn
 * (WINSPOOL_DIR as for the spooler stand-in, /tmp/winspool when unset). Only the entry points the project calls;
 * the return codes are the DLL's: 1 ok, -3 BMP not monochrome, -9 file not found.
 */
#include <string.h>
#include "prn.h"


int iImprimirTexto_DUAL_DarumaFramework(const char *texto, int tamanho)
{
    if (!texto) return -99;
    return gravar_prn("DarumaFrameWork.prn", texto, tamanho > 0 && (size_t)tamanho < strlen(texto) ? (size_t)tamanho : strlen(texto)) ? 1 : 0;
}

/* Sends a BMP to the printer's memory: it must exist and have 1 bit per pixel. */
int iEnviarBMP_DUAL_DarumaFramework(const char *arquivo)
{
    unsigned char cabecalho[30];
    char tag[1100];
    FILE *f = arquivo ? fopen(arquivo, "rb") : NULL;
    if (!f) return -9;
    if (fread(cabecalho, 1, sizeof cabecalho, f) != sizeof cabecalho || cabecalho[0] != 'B' || cabecalho[1] != 'M')
    {
        fclose(f);
        return -8;
    }
    fclose(f);
    if (cabecalho[28] != 1 || cabecalho[29] != 0) return -3;
    snprintf(tag, sizeof tag, "<bmp>%s</bmp>", arquivo);
    return gravar_prn("DarumaFrameWork.prn", tag, strlen(tag)) ? 1 : 0;
}
