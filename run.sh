#!/usr/bin/env bash
# Starts the Term Morphology Editor: builds it, starts the local Morpher/OpenAI stand-in on 127.0.0.1:5178
# (unless something already listens there) and runs the program under Mono, inside Xvfb when there is no display.
set -euo pipefail
cd "$(dirname "$0")"

dotnet build TME.slnx -nologo -v quiet
export MONO_IOMAP=all

# The stand-in accepts the OpenAI keys and Morpher tokens listed here (see README, "Stand-ins").
export LOCALSERVICES_OPENAI_KEYS="${LOCALSERVICES_OPENAI_KEYS:-sk-local-stand-in-key-000000000000000000000000000000}"
export LOCALSERVICES_MORPHER_TOKENS="${LOCALSERVICES_MORPHER_TOKENS:-}"
services=""
if ! (exec 3<>/dev/tcp/127.0.0.1/5178) 2>/dev/null; then
  mono stubs/LocalServices/bin/Debug/net48/LocalServices.exe 5178 &
  services=$!
  trap '[ -n "$services" ] && kill "$services" 2>/dev/null' EXIT
fi

if [ -z "${DISPLAY:-}" ]; then
  xvfb-run -a -s "-screen 0 1280x1024x24" mono src/bin/Debug/net48/TME.exe "$@"
else
  mono src/bin/Debug/net48/TME.exe "$@"
fi
