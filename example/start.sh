#!/usr/bin/env bash
# Starts one screen of the example (main, lilybin or midi) with the LilyBin stand-in server of
# stubs/ on a free local port, and the two settings pointing at it.
set -e
cd "$(dirname "$0")/.."
dotnet build -v q --nologo stubs/LilyBinServer/LilyBinServer.csproj >/dev/null
dotnet build -v q --nologo example/Example.csproj >/dev/null
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
dotnet run --no-build --project stubs/LilyBinServer -- "$port" &
server=$!
trap 'kill $server' EXIT
export LILYBIN_GENERATOR_URL="http://127.0.0.1:$port/prepare_preview/stable"
export LILYBIN_DOWNLOAD_URL="http://127.0.0.1:$port/scores/"
dotnet run --no-build --project example -- "$@"
