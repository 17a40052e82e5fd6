#!/usr/bin/env bash
# Starts the program the way a user runs it: the SQL Server stand-in on its kept database
# (data/UltraCheque.db), the PDF printer, then UltraCheque.exe (under Xvfb when there is no display).
source "$(dirname "$0")/setup.sh"
mkdir -p "$ROOT/data"
start_sql 14330 "$ROOT/data/UltraCheque.db"
start_printer
cd "$ROOT/001_CNCOMObnovoUltraCheque/bin/Debug/net48"
if [ -n "${DISPLAY:-}" ]; then mono UltraCheque.exe; else xvfb-run -a mono UltraCheque.exe; fi
# BackupDB.exe, which Tools -> Backup starts as the program ends, still needs the SQL stand-in.
while pgrep -f BackupDB.exe >/dev/null; do sleep 0.2; done
