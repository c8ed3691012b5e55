#!/usr/bin/env bash
# Installs and starts the service host Welbevia.Host under Mono.
#
#   bash start.sh               install, then run the host in the foreground (Ctrl-C ends it)
#   bash start.sh --background  install, start the host in the background: PID in out/host.pid,
#                               its output in out/host.log (the service's own log path is printed)
#   bash start.sh --stop        stop the host that --background started
#   bash start.sh --install     install only (build, sign, stage), do not start
#
# Install step:
#  1. Build the native stand-in for the Windows DLLs (stubs/Win32Native) and the projects the host needs:
#     the host project, and every project listed in Program.slnx that is a service part: folder
#     Contract.*, Common.*, Controller.*, Resolver(.*), Feature.*, Hub.*, Configurator.* or Logger.*,
#     or a stubs/ project that holds an IPackage class. The UI projects (Ixtelin.*, Welbevia.Macros.*,
#     ...) are not built.
#     (START_SLNX=other.slnx reads the project list from another solution file.)
#  2. Make a throwaway self-signed code-signing certificate (openssl, in a temporary folder that is
#     deleted on exit; no key is ever kept) and write its public part as ixtelin.cer beside the host exe:
#     BootStrapper loads only the DLLs whose Authenticode signer equals that certificate and whose
#     signature WinVerifyTrust accepts. The stand-in's trusted root store, trusted-roots.pem beside
#     libwin32native.so, is given the same certificate, as a Windows machine would have its root.
#  3. Fill the staging folder (App.config staging_binary_path under CommonApplicationData, which is
#     /usr/share under Mono) with every DLL of those projects' build outputs that the host does not have
#     beside its exe: the ones built here are Authenticode-signed with the certificate (osslsigncode), the
#     registry packages among them (NLog, protobuf-net, ...) are copied unsigned. Also
#     Welbevia.Host/DummyDevices.xml when it exists. At start the host replaces its runtime Bin
#     folder with the staging folder and loads from there the signed DLLs that hold an IPackage.
#     Make the game scan's folder (App.config GameScannerFolder).
#     The device defaults files those projects ship beside their DLLs (Defaults/<product id>/*.xml)
#     go to the staging device folder (staging_device_path), which the host then copies into
#     Bin/Devices, where the resolvers read Devices/Defaults.
# Run: Mono's Environment.UserInteractive is always false, so the host's Main takes the service branch
# (ServiceBase.Run), which under Mono needs mono-service; it runs under Xvfb with MONO_IOMAP=all (the
# code builds paths with backslashes).
set -euo pipefail
cd "$(dirname "$0")"
repo=$PWD

mode=foreground
case "${1:-}" in
  "") ;;
  --background) mode=background ;;
  --stop) mode=stop ;;
  --install) mode=install ;;
  *) echo "usage: bash start.sh [--background|--stop|--install]" >&2; exit 2 ;;
esac

state=$repo/out
pidfile=$state/host.pid
lockfile=$state/host.lock
logfile=$state/host.log

# Stops the host started with --background: mono-service ends the service on SIGTERM (OnStop), then
# xvfb-run closes its X server; the process group is ended if it is still there after 20 s.
stop_host() {
  [ -f "$pidfile" ] || return 0
  local pgid
  pgid=$(cat "$pidfile")
  if kill -0 "-$pgid" 2>/dev/null; then
    if [ -f "$lockfile" ]; then kill -TERM "$(cat "$lockfile")" 2>/dev/null || true; fi
    for _ in $(seq 20); do kill -0 "-$pgid" 2>/dev/null || break; sleep 1; done
    kill -TERM "-$pgid" 2>/dev/null || true
    sleep 2
    kill -KILL "-$pgid" 2>/dev/null || true
  fi
  rm -f "$pidfile" "$lockfile"
}

if [ "$mode" = stop ]; then
  stop_host
  exit 0
fi

