#!/usr/bin/env python3
"""Stand-in for the phone app, which is not part of this project.

A small command-line client that speaks the console's protocol over TCP: one JSON envelope per
line. It handshakes with a device id and name, pairs from a QR token's JSON (keeping its key in a
state file), prints the layout it receives, presses buttons of that layout by label (signing each
command with HMAC-SHA256 over the canonical string), prints each reply, answers PING and follows a
USB/Wi-Fi switch. Binding its end to 127.0.0.2 makes it look like a phone on Wi-Fi; 127.0.0.1 is
what a USB phone looks like through adb reverse.

    phone.py HOST PORT --id ID [--name NAME] [--bind ADDR] [--state FILE] [--pair TOKEN_JSON]
             [--press LABEL]... [--send TYPE PAYLOAD_JSON] [--ping] [--unsigned] [--bad-hmac]
             [--linger SECONDS] [--timeout SECONDS]

Printed lines: LAYOUT, PAIRED, PAIR_REFUSED, REPLY, PONG, MIGRATE, RECONNECTED, BAD_SIGNATURE.
"""
import argparse, base64, hashlib, hmac, json, socket, sys, time, uuid

WIFI_SOURCE = "127.0.0.2"


def now_ms():
    return int(time.time() * 1000)


def canonical(env):
    fields = ["authVersion", "timestamp", "nonce", "deviceId", "keyId", "commandId", "commandType",
              "replyToId", "status", "securePayload"]
    return "|".join("" if env.get(f) is None else str(env.get(f)) for f in fields)


def mac(secret_b64, env):
    key = base64.b64decode(secret_b64)
    return base64.b64encode(hmac.new(key, canonical(env).encode("utf-8"), hashlib.sha256).digest()).decode()


def say(*parts):
    print(*parts, flush=True)


