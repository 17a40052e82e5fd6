#!/usr/bin/env bash
# Builds everything and runs every test: the SQL Server stand-in on a fresh database, the
# printer, and the WinForms tests under Xvfb.
source "$(dirname "$0")/setup.sh"
DATA="$(mktemp -d)"
export ULTRACHEQUE_TEST_PORT="${ULTRACHEQUE_TEST_PORT:-14331}"
start_sql "$ULTRACHEQUE_TEST_PORT" "$DATA/UltraCheque.db"
start_printer
cd "$ROOT/tests/UltraCheque.Tests/bin/Debug/net48"
# The runner sits beside the program's files, so that Application.StartupPath finds
# SystemMenus.xml and the layout schemas as in the program's own folder.
cp "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/"* .
# Mono's file dialogs start in the folder they last used, which a former run may have removed.
rm -f "$HOME/.mono/mwf_config"
set +e
xvfb-run -a mono xunit.console.exe \
  UltraCheque.Tests.dll -noappdomain -parallel none "$@" | tee "$DATA/result.txt"
status=${PIPESTATUS[0]}
set -e
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*' "$DATA/result.txt" | tail -1)
total=$(echo "$summary" | sed 's/Total: \([0-9]*\).*/\1/'); errors=$(echo "$summary" | sed 's/.*Errors: \([0-9]*\).*/\1/')
failed=$(echo "$summary" | sed 's/.*Failed: \([0-9]*\)/\1/')
echo "$((total - failed - errors)) passed, $((failed + errors)) failed"
exit "$status"
