# Stands in for the house-ad server, which can't be reached here: a plain HTTP server on 127.0.0.1
# that the game reaches as its http_proxy. A GET for any host is answered with the file at the URL's
# path under this folder (ad/<list id>.json, the advert lists, and ad/*.png, blank images).
# Usage: python3 server.py PORT   (0 picks a free port); prints the bound port on its first line
# and stops when the process that started it ends.
import os
import sys
import threading
import time
from functools import partial
from http.server import SimpleHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit


class Handler(SimpleHTTPRequestHandler):
    def translate_path(self, path):
        # A proxied request line holds the absolute URL; only its path names the file.
        return super().translate_path(urlsplit(path).path)

    def log_message(self, format, *args):
        pass


class Server(ThreadingHTTPServer):
    # The game asks for a dozen files at once; a short listen queue drops some of them.
    request_queue_size = 64

    def handle_error(self, request, client_address):
        # A game that quits mid-download drops its connection; that is no fault here.
        if not isinstance(sys.exc_info()[1], ConnectionError):
            super().handle_error(request, client_address)


def exit_with_parent():
    # A test run that is killed leaves no server behind.
    parent = os.getppid()
    while os.getppid() == parent:
        time.sleep(1)
    os._exit(0)


if __name__ == "__main__":
    folder = os.path.dirname(os.path.abspath(__file__))
    server = Server(("127.0.0.1", int(sys.argv[1])), partial(Handler, directory=folder))
    print(server.server_address[1], flush=True)
    threading.Thread(target=exit_with_parent, daemon=True).start()
    server.serve_forever()
