#!/usr/bin/env bash
# Builds everything and runs the tests under Mono (needs DISPLAY: run it through xvfb-run).
set -e
cd "$(dirname "$0")/.."
dotnet build CYVETODiagnostics.slnx
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
export MONO_IOMAP=all XDG_CONFIG_HOME=$(mktemp -d)
mono "$packages/xunit.runner.console/2.9.3/tools/net462/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -parallel none
