#!/usr/bin/env bash
# Starts the cloud and heater stand-ins on loopback, then the app, which reads its typed commands from standard
# input (pipe a file to script a run); the stand-ins stop when the app ends. Arguments go to the app.
set -euo pipefail
cd "$(dirname "$0")/../.."
dotnet build -v q -nologo SmartHeater.sln >&2
dotnet run --no-build --project stubs/Cloud -- --urls http://127.0.0.1:5080 >/tmp/smartheater-cloud.log 2>&1 &
cloud=$!
dotnet run --no-build --project stubs/Heater -- --Heater:StopOnStdinEnd=false >/tmp/smartheater-heater.log 2>&1 &
heater=$!
trap 'kill $cloud $heater 2>/dev/null' EXIT
until curl -s -o /dev/null http://127.0.0.1:5080/; do sleep 0.5; done
dotnet run --no-build --project examples/Start -- "$@"
