#!/usr/bin/env python3
"""Stand-in for the vendor's update server.

Serves a folder (the update catalog updateCollection2.xml and the packages it lists) over HTTP on
127.0.0.1, and answers requests sent to it as a proxy the same way, whatever host they name: the
program reaches it through http_proxy and its own override file UpdateBaseUri (a host under
vendor.example). With --auth USER:PASSWORD it demands Basic proxy authentication (407).

    vendor-server.py --root FOLDER [--port PORT] [--auth USER:PASSWORD] [--realm REALM]
"""
import argparse
import base64
import os
import sys
from http.server import HTTPServer, SimpleHTTPRequestHandler
from socketserver import ThreadingMixIn
from urllib.parse import urlsplit


class Server(ThreadingMixIn, HTTPServer):
    daemon_threads = True
    allow_reuse_address = True


def handler(root, auth, realm):
    class Handler(SimpleHTTPRequestHandler):
        protocol_version = "HTTP/1.1"

        def __init__(self, *args, **kwargs):
            super().__init__(*args, directory=root, **kwargs)

        def do_GET(self):
            # A proxy request names the whole address; only its path is served.
            if urlsplit(self.path).scheme:
                self.path = urlsplit(self.path).path or "/"
            if auth and self.headers.get("Proxy-Authorization", "") != "Basic " + auth:
                self.send_response(407)
                self.send_header("Proxy-Authenticate", 'Basic realm="%s"' % realm)
                self.send_header("Content-Length", "0")
                self.end_headers()
                return
            super().do_GET()

        def log_message(self, format, *args):
            sys.stderr.write("vendor-server: " + format % args + "\n")

    return Handler


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--root", required=True)
    parser.add_argument("--port", type=int, default=8180)
    parser.add_argument("--auth")
    parser.add_argument("--realm", default="vendor proxy")
    args = parser.parse_args()
    auth = base64.b64encode(args.auth.encode()).decode() if args.auth else None
    server = Server(("127.0.0.1", args.port), handler(os.path.abspath(args.root), auth, args.realm))
    print("vendor-server: serving %s on 127.0.0.1:%d" % (args.root, server.server_address[1]), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
