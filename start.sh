#!/usr/bin/env bash
# Builds the plug-in, lays out the web access stand-in's web root and serves it on
# http://127.0.0.1:8080 (Debian's mono-fastcgi-server4 behind nginx-light), over the seeded TFS
# stand-in. ./stop.sh stops what this started. PORT and FASTCGI_PORT change the two ports.
set -eu
port=${PORT:-8080}
fastcgi=${FASTCGI_PORT:-9000}
cd "$(dirname "$0")"
here=$PWD
if ! command -v fastcgi-mono-server4 >/dev/null 2>&1 || ! command -v nginx >/dev/null 2>&1 || ! command -v mono >/dev/null 2>&1 || ! fc-list | grep -qi dejavu; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mono-fastcgi-server4 nginx-light fonts-dejavu-core >/dev/null
fi
./stop.sh >/dev/null 2>&1 || true
dotnet build Pelvorix.AldaVio.Web/Pelvorix.AldaVio.Web.csproj -nologo -v q

run=$here/.run
web=$run/web
rm -rf "$run"
mkdir -p "$web/Views" "$run/nginx"
cp stubs/WebAccess/Global.asax stubs/WebAccess/Web.config "$web/"
cp -r stubs/WebAccess/Views/. "$web/Views/"
ln -s "$here/Pelvorix.AldaVio.Web/src/Areas" "$web/Areas"
ln -s "$here/Pelvorix.AldaVio.Web/bin" "$web/bin"

cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx/error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx/access.log;
  client_body_temp_path $run/nginx;
  fastcgi_temp_path $run/nginx;
  proxy_temp_path $run/nginx;
  uwsgi_temp_path $run/nginx;
  scgi_temp_path $run/nginx;
  server {
    listen 127.0.0.1:$port;
    root $web;
    location / {
      fastcgi_pass 127.0.0.1:$fastcgi;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF

nohup fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:$fastcgi > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
nohup nginx -c "$run/nginx.conf" > "$run/nginx/stdout.log" 2>&1 &
echo $! > "$run/nginx.pid.launcher"

url="http://127.0.0.1:$port/DefaultCollection/Phoenix/Phoenix%20Team/_aldavio/About"
for _ in $(seq 1 60); do
  if [ "$(curl -s -o /dev/null -w '%{http_code}' "$url")" = 200 ]; then break; fi
  sleep 1
done
echo "Serving the seeded team's pages, for example:"
echo "  $url"
echo "  http://127.0.0.1:$port/DefaultCollection/Phoenix/Phoenix%20Team/_aldavio/ProductBacklog"
