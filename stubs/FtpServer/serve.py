# Stands in for the product-update FTP server of the product's maker, which is not reachable here: serves a folder on this machine with Debian's pyftpdlib.
# Usage: /usr/bin/python3 serve.py [FOLDER [PORT [USER [PASSWORD]]]]; else FTP_FOLDER, FTP_PORT, FTP_USER_NAME, FTP_PASSWORD.
import os
import sys

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class Handler(FTPHandler):
    # .NET's FtpWebRequest asks SIZE before it sets TYPE I: answer it with the file's size in ASCII mode too.
    def ftp_SIZE(self, path):
        current_type, self._current_type = self._current_type, 'i'
        try:
            FTPHandler.ftp_SIZE(self, path)
        finally:
            self._current_type = current_type


def setting(index, name, default):
    return sys.argv[index] if len(sys.argv) > index else os.environ.get(name, default)


folder = os.path.abspath(setting(1, "FTP_FOLDER", "."))
port = int(setting(2, "FTP_PORT", "2121"))
Handler.authorizer = DummyAuthorizer()
Handler.authorizer.add_user(setting(3, "FTP_USER_NAME", "balancer"), setting(4, "FTP_PASSWORD", "balancer"), folder, perm="elr")
FTPServer(("127.0.0.1", port), Handler).serve_forever()
