#!/bin/sh
# Builds everything and runs all tests under mono (inside xvfb-run where no display is set).
set -e
cd "$(dirname "$0")"
dotnet build FdtFrame.slnx -nologo -v q
RUNNER="$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472" -name xunit.console.exe)"
export MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then XVFB="xvfb-run -a"; fi
cd tests/bin/Debug
$XVFB mono "$RUNNER" Tests.dll -noshadow -parallel none "$@"
