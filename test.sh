#!/usr/bin/env bash
# Builds everything and runs the tests (xunit under Mono, on a virtual display).
set -e
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v q
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll
