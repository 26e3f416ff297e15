#!/bin/sh
# Builds the desktop stand-in as libuser32.so, libshell32.so and libpowrprof.so into stubs/native/lib.
set -e
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$here/lib"
cc -shared -fPIC -O2 -o "$here/lib/libuser32.so" "$here/desktop.c"
cp "$here/lib/libuser32.so" "$here/lib/libshell32.so"
cp "$here/lib/libuser32.so" "$here/lib/libpowrprof.so"
