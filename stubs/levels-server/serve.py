#!/usr/bin/env python3
"""Stand-in for the game's level server.

Builds the levels zip from the shipped level files and serves it, with the version file, over HTTP
on 127.0.0.1 at the port it is given. The game's RemoteLevelsConfig fetches <url><versionFilename>
(a plain integer; here version.txt) and <url><zipName> (here levels.zip).

    python3 stubs/levels-server/serve.py PORT [--version N] [--levels DIR]
"""
import argparse
import functools
import http.server
import os
import tempfile
import zipfile

here = os.path.dirname(os.path.abspath(__file__))
parser = argparse.ArgumentParser()
parser.add_argument("port", type=int)
parser.add_argument("--version", type=int, default=1)
parser.add_argument("--levels", default=os.path.join(here, "..", "..", "src", "Resources", "levels"))
args = parser.parse_args()

root = tempfile.mkdtemp(prefix="levels-server-")
with zipfile.ZipFile(os.path.join(root, "levels.zip"), "w", zipfile.ZIP_DEFLATED) as archive:
    for name in sorted(os.listdir(args.levels)):
        archive.write(os.path.join(args.levels, name), name)
with open(os.path.join(root, "version.txt"), "w") as version:
    version.write(str(args.version))

handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=root)
server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), handler)
print("Serving levels version %d from %s on port %d" % (args.version, root, server.server_port), flush=True)
server.serve_forever()
