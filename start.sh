#!/bin/bash
# Starts MyExams with a stand-in phone (stubs/phone.py) and stops the phone when MyExams closes.
# The phone's device is $PHONE (default /tmp/myexams-phone); its WMI entry goes to $WMI_STUB_DIR
# (default /tmp/wmi-stub), where MyExams's "List of Modems" finds it.
set -e
cd "$(dirname "$0")"
cc -shared -fPIC -o stubs/ptyioctl.so stubs/ptyioctl.c -ldl
dotnet build MyExams.slnx -v quiet -nologo
export WMI_STUB_DIR="${WMI_STUB_DIR:-/tmp/wmi-stub}"
coproc PHONE_PROC { python3 stubs/phone.py --watch-stdin "${PHONE:-/tmp/myexams-phone}"; }
read -r line <&"${PHONE_PROC[0]}"
echo "$line"
run=(env LD_PRELOAD="$PWD/stubs/ptyioctl.so" mono 003_AlviToMyExams/bin/Debug/net48/MyExams.exe)
if [ -z "$DISPLAY" ]; then run=(xvfb-run -a "${run[@]}"); fi
"${run[@]}"
