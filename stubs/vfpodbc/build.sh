#!/bin/sh
# Builds the stand-in Visual FoxPro ODBC driver (libvfpodbc.so) and writes
# odbcinst.ini with the driver's absolute path, both next to this script.
# Needs gcc and unixODBC's headers (Debian: unixodbc-dev).
#
# Then point unixODBC at this folder before starting the program or its tests:
#   export ODBCSYSINI=<this folder>          # odbcinst.ini and the system odbc.ini
#   export ODBCINI=<this folder>/odbc.ini    # so no ~/.odbc.ini DSN can shadow ours
# VFPODBC_TRACE=1 ./build.sh  turns on unixODBC's call trace (/tmp/vfpodbc-trace.log).
set -e
trace=No
[ -n "${VFPODBC_TRACE:-}" ] && trace=Yes
here=$(cd "$(dirname "$0")" && pwd)
gcc -std=gnu99 -O2 -Wall -Wextra -Wno-unused-parameter -fPIC -shared -fvisibility=hidden -Wl,-Bsymbolic \
    -o "$here/libvfpodbc.so" "$here/vfpodbc.c" -lodbcinst
cat > "$here/odbcinst.ini" <<INI
; Written by build.sh -- do not edit, do not commit.
[ODBC]
Trace = $trace
TraceFile = /tmp/vfpodbc-trace.log

[Visual FoxPro Driver]
Description = Stand-in for the Microsoft Visual FoxPro ODBC driver (reads .dbf tables, .fpt memos, .dbc long field names)
Driver = $here/libvfpodbc.so
Setup =
FileUsage = 1
INI
echo "built $here/libvfpodbc.so; use: export ODBCSYSINI=\"$here\" ODBCINI=\"$here/odbc.ini\""
