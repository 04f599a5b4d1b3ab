#!/bin/bash
# Stand-in start (not part of the program): for each family given, a socat pty pair /dev/ttyUSB<n>0
# (the program's end) and /dev/ttyUSB<n>1 (the modem's end); builds the pty shim and the stand-in
# modem (stubs/Modem) and starts it in the background on the modem ends, all on one line.
#   stubs/start-modems.sh [G3|PRIME|PRIME_IPv4|PRIME_IPv6|FLEX_LITE|P1901_2|CHANNEL_ANALYZER[:FIRMWARE] ...]   (default G3)
#   stubs/start-modems.sh stop
# The modem logs every frame to $PLC_MODEM_RUN/modem.log (default /tmp/plc-modems).
# PLC_MODEM_PORT_BASE (default 1) is n of the first modem, so that runs beside each other can differ.
set -euo pipefail
cd "$(dirname "$0")/.."
RUN=${PLC_MODEM_RUN:-/tmp/plc-modems}
first=${PLC_MODEM_PORT_BASE:-1}

for pidfile in "$RUN"/*.pid; do
    if [ -e "$pidfile" ]; then
        kill "$(cat "$pidfile")" 2>/dev/null || true
        rm -f "$pidfile"
    fi
done
if [ "${1:-}" = stop ]; then
    exit 0
fi
[ $# -gt 0 ] || set -- G3
mkdir -p "$RUN"

gcc -shared -fPIC -o stubs/ptyshim/ptyshim.so stubs/ptyshim/ptyshim.c -ldl
dotnet build -nologo -v q stubs/Modem/Modem.csproj >"$RUN/build.log" || { cat "$RUN/build.log"; exit 1; }

args=()
n=$first
for family in "$@"; do
    rm -f "/dev/ttyUSB${n}0" "/dev/ttyUSB${n}1"
    socat "pty,raw,echo=0,link=/dev/ttyUSB${n}0" "pty,raw,echo=0,link=/dev/ttyUSB${n}1" </dev/null >>"$RUN/socat.log" 2>&1 &
    echo $! >"$RUN/socat$n.pid"
    firmware=1.4.0.0; [[ $family == *:* ]] && firmware=${family#*:}
    args+=(--family "${family%%:*}" --firmware "$firmware" "/dev/ttyUSB${n}1")
    n=$((n + 1))
done
for ((i = first; i < n; i++)); do
    for try in $(seq 50); do [ -e "/dev/ttyUSB${i}1" ] && break; sleep 0.1; done
done

mono stubs/Modem/bin/Debug/net48/Modem.exe "${args[@]}" </dev/null >"$RUN/modem.log" 2>&1 &
echo $! >"$RUN/modem.pid"
for try in $(seq 100); do
    [ "$(grep -c ' modem, EUI ' "$RUN/modem.log")" -ge $((n - first)) ] && break
    kill -0 "$(cat "$RUN/modem.pid")" 2>/dev/null || { cat "$RUN/modem.log"; exit 1; }
    sleep 0.1
done

n=$first
for family in "$@"; do
    echo "$family modem: the program opens /dev/ttyUSB${n}0"
    n=$((n + 1))
done
echo "Modem log: $RUN/modem.log; stop with: stubs/start-modems.sh stop"
echo "Program: cd $PWD/bin/Debug/net48 && LD_PRELOAD=$PWD/stubs/ptyshim/ptyshim.so MONO_IOMAP=all mono PLC_Application_Suite.exe"