class Phone:
    def __init__(self, args):
        self.args = args
        self.state = {}
        if args.state:
            try:
                with open(args.state) as f:
                    self.state = json.load(f)
            except (OSError, ValueError):
                self.state = {}
        self.layout = None
        self.sock = None
        self.buffer = b""
        self.pending = {}   # commandId -> label of what it answers
        self.actions = []
        if args.pair:
            self.actions.append(("pair", json.loads(args.pair)))
        if args.ping:
            self.actions.append(("ping", None))
        for label in args.press or []:
            self.actions.append(("press", label))
        for command_type, payload in args.send or []:
            self.actions.append(("send", (command_type, json.loads(payload))))

    # -- connection --------------------------------------------------------------------------
    def connect(self, host, port, bind):
        self.sock = socket.create_connection((host, port), timeout=5, source_address=(bind, 0) if bind else None)
        self.sock.settimeout(0.2)
        self.buffer = b""
        self.handshaked = False
        self.write({"commandType": "HANDSHAKE", "deviceId": self.args.id,
                    "payload": {"deviceId": self.args.id, "deviceName": self.args.name}})

    def write(self, env):
        env.setdefault("protocolVersion", "1.0")
        env.setdefault("commandId", "ph-" + uuid.uuid4().hex)
        env.setdefault("timestamp", now_ms())
        self.sock.sendall((json.dumps(env) + "\n").encode("utf-8"))
        return env["commandId"]

    def read(self):
        while b"\n" not in self.buffer:
            try:
                chunk = self.sock.recv(65536)
            except socket.timeout:
                return None
            if not chunk:
                raise ConnectionError("closed by the console")
            self.buffer += chunk
        line, self.buffer = self.buffer.split(b"\n", 1)
        return json.loads(line) if line.strip() else None

    # -- signing -----------------------------------------------------------------------------
    def signed(self, env, key_id, secret):
        env.update({"authVersion": "1.0", "deviceId": self.args.id, "keyId": key_id, "nonce": uuid.uuid4().hex,
                    "commandId": "ph-" + uuid.uuid4().hex, "timestamp": now_ms()})
        if "payload" in env:
            env["securePayload"] = json.dumps(env.pop("payload"), separators=(",", ":"))
        env["hmac"] = mac(secret, env)
        return env

    def command(self, command_type, payload):
        env = {"commandType": command_type, "payload": payload, "deviceId": self.args.id}
        if not self.args.unsigned and self.state.get("secret"):
            env = self.signed(env, self.state["keyId"], self.state["secret"])
            if self.args.bad_hmac:
                env["hmac"] = base64.b64encode(b"\0" * 32).decode()
        return self.write(env)

    def payload_of(self, env):
        if env.get("securePayload") is not None:
            if not self.state.get("secret") or env.get("hmac") != mac(self.state["secret"], env):
                say("BAD_SIGNATURE", env.get("commandType"))
                return None
            return json.loads(env["securePayload"])
        return env.get("payload")

    # -- actions -----------------------------------------------------------------------------
    def next_action(self):
        if not self.actions or self.pending:
            return
        kind, value = self.actions[0]
        if kind == "press" and self.layout is None:
            return  # a press needs the layout first
        self.actions.pop(0)
        if kind == "pair":
            env = self.signed({"commandType": "BIND_DEVICE"}, value["KeyId"], value["Secret"])
            self.token = value
            self.pending[self.write(env)] = "pair"
        elif kind == "ping":
            self.pending[self.write({"commandType": "PING"})] = "ping"
        elif kind == "press":
            button = next((b for p in self.layout.get("pages", []) for b in p.get("buttons", [])
                           if b.get("label") == value), None)
            if button is None or not button.get("action"):
                say("NO_BUTTON", value)
                return
            action = button["action"]
            self.pending[self.command(action["commandType"], action.get("payload") or {})] = value
        elif kind == "send":
            self.pending[self.command(value[0], value[1])] = value[0]

    def handle(self, env):
        kind = env.get("commandType")
        what = self.pending.pop(env.get("replyToId"), None)
        if kind == "PING":
            self.write({"commandType": "PONG", "replyToId": env.get("commandId"), "status": "SUCCESS"})
        elif kind == "PONG":
            say("PONG")
        elif kind == "BIND_SUCCESS":
            self.state = {"deviceId": self.args.id, "keyId": self.token["KeyId"], "secret": self.token["Secret"]}
            if self.args.state:
                with open(self.args.state, "w") as f:
                    json.dump(self.state, f)
            say("PAIRED", self.state["keyId"])
        elif what == "pair":
            say("PAIR_REFUSED", json.dumps(env.get("payload")))
        elif kind == "SYNC_LAYOUT":
            layout = self.payload_of(env)
            if layout is not None:
                self.layout = layout
                labels = [b.get("label") for p in layout.get("pages", []) for b in p.get("buttons", [])]
                say("LAYOUT", json.dumps({"name": layout.get("name"), "pages": len(layout.get("pages", [])),
                                          "labels": labels, "signed": env.get("hmac") is not None}))
        elif kind == "MIGRATE_CONNECTION":
            target = self.payload_of(env)
            if target is not None:
                say("MIGRATE", target["mode"], target["host"], target["port"])
                self.sock.close()
                self.connect(target["host"], int(target["port"]), WIFI_SOURCE if target["mode"] == "WIFI" else None)
                say("RECONNECTED", target["mode"])
        elif kind == "HANDSHAKE":
            self.handshaked = True
        elif what is not None:
            say("REPLY", what, env.get("status"), json.dumps(self.payload_of(env)))

    def run(self):
        self.connect(self.args.host, self.args.port, self.args.bind)
        deadline = time.time() + self.args.timeout
        last_event = time.time()
        while time.time() < deadline:
            self.next_action()
            env = self.read()
            if env is not None:
                self.handle(env)
                last_event = time.time()
            elif self.handshaked and not self.actions and not self.pending and time.time() - last_event > self.args.linger:
                break
        self.sock.close()
        return 0 if not self.actions and not self.pending else 1


def main():
    parser = argparse.ArgumentParser(description="Stand-in phone for the console.")
    parser.add_argument("host")
    parser.add_argument("port", type=int)
    parser.add_argument("--id", required=True)
    parser.add_argument("--name", default="Stand-in Phone")
    parser.add_argument("--bind", help="local address, e.g. 127.0.0.2 to look like Wi-Fi")
    parser.add_argument("--state", help="file that keeps the paired key")
    parser.add_argument("--pair", help="the pairing QR token's JSON")
    parser.add_argument("--press", action="append", help="press the layout button with this label")
    parser.add_argument("--send", nargs=2, action="append", metavar=("TYPE", "PAYLOAD_JSON"))
    parser.add_argument("--ping", action="store_true")
    parser.add_argument("--unsigned", action="store_true", help="send commands without a signature")
    parser.add_argument("--bad-hmac", action="store_true", help="send commands with a wrong signature")
    parser.add_argument("--linger", type=float, default=1.0, help="seconds to stay after the last message")
    parser.add_argument("--timeout", type=float, default=15.0)
    return Phone(parser.parse_args()).run()


if __name__ == "__main__":
    sys.exit(main())
