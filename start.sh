#!/usr/bin/env bash
# The start: brings up the ad server stand-in (stubs/ias/) on a free port and points the game's
# http_proxy at it, then runs the host, which loads scene 0 and reads commands from standard input
# (README.md). The stand-in is stopped on exit.
set -euo pipefail
cd "$(dirname "$0")"
port_file=$(mktemp)
python3 stubs/ias/server.py 0 >"$port_file" </dev/null &
ias_pid=$!
trap 'kill "$ias_pid" 2>/dev/null; rm -f "$port_file"' EXIT
while [ ! -s "$port_file" ]; do kill -0 "$ias_pid"; sleep 0.1; done
dotnet build host/Host.csproj -v quiet -nologo >&2
http_proxy="http://127.0.0.1:$(head -n 1 "$port_file")" dotnet host/bin/Debug/net10.0/Host.dll "$@"
