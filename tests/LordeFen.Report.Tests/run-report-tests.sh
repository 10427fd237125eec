#!/usr/bin/env bash
# Builds the report program's tests (net48) and runs them under Mono with the xunit console runner.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
dotnet build "$here/LordeFen.Report.Tests.csproj" -v q -nologo
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
mono "$runner" "$here/bin/Debug/net48/LordeFen.Report.Tests.dll" -noshadow
