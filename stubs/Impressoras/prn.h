/* Shared by the vendor DLL stand-ins: appends what was sent to <WINSPOOL_DIR>/<nome> (/tmp/winspool when unset). */
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>

static int gravar_prn(const char *nome, const char *dados, size_t tamanho)
{
    char arquivo[1024];
    const char *p = getenv("WINSPOOL_DIR");
    FILE *f;
    if (!p || !*p) p = "/tmp/winspool";
    mkdir(p, 0777);
    snprintf(arquivo, sizeof arquivo, "%s/%s", p, nome);
    f = fopen(arquivo, "ab");
    if (!f) return 0;
    fwrite(dados, 1, tamanho, f);
    return fclose(f) == 0;
}
