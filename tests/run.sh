#!/usr/bin/env bash
# One check a job of the updater, run with mono against the update server stand-in in stubs/.
cd "$(dirname "$0")/.."
dotnet build src/BeldebexERPDalreTor -nologo -v q || exit 1
updater=$PWD/src/BeldebexERPDalreTor/bin/Debug/net48/BeldebexERPDalreTor.exe
served=$PWD/stubs/served port=${PORT:-18080} pass=0 fail=0 tmp=$(mktemp -d)
stubs/update-server.sh "$port" >/dev/null 2>&1 & server=$!
trap 'kill $server $app 2>/dev/null; rm -rf "$tmp"' EXIT
for i in $(seq 100); do (echo >/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.3; done

check() { if eval "$2"; then echo "ok: $1"; pass=$((pass+1)); else echo "FAIL: $1"; fail=$((fail+1)); fi; }
runs() { ps -o stat= -p "$1" | grep -qv Z; }
four="MELNERAUtilities.dll RENTEVEL.Win.exe Main.Module.dll RENTEVEL.Module.Win.dll"
same() { for f in "$@"; do cmp -s "$f" "$served/$f" || return 1; done; }
update() { # runs the updater in the current folder, then waits for the application it starts
  out=$(mono "$updater" "http://127.0.0.1:$port/" </dev/null 2>&1)
  for i in $(seq 20); do [ -f started.txt ] && break; sleep 0.3; done
}

mkdir "$tmp/old" && cd "$tmp/old"
cp /bin/sleep RENTEVEL.Win.exe
./RENTEVEL.Win.exe 30 & app=$!
echo old > Model.xafml
sleep 0.5
before=$(runs $app && echo running)
update
check "close: RENTEVEL.Win ran before and is gone after" '[ "$before" ] && ! runs $app'
check "update: the five files equal the served ones" "same $four Model.xafml"
check "restart: the new RENTEVEL.Win.exe was started" "[ -f started.txt ]"

rm "$served/Model.xafml"
mkdir "$tmp/404" && cd "$tmp/404"
echo old > Model.xafml
update
check "failed download: reported, old file kept, the rest downloaded, application started" \
  '[[ $out == *"Phat sinh loi! Hay kiem tra ket noi internet."* ]] && [ "$(cat Model.xafml)" = old ] &&
   same $four && [ -f started.txt ]'

echo "$pass passed, $fail failed"
[ $fail -eq 0 ]
