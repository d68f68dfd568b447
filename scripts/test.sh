#!/bin/bash
# Test command: installs and builds, starts PostgreSQL and the site, runs the xunit tests under mono
# and ends with the line "N passed, N failed". Fails when a test fails.
set -e
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
"$ROOT/scripts/setup.sh"
dotnet build "$ROOT/tests/WELVEBEX.Tests/WELVEBEX.Tests.csproj" -nologo -v q -clp:ErrorsOnly
FRESH=1 "$ROOT/scripts/run-services.sh"
export WELVEBEX_URL="http://127.0.0.1:${SITE_PORT:-8080}"
RUNNER=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
RESULT="$ROOT/.run/test-results.xml"
set +e
mono "$RUNNER" "$ROOT/tests/WELVEBEX.Tests/bin/WELVEBEX.Tests.dll" -noshadow -noappdomain -parallel none -xml "$RESULT" "$@"
set -e
python3 - "$RESULT" <<'PY'
import sys, xml.etree.ElementTree as ET
root = ET.parse(sys.argv[1]).getroot()
passed = sum(int(a.get("passed", 0)) for a in root.iter("assembly"))
failed = sum(int(a.get("failed", 0)) + int(a.get("errors", 0)) for a in root.iter("assembly"))
print(f"{passed} passed, {failed} failed")
sys.exit(1 if failed or passed == 0 else 0)
PY
