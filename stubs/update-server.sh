#!/usr/bin/env bash
# Stand-in for the update server: builds the RENTEVEL.Win stand-in, lays out the five update files
# in stubs/served/ and serves that folder on 127.0.0.1. Usage: stubs/update-server.sh PORT
set -e
cd "$(dirname "$0")"
dotnet build RENTEVEL.Win -nologo -v q >&2
rm -rf served && mkdir served
cp RENTEVEL.Win/bin/Debug/net48/RENTEVEL.Win.exe served/
for f in MELNERAUtilities.dll Main.Module.dll RENTEVEL.Module.Win.dll Model.xafml; do
  echo "Placeholder for $f of RENTEVEL.Win" > "served/$f"
done
exec python3 -m http.server "${1:-8000}" --bind 127.0.0.1 --directory served
