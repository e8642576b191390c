using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace TheBalancer.Tests
{
    /// <summary>
    /// The app as README's start command runs it, on a fresh device folder, in a process of its own:
    /// Do types commands as a person would and returns the screen printed after the last; Sql reads or writes the device's database;
    /// Logged waits for a line of the app's log (Android's Log writes to the launcher's standard error).
    /// </summary>
    public sealed class Device : IDisposable
    {
        readonly Process process;
        readonly StringBuilder log = new StringBuilder();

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
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.GetFullPath(launcher));
            start.Environment["BALANCER_DEVICE"] = Folder;
            // No product-update server unless a test starts one: no run calls the address the code names.
            start.Environment["FTP_ADDRESS"] = "ftp://127.0.0.1:9/";
            foreach (var setting in settings ?? new Dictionary<string, string>()) start.Environment[setting.Key] = setting.Value;
            process = Process.Start(start);
            process.ErrorDataReceived += (_, line) => { lock (log) log.AppendLine(line.Data); };
            process.BeginErrorReadLine();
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

        /// <summary>On a page with a log date: taps it and chooses the day ("Today" for today) and the time ("9 05 PM") in the date-time picker.</summary>
        public string PickLogTime(DateTime day, string time) =>
            Do("tap lblLogDate", "datetime " + (day == DateTime.Today ? "Today" : day.ToString("ddd MMM dd yyyy", CultureInfo.InvariantCulture)) + " " + time);

        /// <summary>The stored rows of a log table, each the values of the columns joined by spaces, the rows by commas; "" when there are none.</summary>
        public string Stored(string table, params string[] columns) =>
            Convert.ToString(Sql("select group_concat(" + string.Join(" || ' ' || ", columns) + ") from " + table));

        /// <summary>Whether the app's log gets the line, waiting for it as long as for a screen.</summary>
        public bool Logged(string line)
        {
            for (var clock = Stopwatch.StartNew(); clock.Elapsed < TimeSpan.FromSeconds(60); Thread.Sleep(10))
                lock (log) if (log.ToString().Contains(line + Environment.NewLine)) return true;
            return false;
        }

        /// <summary>Runs SQL on the device's database (values bound to ?1, ?2 …) and returns the first column of the first row.</summary>
        public object Sql(string sql, params object[] values) => SqlAt(Path.Combine(Folder, "personal", "fennolin.db3"), sql, values);

        /// <summary>Makes the device's database refuse each such write ("insert", "update" or "delete") to the table, as a full disk would; trigger "refuse_" + write.</summary>
        public void Refuse(string write, string table) =>
            Sql("create trigger refuse_" + write + " before " + write + " on " + table + " begin select raise(abort, 'disk I/O error'); end");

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
