#!/usr/bin/env bash
# Builds every project of the solution into bin/ and runs the tests (net48 test host under Mono, display from Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build ProTrader.sln
log=$(mktemp)
status=0
xvfb-run -a dotnet test ProTrader.sln --no-build --blame-hang-timeout 3m --blame-hang-dump-type none 2>&1 | tee "$log" || status=$?
# Mono's Windows Forms can bring the whole test host down (a native crash, not a test failure) or leave it
# hanging (ended after three minutes without a finished test): then the run is made again, seven times at the most.
for retry in 1 2 3 4 5 6 7; do
  grep -q "Test Run Aborted" "$log" || break
  echo "The test host crashed or hung; running the tests once more."
  status=0
  xvfb-run -a dotnet test ProTrader.sln --no-build --blame-hang-timeout 3m --blame-hang-dump-type none 2>&1 | tee "$log" || status=$?
done
awk '/^(Passed|Failed)!/ { for (i = 1; i <= NF; i++) { if ($i == "Failed:") f += $(i+1); if ($i == "Passed:") p += $(i+1) } }
     END { printf "%d passed, %d failed\n", p, f }' "$log"
rm -f "$log"
exit $status
