#!/usr/bin/env bash
# Builds the stand-in for the Windows DLLs (see win32native.c) into stubs/Win32Native/bin/libwin32native.so.
# Run by start.sh; the library is never committed.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -O2 -Wall -Wextra -o bin/libwin32native.so win32native.c -lpthread
