#!/bin/bash
# Starts PostgreSQL (keeping the welvebex database; FRESH=1 drops it first), the GIS stand-in and the site
# (nginx on 127.0.0.1:8080 in front of fastcgi-mono-server4 on 127.0.0.1:9000; SITE_PORT and FCGI_PORT change them), and waits until the site answers.
set -e
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
RUN="$ROOT/.run"
SITE_PORT="${SITE_PORT:-8080}"
FCGI_PORT="${FCGI_PORT:-9000}"
DB_NAME=$(grep -o "Database=[^;]*" "$ROOT/src/Web.config" | head -1 | cut -d= -f2)
mkdir -p "$RUN"
export MONO_IOMAP=all

# PostgreSQL
PGVER=$(ls /etc/postgresql | sort -n | tail -1)
if ! grep -q "^listen_addresses = '127.0.0.1'" /etc/postgresql/$PGVER/main/postgresql.conf; then
    sed -i "s/^#\?listen_addresses = .*/listen_addresses = '127.0.0.1'/" /etc/postgresql/$PGVER/main/postgresql.conf
    pg_ctlcluster "$PGVER" main stop 2>/dev/null || true
fi
pg_ctlcluster "$PGVER" main start 2>/dev/null || true
for i in $(seq 1 30); do runuser -u postgres -- psql -qtAc "select 1" >/dev/null 2>&1 && break; sleep 1; done
runuser -u postgres -- psql -qtAc "SELECT 1 FROM pg_roles WHERE rolname='welvebex'" | grep -q 1 || \
    runuser -u postgres -- psql -qc "CREATE ROLE welvebex LOGIN SUPERUSER PASSWORD 'welvebex'"

# Stop an earlier run of the site
[ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
pkill -f "fastcgi-mono-server4.*127.0.0.1:$FCGI_PORT" 2>/dev/null || true
sleep 1
# The database and the saved mail, SMS and documents stay, unless FRESH=1 (the test command) asks for a fresh start
if [ "${FRESH:-0}" = "1" ]; then
    runuser -u postgres -- psql -qc "DROP DATABASE IF EXISTS $DB_NAME WITH (FORCE)" >/dev/null
    rm -rf "$ROOT/src/App_Data/Mail" "$ROOT/src/App_Data/Sms" "$ROOT/src/App_Data/Documents"
fi
mkdir -p "$ROOT/src/App_Data/Mail"

# GIS stand-in
if [ -f "$ROOT/stubs/GisApi/bin/GisApi.exe" ]; then
    pkill -f "$ROOT/stubs/GisApi/bin/GisApi.exe" 2>/dev/null || true
    nohup mono "$ROOT/stubs/GisApi/bin/GisApi.exe" > "$RUN/gisapi.log" 2>&1 &
fi

# The site
nohup fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
cat > "$RUN/nginx.conf" <<CONF
user root;
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { worker_connections 256; }
http {
    access_log $RUN/nginx-access.log;
    client_body_temp_path $RUN/body;
    fastcgi_temp_path $RUN/fastcgi_temp;
    proxy_temp_path $RUN/proxy_temp;
    uwsgi_temp_path $RUN/uwsgi_temp;
    scgi_temp_path $RUN/scgi_temp;
    server {
        listen 127.0.0.1:$SITE_PORT;
        root $ROOT/src;
        location / {
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_read_timeout 300;
        }
    }
}
CONF
nginx -c "$RUN/nginx.conf"
for i in $(seq 1 120); do
    code=$(curl -s -o /dev/null -w "%{http_code}" http://127.0.0.1:$SITE_PORT/Account/Login || true)
    [ "$code" = "200" ] && { echo "WELVEBEX is running on http://127.0.0.1:$SITE_PORT/"; exit 0; }
    sleep 2
done
echo "the site did not answer; see $RUN/fastcgi.log" >&2
exit 1
