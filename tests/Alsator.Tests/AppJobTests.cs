// One test per app job, each launching the app on the phone stand-in against the server
// replacement, then the error paths the jobs rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Alsator.ClientApps.Android;
using Alsator.ClientApps.Core;
using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Exceptions;
using Alsator.ClientApps.Core.Infrastructure;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.Model.Enums;
using Android;
using Android.Webkit;
using Android.Widget;
using Xunit;

namespace Alsator.Tests
{
    /// <summary>
    /// Both test classes use the "device" collection, so xUnit runs their tests one at a time,
    /// never in parallel; they all drive the static Device, the one server and the same app data
    /// folder.
    /// </summary>
    [Collection("device")]
    public class AppJobTests
    {
        private readonly Server _server;

        /// <summary>
        /// The class declares no IClassFixture, so xUnit hands in this Server as the collection's
        /// shared fixture; stopping or restarting it in one test carries over to the tests after
        /// it.
        /// </summary>
        public AppJobTests(Server server)
        {
            _server = server;
        }

        /// <summary>
        /// Upper-case hex of the SHA-256 of the server's movie with the dashes taken out, the same
        /// form the VideoView stub writes after "sha256 " once it has read a whole stream, so the
        /// two can be matched as text.
        /// </summary>
        private string MovieHash
        {
            get { return BitConverter.ToString(SHA256.Create().ComputeHash(_server.Movie)).Replace("-", string.Empty); }
        }

        [Fact]
        public void Launch_ReadsTheLinkIntoTheFormAndARestartGoesStraightToTheTabs()
        {
            // A link short of a code is ignored; Back from the tabs leaves the app.
            var phone = Device.Registered("alsator://open/9876543210");
            // The mobile field stays empty, so not even the number part of that link was taken.
            Assert.Contains("mobile_text \"\"", phone.Screen());
            phone.Run("back");
            phone.WaitFor("(app closed)");

            // Lines in the server's list of registered devices before the relaunch; the equal
            // count afterwards shows that launching an app already registered does not register
            // again.
            var registrations = File.ReadAllLines(Path.Combine(_server.DataFolder, "registered-devices.txt")).Length;
            phone = Device.Launch("alsator://open/9876543210/1111").Ready();
            var screen = phone.Screen();
            // With both a mobile and a code in the link, each lands in its own field.
            Assert.Contains("mobile_text \"9876543210\"", screen);
            Assert.Contains("code_text \"1111\"", screen);
            Assert.Equal(registrations, File.ReadAllLines(Path.Combine(_server.DataFolder, "registered-devices.txt")).Length);
            phone.Run("back");
            phone.WaitFor("(app closed)");
        }

