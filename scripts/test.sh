#!/usr/bin/env bash
# Installs what a new machine lacks, builds the solution and runs every test under Mono.
set -euo pipefail
cd "$(dirname "$0")/.."
need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v mono-service >/dev/null || need+=(mono-4.0-service)
/usr/bin/python3 -c "import aiosmtpd" 2>/dev/null || need+=(python3-aiosmtpd)
/usr/bin/python3 -c "import pyftpdlib" 2>/dev/null || need+=(python3-pyftpdlib)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
bash scripts/db.sh
export MONO_IOMAP=all
dotnet build Enterprise.sln -nologo -v:q -clp:NoSummary
# No shadow copies: Mono copies an assembly into xunit's test domain once for each thread that
# loads it at that moment, each deleting and rewriting the same file while another maps it (the
# parallel test classes' first calls then crash the test host, or fail to find the file).
dotnet test Enterprise.sln --no-build -nologo -v:q -- xUnit.ShadowCopy=false
