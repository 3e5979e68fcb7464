#!/bin/sh
# Serves the example site on 127.0.0.1: nginx in front of fastcgi-mono-server4 (Debian packages
# nginx-light and mono-fastcgi-server4). The site is copied to a temp folder with the built
# assemblies in its bin/ and the client files in /Zallavio_RapidSpell_Web_Common/.
# Usage: examples/web/start.sh [port]   (default: a free port); stop with Ctrl+C.
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
ROOT=$(cd "$HERE/../.." && pwd)
dotnet build "$ROOT/projects/Zallavio.RapidSpellWeb/Zallavio.RapidSpellWeb.csproj" -c Release -nologo -v q
RUN=$(mktemp -d)
chmod 755 "$RUN"
SITE="$RUN/site"
mkdir -p "$SITE/bin" "$SITE/App_Data" "$RUN/tmp"
cp "$HERE"/*.aspx "$SITE/"
cp "$ROOT"/projects/Zallavio.RapidSpellWeb/bin/Release/net48/Zallavio.*.dll "$SITE/bin/"
cp -r "$ROOT/015_Zallavio/Zallavio_RapidSpell_Web_Common" "$SITE/"
: > "$SITE/App_Data/userdict.txt"
freeport() { python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'; }
PORT=${1:-$(freeport)}
FCGI_PORT=$(freeport)
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events { }
http {
  include /etc/nginx/mime.types;
  access_log off;
  client_body_temp_path $RUN/tmp/body;
  fastcgi_temp_path $RUN/tmp/fastcgi;
  proxy_temp_path $RUN/tmp/proxy;
  uwsgi_temp_path $RUN/tmp/uwsgi;
  scgi_temp_path $RUN/tmp/scgi;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE;
    index Default.aspx;
    location /Zallavio_RapidSpell_Web_Common/ { }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_index Default.aspx;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF
fastcgi-mono-server4 --applications=/:"$SITE" --socket=tcp --address=127.0.0.1 --port="$FCGI_PORT" &
FCGI=$!
nginx -c "$RUN/nginx.conf" -p "$RUN" &
NGINX=$!
trap 'kill $NGINX $FCGI 2>/dev/null; rm -rf "$RUN"' EXIT INT TERM
echo "RapidSpell Web example: http://127.0.0.1:$PORT/"
wait $NGINX
