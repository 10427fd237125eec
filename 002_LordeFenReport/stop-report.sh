#!/usr/bin/env bash
# Stops the servers that start-report.sh started.
run="${REPORT_RUN_DIR:-/tmp/lordefen-report}"
[ -f "$run/nginx.pid" ] && nginx -c "$run/nginx.conf" -s stop
[ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null
rm -f "$run/fastcgi.pid"
exit 0
