#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono, with windows on a virtual X display.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build DalroNia.Register.slnx -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
cd tests/DalroNia.Register.Tests/bin/Debug/net48
status=0
timeout 1200 xvfb-run -a mono "$runner" DalroNia.Register.Tests.dll -noshadow > xunit.log 2>&1 || status=$?
cat xunit.log
# The summary again, as "N passed, N failed".
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' xunit.log |
  while read -r total errors failed skipped; do echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"; done
exit $status
