#!/bin/sh
# Starts AlmeNia, first making its database from src/AlmeniaDDBB.sql when there is none yet.
cd "$(dirname "$0")"
DB=/Almenia/QCR/AlmeniaDDBBv2.mdb
if [ ! -f "$DB" ]; then
    mkdir -p "$(dirname "$DB")" && sqlite3 "$DB" < src/AlmeniaDDBB.sql
fi
MONO_IOMAP=all exec mono src/bin/Debug/net48/AlmeNia.exe "$@"
