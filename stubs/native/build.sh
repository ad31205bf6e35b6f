#!/bin/bash
# Builds the native stand-ins (one lib<Name>.so per <Name>.c in this folder) with the machine's gcc (gdi32 with fontconfig),
# into the folder given (default: stubs/native/out). Plain portable C: the same on x86-64 and arm64.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
out="${1:-$here/out}"
mkdir -p "$out"
for src in "$here"/*.c; do
	name="$(basename "$src" .c)"
	# up to date: newer than its source and the shared header (each project that maps stand-ins runs this)
	[ "$out/lib$name.so" -nt "$src" ] && [ "$out/lib$name.so" -nt "$here/standin.h" ] && continue
	# built beside the target and renamed, so parallel builds never see a half-written library
	libs=""
	[ "$name" = gdi32 ] && libs="-lfontconfig"
	gcc -shared -fPIC -pthread -fvisibility=hidden -O2 -Wall -o "$out/lib$name.so.$$" "$src" $libs
	mv -f "$out/lib$name.so.$$" "$out/lib$name.so"
done
echo "native stand-ins built into $out"
