#!/usr/bin/env bash
# Stand-in for the suite's installation. Lays out, in $UPDATE_MANAGER_HOME (default ./stand-in),
# what the update manager reads of an installed suite, starts the stand-in vendor server for it,
# and starts the update manager from it with the given arguments (e.g. -bg, -microcontrollers MC100),
# or, with --example first, the example of the suite's tool (examples/SuiteTool).
#
#   root/CS+/            the built UpdateManager.exe, UpdateLib.dll, html/ and the browser engine stand-in
#   work/CaltaTor CubeSuite+/InstallInfo/   the install information (the working directory's suite folder,
#                        since Mono gives no Common Program Files folder)
#   local/               the per-user data folder (XDG_DATA_HOME), with UpdateBaseUri pointing at the server
#   vendor/              what the stand-in vendor server serves: the catalog and the packages
#   signing/, config/    the test root and publisher the packages are signed with, and the certificate
#                        store (Mono's, under XDG_CONFIG_HOME) that trusts the root
#   opened.log           what the stand-in help viewer and web browser were asked to open
set -euo pipefail
repo=$(cd "$(dirname "$0")/.." && pwd)
home=$(mkdir -p "${UPDATE_MANAGER_HOME:-stand-in}" && cd "${UPDATE_MANAGER_HOME:-stand-in}" && pwd)
port=${VENDOR_PORT:-8180}
root=$home/root
suite="$home/work/CaltaTor CubeSuite+"

if [ ! -f "$home/vendor/updateCollection2.xml" ]; then
    dotnet build -nologo -v q -c Release -o "$root/CS+" "$repo/UpdateManager/UpdateManager.csproj"
    dotnet build -nologo -v q -c Release -o "$root/CS+" "$repo/UpdateManagerUpdater/UpdateManagerUpdater.csproj"
    dotnet build -nologo -v q -c Release "$repo/examples/SuiteTool/SuiteTool.csproj"
    mkdir -p "$home/build/example" && cp "$repo/examples/SuiteTool/bin/Release/net48/SuiteTool.exe" "$home/build/example/"
    dotnet build -nologo -v q -c Release -o "$root/CS+" "$repo/stubs/mono-webkit/mono-webkit.csproj"
    dotnet build -nologo -v q -c Release -o "$home/build/installer" "$repo/stubs/installer/installer.csproj"
    mkdir -p "$root/CS+/CC/Help" && echo "Update Manager help" > "$root/CS+/CC/Help/UpdateManager.chm"

    mkdir -p "$suite/InstallInfo" "$home/local/CaltaTor CubeSuite+/UpdateManager" "$home/vendor/packages"
    echo "<InstallInfo/>" > "$suite/InstallInfo/(CS+ Update Manager).xml"
    printf '[SETTING]\nRootDir=%s\n' "$root" > "$suite/InstallInfo/QSsetup.ini"
    # Mono maps the backslashes of absolute paths only: the two files named by a relative path are
    # also linked under their literal names.
    ln -sf "InstallInfo/(CS+ Update Manager).xml" "$suite/InstallInfo\\(CS+ Update Manager).xml"
    ln -sf "InstallInfo/QSsetup.ini" "$suite/InstallInfo\\QSsetup.ini"
    for product in DevTool:1.5 DeviceData:1.0; do
        printf '<InstallInfo><ProductName Value="(%s)"/><ProductCode Value="({%s})"/><ProductVersion Value="(%s)"/></InstallInfo>\n' \
            "${product%:*}" "${product%:*}" "${product#*:}" > "$suite/InstallInfo/${product%:*}.xml"
    done
    printf 'http://updates.vendor.example/' > "$home/local/CaltaTor CubeSuite+/UpdateManager/UpdateBaseUri"

    # The packages are the stand-in installer under the names it reads what to install from, signed
    # by a publisher of the organisation that TrustedInstaller.xml trusts, under a test root that
    # the stand-in's own certificate store (config/, see below) trusts.
    mkdir -p "$home/signing" && cd "$home/signing"
    openssl req -x509 -newkey rsa:2048 -nodes -keyout root.key -out root.crt -days 3650 -subj "/CN=Stand-in Root" \
        -addext basicConstraints=critical,CA:TRUE -addext keyUsage=critical,keyCertSign 2>/dev/null
    openssl req -newkey rsa:2048 -nodes -keyout leaf.key -out leaf.csr -subj "/O=CaltaTor/CN=Stand-in Publisher" 2>/dev/null
    echo "extendedKeyUsage=codeSigning" > leaf.ext
    openssl x509 -req -in leaf.csr -CA root.crt -CAkey root.key -CAcreateserial -out leaf.crt -days 3650 -extfile leaf.ext 2>/dev/null
    osslsigncode sign -certs leaf.crt -key leaf.key -in "$home/build/installer/installer.exe" -out installer.exe > /dev/null
    XDG_CONFIG_HOME="$home/config" certmgr -add -c Trust root.crt > /dev/null
    cd - > /dev/null
    for package in DevTool__2.0 DeviceData__1.1 DeviceData__1.2 Compiler__3.0; do
        cp "$home/signing/installer.exe" "$home/vendor/packages/$package.exe"
    done
    entry() { # id title category condition-product baseline package [extra]
        local file="$home/vendor/packages/$6.exe" hash
        hash=$(python3 -c 'import hashlib, sys; print("".join("<unsignedByte>%d</unsignedByte>" % b
            for b in hashlib.sha256(open(sys.argv[1], "rb").read()).digest()))' "$file")
        cat <<ENTRY
  <UpdateEntity>
    <Id>$1</Id><Title>$2</Title><Category>$3</Category><Description>$2 for the installed tools.</Description>
    <Size>$(( ($(stat -c %s "$file") + 1023) / 1024 ))</Size><AccurateSize>$(stat -c %s "$file")</AccurateSize>
    <DownloadLocation>packages/$6.exe</DownloadLocation><SHA256Hash>$hash</SHA256Hash>${7:-}
    <UpdateCondition xsi:type="InstalledProductVersionCondition">
      <ArithmeticComparisons>LessThan</ArithmeticComparisons>
      <TargetProductName>$4</TargetProductName><BaselineVersionString>$5</BaselineVersionString>
    </UpdateCondition>
  </UpdateEntity>
