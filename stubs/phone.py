#!/usr/bin/env python3
"""Stand-in phone: plays a Nokia phone attached as a serial AT-command modem, for running MyExams
and its tests where no phone is attached.

    python3 stubs/phone.py DEVICE [--data FILE] [--vendor NAME]

It makes a pseudo-terminal, links DEVICE to it, and answers on it the AT commands that XMS and the
Nokia Kommunikator send, as a phone frames them: echo until ATE0, each answer in one write as
"\\r\\n...\\r\\n" followed by OK or ERROR. It keeps its state (identity, phone books, the SM and ME
message stores, service centre, battery and signal) in memory, starting from FILE (default
stubs/phone.json). The PDUs it sends (AT+CMGS) are appended, one hex line each, to DEVICE.sent.
It records itself as a Win32_POTSModem for the WMI stand-in in $WMI_STUB_DIR/Win32_POTSModem/
(default /tmp/wmi-stub), and removes that entry and DEVICE when it stops (Ctrl-C, SIGTERM, or with
--watch-stdin the end of its standard input, so that it ends with the program that started it).
"""
import argparse
import json
import os
import re
import select
import signal
import sys
import tty

HERE = os.path.dirname(os.path.abspath(__file__))


class Phone:
    def __init__(self, data, vendor, sent_path):
        ident = data["identity"]
        self.vendor = vendor or ident["manufacturer"]
        self.model = ident["model"]
        self.revision = ident["revision"]
        self.serial = ident["serial"]
        self.centre = list(data["service_centre"])
        self.battery = data["battery"]
        self.signal = data["signal"]
        self.books = {}
        for name, book in data["books"].items():
            entries = {int(loc): list(e) for loc, e in book["entries"].items()}
            self.books[name] = dict(book, entries=entries)
        # store -> {index: [status, pdu]}
        self.stores = {s: {i + 1: list(m) for i, m in enumerate(msgs)} for s, msgs in data["messages"].items()}
        self.book = "SM"
        self.read_store = self.write_store = "SM"
        self.charset = "GSM"
        self.echo = True
        self.sent_path = sent_path
        self.message_ref = 0
        self.pending = None  # (command, length) waiting for a PDU

    # -- one command line in, one answer out --------------------------------------------------
    def command(self, line):
        body = self.answer(line[2:] if line.upper().startswith("AT") else None)
        if self.pending:
            text = "\r\n> "
        elif body is None:
            text = "\r\nERROR\r\n"
        else:
            text = "".join("\r\n%s\r\n" % l for l in body) + "\r\nOK\r\n"
        return (line + "\r" if self.echo else "") + text

    def answer(self, cmd):
        if cmd is None:
            return None
        if cmd == "":
            return []
        m = re.fullmatch(r'(\+?[A-Z]+)(.*)', cmd, re.I)
        if not m:
            return None
        name, arg = m.group(1).upper(), m.group(2)
        handler = getattr(self, "at_" + name.replace("+", "plus_"), None)
        return handler(arg) if handler else None

    def at_I(self, arg):
        return [self.vendor] if arg == "" else None

    def at_E(self, arg):
        if arg not in ("0", "1"):
            return None
        self.echo = arg == "1"
        return []

    def at_plus_CMEE(self, arg):
        return [] if arg in ("=0", "=1", "=2") else None

    def at_plus_CGMI(self, arg):
        return [self.vendor] if arg == "" else None

    def at_plus_GMM(self, arg):
        return [self.model] if arg == "" else None

    def at_plus_GMR(self, arg):
        return list(self.revision) if arg == "" else None

    def at_plus_GSN(self, arg):
        return [self.serial] if arg == "" else None

    def at_plus_CSCS(self, arg):
        m = re.fullmatch(r'="(GSM|UCS2|IRA)"', arg)
        if not m:
            return None
        self.charset = m.group(1)
        return []

    def at_plus_CPBS(self, arg):
        if arg == "=?":
            return ["+CPBS: (%s)" % ",".join('"%s"' % b for b in self.books)]
        m = re.fullmatch(r'="([A-Z]{2})"', arg)
        if not m or m.group(1) not in self.books:
            return None
        self.book = m.group(1)
        return []

    def at_plus_CPBR(self, arg):
        book = self.books[self.book]
        if arg == "=?":
            return ["+CPBR: (%d-%d),%d,%d" % (book["from"], book["to"], book["phonelen"], book["namelen"])]
        m = re.fullmatch(r'=(\d+)(?:,(\d+))?', arg)
        if not m:
            return None
        first = int(m.group(1))
        last = int(m.group(2) or first)
        return ['+CPBR: %d,"%s",%d,"%s"' % (loc, number, kind, self.encode(name))
                for loc, (number, kind, name) in sorted(book["entries"].items()) if first <= loc <= last]

    def at_plus_CPBW(self, arg):
        book = self.books[self.book]
        m = re.fullmatch(r'=(\d+)(?:,"([^"]*)",(\d+),"([^"]*)")?', arg)
        if not m or self.book not in ("SM", "ME"):
            return None
        loc = int(m.group(1))
        if not book["from"] <= loc <= book["to"]:
            return None
        if m.group(2) is None:
            book["entries"].pop(loc, None)
            return []
        name = self.decode(m.group(4))
        if name is None or len(name) > book["namelen"] or len(m.group(2)) > book["phonelen"]:
            return None
        book["entries"][loc] = [m.group(2), int(m.group(3)), name]
        return []

    def at_plus_CPMS(self, arg):
        stores = re.findall(r'"([A-Z]{2})"', arg)
        if not arg.startswith("=") or not stores or any(s not in self.stores and s != "MT" for s in stores[:2]):
            return None
        self.read_store = stores[0] if stores[0] in self.stores else self.read_store
        if len(stores) > 1 and stores[1] in self.stores:
            self.write_store = stores[1]
        counts = [len(self.stores[s]) for s in (self.read_store, self.write_store, "SM")]
        return ["+CPMS: %d,30,%d,30,%d,30" % tuple(counts)]

    def at_plus_CMGL(self, arg):
        m = re.fullmatch(r'=([0-4])', arg)
        if not m:
            return None
        stat = int(m.group(1))
        lines = []
        for index, (status, pdu) in sorted(self.stores[self.read_store].items()):
            if stat == 4 or status == stat:
                lines += ["+CMGL: %d,%d,,%d" % (index, status, tpdu_length(pdu)), pdu]
        return lines

    def at_plus_CMGD(self, arg):
        m = re.fullmatch(r'=(\d+)', arg)
        if not m or int(m.group(1)) not in self.stores[self.read_store]:
            return None
        del self.stores[self.read_store][int(m.group(1))]
        return []

    def at_plus_CMGS(self, arg):
        return self.expect_pdu("CMGS", arg)

    def at_plus_CMGW(self, arg):
        return self.expect_pdu("CMGW", arg)

    def expect_pdu(self, name, arg):
        m = re.fullmatch(r'=(\d+)', arg)
        if not m:
            return None
        self.pending = (name, int(m.group(1)))
        return []

    def at_plus_CBC(self, arg):
        return ["+CBC: 0,%d" % self.battery] if arg == "" else None

    def at_plus_CSQ(self, arg):
        return ["+CSQ: %d,99" % self.signal] if arg == "" else None

    def at_plus_CSCA(self, arg):
        if arg == "?":
            return ['+CSCA: "%s",%d' % tuple(self.centre)]
        m = re.fullmatch(r'="([^"]+)",(\d+)', arg)
        if not m:
            return None
        self.centre = [m.group(1), int(m.group(2))]
        return []

    # -- the PDU after AT+CMGS / AT+CMGW, up to Ctrl-Z -----------------------------------------
    def pdu(self, text):
        name, length = self.pending
        self.pending = None
        pdu = "".join(text.split()).upper()
        try:
            ok = tpdu_length(pdu) == length
        except ValueError:
            ok = False
        if not ok:
            return "\r\nERROR\r\n"
        if name == "CMGS":
            with open(self.sent_path, "a") as sent:
                sent.write(pdu + "\n")
            self.message_ref = (self.message_ref + 1) % 256
            return "\r\n+CMGS: %d\r\n\r\nOK\r\n" % self.message_ref
        store = self.stores[self.write_store]
        index = max(store, default=0) + 1
        store[index] = [2, pdu]
        return "\r\n+CMGW: %d\r\n\r\nOK\r\n" % index

    # -- names in the phone book travel in the chosen character set ---------------------------
    def encode(self, name):
        return name.encode("utf-16-be").hex().upper() if self.charset == "UCS2" else name

    def decode(self, name):
        if self.charset != "UCS2":
            return name
        try:
            return bytes.fromhex(name).decode("utf-16-be")
        except ValueError:
            return None


