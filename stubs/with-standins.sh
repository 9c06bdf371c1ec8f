#!/bin/sh
# Runs a command among the stand-ins: the sensors and FTDI adapters on this machine's serial
# lines, and the Windows default font (fonts.conf). Starts one Modbus RTU slave (sensor/slave.py)
# per line, each behind a socat pty pair whose program side is /dev/ttyUSB<n>, builds the
# LD_PRELOAD shim for the pty's modem lines (sensor/ptyshim.c), names the two FTDI adapters for
# the FTDI stand-in, runs the command with that environment and stops the sensors when it ends.
#   /dev/ttyUSB0 PyroBus  /dev/ttyUSB1 PyroMini  /dev/ttyUSB2 PyroMiniBus  /dev/ttyUSB3 FibreMini
#   (all slave 1), /dev/ttyUSB4 ExTemp adapter (slave 125), /dev/ttyUSB5 PyroMiniUSB adapter
#   (slave 255). Memory dumps and pids are in $SENSOR_DIR (default /tmp/pelbedex-sensors):
#   kill -STOP "$(cat $SENSOR_DIR/ttyUSB0.pid)" silences a sensor, kill -CONT brings it back.
# Usage: stubs/with-standins.sh COMMAND [ARGS...]
here=$(cd "$(dirname "$0")" && pwd)
SENSOR_DIR=${SENSOR_DIR:-/tmp/pelbedex-sensors}
export SENSOR_DIR
mkdir -p "$SENSOR_DIR"
gcc -shared -fPIC -O2 -o "$SENSOR_DIR/ptyshim.so" "$here/sensor/ptyshim.c" -ldl || exit 1

pids=""
sensor() { # line map slave
    rm -f "/dev/ttyUSB$1" "$SENSOR_DIR/ttyUSB$1"
    socat "PTY,link=/dev/ttyUSB$1,raw,echo=0" "PTY,link=$SENSOR_DIR/ttyUSB$1,raw,echo=0" &
    pids="$pids $!"
    while [ ! -e "$SENSOR_DIR/ttyUSB$1" ]; do sleep 0.1; done
    python3 "$here/sensor/slave.py" --port "$SENSOR_DIR/ttyUSB$1" --map "$here/sensor/maps/$2.map" --slave "$3" \
        --dump "$SENSOR_DIR/ttyUSB$1.mem" &
    echo $! > "$SENSOR_DIR/ttyUSB$1.pid"
    pids="$pids $!"
}
sensor 0 pyrobus 1
sensor 1 pyromini 1
sensor 2 pyrominibus 1
sensor 3 fibremini 1
sensor 4 extemp 125
sensor 5 pyrominibus 255

export FTDI_ADAPTERS="Loop Configuration Tool=/dev/ttyUSB4;Examplo OS-MINIUSB=/dev/ttyUSB5"
export LD_PRELOAD="$SENSOR_DIR/ptyshim.so"
export MONO_IOMAP=all
export FONTCONFIG_FILE="$here/fonts.conf"
"$@"
status=$?
kill $pids 2>/dev/null; kill -CONT $pids 2>/dev/null
for n in 0 1 2 3 4 5; do rm -f "/dev/ttyUSB$n"; done
exit $status
