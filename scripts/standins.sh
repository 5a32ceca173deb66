#!/usr/bin/env bash
# Starts or stops the stand-ins for the servers the service reaches and that cannot be had here:
#   http  stubs/HttpStandIn: every channel endpoint and PMS web service (App.config's URLs),
#         records requests in DIR/http/requests, answers with the files in DIR/http/replies.
#   mail  SMTP catcher (Debian's python3-aiosmtpd): each mail as a file in DIR/mail/new.
#   ftp   FTP server (Debian's python3-pyftpdlib) for TripAdvisor's mappings upload, user
#         tripadvisor / tripadvisor, its folder DIR/ftp (holds the remote folder "mappings").
# All listen on 127.0.0.1, on the ports App.config names (override with ECHN_HTTP_PORT,
# ECHN_SMTP_PORT, ECHN_FTP_PORT). Each start is idempotent: a stand-in whose recorded process still
# runs is left alone. Logs in DIR/logs, process ids in DIR/pids.
# Usage: scripts/standins.sh start|stop|status DIR
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
action="${1:-}"; dir="${2:-}"
if [ -z "$action" ] || [ -z "$dir" ]; then
  echo "usage: $0 start|stop|status DIR" >&2; exit 2
fi
mkdir -p "$dir"; dir="$(cd "$dir" && pwd)"
http_port="${ECHN_HTTP_PORT:-18080}"; smtp_port="${ECHN_SMTP_PORT:-2525}"; ftp_port="${ECHN_FTP_PORT:-21}"
exe="$root/stubs/HttpStandIn/bin/Debug/net48/HttpStandIn.exe"

running() { [ -f "$dir/pids/$1.pid" ] && kill -0 "$(cat "$dir/pids/$1.pid")" 2>/dev/null; }

wait_port() {
  for _ in $(seq 1 100); do
    (exec 3<>"/dev/tcp/127.0.0.1/$2") 2>/dev/null && return 0
    running "$1" || break
    sleep 0.1
  done
  echo "$1 stand-in did not start on 127.0.0.1:$2, see $dir/logs/$1.log" >&2; return 1
}

launch() { # name port command...
  local name="$1" port="$2"; shift 2
  if running "$name"; then echo "$name already running (pid $(cat "$dir/pids/$name.pid"))"; return 0; fi
  nohup "$@" >"$dir/logs/$name.log" 2>&1 </dev/null &
  echo $! >"$dir/pids/$name.pid"
  wait_port "$name" "$port"
  echo "$name started on 127.0.0.1:$port (pid $(cat "$dir/pids/$name.pid"))"
}

case "$action" in
  start)
    need=()
    command -v mono >/dev/null || need+=(mono-complete)
    /usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null || need+=(python3-aiosmtpd)
    /usr/bin/python3 -c 'import pyftpdlib' 2>/dev/null || need+=(python3-pyftpdlib)
    if [ ${#need[@]} -gt 0 ]; then
      apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
    fi
    [ -f "$exe" ] || dotnet build "$root/stubs/HttpStandIn/HttpStandIn.csproj" -nologo -v:q -clp:NoSummary >/dev/null
    mkdir -p "$dir/logs" "$dir/pids" "$dir/http/requests" "$dir/http/replies" "$dir/mail/tmp" "$dir/mail/new" "$dir/mail/cur" "$dir/ftp/mappings"
    launch http "$http_port" mono "$exe" "$http_port" "$dir/http/requests" "$dir/http/replies"
    launch mail "$smtp_port" /usr/bin/python3 -m aiosmtpd -n -l "127.0.0.1:$smtp_port" -c aiosmtpd.handlers.Mailbox "$dir/mail"
    launch ftp "$ftp_port" /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$ftp_port" -w -d "$dir/ftp" -u tripadvisor -P tripadvisor
    ;;
  stop)
    for name in http mail ftp; do
      if running "$name"; then
        pid="$(cat "$dir/pids/$name.pid")"; kill "$pid"
        for _ in $(seq 1 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
        echo "$name stopped"
      fi
      rm -f "$dir/pids/$name.pid"
    done
    ;;
  status)
    for name in http mail ftp; do
      if running "$name"; then echo "$name running (pid $(cat "$dir/pids/$name.pid"))"; else echo "$name stopped"; fi
    done
    ;;
  *) echo "usage: $0 start|stop|status DIR" >&2; exit 2 ;;
esac
