#!/usr/bin/env bash
# Builds the solution and runs every test; ends with "N passed, N failed".
set -u
cd "$(dirname "$0")"
if ! command -v mono >/dev/null 2>&1; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete >/dev/null
fi
results=$(mktemp -d)
dotnet test Pelvorix.sln --logger trx --results-directory "$results" "$@"
code=$?
passed=0; failed=0
for trx in "$results"/*.trx; do
  [ -f "$trx" ] || continue
  counters=$(grep -o '<Counters [^>]*>' "$trx")
  file_passed=$(echo "$counters" | sed -n 's/.* passed="\([0-9]*\)".*/\1/p'); file_failed=$(echo "$counters" | sed -n 's/.* failed="\([0-9]*\)".*/\1/p')
  passed=$((passed + ${file_passed:-0})); failed=$((failed + ${file_failed:-0}))
done
rm -rf "$results"
echo "$passed passed, $failed failed"
exit $code
