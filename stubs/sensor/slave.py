#!/usr/bin/env python3
"""Stand-in for a sensor: a Modbus RTU slave on one serial line (the far side of a socat pty
pair), answering one slave address.

It answers function codes 0x03 (read holding registers), 0x06 (write single register), 0x10
(write multiple registers), 0x17 (write, then read, multiple registers) and the 0x50 0xAA probe
(reply: slave, 0x50, 0xAA, CRC). Other codes get exception 01; addresses outside memory get 02.
Memory is loaded from a map file; writes are stored there and read back. After every write the
whole memory is saved to the --dump file (raw bytes) so a test can look at it.

Map file, one entry a line ('#' starts a comment):
    addressing bytes|registers   PyroMini, PyroBus and ExTemp count register addresses in bytes
                                 (address 20 is byte 20 of a read); the others in registers
    preamble                     requests start with a 0xFF that is not part of the frame
    ADDRESS i16|u32|f32 VALUE    u32 and f32 take two registers, low word first
Values go on the wire high byte first.
"""
import argparse
import os
import select
import struct
import sys
import termios
import tty

MEMORY = 0x10000


def crc16(data):
    crc = 0xFFFF
    for b in data:
        crc ^= b
        for _ in range(8):
            crc = (crc >> 1) ^ 0xA001 if crc & 1 else crc >> 1
    return crc


def with_crc(frame):
    return frame + struct.pack('<H', crc16(frame))


class Slave:
    def __init__(self, address, map_path, dump):
        self.address = address
        self.dump = dump
        self.bytes_mode = False
        self.preamble = False
        self.memory = bytearray(MEMORY * 2)
        for line in open(map_path):
            words = line.split('#')[0].split()
            if not words:
                continue
            if words[0] == 'addressing':
                self.bytes_mode = words[1] == 'bytes'
            elif words[0] == 'preamble':
                self.preamble = True
            else:
                self.load(int(words[0], 0), words[1], words[2])
        self.save()

    def offset(self, address):
        return address if self.bytes_mode else address * 2

    def load(self, address, kind, value):
        if kind == 'i16':
            words = [int(value, 0) & 0xFFFF]
        else:
            raw = int(value, 0) if kind == 'u32' else struct.unpack('<I', struct.pack('<f', float(value)))[0]
            words = [raw & 0xFFFF, raw >> 16]
        for i, word in enumerate(words):
            start = self.offset(address) + 2 * i
            self.memory[start:start + 2] = struct.pack('>H', word)

    def save(self):
        if self.dump:
            with open(self.dump + '.tmp', 'wb') as f:
                f.write(self.memory)
            os.replace(self.dump + '.tmp', self.dump)

    def span(self, address, count):
        start = self.offset(address)
        if count < 1 or start + 2 * count > len(self.memory):
            return None
        return slice(start, start + 2 * count)

    def answer(self, frame):
        """frame: slave, function, data (CRC checked and removed). Returns the reply or None."""
        slave, function = frame[0], frame[1]
        if slave != self.address:
            return None
        if function == 0x50 and frame[2:] == b'\xaa':
            return with_crc(bytes([slave, 0x50, 0xAA]))
        if function == 0x03:
            address, count = struct.unpack('>HH', frame[2:6])
            where = self.span(address, count)
            if where is None:
                return self.exception(frame, 2)
            data = bytes(self.memory[where])
            return with_crc(bytes([slave, 3, len(data)]) + data)
        if function == 0x06:
            address, = struct.unpack('>H', frame[2:4])
            where = self.span(address, 1)
            if where is None:
                return self.exception(frame, 2)
            self.memory[where] = frame[4:6]
            self.save()
            return with_crc(bytes(frame[:6]))
        if function == 0x10:
            address, count = struct.unpack('>HH', frame[2:6])
            where = self.span(address, count)
            if where is None or frame[6] != 2 * count:
                return self.exception(frame, 2)
            self.memory[where] = frame[7:7 + 2 * count]
            self.save()
            return with_crc(bytes(frame[:6]))
        if function == 0x17:
            read_address, read_count, write_address, write_count = struct.unpack('>HHHH', frame[2:10])
            read, write = self.span(read_address, read_count), self.span(write_address, write_count)
            if read is None or write is None or frame[10] != 2 * write_count:
                return self.exception(frame, 2)
            self.memory[write] = frame[11:11 + 2 * write_count]
            self.save()
            data = bytes(self.memory[read])
            return with_crc(bytes([slave, 0x17, len(data)]) + data)
        return self.exception(frame, 1)

    @staticmethod
    def exception(frame, code):
        return with_crc(bytes([frame[0], frame[1] | 0x80, code]))


def frame_length(buffer):
    """Length of the request at the start of buffer (CRC included), or None while unknown."""
    if len(buffer) < 2:
        return None
    function = buffer[1]
    if function == 0x50:
        return 5
    if function in (0x03, 0x06):
        return 8
    if function == 0x10:
        return 9 + buffer[6] if len(buffer) > 6 else None
    if function == 0x17:
        return 13 + buffer[10] if len(buffer) > 10 else None
    return 0


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument('--port', required=True, help='the simulator side of the pty pair')
    parser.add_argument('--slave', type=int, required=True, help='slave address answered')
    parser.add_argument('--map', required=True, help='memory map file')
    parser.add_argument('--dump', help='file the memory is saved to after every write')
    args = parser.parse_args()

    slave = Slave(args.slave, args.map, args.dump)
    fd = os.open(args.port, os.O_RDWR | os.O_NOCTTY)
    tty.setraw(fd)
    buffer = bytearray()
    while True:
        ready, _, _ = select.select([fd], [], [], 0.05)
        if not ready:
            buffer.clear()  # a gap ends any partial frame
            continue
        buffer += os.read(fd, 512)
        while buffer:
            if slave.preamble and buffer[0] == 0xFF:
                del buffer[0]
                continue
            length = frame_length(buffer)
            if length is None or length > len(buffer):
                break
            if length == 0:  # unknown function code: answered once the frame is whole
                if len(buffer) < 4 or crc16(buffer[:-2]) != struct.unpack('<H', buffer[-2:])[0]:
                    break
                length = len(buffer)
            frame, buffer = bytes(buffer[:length]), buffer[length:]
            if crc16(frame[:-2]) != struct.unpack('<H', frame[-2:])[0]:
                buffer.clear()
                break
            reply = slave.answer(frame[:-2])
            if reply:
                os.write(fd, reply)
                termios.tcdrain(fd)


if __name__ == '__main__':
    sys.exit(main())
