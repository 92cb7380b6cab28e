#!/bin/bash
# Builds, starts the high-score stand-in (stubs/ScoreServer) on a free loopback port and runs
# the game with http_proxy pointing at it, inside Xvfb (xvfb-run, which waits until the server
# is ready) when there is no display. Exits with the game's code.
set -e
cd "$(dirname "$0")"
dotnet build CRUISE.sln
export SDL_AUDIODRIVER=dummy

SERVER_PID=
SERVER_LOG=$(mktemp)
trap '[ -z "$SERVER_PID" ] || kill $SERVER_PID; rm -f "$SERVER_LOG"' EXIT

# Port 0 lets the server pick a free port; its first line names it.
mono stubs/ScoreServer/bin/Debug/net48/ScoreServer.exe 0 >"$SERVER_LOG" &
SERVER_PID=$!
for i in $(seq 100); do grep -q "listening" "$SERVER_LOG" && break; sleep 0.1; done
PORT=$(sed -n 's/^ScoreServer listening on 127\.0\.0\.1:\([0-9]*\)$/\1/p' "$SERVER_LOG")
if [ -z "$PORT" ]; then
    echo "ScoreServer did not start" >&2
    exit 1
fi

run=()
[ -n "$DISPLAY" ] || run=(xvfb-run -a -s "-screen 0 1024x768x24 -nolisten tcp -noreset")

cd 002_OBROLIX/bin/Debug
set +e
http_proxy=http://127.0.0.1:$PORT "${run[@]}" mono OBROLIX.exe "$@"
exit $?
