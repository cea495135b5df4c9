#!/usr/bin/env bash
# The start command: builds the game, starts the time service stand-in on 127.0.0.1 and runs the
# host, which reads its commands on standard input. Usage: bash start.sh [SCENE] < commands
# NO_TIME_SERVICE=1 leaves the service off (the game's offline path); TIME_SERVICE_OFFSET_HOURS moves its clock.
set -e
cd "$(dirname "$0")"
dotnet build host/Host.csproj -nologo -v q >&2
dotnet build stubs/TimeService/TimeService.csproj -nologo -v q >&2
port=${TIME_SERVICE_PORT:-8787}
if [ -z "$NO_TIME_SERVICE" ]; then
  dotnet stubs/TimeService/bin/Debug/net10.0/TimeService.dll "$port" >&2 &
  service=$!
  trap 'kill $service 2>/dev/null' EXIT
  for i in $(seq 50); do (echo >/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.1; done
  export GAME_HOSTS="www.timeservice.example=127.0.0.1:$port${GAME_HOSTS:+;$GAME_HOSTS}"
fi
dotnet host/bin/Debug/net10.0/Host.dll "$@"
