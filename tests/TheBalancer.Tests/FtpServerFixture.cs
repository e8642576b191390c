// Starts the product-update FTP server (stubs/FtpServer/serve.py, Debian's pyftpdlib) on a free port of 127.0.0.1, serving a copy of ftp/.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TheBalancer.Tests
{
    /// <summary>
    /// Each test makes its own instance, so each gets its own server, port and folder.
    /// </summary>
    public sealed class FtpServerFixture : IDisposable
    {
        public readonly string Folder = Directory.CreateTempSubdirectory("balancer-ftp").FullName;
        readonly Process server;

        /// <summary>What the launcher gets in its environment to reach this server.</summary>
        public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();

        public FtpServerFixture()
        {
            // Walks up from the test binaries' folder until it reaches the folder that holds the
            // solution file.
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "TheBalancer.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            // The server works on a temporary copy, so tests can add or delete update files
            // without touching the checked-in ones.
            foreach (var file in Directory.GetFiles(Path.Combine(root, "tests", "TheBalancer.Tests", "ftp")))
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            // Binding to port 0 lets the system choose a free port, which is then released for the
            // Python server to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var start = new ProcessStartInfo("/usr/bin/python3") { RedirectStandardError = true };
            foreach (var arg in new[] { Path.Combine(root, "stubs", "FtpServer", "serve.py"), Folder, port.ToString(), "balancer", "updates" })
                start.ArgumentList.Add(arg);
            server = Process.Start(start);
            // Standard error is read without waiting and discarded, so the server cannot stall on
            // a full pipe.
            server.ErrorDataReceived += (s, e) => { };
            server.BeginErrorReadLine();
            // Polls for a connection every 100 ms; once 100 tries have passed or the server has
            // exited, the SocketException escapes and the fixture fails.
            for (var tries = 0; ; tries++)
                try { new TcpClient("127.0.0.1", port).Dispose(); break; }
                catch (SocketException) when (tries < 100 && !server.HasExited) { Thread.Sleep(100); }
            Settings["FTP_ADDRESS"] = "ftp://127.0.0.1:" + port + "/";
            Settings["FTP_USER_NAME"] = "balancer";
            Settings["FTP_PASSWORD"] = "updates";
        }

        public void Dispose()
        {
            // The folder is deleted only after the process has exited.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }
}
