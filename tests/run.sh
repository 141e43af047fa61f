#!/bin/bash
# Runs each job of the installer as a user would, under X (xvfb-run -a), after `dotnet build`.
# Results: the files in /PrismaERP, the clipboard and the exit code.
cd "$(dirname "$0")/.."
root=/PrismaERP pass=0 fail=0
check() { if "${@:2}"; then pass=$((pass+1)); echo "ok: $1"; else fail=$((fail+1)); echo "FAILED: $1"; fi; }
polled() { for i in $(seq 60); do "$@" && return; sleep 0.25; done; false; }
# Starts the installer ($1, else the built one) through the C: stand-in and waits for its window.
start() { bash stubs/c-drive.sh "$@" & pid=$!; win=$(timeout 30 xdotool search --sync --name 'Installation PrismaERP' | head -1); }
# Presses Enter over the window, waits for the exit (ending the installer if it stays) and sets $rc.
enter() { xdotool mousemove --window "$win" 10 10 key Return; polled eval '! kill -0 $pid 2>/dev/null'; kill $pid 2>/dev/null; wait $pid; rc=$?; }
payload() { for f in obj/payload/*; do cmp -s "$f" "$root/${f##*/}" || return; done; }
clipboard() { xclip -o -selection clipboard 2>/dev/null | cmp -s - <(printf %s "$(cat stubs/licence.txt)"); }
errorbox() { [ -n "$win" ] && ! xdotool getwindowgeometry "$win" | grep -q 505x255 && enter && [ $rc = 1 ]; }

mkdir -p $root && echo stale > $root/licence.txt
start
check "install: every payload file, stale licence.txt replaced" payload
xdotool mousemove --window "$win" 85 206 click 1
check "copy: the trimmed key on the clipboard" polled clipboard
kill $pid; wait $pid

rm -f $root/PrilaTia.log
start; enter
check "launch: Enter deletes licence.txt, starts PrilaTia.exe in /PrismaERP, exits 0" \
  eval '[ $rc = 0 ] && [ ! -e $root/licence.txt ] && grep -qx "started in $root" $root/PrilaTia.log'

rm "$root/C:\\PrismaERP" && touch "$root/C:\\PrismaERP"
start
check "extraction fails: error box, exit 1" errorbox
rm "$root/C:\\PrismaERP"

tmp=$(mktemp -d) && cp stubs/licence.txt $tmp && rm -f $root/PrilaTia.exe
dotnet build -v q -p:PayloadDir=$tmp -o $tmp/out >/dev/null
start $tmp/out/PrismaERP_Setup.exe
check "no PrilaTia.exe in the payload: error box, exit 1" errorbox
rm -r $tmp

echo "$pass passed, $fail failed"
[ $fail = 0 ]
