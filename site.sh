#!/bin/bash
# Starts the site on 127.0.0.1:$PORT (8080 by default): fastcgi-mono-server4 behind nginx.
# Usage: bash site.sh [web root, default web/]   Stop: bash site.sh stop
set -e
PORT=${PORT:-8080}
RUN=/tmp/site-$PORT
if [ "$1" = stop ]; then
  [ -f $RUN/nginx.pid ] && kill $(cat $RUN/nginx.pid) 2>/dev/null || true
  [ -f $RUN/fastcgi.pid ] && kill $(cat $RUN/fastcgi.pid) 2>/dev/null || true
  exit 0
fi
ROOT=$(cd "${1:-$(dirname "$0")/web}" && pwd)
mkdir -p $RUN
export MONO_IOMAP=all
nohup fastcgi-mono-server4 /applications=/:$ROOT /socket=tcp:127.0.0.1:$((PORT+1)) > $RUN/fastcgi.log 2>&1 &
echo $! > $RUN/fastcgi.pid
cat > $RUN/nginx.conf <<CONF
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
  access_log off;
  client_body_temp_path $RUN;
  fastcgi_temp_path $RUN;
  server {
    listen 127.0.0.1:$PORT;
    root $ROOT;
    index default.aspx index.html;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$((PORT+1));
    }
  }
}
CONF
nginx -c $RUN/nginx.conf
for i in $(seq 1 60); do [ "$(curl -s -o /dev/null -w "%{http_code}" 127.0.0.1:$PORT/web.config)" != 502 ] && break; sleep 1; done
echo "site on http://127.0.0.1:$PORT/ serving $ROOT"
