#!/bin/bash
# Builds the solution and runs the xunit tests under Mono, inside Xvfb (xvfb-run, which waits
# until the server is ready) when there is no display. Exits with the test runner's code.
# -noreset: SDL opens the display, closes it and opens it again at once, and an Xvfb that resets
# when its last client leaves would drop that second connection.
set -e
cd "$(dirname "$0")"
dotnet build CRUISE.sln
export SDL_AUDIODRIVER=dummy

run=()
[ -n "$DISPLAY" ] || run=(xvfb-run -a -s "-screen 0 1024x768x24 -nolisten tcp -noreset")
set +e
"${run[@]}" mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/CRUISE.Tests/bin/Debug/net48/CRUISE.Tests.dll -parallel none
