#!/usr/bin/env bash
# Builds every project of build.proj and runs every test assembly under Mono (inside Xvfb);
# the last line printed is "N passed, N failed".
set -eo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build build.proj -nologo -v q -clp:ErrorsOnly
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
rm -rf .testresults && mkdir -p .testresults
if [ -z "$DISPLAY" ]; then
  Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 & xvfb=$!
  export DISPLAY=:97
  trap 'kill $xvfb 2>/dev/null || true' EXIT
fi
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
  [ -e "$dll" ] || continue
  name=$(basename "$dll" .dll)
  timeout 900 mono "$runner" "$dll" -noshadow -noappdomain -xml ".testresults/$name.xml" || true
done
python3 - "$(ls tests/*/*.csproj 2>/dev/null | wc -l)" <<'PY'
import glob, sys, xml.etree.ElementTree as ET
passed = failed = 0
files = glob.glob(".testresults/*.xml")
for f in files:
    for a in ET.parse(f).getroot().iter("assembly"):
        passed += int(a.get("passed", 0))
        failed += int(a.get("failed", 0)) + int(a.get("errors", 0))
failed += max(0, int(sys.argv[1]) - len(files))  # a test assembly that gave no result
print(f"{passed} passed, {failed} failed")
sys.exit(1 if failed else 0)
PY
