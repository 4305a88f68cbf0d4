#!/usr/bin/env bash
# Installs what H0407MT needs (apt-get), starts PostgreSQL on 127.0.0.1 and creates the role and
# database when missing. Sourced by test.sh and start.sh, which use db() to run psql.
set -e
pkgs="mono-devel libmono-system-windows-forms4.0-cil libgdiplus xvfb fonts-ipafont-gothic postgresql"
missing=$(for p in $pkgs; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
ver=$(ls /etc/postgresql | sort -n | tail -1)
# The server and the build servers must keep no pipe of the caller's open, or a run that reads it
# to its end never ends: the server starts with only stdin, stdout and stderr, build servers not at all.
# A server killed with its session leaves lock files naming its dead process, which status and the
# server take for running: ask the server, and drop the socket's lock when no live server holds it.
# pg_started tells that this run started the server.
pg_isready -q -h 127.0.0.1 || { pg_started=1
    pgrep -r R,S,D -x postgres >/dev/null || rm -f /var/run/postgresql/.s.PGSQL.*.lock
    python3 -c 'import subprocess, sys; sys.exit(subprocess.call(sys.argv[1:]))' pg_ctlcluster "$ver" main start; }
export MSBUILDDISABLENODEREUSE=1 UseSharedCompilation=false
timeout 60 sh -c "until pg_isready -q -h 127.0.0.1; do sleep 1; done"
pg() { su postgres -c "psql -qtAc \"$1\""; }
[ "$(pg "SELECT 1 FROM pg_roles WHERE rolname = 'h0407mt'")" = 1 ] || pg "CREATE ROLE h0407mt LOGIN PASSWORD 'h0407mt'"
[ "$(pg "SELECT 1 FROM pg_database WHERE datname = 'h0407mt'")" = 1 ] || pg "CREATE DATABASE h0407mt OWNER h0407mt"
db() { PGPASSWORD=h0407mt psql -h 127.0.0.1 -U h0407mt -d h0407mt -v ON_ERROR_STOP=1 -q "$@"; }
