#!/usr/bin/env bash
# Installs what is missing on a Debian machine, starts PostgreSQL, builds the solution and runs every test.
set -euo pipefail
cd "$(dirname "$0")"
need=""
for p in mono-complete postgresql nginx mono-fastcgi-server4 xvfb; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi
scripts/postgres.sh
dotnet test TotalControl.sln --disable-build-servers
