#!/usr/bin/env bash
# Stand-in host: serves the site that the build laid out in site/ through Debian's nginx in front
# of Debian's mono-fastcgi-server4, on 127.0.0.1.
# Usage: stubs/start.sh [PORT] [CONTENT_FILE]   (PORT defaults to 8080)
# The site runs from a copy in a run folder ($RUN, else a new temporary folder), which also holds
# the host's temp folder (tmp/) and nginx's files. CONTENT_FILE, when given, is the content file
# that web.config's ContentFile setting names; else the copy's App_Data/content.xml is used.
# The server's output, the trace log among it, goes to this script's output. Ctrl-C or SIGTERM
# stops the host.
set -eu
port=${1:-8080}
top=$(cd "$(dirname "$0")/.." && pwd)
run=${RUN:-$(mktemp -d)}
mkdir -p "$run/tmp" "$run/nginx"
rm -rf "$run/site" && cp -r "$top/site" "$run/site"
if [ -n "${2:-}" ]; then
  sed -i "s|~/App_Data/content.xml|$(realpath "$2")|" "$run/site/web.config"
fi
cat > "$run/nginx.conf" <<CONF
daemon off;
$( [ "$(id -u)" = 0 ] && echo "user root;" )
pid $run/nginx/nginx.pid;
error_log $run/nginx/error.log;
events {}
http {
  access_log off;
  client_body_temp_path $run/nginx/body;
  fastcgi_temp_path $run/nginx/fastcgi;
  proxy_temp_path $run/nginx/proxy;
  uwsgi_temp_path $run/nginx/uwsgi;
  scgi_temp_path $run/nginx/scgi;
  server {
    listen 127.0.0.1:$port;
    root $run/site;
    location / {
      fastcgi_index default.aspx;
      fastcgi_pass unix:$run/fastcgi.sock;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
TMPDIR="$run/tmp" fastcgi-mono-server4 /applications=/:"$run/site" /socket=unix:"$run/fastcgi.sock" &
mono=$!
nginx -c "$run/nginx.conf" -e "$run/nginx/error.log" &
web=$!
trap 'kill $mono $web 2>/dev/null; wait' EXIT
trap 'exit 0' TERM INT
echo "host: http://127.0.0.1:$port/ (run folder $run)"
wait