# --- tools -----------------------------------------------------------------------------------------
need=()
command -v mono >/dev/null 2>&1 && command -v mono-service >/dev/null 2>&1 || need+=(mono-complete)
command -v xvfb-run >/dev/null 2>&1 || need+=(xvfb xauth)
command -v osslsigncode >/dev/null 2>&1 || need+=(osslsigncode)
command -v openssl >/dev/null 2>&1 || need+=(openssl)
command -v gcc >/dev/null 2>&1 || need+=(gcc libc6-dev)
if [ ${#need[@]} -gt 0 ]; then
  sudo=; [ "$(id -u)" -eq 0 ] || sudo=sudo
  $sudo apt-get update
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y --no-install-recommends "${need[@]}"
fi
command -v dotnet >/dev/null 2>&1 || { echo "start.sh: the .NET SDK (dotnet) is needed to build" >&2; exit 1; }
export DOTNET_NOLOGO=1 DOTNET_CLI_TELEMETRY_OPTOUT=1

# --- 1. build --------------------------------------------------------------------------------------
bash stubs/Win32Native/build.sh

hostproj=$(ls Welbevia.Host/*.csproj)
# A project holds a package when one of its sources declares a class implementing IPackage.
has_package() {
  grep -rqE --include='*.cs' --exclude-dir=bin --exclude-dir=obj \
    'class[[:space:]]+[A-Za-z0-9_]+[^{]*:[^{]*\bIPackage\b' "$(dirname "$1")"
}
projects=()
while read -r p; do
  case "$p" in
    Contract.*|Common.*|Controller.*|Resolver/*|Resolver.*|Feature.*|Hub.*|Configurator.*|Logger.*) projects+=("$p") ;;
    stubs/*) if has_package "$p"; then projects+=("$p"); fi ;;
  esac
done < <(sed -n 's/.*<Project Path="\([^"]*\)".*/\1/p' "${START_SLNX:-Program.slnx}")

work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
{
  echo '<Solution>'
  for p in "$hostproj" "${projects[@]}"; do echo "  <Project Path=\"$repo/$p\" />"; done
  echo '</Solution>'
} > "$work/start.slnx"
echo "start.sh: building the host and ${#projects[@]} service projects"
# CopyLocalLockFileAssemblies puts each library's package dependencies (NLog, protobuf-net, ...) into
# its output folder, from where they go to the staging folder with it.
dotnet build "$work/start.slnx" -c Debug -p:CopyLocalLockFileAssemblies=true -v:q -nologo

hostname=$(basename "$hostproj" .csproj)
hostdir=$repo/Welbevia.Host/bin/Debug/net48
hostexe=$hostdir/$hostname.exe
config=$hostexe.config
[ -f "$hostexe" ] && [ -f "$config" ] || { echo "start.sh: $hostexe or its .config is missing" >&2; exit 1; }

# The stand-in for user32/advapi32 beside the host. Mono applies a <dllmap> only to the assembly whose
# .config holds it, so the maps go into the host's .config (for the host's own calls) and, beside
# Common.Host.dll, into Common.Host.dll.config (Win32PInvoke's declarations live there).
cp stubs/Win32Native/bin/libwin32native.so "$hostdir/"
cp stubs/Win32Native/Common.Host.dll.config "$hostdir/"

# --- 2. certificate and signing -------------------------------------------------------------------
openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 30 \
  -subj "/CN=Ixtelin Welbevia local build" -addext "extendedKeyUsage=codeSigning" \
  -keyout "$work/signing.key" -out "$work/signing.pem" 2>/dev/null
openssl x509 -in "$work/signing.pem" -outform DER -out "$hostdir/ixtelin.cer"
cp "$work/signing.pem" "$hostdir/trusted-roots.pem"

# --- 3. staging ------------------------------------------------------------------------------------
progdata=/usr/share   # Environment.SpecialFolder.CommonApplicationData under Mono
setting() { sed -n "s/.*key=\"$1\"[[:space:]]*value=\"\([^\"]*\)\".*/\1/p" "$config" | head -n1 | tr '\\' '/'; }
staging=$progdata/$(setting staging_binary_path)
[ "$staging" != "$progdata/" ] || { echo "start.sh: no staging_binary_path in $config" >&2; exit 1; }
# The host writes its folders under $progdata/Ixtelin (runtime Bin, logs, settings): a user who cannot
# write there is given that folder once (sudo).
top=$progdata/$(setting staging_binary_path | cut -d/ -f1)
if [ "$(id -u)" -ne 0 ] && ! { [ -w "$top" ] && [ -z "$(find "$top" ! -writable -print -quit)" ]; }; then
  sudo mkdir -p "$top"
  sudo chown -R "$(id -u):$(id -g)" "$top"
fi
rm -rf "$staging"
mkdir -p "$staging"

# Every DLL of the service projects' build outputs, except those the host has beside its exe (it loads
# them from there). A DLL built from this repository (a project of that name is here) is signed; the
# registry packages (NLog, protobuf-net, ...) are copied as they come.
own=" $(find . \( -name bin -o -name obj -o -name .git \) -prune -o -name '*.csproj' -print | sed 's|.*/||; s|\.csproj$||' | tr '\n' ' ') "
signed=0
copied=0
for p in "${projects[@]}"; do
  out=$repo/$(dirname "$p")/bin/Debug/net48
  for f in "$out"/*.dll; do
    name=$(basename "$f")
    if [ ! -e "$f" ] || [ -e "$hostdir/$name" ] || [ -e "$staging/$name" ]; then continue; fi
    if [[ "$own" == *" ${name%.dll} "* ]]; then
      osslsigncode sign -certs "$work/signing.pem" -key "$work/signing.key" -h sha256 \
        -n "${name%.dll}" -in "$f" -out "$staging/$name" >/dev/null
      signed=$((signed + 1))
    else
      cp "$f" "$staging/"
      copied=$((copied + 1))
    fi
  done
done
if [ -f Welbevia.Host/DummyDevices.xml ]; then
  # DummyDeviceManager reads it from the runtime Bin folder, which the host refills from staging.
  cp Welbevia.Host/DummyDevices.xml "$staging/"
fi
stagingdev=$progdata/$(setting staging_device_path)
rm -rf "$stagingdev"
for p in "${projects[@]}"; do
  defaults=$repo/$(dirname "$p")/bin/Debug/net48/Defaults
  if [ -d "$defaults" ]; then mkdir -p "$stagingdev/Defaults" && cp -r "$defaults/." "$stagingdev/Defaults/"; fi
done
echo "start.sh: $signed signed DLLs and $copied registry DLLs in $staging"
# The folder the game scan looks through (GameScannerFolder: under CommonApplicationData unless absolute).
games=$(setting GameScannerFolder)
if [ -n "$games" ]; then
  case "$games" in /*) ;; *) games=$progdata/$games ;; esac
  mkdir -p "$games"
  echo "start.sh: games for the game scan (*.exe): $games"
fi
rm -rf "$work/signing.key"

if [ "$mode" = install ]; then exit 0; fi

# --- run -------------------------------------------------------------------------------------------
export MONO_IOMAP=all
echo "start.sh: service log: $progdata/$(setting log_filepath), listening at $(setting uri)"
mkdir -p "$state"
stop_host
rm -f "$lockfile"
run=(xvfb-run -a mono-service --no-daemon "-l:$lockfile" "-d:$hostdir" "$hostexe")
if [ "$mode" = background ]; then
  setsid "${run[@]}" >"$logfile" 2>&1 < /dev/null &
  echo $! > "$pidfile"
  echo "start.sh: host started in the background, PID $(cat "$pidfile"), output in $logfile"
else
  "${run[@]}"
fi
