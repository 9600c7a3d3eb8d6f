#!/usr/bin/env python3
"""Stand-in for the home-automation controller and its online services, for tests and the example.

A real controller, its locator service and its forward servers can't be had here, so this plain
stand-in (Python 3 standard library only) serves what the library asks of them, from the data file
controller.json beside it, inside the network namespace that vera.sh makes:
- SSDP on 239.255.255.250:1900: answers an M-SEARCH for the controller's search target;
- the locator on port 80 (/locator_json.php): the unit of the data file;
- the controller on port 3480 (/data_request?id=user_data2|lu_status2|lu_action);
- the forward servers on port 443, HTTPS with a certificate made at start by openssl: the same
  data_request under /{user}/{password}/{serial}/; a server marked down answers an empty body.
It keeps the device states of the data file and changes them only by the actions it receives.
"""
import json
import os
import socket
import ssl
import struct
import subprocess
import sys
import tempfile
import threading
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, urlsplit

SSDP_GROUP = "239.255.255.250"
SSDP_PORT = 1900
SEARCH_TARGET = "urn:schemas-micasaverde-com:service:HaDevice:1"
GATEWAY_SERVICE = "urn:micasaverde-com:serviceId:HomeAutomationGateway1"

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "controller.json")) as f:
    DATA = json.load(f)
UNIT = DATA["unit"]
LOCK = threading.Lock()
CONTROLLER = {"LoadTime": int(time.time()), "DataVersion": 1, "JobID": 0}


class RequestError(Exception):
    """A request the controller can't carry out; its message is the reply's body."""


def find(items, key, value, what):
    for item in items:
        if str(item[key]) == str(value):
            return item
    raise RequestError("No such %s: %s" % (what, value))


def run_action(device_id, service, action, arguments):
    """Sets the state variables that the data file names for each argument of the action."""
    device = find(DATA["devices"], "id", device_id, "device")
    try:
        setters = DATA["actions"][service][action]
    except KeyError:
        raise RequestError("No implementation of %s %s" % (service, action))
    if not any(s["service"] == service for s in device["states"]):
        raise RequestError("Device %s has no service %s" % (device_id, service))
    for name, value in arguments.items():
        for variable in setters.get(name, []):
            state = next((s for s in device["states"]
                          if s["service"] == service and s["variable"] == variable), None)
            if state is None:
                device["states"].append({"service": service, "variable": variable, "value": value})
            else:
                state["value"] = value


def data_request(args):
    """Answers one data_request as the controller does; returns the JSON reply."""
    request_id = args.get("id")
    with LOCK:
        if request_id == "user_data2":
            return {"LoadTime": CONTROLLER["LoadTime"], "DataVersion": CONTROLLER["DataVersion"],
                    "devices": DATA["devices"], "static_data": DATA["static_data"]}
        if request_id == "lu_status2":
            return {"LoadTime": CONTROLLER["LoadTime"], "DataVersion": CONTROLLER["DataVersion"],
                    "devices": [{"id": d["id"], "status": d["status"], "states": d["states"]}
                                for d in DATA["devices"]]}
        if request_id == "lu_action":
            service, action = args.get("serviceId"), args.get("action")
            if service == GATEWAY_SERVICE and action == "RunScene":
                scene = find(DATA["scenes"], "id", args.get("SceneNum"), "scene")
                for a in scene["actions"]:
                    run_action(a["device"], a["service"], a["action"],
                               {arg["name"]: arg["value"] for arg in a["arguments"]})
            else:
                arguments = {k: v for k, v in args.items() if k not in
                             ("id", "output_format", "serviceId", "action", "DeviceNum", "MakeMeUnique")}
                run_action(args.get("DeviceNum"), service, action, arguments)
            CONTROLLER["DataVersion"] += 1
            CONTROLLER["JobID"] += 1
            return {"u:%sResponse" % action: {"JobID": str(CONTROLLER["JobID"])}}
    raise RequestError("Unknown request: %s" % request_id)


class Handler(BaseHTTPRequestHandler):
    def reply(self, code, body, content_type="text/plain"):
        data = body.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        url = urlsplit(self.path)
        port = self.server.server_address[1]
        parts = url.path.strip("/").split("/")
        try:
            if port == 80 and url.path == "/locator_json.php":
                return self.reply(200, json.dumps({"units": [UNIT]}), "application/json")
            if port == 443:
                host = (self.headers.get("Host") or "").split(":")[0]
                if host in DATA["down_servers"]:
                    return self.reply(200, "")
                if len(parts) != 4 or parts[3] != "data_request":
                    return self.reply(404, "NotFound.")
                if parts[:3] != [DATA["user"], DATA["password"], UNIT["serialNumber"]]:
                    return self.reply(200, "Invalid user/pass.")
            elif port != 3480 or url.path != "/data_request":
                return self.reply(404, "NotFound.")
            reply = data_request(dict(parse_qsl(url.query)))
            self.reply(200, json.dumps(reply), "application/json")
        except RequestError as error:
            self.reply(404 if str(error).startswith("No such") else 501, str(error))

    def log_message(self, format, *args):
        sys.stderr.write("controller: %s %s\n" % (self.command, self.path))


def serve_ssdp():
    """Answers each M-SEARCH for the controller's search target, to the address that asked."""
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM, socket.IPPROTO_UDP)
    sock.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    sock.bind(("", SSDP_PORT))
    membership = struct.pack("4s4s", socket.inet_aton(SSDP_GROUP), socket.inet_aton(UNIT["ipAddress"]))
    sock.setsockopt(socket.IPPROTO_IP, socket.IP_ADD_MEMBERSHIP, membership)
    while True:
        data, asker = sock.recvfrom(8192)
        lines = data.decode("utf-8", "replace").split("\r\n")
        headers = dict((k.strip().upper(), v.strip()) for k, _, v in
                       (line.partition(":") for line in lines[1:] if ":" in line))
        if lines[0].startswith("M-SEARCH") and headers.get("ST") == SEARCH_TARGET:
            answer = ("HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nEXT:\r\n"
                      "LOCATION: http://%s:3480/device.xml\r\nST: %s\r\nUSN: uuid:%s::%s\r\n\r\n"
                      % (UNIT["ipAddress"], SEARCH_TARGET, UNIT["serialNumber"], SEARCH_TARGET))
            sock.sendto(answer.encode("utf-8"), asker)


def https_server():
    """The forward servers, with a certificate made now for their names."""
    folder = tempfile.mkdtemp()
    cert, key = os.path.join(folder, "cert.pem"), os.path.join(folder, "key.pem")
    names = ",".join("DNS:" + s["hostName"] for s in UNIT["forward_servers"])
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "2",
                    "-subj", "/CN=" + UNIT["forward_servers"][0]["hostName"],
                    "-addext", "subjectAltName=" + names, "-keyout", key, "-out", cert],
                   check=True, capture_output=True)
    server = ThreadingHTTPServer(("", 443), Handler)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(cert, key)
    server.socket = context.wrap_socket(server.socket, server_side=True)
    return server


def main():
    threading.Thread(target=serve_ssdp, daemon=True).start()
    servers = [ThreadingHTTPServer(("", 80), Handler), ThreadingHTTPServer(("", 3480), Handler),
               https_server()]
    for server in servers[:-1]:
        threading.Thread(target=server.serve_forever, daemon=True).start()
    sys.stderr.write("controller: ready\n")
    servers[-1].serve_forever()


if __name__ == "__main__":
    main()
