#!/bin/sh
# Starts the built setup wizard on the stand-ins: serves update-server/ on 127.0.0.1 as the update
# server, points CustomUpdatePath in the shared common.config at it, and stops it when the wizard ends.
# Usage: stubs/start.sh [wizard arguments]
STUBS=$(cd "$(dirname "$0")" && pwd)
PORT=18731
CONFIG_DIR=/usr/share/Alnotor/Common
mkdir -p "$CONFIG_DIR"
cat > "$CONFIG_DIR/common.config" <<CONFIG
<?xml version="1.0" encoding="utf-8"?>
<configuration>
	<appSettings>
		<add key="CustomUpdatePath" value="http://127.0.0.1:$PORT/" />
	</appSettings>
</configuration>
CONFIG
python3 -m http.server $PORT --bind 127.0.0.1 --directory "$STUBS/update-server" >/dev/null 2>&1 &
SERVER=$!
trap 'kill $SERVER' EXIT
"$STUBS/env.sh" mono "$STUBS/../src/Assets15/bin/Debug/net48/Assets15.exe" "$@"
