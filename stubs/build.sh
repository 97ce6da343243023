#!/bin/bash
# Builds the stand-ins for the Windows-only libraries and programs into stubs/bin.
set -e
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -Wall -o bin/libkernel32.so kernel32.c -ldl
gcc -shared -fPIC -Wall -o bin/AppProtectionUtil.dll AppProtectionUtil.c
gcc -shared -fPIC -Wall -o bin/FeatureFlagHelper.dll FeatureFlagHelper.c
gcc -shared -fPIC -Wall -o bin/libObrotroReceiverUpdaterHelper.so ObrotroReceiverUpdaterHelper.c -ldl
mcs -out:bin/ObrotroReceiverUpdater.exe ObrotroReceiverUpdater.cs
