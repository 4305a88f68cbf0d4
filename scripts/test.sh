#!/usr/bin/env bash
# Builds and runs every test on a freshly loaded database; starts Xvfb when DISPLAY is unset.
cd "$(dirname "$0")/.."
source scripts/setup.sh
db -c "DROP TABLE IF EXISTS bumon, syohn, zaiko, setbara, taxrate, idot" -f db/schema.sql -f db/sample.sql
if [ -z "$DISPLAY" ]; then
    Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 &
    xvfb=$!
    trap 'kill $xvfb 2>/dev/null || true' EXIT
    export DISPLAY=:97
fi
dotnet test tests
