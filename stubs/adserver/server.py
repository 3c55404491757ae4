# Stands in for the game's ad host (AdConfig.json and its textures under /ad/) and the
# restore service (POST /recoveryBuy), which cannot be had. It answers for any host name,
# proxy style: point http_proxy at it. Usage: python3 server.py [port]
import mimetypes
import os
import posixpath
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, urlsplit

ROOT = os.path.dirname(os.path.abspath(__file__))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        print("GET", self.path, flush=True)
        # The request line holds an absolute URL through a proxy, or a plain path.
        path = posixpath.normpath(urlsplit(self.path).path)
        file = os.path.join(ROOT, path.lstrip("/"))
        if not os.path.isfile(file):
            self.answer(404, b"not found", "text/plain")
            return
        with open(file, "rb") as f:
            self.answer(200, f.read(), mimetypes.guess_type(file)[0] or "application/octet-stream")

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode()
        fields = " ".join(k + "=" + v for k, v in parse_qsl(body, keep_blank_values=True))
        print("POST", self.path, fields, flush=True)
        if urlsplit(self.path).path == "/recoveryBuy":
            # The restore service: nothing was bought here, so always unpaid.
            self.answer(200, b"false", "text/plain")
        else:
            self.answer(404, b"not found", "text/plain")

    def answer(self, code, body, kind):
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
