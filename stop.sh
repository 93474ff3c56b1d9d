#!/usr/bin/env bash
# Stops the web server and nginx that ./start.sh started.
cd "$(dirname "$0")"
for pidfile in .run/fastcgi.pid .run/nginx.pid; do
  if [ -f "$pidfile" ]; then kill "$(cat "$pidfile")" 2>/dev/null || true; fi
done
rm -f .run/fastcgi.pid .run/nginx.pid .run/nginx.pid.launcher
