#!/usr/bin/env bash
# Brings a Debian machine with only the .NET SDK up to what the program and its tests need
# (Mono, Xvfb, CUPS with the PDF printer, unixODBC), then builds the solution and the stand-ins.
# Sourced by test.sh and start.sh.
set -euo pipefail
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PACKAGES="mono-devel libmono-i18n4.0-all libmono-i18n-cjk4.0-cil xvfb xauth cups printer-driver-cups-pdf unixodbc unixodbc-dev gcc make procps"
missing=""
for p in $PACKAGES; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
fi
dotnet build "$ROOT/UltraCheque.slnx" -nologo -v q
dotnet build "$ROOT/stubs/SqlServer" -c Release -nologo -v q
sh "$ROOT/stubs/vfpodbc/build.sh"
export MONO_IOMAP=all
# The two Visual FoxPro DSNs of the ODBC driver stand-in.
export ODBCSYSINI="$ROOT/stubs/vfpodbc" ODBCINI="$ROOT/stubs/vfpodbc/odbc.ini"

# start_sql PORT DATAFILE: the SQL Server stand-in on 127.0.0.1, stopped when the calling script exits.
start_sql() {
  dotnet "$ROOT/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll" --port "$1" --db "$2" \
    --script "$ROOT/002_CNCOMObnovoDataBase/Database/UltraCheque.sql" &
  SQL_PID=$!
  trap 'kill $SQL_PID 2>/dev/null || true' EXIT
  for _ in $(seq 100); do (echo >"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0; sleep 0.2; done
  echo "the SQL Server stand-in did not start" >&2; return 1
}

# start_printer: cupsd with the raw cups-pdf queue "PDF" as the default printer (PDFs go to ~/PDF).
start_printer() {
  pgrep -x cupsd >/dev/null || cupsd
  for _ in $(seq 50); do lpstat -r >/dev/null 2>&1 && break; sleep 0.2; done
  # Raw, also over an older queue with the cups-pdf PPD: its filter turned landscape pages 2 and
  # later once more, as Mono sends the landscape option beside its landscape PostScript.
  lpadmin -p PDF -E -v cups-pdf:/ -m raw
  # A raw job's title is the same every time: the job number keeps each job's PDF apart.
  sed -i 's/^#\?Label .*/Label 2/' /etc/cups/cups-pdf.conf
  lpadmin -d PDF
}
