using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace NorviZo.Tests
{
    /// <summary>
    /// The server stand-in on a free port of 127.0.0.1, started as the README starts it, with a
    /// fresh copy of its seed.
    /// </summary>
    public sealed class Server : IDisposable
    {
        private readonly Process _process;
        private readonly StringBuilder _output = new StringBuilder();

        public string Url { get; }

        /// <summary>What the server printed so far, such as the mail in its outbox.</summary>
        public string Output
        {
            get { lock (_output) return _output.ToString(); }
        }

        public Server()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}/";
            _process = Phone.Start("Server", $"--urls {Url}", null);
            _process.OutputDataReceived += (sender, e) => { lock (_output) _output.AppendLine(e.Data); };
            _process.BeginOutputReadLine();
            using var client = new HttpClient();
            for (var tries = 0; ; tries++)
            {
                try
                {
                    client.GetAsync(Url + "api/region").Result.EnsureSuccessStatusCode();
                    return;
                }
                catch (Exception) when (tries < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public void Dispose()
        {
            _process.Kill(true);
            _process.Dispose();
        }
    }

    /// <summary>
    /// The app on the device stand-in, driven with the device's commands. Each start on the same
    /// data folder is the app's next start on the same phone.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        private readonly Process _process;

        public string DataFolder { get; }

        public Phone(Server server, string dataFolder = null)
        {
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("norvizo-phone").FullName;
            _process = Start("Device", $"--data {DataFolder}", server.Url);
            ReadToPrompt();
        }

        /// <summary>Runs one command and returns what the device printed for it.</summary>
        public string Do(string command)
        {
            _process.StandardInput.WriteLine(command);
            return ReadToPrompt();
        }

        public string Screen() => Do("screen");

        /// <summary>Signs in from the sign-in screen with the given region and user.</summary>
        public string SignIn(string email, string password, string region = "North", bool stayLoggedIn = false)
        {
            Do("tap RegionContainer");
            Do($"tap regionList {(region == "North" ? 0 : 1)}");
            Do("tap btnDone");
            Do($"type username {email}");
            Do($"type password {password}");
            if (stayLoggedIn)
            {
                Do("tap stayLoggedInCheckBox");
            }
            return Do("tap LoginButton");
        }

        /// <summary>
        /// Signs in and answers the location and notification screens that a fresh phone shows
        /// next (location with LOCATION: request or skip), ending on the projects list.
        /// </summary>
        public string SignInToProjects(string email = "pm@norvizo.test", string password = "manager123", string region = "North",
            bool stayLoggedIn = false, string location = "skip")
        {
            SignIn(email, password, region, stayLoggedIn);
            Do("tap " + location);
            Do("tap skip");
            return Screen();
        }

        private string ReadToPrompt()
        {
            var output = new StringBuilder();
            var reader = _process.StandardOutput;
            while (!(output.Length >= 2 && output[^2] == '>' && output[^1] == ' ' && (output.Length == 2 || output[^3] == '\n')))
            {
                var c = reader.Read();
                if (c < 0)
                {
                    throw new InvalidOperationException("The device stopped:\n" + output);
                }
                output.Append((char)c);
            }
            return output.ToString(0, output.Length - 2);
        }

        public void Dispose()
        {
            if (!_process.HasExited)
            {
                _process.StandardInput.WriteLine("quit");
                if (!_process.WaitForExit(10000))
                {
                    _process.Kill(true);
                }
            }
            _process.Dispose();
        }

        /// <summary>Starts a program of stubs/ from its build output, beside this test's.</summary>
        internal static Process Start(string program, string arguments, string serverUrl)
        {
            var testOutput = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = testOutput;
            while (!File.Exists(Path.Combine(root.FullName, "NorviZo.sln")))
            {
                root = root.Parent;
            }
            // bin/<configuration>/<framework> is laid out the same for every project.
            var output = Path.Combine(root.FullName, "stubs", program, "bin", testOutput.Parent.Name, testOutput.Name);
            var start = new ProcessStartInfo("dotnet", $"{program}.dll {arguments}")
            {
                WorkingDirectory = output,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            if (serverUrl != null)
            {
                start.Environment["NORVIZO_SERVER_URL"] = serverUrl;
            }
            var process = Process.Start(start);
            process.ErrorDataReceived += (sender, e) => { };
            process.BeginErrorReadLine();
            return process;
        }
    }
}
