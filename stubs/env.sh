#!/bin/sh
# Runs a command with the stand-ins in place: the stand-in programs (msiexec.exe, explorer.exe) on PATH,
# the System.ServiceProcess stand-in on MONO_PATH and the advapi32 stand-in on LD_LIBRARY_PATH
# (built here with gcc when it is missing or older than its source), and MONO_IOMAP=all.
STUBS=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$STUBS/out"
[ "$STUBS/out/libadvapi32.so" -nt "$STUBS/advapi32/advapi32.c" ] ||
	gcc -shared -fPIC -o "$STUBS/out/libadvapi32.so" "$STUBS/advapi32/advapi32.c" || exit 1
export PATH="$STUBS/bin:$PATH" MONO_PATH="$STUBS/out" MONO_IOMAP=all
export LD_LIBRARY_PATH="$STUBS/out${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
exec "$@"
