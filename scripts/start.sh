#!/usr/bin/env bash
# Starts PostgreSQL with the schema, the stand-ins, and the service under mono-service in the
# foreground; its log files and the stand-ins' folders go to RUNDIR (default ./run).
# Usage: scripts/start.sh [RUNDIR]
# Stop: Ctrl-C or `kill $(cat RUNDIR/service.lock)` (runs OnStop); then `scripts/standins.sh stop RUNDIR`.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
run="${1:-$root/run}"; mkdir -p "$run"; run="$(cd "$run" && pwd)"
command -v mono-service >/dev/null || { apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mono-4.0-service >/dev/null; }
bash "$root/scripts/db.sh"
dotnet build "$root/Enterprise.sln" -nologo -v:q -clp:NoSummary
bash "$root/scripts/standins.sh" start "$run"
export MONO_IOMAP=all
cd "$run"
exec mono-service --no-daemon -l:"$run/service.lock" -d:"$run" "$root/009_ExternalChannelsService/bin/Debug/net48/ExternalChannelsService.exe"
