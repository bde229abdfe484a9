#!/usr/bin/env bash
# Builds the printer stand-ins (spooler and its printer list, Daruma and Sweda DLLs) into stubs/Impressoras/lib, under the names Mono looks for.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p lib
gcc -shared -fPIC -O2 -Wall -o lib/libwinspool.drv.so winspool.c
gcc -shared -fPIC -O2 -Wall -o lib/libcups.so.2 cups.c
gcc -shared -fPIC -O2 -Wall -o lib/libDarumaFrameWork.so daruma.c
gcc -shared -fPIC -O2 -Wall -o lib/libSI300.DLL.so si300.c
