#!/bin/bash
# Starts the stand-in service on 127.0.0.1 with the account demo / demo-secret, runs the example
# on the segments given on standard input with CYVAREX_API_URL pointing at it, then stops it.
# Usage: bash example/run.sh URI SOURCE-CULTURE TARGET-CULTURE < segments
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/CyvaRexService -v q -nologo > /dev/null
dotnet build example -v q -nologo > /dev/null
port=5087
dotnet stubs/CyvaRexService/bin/Debug/net10.0/CyvaRexService.dll --urls "http://127.0.0.1:$port" demo=demo-secret > /dev/null &
service=$!
trap 'kill $service' EXIT
until curl -s -o /dev/null "http://127.0.0.1:$port/"; do sleep 0.2; done
CYVAREX_API_URL="http://127.0.0.1:$port/translate" dotnet example/bin/Debug/net10.0/Example.dll "$@"
