#!/usr/bin/env bash
# Checks the served report program (start-report.sh first): the viewer without a session answers with its
# "Session Timeout" script, and a link as the web program builds it reaches SqlClient with the configured
# connection string (no SQL Server here: the entry page logs the failed connection and opens ErrorPage).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
url="http://127.0.0.1:${REPORT_PORT:-8091}"
enc() { printf '%s' "$1" | base64 | tr -d '=' | tr '+/' '-_'; }
curl -sf "$url/Pages/Common/Report/DefaultReportViewer.aspx" | grep -q "alert('Session Timeout');window.close();"
location="$(curl -s -o /dev/null -w '%{redirect_url}' "$url/DefaultReport.aspx?Id=$(enc 42)&OrgId=$(enc 1)&TaskId=$(enc 5)")"
[[ "$location" == */ErrorPage.aspx ]]
grep -q 'DefaultReport: System.Data.SqlClient.SqlException' "$here/src/ExceptionDetailsFile/$(date +%d%m%Y)_log.txt"
echo "report program checks passed"
