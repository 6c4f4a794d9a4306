#!/usr/bin/env bash
# Builds everything and runs the tests (xunit under Mono, on a virtual display).
set -e
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v q
# Mono's libgdiplus can crash when the finalizer thread frees fonts while the UI thread draws: a
# large nursery keeps collections (and so finalizers) between the tests, where TestHost runs them,
# and a crash ends the run at once instead of hanging in the crash reporter.
export MONO_GC_PARAMS=nursery-size=128m MONO_DEBUG=no-gdb-backtrace
xvfb-run -a timeout -k 10 600 mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll
