#!/usr/bin/env bash
# Compila tudo e roda os testes (xunit, net48, com Mono) sob Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
export TZ=UTC
export XDG_CONFIG_HOME="$(mktemp -d)"   # AppData dos testes num lugar limpo
export XDG_DATA_HOME="$(mktemp -d)"     # user.config das Settings (Mono) também
xvfb-run -a -s "-screen 0 1280x1024x24" dotnet test tests/ZalriTia.Tests/ZalriTia.Tests.csproj -nologo "$@"
