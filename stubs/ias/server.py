# Stands in for the house-ad server, which can't be reached here: a plain HTTP server on 127.0.0.1
# that the game reaches as its http_proxy. A GET for any host is answered with the file at the URL's
# path under this folder (ad/<list id>.json, the advert lists, and ad/*.png, blank images).
# Usage: python3 server.py PORT   (0 picks a free port); prints the bound port on its first line.
import os
import sys
from functools import partial
from http.server import SimpleHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit


class Handler(SimpleHTTPRequestHandler):
    def translate_path(self, path):
        # A proxied request line holds the absolute URL; only its path names the file.
        return super().translate_path(urlsplit(path).path)

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    folder = os.path.dirname(os.path.abspath(__file__))
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), partial(Handler, directory=folder))
    print(server.server_address[1], flush=True)
    server.serve_forever()
