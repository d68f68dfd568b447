#!/bin/bash
# Start command: installs and builds, then starts PostgreSQL and the site on http://127.0.0.1:8080/ and leaves them running.
set -e
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
"$ROOT/scripts/setup.sh"
"$ROOT/scripts/run-services.sh"
