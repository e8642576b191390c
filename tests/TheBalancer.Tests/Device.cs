using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;

namespace TheBalancer.Tests
{
    /// <summary>
    /// The app as README's start command runs it, on a fresh device folder, in a process of its own:
    /// Do types commands as a person would and returns the screen printed after the last; Sql reads or writes the device's database.
    /// </summary>
    public sealed class Device : IDisposable
    {
        readonly Process process;

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "balancer-device-" + Guid.NewGuid().ToString("N"));
        public string Screen { get; private set; }

        /// <param name="settings">More of the launcher's environment (the FTP server's address, say).</param>
        /// <param name="folder">The folder of a device used before (started again after quit), instead of a fresh one.</param>
        public Device(IDictionary<string, string> settings = null, string folder = null)
        {
            if (folder != null) Folder = folder;
            // This assembly is in tests/TheBalancer.Tests/bin/<configuration>/<framework>, the launcher likewise under stubs/Launcher.
            var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var launcher = Path.Combine(bin.FullName, "..", "..", "..", "..", "..", "stubs", "Launcher", "bin", bin.Parent.Name, bin.Name, "TheBalancer.Launcher.dll");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.GetFullPath(launcher));
            start.Environment["BALANCER_DEVICE"] = Folder;
            // No product-update server unless a test starts one: no run calls the address the code names.
            start.Environment["FTP_ADDRESS"] = "ftp://127.0.0.1:9/";
            foreach (var setting in settings ?? new Dictionary<string, string>()) start.Environment[setting.Key] = setting.Value;
            process = Process.Start(start);
            Screen = Read();
        }

        public string Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                process.StandardInput.WriteLine(command);
                Screen = Read();
            }
            return Screen;
        }

        /// <summary>Runs SQL on the device's database (values bound to ?1, ?2 …) and returns the first column of the first row.</summary>
        public object Sql(string sql, params object[] values) => SqlAt(Path.Combine(Folder, "personal", "fennolin.db3"), sql, values);

        /// <summary>The same on the database file at path.</summary>
        public static object SqlAt(string path, string sql, params object[] values)
        {
            using var db = new SqliteConnection("Data Source=" + path + ";Pooling=False");
            db.Open();
            using var command = new SqliteCommand(sql, db);
            for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("?" + (i + 1), values[i]);
            return command.ExecuteScalar();
        }

        /// <summary>Reads up to the prompt the device prints when the app has settled.</summary>
        string Read()
        {
            var text = new StringBuilder();
            var buffer = new char[4096];
            while (!text.ToString().EndsWith("> "))
            {
                var read = process.StandardOutput.ReadAsync(buffer, 0, buffer.Length);
                if (!read.Wait(TimeSpan.FromSeconds(60))) throw new TimeoutException(text.ToString());
                if (read.Result == 0) break;
                text.Append(buffer, 0, read.Result);
            }
            return text.ToString();
        }

        public void Dispose()
        {
            process.StandardInput.Close();
            if (!process.WaitForExit(10000)) process.Kill(true);
            Directory.Delete(Folder, true);
        }
    }
}