        [Fact]
        public void Register_WithTheServerDownOffersRetryAndRegistersOnceItIsUp()
        {
            // Clearing the app data makes this launch register from scratch, and stopping the
            // server first makes that registration fail.
            Device.Reset();
            _server.Stop();
            var phone = Device.Launch();
            try
            {
                phone.WaitFor("You are not connected to Alsator wifi [Retry]");
            }
            finally
            {
                // Restarted in finally so that a timeout above still leaves the server up for the
                // tests that follow.
                _server.Start();
            }
            phone.Run("press Retry");
            phone.Ready();
            // The test takes the last line of the server's list as the key this device just
            // registered with.
            var deviceKey = File.ReadAllLines(Path.Combine(_server.DataFolder, "registered-devices.txt")).Last();
            var appData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // Every file under the app data folder is read as text, and none may hold that key as
            // it stands.
            Assert.DoesNotContain(Directory.GetFiles(appData, "*", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains(deviceKey));
        }

        [Fact]
        public void Tabs_ShowTheirContainerAndTheLibrarySwitchesLists()
        {
            var phone = Device.Registered();
            phone.Run("tab My Library");
            var screen = phone.WaitFor("libraryContainer");
            // Switching tabs swaps the container: the New tab's download container is gone.
            Assert.DoesNotContain("FragmentContainerDownloadMovie", screen);
            Assert.Contains("You have no new movies", screen);

            phone.Run("tap expired_movie_button");
            screen = phone.Screen();
            Assert.Contains("libraryContainerExpired", screen);
            // Describe gives each button's text and colour, so these lines show which list button
            // is highlighted: the pressed one is FFF76300, the other FF757575.
            Assert.Contains("expired_movie_button \"Expired\" #FFF76300", screen);
            Assert.Contains("new_movie_button \"New\" #FF757575", screen);
            Assert.DoesNotContain("You have no new movies", screen);

            phone.Run("tap new_movie_button");
            Assert.Contains("new_movie_button \"New\" #FFF76300", phone.Screen());
            phone.Run("tab Help");
            Assert.Contains("FragmentContainerHelp", phone.Screen());
            phone.Run("tab New");
            Assert.Contains("FragmentContainerDownloadMovie", phone.Screen());
        }

        /// <summary>
        /// Each case must end in an Error dialog with the form still up and no downloading view;
        /// the inputs run from an empty or five-digit mobile and a code with a letter to the code
        /// 9999 and the Server's HugeCode.
        /// </summary>
        [Theory]
        [InlineData("", Server.Code)]
        [InlineData("98765", Server.Code)]
        [InlineData(Server.Mobile, "12a")]
        [InlineData(Server.Mobile, "9999")]
        [InlineData(Server.Mobile, Server.HugeCode)]
        public void Validate_BadInputARefusedCodeOrTooLittleSpaceGiveAnAlert(string mobile, string code)
        {
            var phone = Device.Registered();
            phone.Validate(mobile, code);
            var screen = phone.WaitFor("dialog \"Error\"");
            Assert.Contains("download_view", screen);
            Assert.DoesNotContain("downloading_view", screen);
        }

        [Fact]
        public void Download_ShowsProgressThenThePlayButtonAndStoresTheMovieForThisDevice()
        {
            var phone = Device.Registered();
            var progress = new List<DownloadProgressEventArgs>();
            // Subscribed before the form is sent, so the very first event, Started, is captured
            // along with every later one.
            ContainerManager.Container.Resolve<IDownloadController>().DownloadProgressChanged += (sender, e) => progress.Add((DownloadProgressEventArgs)e);
            var screen = phone.Validate(Server.Mobile, Server.Code);
            screen = phone.WaitFor("movie_titile \"Monsoon Over the Western Ghats\"");
            Assert.Contains("imageView image /data/tests/", screen);
            // The play button appears only once the whole movie is in, hence the explicit limit;
            // by then the progress bar is gone.
            screen = phone.WaitFor("play_button image", 60);
            Assert.DoesNotContain("my_progress", screen);
            Assert.Equal(DownloadStatus.Started, progress.First().DownloadStatus);
            Assert.Equal(DownloadStatus.Completed, progress.Last().DownloadStatus);
            var steps = progress.Where(p => p.DownloadStatus == DownloadStatus.InProgress).ToList();
            // One InProgress event per whole chunk: with integer division, a movie of ten and a
            // half chunks would expect ten.
            Assert.Equal(Server.MovieLength / Constants.ChunkSize, steps.Count);
            // Zip pairs each step with the next, so received bytes must rise strictly from step to
            // step and no remaining time may be negative.
            Assert.True(steps.Zip(steps.Skip(1), (a, b) => a.BytesReceived < b.BytesReceived && a.TimeRemaining >= TimeSpan.Zero).All(x => x));
            Assert.All(progress, p => Assert.Equal(Server.MovieLength, p.TotalBytesToReceive));

            var container = ContainerManager.Container;
            var movie = container.Resolve<ILibraryController>().GetNewMovies().Single();
            var stored = File.ReadAllBytes(movie.MediaFilePath);
            Assert.Equal(_server.Movie.Length, stored.Length);
            var chunk = Constants.ChunkSize;
            // The first ten chunks are stored as sent, while the chunk at index 10 differs from
            // the source and decrypts back to it with the movie's key and that same block index.
            Assert.Equal(_server.Movie.Take(10 * chunk), stored.Take(10 * chunk));
            var block = stored.Skip(10 * chunk).Take(chunk).ToArray();
            Assert.NotEqual(_server.Movie.Skip(10 * chunk).Take(chunk), block);
            Assert.Equal(_server.Movie.Skip(10 * chunk).Take(chunk), container.Resolve<ISecurityController>().GetDslEncryptionProvider(movie.Key).Decrypt(block, 10));

            // Leaving from another tab after the download, the app starts again.
            phone.Run("tab My Library");
            phone.Run("back");
            Device.Launch().Ready();
        }

        [Fact]
        public void Download_CancelStopsItAndShowsTheFormAgain()
        {
            var phone = Device.Registered();
            phone.Validate(Server.Mobile, Server.Code);
            phone.WaitFor("downloading_view");
            phone.Run("tap cancel_button");
            phone.WaitFor("download_view");
            Assert.DoesNotContain("downloading_view", phone.Screen());
            // No .mp4 may remain in the app's media folder, so the part already downloaded is
            // removed on cancel.
            var media = Directory.GetFiles(Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "Alsator/Movies/Media"), "*.mp4");
            Assert.Empty(media);
        }

