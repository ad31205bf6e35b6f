#!/usr/bin/env bash
# ProxySetting.exe の起動: LorbeTra の Web API スタンドインサーバーを立て、
# exe の隣に LorbeTraConfig.TestSetting.xml を書いてから、Xvfb 上で起動する。
# 使い方: bash 018_ProxySetting/start.sh [ポート]   (先に dotnet build Valsano.slnx)
set -u
cd "$(dirname "$0")/.."
port=${1:-18766}
exe=018_ProxySetting/bin/Debug
data=$(mktemp -d)
cp -r stubs/LorbeTraServer/sample-data/. "$data"
export MONO_IOMAP=all
mono stubs/LorbeTraServer/bin/Debug/LorbeTraServer.exe "$port" "$data" "$exe" < /dev/null &
server=$!
sleep 2
xvfb-run -a mono "$exe/ProxySetting.exe"
rc=$?
kill "$server"
rm -rf "$data"
echo "ProxySetting.exe exit code: $rc"
exit $rc
