#!/bin/bash
# Builds src, the stand-ins in stubs/ and the tests, then runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/Uninstall.Tests -nologo -v q
runner="$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
# Mono keeps HKEY_CURRENT_USER and the user's folders under HOME: the tests get a throw-away one.
export MONO_IOMAP=all HOME="$(mktemp -d)"
set +e
mono "$runner" tests/Uninstall.Tests/bin/Debug/net48/Uninstall.Tests.dll -noappdomain | tee "$HOME/out.txt"
rc=${PIPESTATUS[0]}
set -e
# The closing line in the plain form: N passed, N failed.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$HOME/out.txt" |
    awk '{ print "tests: " $1 - $2 - $3 - $4 " passed, " $2 + $3 " failed, " $4 " skipped" }'
exit "$rc"
