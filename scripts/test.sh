#!/usr/bin/env bash
# Builds and runs every test on a freshly loaded database; starts Xvfb when DISPLAY is unset.
cd "$(dirname "$0")/.."
source scripts/setup.sh
# What this run started is stopped at its end, so that it leaves no process behind.
trap '[ -z "$xvfb" ] || { kill $xvfb; wait $xvfb; }; [ -z "$pg_started" ] || pg_ctlcluster "$ver" main stop; true' EXIT
db -c "DROP TABLE IF EXISTS bumon, syohn, zaiko, setbara, taxrate, idot" -f db/schema.sql -f db/sample.sql
if [ -z "$DISPLAY" ]; then
    Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 &
    xvfb=$!
    export DISPLAY=:97
    timeout 30 sh -c 'until [ -S /tmp/.X11-unix/X97 ]; do sleep 0.2; done'
fi
# A test that hangs (a dialog nobody answers) is stopped and named instead of stalling the run.
dotnet test tests --blame-hang-timeout 2m --blame-hang-dump-type none
