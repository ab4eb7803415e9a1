// Test helpers: the server replacement in a process of its own on data made here, and a fresh
// device (app data folder on /data) for each test.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Alsator.ClientApps.Android;
using Alsator.ClientApps.Android.Infrastructure;
using Alsator.ClientApps.Core;
using Android;
using TinyIoC;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alsator.Tests
{
    /// <summary>
    /// Shared test fixture that writes a data folder, starts AlsatorServer.exe under mono on it and
    /// waits until the ping endpoint answers; Dispose stops the process and deletes the folder.
    /// </summary>
    public sealed class Server : IDisposable
    {
        /// <summary>
        /// These constants match the Mobile and Code values written into catalogue.json below, so
        /// tests can validate each catalogue entry without parsing the file.
        /// </summary>
        public const string Mobile = "9876543210";
        public const string Code = "1111";
        public const string ExpiredCode = "3333";
        public const string HugeCode = "4444";
        public const string LargeCode = "5555";
        public const int MovieLength = 25600000;

        private Process _process;

        public Server()
        {
            // App data left by an earlier run's devices.
            if (Directory.Exists(Device.Root))
            {
                // Device.Reset creates a new folder under Root for every test, so this clears them
                // once each time the fixture is built.
                Directory.Delete(Device.Root, true);
            }
            // A new GUID per fixture keeps this run's server files apart from any other run's.
            DataFolder = Path.Combine(Path.GetTempPath(), "alsator-server-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Movie = new byte[MovieLength];
            // The fixed seed gives the same bytes on every run, and tests can compare downloaded
            // media against Movie.
            new Random(7).NextBytes(Movie);
            File.WriteAllBytes(Path.Combine(DataFolder, "movie.bin"), Movie);
            File.WriteAllBytes(Path.Combine(DataFolder, "poster.png"), new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            using (var huge = File.Create(Path.Combine(DataFolder, "huge.bin")))
            {
                // SetLength gives a 1 TiB file (2^40 bytes) without writing its content, so the
                // huge entry has a very large download size.
                huge.SetLength(1L << 40);
            }
            using (var large = File.Create(Path.Combine(DataFolder, "large.bin")))
            {
                // Same as above at 1 GiB (2^30 bytes), for the large entry.
                large.SetLength(1L << 30);
            }
            // Each entry ties a Code and Mobile to a media file, the poster and movie metadata;
            // 3333 carries a past PsExpiryDate instead of ExpiryInDaysRemaining.
            File.WriteAllText(Path.Combine(DataFolder, "catalogue.json"), @"[
  { ""Code"": ""1111"", ""Mobile"": ""9876543210"", ""Media"": ""movie.bin"", ""Poster"": ""poster.png"",
    ""Movie"": { ""Key"": ""movie-new"", ""Title"": ""Monsoon Over the Western Ghats"", ""LengthInSecs"": 7260, ""ExpiryInDaysRemaining"": 30 } },
  { ""Code"": ""3333"", ""Mobile"": ""9876543210"", ""Media"": ""movie.bin"", ""Poster"": ""poster.png"",
    ""Movie"": { ""Key"": ""movie-old"", ""Title"": ""The Old Reel"", ""LengthInSecs"": 5400, ""PsExpiryDate"": ""2020-01-01T00:00:00Z"" } },
  { ""Code"": ""4444"", ""Mobile"": ""9876543210"", ""Media"": ""huge.bin"", ""Poster"": ""poster.png"",
    ""Movie"": { ""Key"": ""movie-huge"", ""Title"": ""Endless"", ""LengthInSecs"": 600 } },
  { ""Code"": ""5555"", ""Mobile"": ""9876543210"", ""Media"": ""large.bin"", ""Poster"": ""poster.png"",
    ""Movie"": { ""Key"": ""movie-large"", ""Title"": ""Long Night"", ""LengthInSecs"": 600 } }
]");
            // The constructor returns only once the server answers, or throws from Start.
            Start();
        }

        /// <summary>
        /// Collects stdout and stderr lines from the server process; Start puts it into its failure
        /// message.
        /// </summary>
        public readonly System.Text.StringBuilder Output = new System.Text.StringBuilder();
        public string DataFolder { get; private set; }
        public byte[] Movie { get; private set; }

        /// <summary>
        /// Empty when the server has not written log-record.txt yet.
        /// </summary>
        public string LogRecord
        {
            get
            {
                var path = Path.Combine(DataFolder, "log-record.txt");
                return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
            }
        }

        public void Start()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlsatorServer.exe");
            // Both streams are redirected so their lines can be gathered into Output rather than
            // lost.
            _process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" 80", exe, DataFolder)) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            _process.OutputDataReceived += (sender, e) => Output.AppendLine(e.Data);
            _process.ErrorDataReceived += (sender, e) => Output.AppendLine(e.Data);
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            WebException error = null;
            // Polls up to 200 times, sleeping 100 ms after each failed request, so startup gets
            // about 20 seconds plus request time before giving up.
            for (var i = 0; i < 200; i++)
            {
                try
                {
                    new WebClient().DownloadString("http://service.example/api/v1/device/ping");
                    return;
                }
                catch (WebException exception)
                {
                    error = exception;
                    Thread.Sleep(100);
                }
            }
            // The last WebException is kept as the inner exception and the server's output so far
            // is added to the message.
            throw new InvalidOperationException("The server replacement did not start: " + Output, error);
        }

        public void Stop()
        {
            // WaitForExit after Kill ensures the process has ended before Dispose deletes its data
            // folder or Start launches another.
            _process.Kill();
            _process.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
            Directory.Delete(DataFolder, true);
        }
    }

    /// <summary>
    /// xUnit builds one Server for every test class in the "device" collection and disposes it
    /// after the last one.
    /// </summary>
    [CollectionDefinition("device")]
    public class DeviceCollection : ICollectionFixture<Server>
    {
    }

    public static class Device
    {
        /// <summary>
        /// Server's constructor deletes this folder, so it must stay a tests-only path.
        /// </summary>
        public const string Root = "/data/tests";

        /// <summary>
        /// A new, empty app data folder on /data, as a freshly installed app has.
        /// </summary>
        public static string Reset()
        {
            var appData = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(appData);
            // This is set per process, which is one reason test parallelization is disabled at the
            // top of the file.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            // These statics would otherwise carry one test's values into the next.
            InitializeActivity.MobileNumber = string.Empty;
            InitializeActivity.DownloadCode = string.Empty;
            return appData;
        }

        /// <summary>
        /// The container as InitializeActivity wires it.
        /// </summary>
        public static TinyIoCContainer Wire()
        {
            // PlatformBootStrapper adds to the container that BootStrapper built, so this order is
            // needed.
            var container = BootStrapper.Initialize();
            PlatformBootStrapper.Initialize(container);
            return container;
        }

        public static Phone Launch(string link = null)
        {
            return Phone.Launch(typeof(InitializeActivity).Assembly, link);
        }

        public static string WaitFor(this Phone phone, string text, double seconds = 20)
        {
            // The assert below checks a fresh capture, so a failure message shows the screen as it
            // was after the wait.
            phone.WaitUntil(() => phone.Screen().Contains(text), seconds);
            var screen = phone.Screen();
            Assert.True(screen.Contains(text), "Expected <" + text + "> on the screen:\n" + screen);
            return screen;
        }

        /// <summary>
        /// Launches on a fresh device, registers and waits for the main tabs.
        /// </summary>
        public static Phone Registered(string link = null)
        {
            // Reset must come before Launch so the app starts with the new empty data folder.
            Reset();
            return Launch(link).Ready();
        }

        public static Phone Ready(this Phone phone)
        {
            // The main tabs with New selected are shown as this text.
            phone.WaitFor("tabs: [New]");
            return phone;
        }

        public static string Validate(this Phone phone, string mobile, string code)
        {
            // Fills both fields before tapping; the screen is returned at once, without waiting
            // for the server's answer.
            phone.Run("type mobile_text " + mobile);
            phone.Run("type code_text " + code);
            phone.Run("tap validate_button");
            return phone.Screen();
        }

        public static void Download(this Phone phone, string code)
        {
            phone.Validate(Server.Mobile, code);
            // Downloads take longer than other screen changes, so this waits 60 seconds instead of
            // the default 20.
            phone.WaitFor("play_button image", 60);
        }
    }
}