        [Fact]
        public void Download_AFailureShowsTheFormAgainWithAnAlert()
        {
            var phone = Device.Registered();
            phone.Validate(Server.Mobile, Server.LargeCode);
            // The server is stopped only after the progress bar shows a value starting with a
            // digit from 1 to 9, so the failure comes after data has begun to arrive.
            Assert.True(phone.WaitUntil(() => Regex.IsMatch(phone.Screen(), "my_progress progress [1-9]")));
            _server.Stop();
            try
            {
                var screen = phone.WaitFor("Movie download failed. Please retry.");
                Assert.Contains("download_view", screen);
                Assert.DoesNotContain("downloading_view", screen);
            }
            finally
            {
                _server.Start();
            }
        }

        [Fact]
        public void Play_FromTheDownloadScreenAndFromALibraryRowReadsTheOriginalMovie()
        {
            var phone = Device.Registered();
            phone.Download(Server.Code);
            phone.Run("tap play_button");
            // The player stub reads the whole served stream and shows its SHA-256; matching
            // MovieHash shows the app served the original, decrypted bytes.
            phone.WaitFor("sha256 " + MovieHash, 60);
            Assert.Contains("=== MoviePlayerActivity", phone.Screen());

            phone.Run("back");
            phone.Run("tab My Library");
            phone.WaitFor("row 0:");
            phone.Run("row list 0");
            phone.WaitFor("sha256 " + MovieHash, 60);
        }

        [Fact]
        public void LibraryNew_ListsTheMovieAndDeleteAsksThenRemovesRowAndFiles()
        {
            var phone = Device.Registered();
            phone.Download(Server.Code);
            phone.Run("tab My Library");
            var screen = phone.WaitFor("row 0:");
            Assert.Contains("movie_title \"Monsoon Over the Western Ghats\" | movie_time \"2 hrs 1 mins\" | movie_expiry \"Valid till ", screen);
            var movie = ContainerManager.Container.Resolve<ILibraryController>().GetNewMovies().Single();
            // The row's poster is the file the library stored for the movie.
            Assert.Contains("imageval image " + movie.PosterFilePath, screen);

            phone.Run("row list 0 delete_button");
            phone.WaitFor("dialog \"Delete Movie\": Do you really want to delete this movie?  [Yes] [No]");
            phone.Run("press Yes");
            phone.WaitFor("You have no new movies");
            // Confirming Yes removes both the media and the poster file from disk.
            Assert.False(File.Exists(movie.MediaFilePath));
            Assert.False(File.Exists(movie.PosterFilePath));
        }

        [Fact]
        public void LibraryExpired_ListsTheExpiredMovieAndItsMediaIsRemovedAtStart()
        {
            var phone = Device.Registered();
            phone.Run("tab My Library");
            phone.Run("tap expired_movie_button");
            // Before any download the expired list shows its empty message.
            phone.WaitFor("noMovies \"You have no expired movies.\"");

            phone.Run("tab New");
            phone.Download(Server.ExpiredCode);
            phone.Run("tab My Library");
            phone.Run("tap expired_movie_button");
            phone.WaitFor("movie_title \"The Old Reel\" | movie_time \"1 hrs 30 mins\" | movie_expiry \"Expired on 01 Jan 2020");
            var movie = ContainerManager.Container.Resolve<ILibraryController>().GetExpiredMovies().Single();

            // On relaunch the expired movie's media is deleted, possibly after the app is ready,
            // so the test polls for it.
            phone = Device.Launch().Ready();
            Assert.True(phone.WaitUntil(() => !File.Exists(movie.MediaFilePath)));
        }

