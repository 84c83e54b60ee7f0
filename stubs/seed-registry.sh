#!/usr/bin/env bash
# Stand-in for what Chrome's installer and Windows would hold in the registry. Writes into
# Mono's registry ($MONO_REGISTRY_PATH, else /etc/mono/registry): Chrome's open command, which
# points at the browser stand-in stubs/chrome.exe; the default browser's htmlfile command, the
# same stand-in; and an earlier mail client's mailto: command, only where none is set yet.
set -e
stubs=$(cd "$(dirname "$0")" && pwd)
reg=${MONO_REGISTRY_PATH:-/etc/mono/registry}
put() { # key folder, default value, "keep" to leave a value already there
  [ "$3" = keep ] && [ -f "$reg/$1/values.xml" ] && return
  mkdir -p "$reg/$1"
  v=$(printf '%s' "$2" | sed 's/&/\&amp;/g; s/</\&lt;/g; s/>/\&gt;/g; s/"/\&quot;/g')
  printf '<values>\n<value name=""\ntype="string">%s</value>\n</values>\n' "$v" > "$reg/$1/values.xml"
}
put LocalMachine/software/classes/chromehtml/shell/open/command "\"$stubs\\chrome.exe\" --single-argument %1"
put ClassesRoot/htmlfile/shell/open/command "\"$stubs/chrome.exe\" -- \"%1\""
put ClassesRoot/mailto/shell/open/command '"C:\Program Files\Mail\mail.exe" "%1"' keep
