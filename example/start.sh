#!/usr/bin/env bash
# The start: builds the launcher, starts the QR replacement from stubs/ on 127.0.0.1 and points
# QR_API_URL at it, then runs the launcher, reading commands from standard input.
set -e
root=$(dirname "$0")/..
dotnet build "$root/example" -v q -nologo >&2
dotnet build "$root/stubs/QrServer" -v q -nologo >&2
port=${QR_PORT:-5080}
dotnet "$root/stubs/QrServer/bin/Debug/net10.0/QrServer.dll" "$port" &
server=$!
trap "kill $server" EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.1; done
export QR_API_URL="http://127.0.0.1:$port/v1/create-qr-code/?size=500x500&ecc=m&color=255-200-0&bgcolor=0-0-0&data="
dotnet "$root/example/bin/Debug/net10.0/Player.dll"
