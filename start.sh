#!/usr/bin/env bash
# Starts TotalControl on this machine: PostgreSQL with the site database, the TORDAVEX services' stand-in,
# and the web portal under fastcgi-mono-server4 behind nginx at http://127.0.0.1:8080/Default.aspx.
# Ctrl-C stops them; so does `./start.sh stop` from another shell.
set -euo pipefail
root="$(cd "$(dirname "$0")" && pwd)"
run="$root/.run"
stop() {
  for p in nginx fastcgi tordavex; do
    [ -f "$run/$p.pid" ] && kill "$(cat "$run/$p.pid")" 2>/dev/null || true
    rm -f "$run/$p.pid"
  done
}
if [ "${1:-}" = stop ]; then stop; exit 0; fi
stop
mkdir -p "$run/tmp"
"$root/scripts/postgres.sh"
PGPASSWORD=totalcontrol psql -qAth 127.0.0.1 -U totalcontrol -d postgres -c "select 1 from pg_database where datname='totalcontrol'" | grep -q 1 ||
  "$root/scripts/postgres.sh" totalcontrol
dotnet build "$root/TotalControl.sln" --disable-build-servers -v q -nologo
(cd "$run" && exec mono "$root/stubs/TordavexService/bin/Debug/TordavexService.exe") > "$run/tordavex.log" 2>&1 & echo $! > "$run/tordavex.pid"
fastcgi-mono-server4 /applications=/:"$root/003_WebPortal/site/" /socket=tcp:127.0.0.1:9000 > "$run/fastcgi.log" 2>&1 & echo $! > "$run/fastcgi.pid"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  access_log off;
  client_body_temp_path $run/tmp;
  server {
    listen 127.0.0.1:8080;
    location / {
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nginx -c "$run/nginx.conf" -p "$run" & echo $! > "$run/nginx.pid"
trap 'stop; exit 0' INT TERM
echo "TotalControl: http://127.0.0.1:8080/Default.aspx (Ctrl-C stops)"
wait
