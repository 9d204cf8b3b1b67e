# Stand-in for the Python gestures service that PythonTestApp calls; it recognises no gestures.
# It answers every GET and POST with 200 and JSON describing the request it received.
# Start: python3 stubs/gates_service.py PORT (listens on 127.0.0.1).
import base64
import json
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class GatesHandler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        seen = {"method": self.command, "bodyLength": len(body)}
        for name in ("Device", "platform", "GestureType", "Gesture", "Content-Type"):
            seen[name] = self.headers.get(name)
        if (self.headers.get("Content-Type") or "").startswith("application/json"):
            images = json.loads(body)
            for name in ("Binary1", "Binary2"):
                seen[name + "Length"] = len(base64.b64decode(images[name]))
        reply = json.dumps(seen).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

    do_GET = do_POST


HTTPServer(("127.0.0.1", int(sys.argv[1])), GatesHandler).serve_forever()
