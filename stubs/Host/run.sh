#!/usr/bin/env bash
# Phone stand-in (host): starts the replacement platform server (stubs/WelvaZoService) on a free
# loopback port and the app in the host against it; stops the server when the host ends.
#   bash stubs/Host/run.sh                  # type commands ("help" lists them)
#   bash stubs/Host/run.sh < commands.txt   # replay a run
#   HOST_DATA_DIR="$(mktemp -d)" bash stubs/Host/run.sh < commands.txt   # on a fresh install
set -euo pipefail
root="$(cd "$(dirname "$0")/../.." && pwd)"
out="$(mktemp -d)"
trap 'kill "${server:-}" 2>/dev/null || true; rm -rf "$out"' EXIT
build() { dotnet build "$@" -nologo >"$out/build.log" 2>&1 || { grep -E "error|rror\(s\)" "$out/build.log" >&2; exit 1; }; }
build "$root/stubs/WelvaZoService" -o "$out/server"
build "$root/stubs/Host"
dotnet "$out/server/WelvaZoService.dll" --urls "http://127.0.0.1:0" >"$out/server.log" 2>&1 &
server=$!
url=""
for _ in $(seq 1 150); do
  url="$(grep -o 'Now listening on: http://[0-9.:]*' "$out/server.log" | head -1 | cut -d' ' -f4 || true)"
  [ -n "$url" ] && break
  kill -0 "$server" 2>/dev/null || { cat "$out/server.log" >&2; exit 1; }
  sleep 0.2
done
[ -n "$url" ] || { echo "the replacement server did not start" >&2; exit 1; }
WELVAZO_SERVICE_URL="$url/" dotnet run --no-build --project "$root/stubs/Host"
