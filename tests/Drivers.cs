using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SQLite;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace NotesApp.Tests
{
    /// <summary>
    /// The phone stand-in, started on a data folder, driven as its user does: tapping and typing
    /// at the controls that its screen shows.
    /// </summary>
    class PhoneSession : IDisposable
    {
        readonly Process process;
        public string Screen;
        // Every screen printed since the last input, those shown while the app waited included.
        public string Shown;

        public PhoneSession(string dataFolder, string apiUrl)
        {
            var start = Program("Phone");
            start.Environment["XDG_DATA_HOME"] = dataFolder;
            start.Environment["NOTES_API_URL"] = apiUrl;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            Read();
        }

        /// <summary>
        /// Starts a program of the solution, built beside the tests in the same configuration.
        /// </summary>
        public static ProcessStartInfo Program(string name)
        {
            string build = Path.GetRelativePath(Path.GetFullPath("../../..", AppContext.BaseDirectory), AppContext.BaseDirectory);
            string dll = Path.GetFullPath(Path.Combine("../../../../stubs", name, build, name + ".dll"), AppContext.BaseDirectory);
            return new ProcessStartInfo("dotnet", "\"" + dll + "\"") { UseShellExecute = false };
        }

        void Read()
        {
            var screens = new List<string>();
            string screen;
            do
            {
                var lines = new List<string>();
                string line;
                while ((line = process.StandardOutput.ReadLine()) != "" && line != null)
                    lines.Add(line);
                screens.Add(screen = string.Join("\n", lines));
            }
            while (screen.Split('\n')[0].EndsWith("(waiting) =="));
            Screen = screen;
            Shown = string.Join("\n\n", screens);
        }

        public string Send(string line)
        {
            process.StandardInput.WriteLine(line);
            Read();
            return Screen;
        }

        /// <summary>
        /// The number of the first control on the screen whose text holds this.
        /// </summary>
        int Number(string text)
        {
            string line = Screen.Split('\n').First(x => x.Contains(". " + text));
            return int.Parse(line.Substring(0, line.IndexOf('.')));
        }

        public string Tap(string text) => Send(Number(text).ToString());

        public string Type(string placeholder, string text) => Send(Number("[" + placeholder + ":") + " " + text);

        public string TakeNote(string title, string body)
        {
            Tap("Take a Note");
            Type("Titles", title);
            Type("Notes", body);
            return Tap("imgback.png");
        }

        public void Dispose()
        {
            process.StandardInput.WriteLine("quit");
            if (!process.WaitForExit(10000))
                process.Kill();
        }
    }

    /// <summary>
    /// The notes server stand-in on a free localhost port, keeping its notes.json in a folder of
    /// its own.
    /// </summary>
    class ServerSession : IDisposable
    {
        readonly Process process;
        readonly string folder = Folders.New();
        public readonly string Url;

        public ServerSession()
        {
            Url = "http://127.0.0.1:" + Folders.FreePort() + "/";
            var start = PhoneSession.Program("NotesServer");
            start.Arguments += " --urls " + Url.TrimEnd('/');
            start.WorkingDirectory = folder;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            using var client = new System.Net.Http.HttpClient();
            Folders.WaitFor(() => { try { return client.GetAsync(Url).Result.IsSuccessStatusCode; } catch (Exception) { return false; } });
        }

        public string NotesJson => File.Exists(Path.Combine(folder, "notes.json")) ? File.ReadAllText(Path.Combine(folder, "notes.json")) : "";

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    static class Folders
    {
        public static string New()
        {
            string folder = Path.Combine(Path.GetTempPath(), "notesapp-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The app's database in a data folder, as the tests read it.
        /// </summary>
        public static SQLiteConnection Database(string dataFolder) => new SQLiteConnection(Path.Combine(dataFolder, "Notes.db3"));

        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Xunit.Assert.True(condition());
        }
    }
}
