#!/bin/bash
# Installs what the WELVEBEX site needs (Debian, NuGet and npm packages) and builds it.
set -e
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
export DEBIAN_FRONTEND=noninteractive
need=""
for p in mono-complete mono-fastcgi-server4 nginx-light postgresql; do
    dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
    apt-get update -qq
    apt-get install -y -qq $need >/dev/null
fi
(cd "$ROOT/src" && npm install --no-audit --no-fund --loglevel=error >/dev/null)
dotnet build "$ROOT/stubs/GisApi/GisApi.csproj" -nologo -v q -clp:ErrorsOnly
dotnet build "$ROOT/src/WELVEBEX.Web.csproj" -nologo -v q -clp:ErrorsOnly
