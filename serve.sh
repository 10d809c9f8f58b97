#!/usr/bin/env bash
# Builds the web app and the stand-in for Yahoo's CSV service, starts the stand-in, the FastCGI
# server and nginx, and waits until http://localhost:2061/Financial.ashx answers.
#   bash serve.sh        serves until Ctrl-C, which stops all three
#   bash serve.sh test   runs the tests in tests/ against them instead, then stops them
set -eu
cd "$(dirname "$0")"
ROOT=$PWD
RUN=$(mktemp -d)
PIDS=()

stop()
{
    kill "${PIDS[@]}" 2>/dev/null || true
    wait
    rm -rf "$RUN"
}
trap stop EXIT
trap 'exit 130' INT TERM

dotnet build -nologo -v q stubs/YahooTable.csproj
dotnet build -nologo -v q SbSCh10_1.Web/SbSCh10_1.Web.csproj
if [ "${1:-}" = test ]
then
    dotnet build -nologo -v q tests/SbSCh10_1.Tests.csproj
fi

mono stubs/bin/YahooTable.exe 2063 stubs &
PIDS+=($!)
http_proxy=http://127.0.0.1:2063 fastcgi-mono-server4 /applications=/:"$ROOT/SbSCh10_1.Web" /socket=tcp:127.0.0.1:2062 &
PIDS+=($!)
nginx -p "$RUN/" -e "$RUN/error.log" -c "$ROOT/nginx.conf" &
PIDS+=($!)

for i in $(seq 60)
do
    curl -sf -o /dev/null http://localhost:2061/Financial.ashx && break
    [ "$i" = 60 ] && { echo "http://localhost:2061/Financial.ashx does not answer" >&2; exit 1; }
    sleep 1
done

if [ "${1:-}" = test ]
then
    mono "$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/SbSCh10_1.Tests.dll
else
    echo "Serving http://localhost:2061/Financial.ashx; Ctrl-C stops it."
    wait
fi
