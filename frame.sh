#!/bin/sh
# Builds and starts the frame; it reads one command per line ('help' lists them).
set -e
cd "$(dirname "$0")"
dotnet build Frame/Frame.csproj -nologo -v q >&2
export MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then XVFB="xvfb-run -a"; fi
exec $XVFB mono Frame/bin/Debug/Frame.exe "$@"
