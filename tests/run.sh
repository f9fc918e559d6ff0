#!/usr/bin/env bash
# Builds everything and runs all tests against a throw-away PostgreSQL cluster on 127.0.0.1,
# started as the postgres user with trust authentication on a free port and stopped afterwards.
set -eu
cd "$(dirname "$0")/.."
top=$(pwd)

dotnet build CalsaLia.sln -nologo -v q

pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
data=$(mktemp -d /tmp/calsalia-pg.XXXXXX)
chown postgres "$data" 2>/dev/null || true
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

as_pg "$pgbin/initdb" -D "$data/db" -U postgres --auth=trust -E UTF8 --locale=C >/dev/null
as_pg "$pgbin/pg_ctl" -D "$data/db" -l "$data/log" -w \
    -o "-p $port -k $data -c listen_addresses=127.0.0.1 -c fsync=off" start >/dev/null
trap 'as_pg "$pgbin/pg_ctl" -D "$data/db" -m immediate -w stop >/dev/null; rm -rf "$data"' EXIT

CALSALIA_TEST_PG_PORT=$port dotnet test tests/CalsaLia.Tests --no-build -nologo -v q
