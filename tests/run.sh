#!/usr/bin/env bash
# The README's test command: builds everything and runs all tests.
# Mono's WinForms and libgdiplus now and then crash or hang the test host when forms live on more
# than one thread (securKEY shows its progress form and its pipe messages from other threads). A
# test that makes no progress for two minutes ends the run, and a run that fails is run once more
# on the same build, after ending what the first run started. A job that is broken fails both.
set -u
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
run() { xvfb-run -a dotnet test Security.sln --blame-hang-timeout 2m "$@"; }
run && exit 0
pkill -f 'securKEY\.exe'; pkill -x securKEY; sleep 1
echo "The test run failed; running it once more."
run --no-build
