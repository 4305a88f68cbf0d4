#!/usr/bin/env bash
# Builds H0407MT and opens its main window on the existing database (loaded only when new).
cd "$(dirname "$0")/.."
source scripts/setup.sh
[ -n "$(db -tAc "SELECT to_regclass('bumon')")" ] || db -f db/schema.sql -f db/sample.sql
dotnet build src -nologo -v q
mono src/bin/Debug/net48/H0407MT.exe