def tpdu_length(pdu):
    """Octets of a PDU after its service-centre field, the length that CMGS/CMGW/CMGL give."""
    octets = bytes.fromhex(pdu)
    return len(octets) - octets[0] - 1


def serve(phone, master, watch_stdin):
    buffer = ""
    while True:
        ready = select.select([master, sys.stdin] if watch_stdin else [master], [], [])[0]
        if sys.stdin in ready and not os.read(sys.stdin.fileno(), 4096):
            return
        if master not in ready:
            continue
        buffer += os.read(master, 4096).decode("latin-1")
        while True:
            if phone.pending:
                end = buffer.find("\x1a")
                if end < 0:
                    break
                reply, buffer = phone.pdu(buffer[:end]), buffer[end + 1:]
            else:
                end = buffer.find("\r")
                if end < 0:
                    break
                line, buffer = buffer[:end].strip(), buffer[end + 1:]
                if not line:
                    continue
                reply = phone.command(line)
            os.write(master, reply.encode("latin-1"))


def main():
    parser = argparse.ArgumentParser(description="Stand-in phone on a pseudo-terminal.")
    parser.add_argument("device", help="path at which the phone's device appears")
    parser.add_argument("--data", default=os.path.join(HERE, "phone.json"), help="first contents")
    parser.add_argument("--vendor", help="name that ATI and AT+CGMI give (default: the data's)")
    parser.add_argument("--watch-stdin", action="store_true", help="stop when standard input closes")
    args = parser.parse_args()

    with open(args.data, encoding="utf-8") as f:
        data = json.load(f)
    device = os.path.abspath(args.device)
    phone = Phone(data, args.vendor, device + ".sent")

    master, slave = os.openpty()
    tty.setraw(master)
    tty.setraw(slave)
    if os.path.lexists(device):
        os.remove(device)
    os.symlink(os.ttyname(slave), device)

    wmi = os.path.join(os.environ.get("WMI_STUB_DIR") or "/tmp/wmi-stub", "Win32_POTSModem")
    os.makedirs(wmi, exist_ok=True)
    entry = os.path.join(wmi, device.strip("/").replace("/", "_"))
    with open(entry, "w") as f:
        f.write("Caption=%s %s\nAttachedTo=%s\nStatus=OK\nMaxBaudRateToSerialPort=115200\nPortSubClass=\"02\"\n"
                % (phone.vendor, phone.model.split()[-1], device))

    def stop(*_):
        for path in (entry, device):
            if os.path.lexists(path):
                os.remove(path)
        sys.exit(0)

    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    print("phone on %s (%s), WMI entry %s" % (device, os.ttyname(slave), entry), flush=True)
    serve(phone, master, args.watch_stdin)
    stop()


if __name__ == "__main__":
    main()
