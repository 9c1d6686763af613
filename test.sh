#!/usr/bin/env bash
# Builds the solution and runs every test project under Mono and Xvfb.
# The last line is "N passed, N failed".
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build JALNENIA.sln -nologo -v q -clp:ErrorsOnly || { echo "0 passed, 1 failed"; exit 1; }
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
passed=0; failed=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
    # The runner is run from beside the tests, so Application.StartupPath is their folder.
    cp -u "$(dirname "$runner")"/* "$(dirname "$dll")"/
    out=$(xvfb-run -a mono "$(dirname "$dll")/xunit.console.exe" "$dll" -noappdomain -parallel none 2>&1)
    echo "$out"
    summary=$(echo "$out" | grep -oE "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" | tail -1)
    if [ -z "$summary" ]; then failed=$((failed + 1)); continue; fi
    read -r total errors fails skipped <<< "$(echo "$summary" | grep -oE "[0-9]+" | tr '\n' ' ')"
    passed=$((passed + total - errors - fails - skipped)); failed=$((failed + errors + fails))
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
