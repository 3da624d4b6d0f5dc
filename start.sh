#!/usr/bin/env bash
# Builds and starts the site at http://127.0.0.1:8080/news/index.aspx: the SQL Server stand-in
# (stubs/SqlServer) on the SQLite file NEWS_DB (web/App_Data/news.db unless set), Debian's
# fastcgi-mono-server4 and nginx, all on loopback. Ending this script ends what it started.
set -e
cd "$(dirname "$0")"
dotnet build -v q -nologo web/NewsSite.csproj
dotnet build -v q -nologo stubs/SqlServer/SqlServer.csproj
mkdir -p .run
export MONO_IOMAP=all
trap 'kill $(jobs -p) 2>/dev/null' EXIT
trap exit INT TERM
dotnet stubs/SqlServer/bin/SqlServer.dll "${NEWS_DB:-web/App_Data/news.db}" web/App_Data/schema.sql &
fastcgi-mono-server4 /applications=/news:"$PWD/web" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/.run" -c "$PWD/nginx.conf" -e stderr &
wait
