/*
 * Stand-in for the printer list of CUPS (libcups.so.2), which Mono's System.Drawing reads for
 * PrinterSettings.InstalledPrinters: the installed printers are those of the spooler stand-in (winspool.c), one for each
 * file <name>.prn in WINSPOOL_DIR (/tmp/winspool when unset); a printer is installed by creating its empty file.
 * Mono loads it instead of the real libcups when the folder that holds it is in LD_LIBRARY_PATH. Only the entry points
 * Mono calls to list printers.
 */
#include <dirent.h>
#include <stdlib.h>
#include <string.h>

typedef struct { char *name; char *value; } cups_option_t;
typedef struct { char *name; char *instance; int is_default; int num_options; cups_option_t *options; } cups_dest_t;

/* No printer is the default: Mono then takes the first one listed. */
const char *cupsGetDefault(void)
{
    return NULL;
}

int cupsGetDests(cups_dest_t **dests)
{
    const char *p = getenv("WINSPOOL_DIR");
    DIR *pasta = opendir((p && *p) ? p : "/tmp/winspool");
    struct dirent *e;
    size_t n;
    int quantas = 0;
    *dests = NULL;
    if (!pasta) return 0;
    while ((e = readdir(pasta)) != NULL) {
        n = strlen(e->d_name);
        if (n <= 4 || strcmp(e->d_name + n - 4, ".prn") != 0) continue;
        *dests = realloc(*dests, (quantas + 1) * sizeof(cups_dest_t));
        memset(*dests + quantas, 0, sizeof(cups_dest_t));
        (*dests)[quantas++].name = strndup(e->d_name, n - 4);
    }
    closedir(pasta);
    return quantas;
}

void cupsFreeDests(int quantas, cups_dest_t *dests)
{
    while (quantas > 0) free(dests[--quantas].name);
    free(dests);
}
