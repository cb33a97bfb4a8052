#!/usr/bin/env bash
# The program's start on this machine: starts the server stand-in (stubs/Server), then the host
# stand-in (stubs/Host) with the app in it. Options go to the host: --platform UWP|Android|iOS,
# --idiom Desktop|Phone|Tablet, --data DIR (default ./data). The server keeps its state and
# certificates in DIR/server; the host reads commands from standard input.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
data=./data
args=("$@")
for ((i = 0; i < ${#args[@]}; i++)); do
  case "${args[$i]}" in
    --data) data="${args[$((i + 1))]}" ;;
    --data=*) data="${args[$i]#--data=}" ;;
  esac
done
mkdir -p "$data/server"
data=$(cd "$data" && pwd)

export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
# The fixed host names of the app's configuration point at this machine.
if [ -w /etc/hosts ] && ! grep -qxF "$(cat "$root/stubs/Server/hosts")" /etc/hosts; then
  cat "$root/stubs/Server/hosts" >> /etc/hosts
fi
server="$root/stubs/Server/bin/Debug/net10.0/ServerStandIn.dll"
host="$root/stubs/Host/bin/Debug/net10.0/InspectionManagement.Host.dll"
if [ ! -f "$server" ] || [ ! -f "$host" ] || [ -n "${REBUILD:-}" ]; then
  dotnet build "$root/stubs/Server/Server.csproj" -v q -nologo >&2
  dotnet build "$root/stubs/Host/Host.csproj" -v q -nologo >&2
fi

log="$data/server/server.log"
# SERVER_OPTIONS go to the server, e.g. "--token-seconds 5" for access tokens that expire soon.
dotnet "$server" --data "$data/server" ${SERVER_OPTIONS:-} > "$log" 2>&1 &
server_pid=$!
trap 'kill $server_pid 2>/dev/null || true' EXIT
for _ in $(seq 1 300); do
  grep -q "server listening on" "$log" 2>/dev/null && break
  kill -0 $server_pid 2>/dev/null || { cat "$log" >&2; exit 1; }
  sleep 0.1
done
grep -q "server listening on" "$log" || { echo "the server stand-in did not start" >&2; cat "$log" >&2; exit 1; }

# The client trusts the server's own CA through the machine's certificate bundle.
export SSL_CERT_FILE="$data/server/certs/ca-bundle.pem"
dotnet "$host" "$@"
