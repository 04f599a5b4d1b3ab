#!/usr/bin/env python3
# Stand-in for the automated test system that drives the automated test middleware (002): it sends
# one XML control message, given on its command line, to the middleware's port on 127.0.0.1 (a
# 4-byte big-endian length, then the text) and prints each reply the middleware sends back the
# same way, until it has the number of replies asked for or the time runs out.
#     test_system.py [--port 45930] [--replies 1] [--timeout 30] '<StartWireSharkLogging/>'
import argparse
import socket
import struct
import sys


def read_exactly(sock, count):
    data = b""
    while len(data) < count:
        chunk = sock.recv(count - len(data))
        if not chunk:
            raise EOFError("the middleware closed the connection")
        data += chunk
    return data


def main():
    parser = argparse.ArgumentParser(description="Sends one XML control message to the middleware and prints its replies.")
    parser.add_argument("message", help="the XML control message, e.g. <StartWireSharkLogging/>")
    parser.add_argument("--port", type=int, default=45930, help="the middleware's port on 127.0.0.1")
    parser.add_argument("--replies", type=int, default=1, help="replies to wait for (0: none)")
    parser.add_argument("--timeout", type=float, default=30, help="seconds to wait for the replies")
    args = parser.parse_args()

    text = args.message.encode("ascii")
    with socket.create_connection(("127.0.0.1", args.port), timeout=args.timeout) as sock:
        sock.sendall(struct.pack(">I", len(text)) + text)
        try:
            for _ in range(args.replies):
                length = struct.unpack(">I", read_exactly(sock, 4))[0]
                print(read_exactly(sock, length).decode("ascii"), flush=True)
        except (socket.timeout, EOFError) as error:
            print("no reply: %s" % error, file=sys.stderr)
            return 1
    return 0


if __name__ == "__main__":
    sys.exit(main())