ENTRY
    }
    {
        echo '<?xml version="1.0"?>'
        echo '<ArrayOfUpdateEntity xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">'
        entry DEVTOOL-2.0 "Development tool 2.0" MicomTool DevTool 2.0 DevTool__2.0 \
            "<DetailedInformation>https://www.vendor.example/devtool</DetailedInformation>"
        entry DEVICE-A13-1.1 "Device data for A13" DeviceDependentInformation DeviceData 1.1 DeviceData__1.1 \
            "<RelatedDevices><DeviceFilter><Nickname>A13</Nickname></DeviceFilter></RelatedDevices><Preconditions><string>DEVTOOL</string></Preconditions>"
        entry DEVICE-A14-1.2 "Device data for A14" DeviceDependentInformation DeviceData 1.2 DeviceData__1.2 \
            "<RelatedDevices><DeviceFilter><Nickname>A14</Nickname></DeviceFilter></RelatedDevices>"
        # The compiler is not installed, so this condition is false and the entry is not offered.
        entry COMPILER-3.0 "Compiler 3.0" MicomTool Compiler 3.0 Compiler__3.0
        echo '</ArrayOfUpdateEntity>'
    } > "$home/vendor/updateCollection2.xml"
fi
# The machine-wide data folder (CommonApplicationData is /usr/share under Mono).
mkdir -p "/usr/share/CaltaTor CubeSuite+/UpdateManager"

if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
    python3 "$repo/stubs/vendor-server.py" --root "$home/vendor" --port "$port" ${VENDOR_AUTH:+--auth "$VENDOR_AUTH"} \
        >> "$home/vendor-server.log" 2>&1 &
    sleep 1
fi

cd "$home/work"
# MONO_PATH: the program starts its privileged copy by the installed path, whose backslash Mono
# keeps when it takes the program's folder.
export MONO_IOMAP=all MONO_BROWSER_ENGINE=webkit MONO_PATH="$root/CS+" http_proxy="http://127.0.0.1:$port"
export XDG_DATA_HOME="$home/local" XDG_CONFIG_HOME="$home/config"
export PATH="$repo/stubs/bin:$PATH" MONO_HELP_VIEWER="$repo/stubs/bin/help-viewer" STAND_IN_OPENED="$home/opened.log"
program="$root/CS+/UpdateManager.exe"
if [ "${1:-}" = "--example" ]; then
    # The example of the suite's tool, in the same installation: check, check-background, options, close.
    program="$home/build/example/SuiteTool.exe"
    shift
fi
if [ -z "${DISPLAY:-}" ]; then
    exec xvfb-run -a -s "-screen 0 1024x768x24" mono "$program" "$@"
fi
exec mono "$program" "$@"
