#!/bin/sh
# Serves the site at http://127.0.0.1:8080/ (nginx in front of fastcgi-mono-server4) with the
# stand-ins of stubs/Platform on 127.0.0.1:8090, until it is stopped (Ctrl-C); stopping it ends all
# that it started. Builds first if needed and creates the database if it is missing.
set -e
cd "$(dirname "$0")"
top=$(pwd)
mkdir -p .run/tmp
[ -f src/bin/ObmeTo.dll ] && [ -f stubs/Platform/bin/Platform.exe ] || dotnet build
if [ ! -f src/App_Data/ObmeTo.sdf ]; then
    sqlite3 src/App_Data/ObmeTo.sdf < src/App_Data/schema.sql
    sqlite3 src/App_Data/ObmeTo.sdf < stubs/sample-data.sql
fi
trap 'trap - EXIT INT TERM; kill 0' EXIT INT TERM
mono stubs/Platform/bin/Platform.exe http://127.0.0.1:8090/ .run/records src/Web.config stubs/feed &
fastcgi-mono-server4 /applications=/:"$top/src/" /socket=tcp:127.0.0.1:9000 &
nginx -p "$top/" -e .run/nginx-error.log -c "$top/nginx.conf" &
wait
