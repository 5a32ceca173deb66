#!/usr/bin/env bash
# Starts Debian's PostgreSQL (installs it where missing), makes the database and role that stand
# in for the Oracle schema if missing, and loads database/schema.sql into it. Safe to run again:
# the database is made anew only when database/schema.sql changed since it was loaded (its md5 is
# kept as the database's comment), or with `scripts/db.sh --reload`.
# Names: ECHN_DB (database, default echn = the "Data Source"), ECHN_DB_USER (default wecn = the
# "User ID"), ECHN_DB_PASSWORD (default wecn = the "Password").
set -euo pipefail
cd "$(dirname "$0")/.."
DB=${ECHN_DB:-echn}
ROLE=${ECHN_DB_USER:-wecn}
PASS=${ECHN_DB_PASSWORD:-wecn}

if ! command -v pg_ctlcluster >/dev/null || ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
ver=$(ls /usr/lib/postgresql | sort -V | tail -1)
if ! pg_lsclusters -h | awk -v v="$ver" '$1==v' | grep -q .; then
  pg_createcluster "$ver" main >/dev/null
fi
cluster=$(pg_lsclusters -h | awk -v v="$ver" '$1==v {print $2; exit}')
pg_lsclusters -h | awk -v v="$ver" -v c="$cluster" '$1==v && $2==c {print $4}' | grep -q online \
  || pg_ctlcluster "$ver" "$cluster" start
port=$(pg_lsclusters -h | awk -v v="$ver" -v c="$cluster" '$1==v && $2==c {print $3}')
psql_pg() { PGOPTIONS='-c client_min_messages=warning' runuser -u postgres -- psql -p "$port" -v ON_ERROR_STOP=1 -qtA "$@"; }
for i in $(seq 1 30); do psql_pg -c 'select 1' >/dev/null 2>&1 && break; sleep 1; done

if [ -z "$(psql_pg -c "SELECT 1 FROM pg_roles WHERE rolname='$ROLE'")" ]; then
  psql_pg -c "CREATE ROLE $ROLE LOGIN PASSWORD '$PASS'"
fi
sum=$(md5sum database/schema.sql | cut -d' ' -f1)
loaded=$(psql_pg -c "SELECT shobj_description(oid, 'pg_database') FROM pg_database WHERE datname='$DB'")
if [ "${1:-}" = "--reload" ] || [ "$loaded" != "$sum" ]; then
  psql_pg -c "DROP DATABASE IF EXISTS $DB WITH (FORCE)"
  psql_pg -c "CREATE DATABASE $DB OWNER $ROLE"
  PGOPTIONS='-c client_min_messages=warning' PGPASSWORD=$PASS psql -h 127.0.0.1 -p "$port" -U "$ROLE" -d "$DB" -v ON_ERROR_STOP=1 -q -f database/schema.sql >/dev/null
  psql_pg -c "COMMENT ON DATABASE $DB IS '$sum'"
fi
echo "PostgreSQL $ver on 127.0.0.1:$port: database $DB, role $ROLE"
