#!/bin/sh
# Builds and starts AlmeNia, first making its database from src/AlmeniaDDBB.sql when there is none
# yet, with the sample QCR device unless QCR_DEVICE names another folder (or is set empty).
cd "$(dirname "$0")"
dotnet build -nologo -v q src/AlmeNia.csproj >/dev/null || exit 1
DB=/Almenia/QCR/AlmeniaDDBBv2.mdb
if [ ! -f "$DB" ]; then
    mkdir -p "$(dirname "$DB")" && sqlite3 "$DB" < src/AlmeniaDDBB.sql
fi
export QCR_DEVICE="${QCR_DEVICE-$PWD/stubs/QCRDevice/sample}"
MONO_IOMAP=all exec mono src/bin/Debug/net48/AlmeNia.exe "$@"
