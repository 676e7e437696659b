#!/usr/bin/env bash
# Compila, sobe o servidor stand-in (stubs/Server) em 127.0.0.1:5080 e abre o programa apontado para ele (Mono, Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
PORT="${PORT:-5080}"
dotnet build src/ZalriTia.csproj -nologo -v q
dotnet build stubs/Server/StandInServer.csproj -nologo -v q
# Stand-ins do motor do YouTube e do ffmpeg: o CDN do servidor stand-in os serve (cdn/)
for p in stubs/YtEngine/KF_YtEngine.csproj stubs/FFmpeg/ffmpeg.csproj; do
  if [ -f "$p" ]; then dotnet build "$p" -nologo -v q -o stubs/Server/bin/Debug/net48/cdn; fi
done

export TZ=UTC
# Sem internet: a lista do AdBlocker (senão ele a baixaria de easylist.to) no Config.extraPathEnd do programa
EXTRA="${XDG_CONFIG_HOME:-$HOME/.config}\\ZalriTia Desktop Tools\\Extra\\"   # Config.extraPathEnd (barras do Windows)
mkdir -p "$(dirname "$EXTRA")"
[ -f "${EXTRA}easylist.txt" ] || cp stubs/Server/easylist.txt "${EXTRA}easylist.txt"
mono stubs/Server/bin/Debug/net48/StandInServer.exe --port "$PORT" &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
sleep 1

URL="http://127.0.0.1:$PORT"
APP=(mono src/bin/Debug/net48/ZalriTia.exe --ServerUrl "$URL" --CdnUrl "$URL/cdn" --TelegramApiUrl "$URL/telegram" --InternetCheckUrl "$URL/")
if [ -n "${DISPLAY:-}" ]; then "${APP[@]}"; else xvfb-run -a -s "-screen 0 1280x1024x24" "${APP[@]}"; fi
