#!/usr/bin/env bash
# Builds, starts the game server stand-in in the background, runs the game with typed input
# from stdin, and stops the server when the game ends. Arguments go to the game (see README).
set -e
cd "$(dirname "$0")"
dotnet build Slots.slnx -nologo -v q -clp:ErrorsOnly >&2
export SLOTS_SERVER="${SLOTS_SERVER:-http://127.0.0.1:${SLOTS_PORT:-9001}}"
(cd stubs/server/bin/Debug/net10.0 && exec dotnet Server.dll) >"${SLOTS_SERVER_LOG:-server.log}" 2>&1 &
SERVER_PID=$!
trap 'kill $SERVER_PID 2>/dev/null' EXIT
for i in $(seq 1 100); do
	curl -s -o /dev/null "$SLOTS_SERVER/client/client_config.json" && break
	kill -0 $SERVER_PID 2>/dev/null || { echo "server stand-in failed to start (see ${SLOTS_SERVER_LOG:-server.log})" >&2; exit 1; }
	sleep 0.2
done
dotnet run --no-build --project src -- "$@"
