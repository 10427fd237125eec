#!/usr/bin/env bash
# Builds the report program (net48) and serves it under Mono: fastcgi-mono-server4 behind nginx on
# 127.0.0.1 (REPORT_PORT, default 8091). Needs the Debian packages mono-devel, mono-fastcgi-server4 and
# nginx-light. Both servers run in the background; stop-report.sh stops them.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
site="$here/src"
port="${REPORT_PORT:-8091}"
fcgi_port="${REPORT_FASTCGI_PORT:-9091}"
run="${REPORT_RUN_DIR:-/tmp/lordefen-report}"

dotnet build "$site/LordeFen.Report.csproj" -v q -nologo
mkdir -p "$run" "$site/ExceptionDetailsFile" "$site/ReportPDF/TempReportForMail"
# ReportPDF writes to ~/ReportPDF/<OrgId>: the folder of each organisation in Web.config exists beforehand.
for org in $(grep -o '<add name="[0-9]*"' "$site/Web.config" | grep -o '[0-9][0-9]*'); do
  mkdir -p "$site/ReportPDF/$org" "$site/ReportPDF/TempReportForMail/$org"
done

cat > "$run/nginx.conf" <<EOF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run/client_body;
  fastcgi_temp_path $run/fastcgi_temp;
  proxy_temp_path $run/proxy_temp;
  uwsgi_temp_path $run/uwsgi_temp;
  scgi_temp_path $run/scgi_temp;
  server {
    listen 127.0.0.1:$port;
    root $site;
    location / {
      fastcgi_pass 127.0.0.1:$fcgi_port;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
EOF

# MONO_IOMAP keeps the code's backslash paths working.
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$site"/ /socket=tcp:127.0.0.1:"$fcgi_port" > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
nginx -c "$run/nginx.conf"
for _ in $(seq 1 60); do
  if [ "$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$port/ErrorPage.aspx")" = 200 ]; then break; fi
  sleep 1
done
echo "Report program: http://127.0.0.1:$port/DefaultReport.aspx?Id=... (stop: $here/stop-report.sh)"
