#!/bin/bash
# Builds the solution and runs the xunit tests under Mono, inside Xvfb when there is no display.
# Exits with the test runner's code.
set -e
cd "$(dirname "$0")"
dotnet build CRUISE.sln
export SDL_AUDIODRIVER=dummy

XVFB_PID=
trap '[ -z "$XVFB_PID" ] || kill $XVFB_PID' EXIT
if [ -z "$DISPLAY" ]; then
    # Xvfb picks a free display number itself and writes it to fd 3 once it is ready.
    DISPLAY_FILE=$(mktemp)
    Xvfb -displayfd 3 -screen 0 1024x768x24 -nolisten tcp 3>"$DISPLAY_FILE" 2>/dev/null &
    XVFB_PID=$!
    for i in $(seq 100); do [ -s "$DISPLAY_FILE" ] && break; sleep 0.1; done
    export DISPLAY=:$(cat "$DISPLAY_FILE")
    rm -f "$DISPLAY_FILE"
fi

set +e
mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/CRUISE.Tests/bin/Debug/net48/CRUISE.Tests.dll -parallel none
exit $?
