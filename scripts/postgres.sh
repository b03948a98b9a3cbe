#!/usr/bin/env bash
# Starts this machine's PostgreSQL 15 cluster where it is not running and makes sure the role
# the site database is reached with (DAL: user "totalcontrol") exists.
# With a database name as argument it also (re)creates that database from lib/NortaZo.TC.DAL/schema.sql.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
pg_lsclusters -h | grep -q '^15 *main .*online' || pg_ctlcluster 15 main start
for i in $(seq 30); do su postgres -c "psql -qAtc 'select 1'" >/dev/null 2>&1 && break; sleep 1; done
su postgres -c "psql -qAtc \"select 1 from pg_roles where rolname='totalcontrol'\"" | grep -q 1 ||
  su postgres -c "psql -qc \"create role totalcontrol login superuser password 'totalcontrol'\""
if [ $# -gt 0 ]; then
  export PGPASSWORD=totalcontrol
  psql -qh 127.0.0.1 -U totalcontrol -d postgres -c "drop database if exists \"$1\"" -c "create database \"$1\""
  psql -qh 127.0.0.1 -U totalcontrol -d "$1" -v ON_ERROR_STOP=1 -f "$root/lib/NortaZo.TC.DAL/schema.sql" >/dev/null
fi