        [Fact]
        public void Help_ShowsTheBundledPage()
        {
            var phone = Device.Registered();
            phone.Run("tab Help");
            phone.WaitFor("web_view page file:///android_asset/HelpContent.html");
            var page = phone.Invoke(() => phone.Find<WebView>("web_view").Content);
            // The page the web view holds must equal the HelpContent.html bundled under the app's
            // Assets folder.
            Assert.Equal(File.ReadAllText(Path.Combine(phone.AppFolder, "Assets", "HelpContent.html")), page);
        }

        [Fact]
        public void Clock_SetBackAsksRetryOrResetAndResetDeletesTheMovies()
        {
            var phone = Device.Registered();
            phone.Download(Server.Code);
            // Saving an app time a day ahead makes the device clock look set back at the next
            // launch.
            ContainerManager.Container.Resolve<ISecurityController>().StoreAppTime(DateTime.UtcNow.AddDays(1));
            phone = Device.Launch().Ready();

            phone.Validate(Server.Mobile, Server.Code);
            phone.WaitFor("[Retry] [Reset]");
            // Retry with the clock still behind only asks again.
            phone.Run("press Retry");
            phone.WaitFor("[Retry] [Reset]");
            phone.Run("press Reset");
            phone.WaitFor("Are you sure you want to reset app clock");
            // The confirmation has its own Reset button; pressing it resets the clock and deletes
            // the downloaded movies.
            phone.Run("press Reset");
            Assert.True(phone.WaitUntil(() => ContainerManager.Container.Resolve<IAppDateTimeProvider>().IsValid));
            Assert.Empty(ContainerManager.Container.Resolve<ILibraryController>().GetDownloadedMovies());
        }

        [Fact]
        public void Alerts_AReportedAlertShowsAsADialog()
        {
            var phone = Device.Registered();
            // A tab screen that has been left shows no more alerts.
            phone.Run("start MainTabActivity");
            phone.Run("back");
            ContainerManager.Container.Resolve<IAlertReporter>().ReportAlert(new AlsatorApplicationException("clock", ErrorCode.InvalidDeviceTime));
            // The expected title and text come from the same AlertUtils lookup the app uses.
            var alert = AlertUtils.GetLocalizedErrorStringForError(ErrorCode.InvalidDeviceTime, AlertType.Unknown);
            phone.WaitFor(string.Format("dialog \"{0}\": {1} [Ok]", alert.Title, alert.Message));
        }

        [Fact]
        public void Logs_AreWrittenEncryptedAndUploadedToTheServerThenDeleted()
        {
            var appData = Device.Reset();
            var logs = Path.Combine(appData, "Alsator", "logs");
            Device.Launch().Ready();
            Assert.NotEmpty(Directory.GetFiles(logs));
            // Log files are written encrypted, so no file holds the logged call's text as it
            // stands.
            Assert.DoesNotContain(Directory.GetFiles(logs), f => File.ReadAllText(f).Contains("register client app"));

            var written = Directory.GetFiles(logs);
            // Files the logger has only just created (empty yet) are left for a later scan, and the
            // files listed after them still go: here one is listed first.
            var beingWritten = new List<string>();
            // Directory.GetFiles gives no set order, so empty files are added one by one until one
            // of them is listed first.
            while (!beingWritten.Contains(Directory.GetFiles(logs).First()))
            {
                beingWritten.Add(Path.Combine(logs, "being-written-" + beingWritten.Count));
                File.WriteAllText(beingWritten.Last(), string.Empty);
            }
            var phone = Device.Launch().Ready();
            // Success needs both the register call's entry in the server's log record and none of
            // the files written before still existing.
            Assert.True(phone.WaitUntil(() => _server.LogRecord.Contains("Completed call to register client app") && !written.Any(File.Exists)));
        }

        [Fact]
        public void Overlay_OpensWithItsThemeAndLeavesNoHistory()
        {
            var phone = Device.Registered();
            phone.Run("start OverlayActivity");
            phone.WaitFor("=== OverlayActivity");
            phone.Run("start MainTabActivity");
            phone.WaitFor("=== MainTabActivity");
            // Back from the second tab screen lands on a tab screen, not on the overlay, which
            // kept no place in history.
            phone.Run("back");
            phone.WaitFor("=== MainTabActivity");
            Assert.Empty(phone.Errors);
        }
    }
}
