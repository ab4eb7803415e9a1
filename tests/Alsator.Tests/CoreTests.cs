// Tests of the core calls the app rests on and of the Shared view models and helpers,
// through the real classes as BootStrapper and PlatformBootStrapper join them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using Alsator.ClientApps.Core;
using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Exceptions;
using Alsator.ClientApps.Core.Infrastructure;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.Model;
using Alsator.ClientApps.Core.Model.Enums;
using Shared.Common;
using Shared.Common.Utilities;
using Shared.ViewModels;
using TinyIoC;
using Xunit;

namespace Alsator.Tests
{
    /// <summary>
    /// The same collection as AppJobTests, so these tests never run alongside the app tests that
    /// share Device and its app data.
    /// </summary>
    [Collection("device")]
    public class CoreTests
    {
        /// <summary>
        /// Small enough that a few hundred bytes span many blocks; 32 is a size DotnetCtrEncrypter
        /// accepts, where 20 is refused below.
        /// </summary>
        private const int SmallChunk = 32;

        /// <summary>
        /// A registered device with a small chunk size; the size is read when the security
        /// controller is built, so it is set first and restored after the test.
        /// </summary>
        private static void OnRegisteredDevice(Action<TinyIoCContainer> test)
        {
            var chunkSize = Constants.ChunkSize;
            Constants.ChunkSize = SmallChunk;
            try
            {
                Device.Reset();
                // Wire builds a fresh container over the cleared app data, and the device is
                // registered before the test gets it.
                var container = Device.Wire();
                container.Resolve<ISecurityController>().RegisterDevice();
                test(container);
            }
            finally
            {
                // Restored in finally so that a failing test still leaves the full chunk size for
                // the tests that follow.
                Constants.ChunkSize = chunkSize;
            }
        }

        /// <summary>
        /// Stores plain bytes as a downloaded movie does: the middle chunks DSL-encrypted.
        /// </summary>
        private static MovieInfo StoreMovie(TinyIoCContainer container, byte[] plain, DateTime expiresOn)
        {
            // A fresh key per movie; format N gives 32 hex digits with no dashes.
            var key = Guid.NewGuid().ToString("N");
            var paths = container.Resolve<ILocalFilePathProvider>();
            var dsl = container.Resolve<ISecurityController>().GetDslEncryptionProvider(key);
            var movie = new MovieInfo { Key = key, Title = "A movie", MediaFilePath = paths.GetMovieSavePath(".mp4"), PosterFilePath = paths.GetMovieImageFilePath(".jpg"), ExpiresOn = expiresOn };
            using (var file = File.Create(movie.MediaFilePath))
            {
                // The loop runs while the block's start lies inside the data: for 100 bytes,
                // blocks 0 to 3 start at 0, 32, 64 and 96, and the last holds 4 bytes.
                for (var block = 0; block * SmallChunk < plain.Length; block++)
                {
                    var chunk = plain.Skip(block * SmallChunk).Take(SmallChunk).ToArray();
                    // The start and end blocks are written as they are, and every other block is
                    // encrypted with its own index, the layout MovieFileStream reads back.
                    if (!MovieFileStream.IsStartBlock(block, plain.Length) && !MovieFileStream.IsEndBlock(block, plain.Length))
                    {
                        chunk = dsl.Encrypt(chunk, block);
                    }
                    file.Write(chunk, 0, chunk.Length);
                }
            }
            // A one-byte poster is enough for the file to exist, so its deletion can be checked.
            File.WriteAllBytes(movie.PosterFilePath, new byte[] { 1 });
            return movie;
        }

        private static byte[] RandomBytes(int count)
        {
            var bytes = new byte[count];
            // Seeded with the count, so equal lengths give equal bytes: the two 100-byte movies
            // below share their content and differ only in key.
            new Random(count).NextBytes(bytes);
            return bytes;
        }

        [Fact]
        public void AppDataEncryption_RoundTripsAndAWrongGrainDoesNotDecrypt()
        {
            var provider = new RijndaelEncryptionProvider();
            var encrypted = provider.Encrypt("movie list", "passphrase", new[] { "device", "account" });
            Assert.NotEqual("movie list", encrypted);
            Assert.Equal("movie list", provider.Decrypt(encrypted, "passphrase", new[] { "device", "account" }));
            // Non-ASCII text must survive the round trip.
            Assert.Equal("Amélie à Paris", provider.Decrypt(provider.Encrypt("Amélie à Paris", "passphrase", new[] { "device" }), "passphrase", new[] { "device" }));
            // Assert.Equal sits inside ThrowsAny, so the case passes whether decrypting with
            // another grain throws or just yields different text.
            Assert.ThrowsAny<Exception>(() => Assert.Equal("movie list", provider.Decrypt(encrypted, "passphrase", new[] { "device", "other" })));
            // An empty grain list is refused outright.
            Assert.Throws<ArgumentException>(() => provider.Encrypt("movie list", "passphrase", new string[0]));
        }

        [Fact]
        public void MovieChunkEncryption_WorksAtItsIndexPassesShortChunksAndRefusesOddChunkSizes()
        {
            var provider = new DotnetCtrEncrypter();
            provider.Intialize(SmallChunk, "passphrase", new[] { "movie", "device" });
            var chunk = RandomBytes(SmallChunk);
            var encrypted = provider.Encrypt(chunk, 12);
            Assert.NotEqual(chunk, encrypted);
            // The same chunk at index 13 encrypts differently, so the block index takes part in
            // the encryption.
            Assert.NotEqual(encrypted, provider.Encrypt(chunk, 13));
            Assert.Equal(chunk, provider.Decrypt(encrypted, 12));
            // Decrypting at the wrong index does not give the chunk back.
            Assert.NotEqual(chunk, provider.Decrypt(encrypted, 13));

            var shortChunk = RandomBytes(SmallChunk - 5);
            // A 27-byte chunk, short of the 32-byte size, comes back unchanged; a 33-byte one is
            // refused.
            Assert.Equal(shortChunk, provider.Encrypt(shortChunk, 12));
            Assert.Throws<ArgumentException>(() => provider.Encrypt(RandomBytes(SmallChunk + 1), 12));
            Assert.Throws<ArgumentException>(() => new DotnetCtrEncrypter().Intialize(20, "passphrase", new[] { "movie" }));
        }

        [Fact]
        public void MovieFileStream_ReadsARangeAcrossPlainAndEncryptedBlocks()
        {
            OnRegisteredDevice(container =>
            {
                // 807 bytes: 25 full blocks of 32 and a 26th of 7.
                var plain = RandomBytes(25 * SmallChunk + 7);
                var movie = StoreMovie(container, plain, DateTime.MaxValue);
                var stream = new MovieFileStream(new MovieToBePlayed { MovieKey = movie.Key, FilePath = movie.MediaFilePath });
                Assert.Equal(plain.Length, stream.GetLength());

                var read = new byte[400];
                // Bytes 293 to 692 run from block 9 to block 21, so the read starts mid-block and
                // crosses many encrypted block edges.
                Assert.Equal(400, stream.Read(9 * SmallChunk + 5, read, 0, 400));
                Assert.Equal(plain.Skip(9 * SmallChunk + 5).Take(400), read);
                var tail = new MemoryStream();
                // Asking for 100 bytes 50 short of the end yields 50; with a null buffer the bytes
                // go to the given stream.
                Assert.Equal(50, stream.Read(plain.Length - 50, null, 0, 100, tail));
                Assert.Equal(plain.Skip(plain.Length - 50), tail.ToArray());

                // A movie over 2 GB: its tail lies past an int's range, and so does a read of it
                // all, which here stops when the player has closed the connection.
                var large = Path.ChangeExtension(movie.MediaFilePath, ".large.mp4");
                using (var file = File.Create(large))
                {
                    // 3L << 30 is 3,221,225,472 bytes, past int.MaxValue of 2,147,483,647; only
                    // the last 50 bytes are written, copied from the movie's first 50.
                    file.SetLength(3L << 30);
                    file.Seek(-50, SeekOrigin.End);
                    file.Write(plain, 0, 50);
                }
                var largeStream = new MovieFileStream(new MovieToBePlayed { MovieKey = movie.Key, FilePath = large });
                Assert.Equal(50, largeStream.Read((3L << 30) - 50, read, 0, 50));
                Assert.Equal(plain.Take(50), read.Take(50));
                // Any write to a closed MemoryStream throws, standing for the player's closed
                // connection.
                var closed = new MemoryStream();
                closed.Close();
                Assert.Equal(3L << 30, largeStream.Read(0, null, 0, 3L << 30, closed));
            });
        }

        [Fact]
        public void LibraryController_SortsByTheAppClockSavesReloadsAndDeletes()
        {
            OnRegisteredDevice(container =>
            {
                var library = container.Resolve<ILibraryController>();
                var changes = new List<MovieChangeOperation>();
                library.MovieChanged += args => changes.Add(args.MovieChangeOperation);
                // One movie expires a day from now and one expired a day ago.
                var fresh = StoreMovie(container, RandomBytes(100), DateTime.UtcNow.AddDays(1));
                var expired = StoreMovie(container, RandomBytes(100), DateTime.UtcNow.AddDays(-1));
                library.NewMovieDownloaded(fresh);
                library.NewMovieDownloaded(expired);
                // The new and expired lists split the two by expiry.
                Assert.Equal(new[] { fresh.Key }, library.GetNewMovies().Select(m => m.Key));
                Assert.Equal(new[] { expired.Key }, library.GetExpiredMovies().Select(m => m.Key));

                // A second container reads the saved library from the app data, so both movies
                // come back, in the order they were added.
                var reloaded = Device.Wire().Resolve<ILibraryController>();
                Assert.Equal(new[] { fresh.Key, expired.Key }, reloaded.GetDownloadedMovies().Select(m => m.Key));
                Assert.True(reloaded.GetExpiredMovies().Single().ExpiresOn < DateTime.UtcNow);

                library.DeleteMovie(fresh);
                Assert.Empty(library.GetNewMovies());
                Assert.False(File.Exists(fresh.MediaFilePath) || File.Exists(fresh.PosterFilePath));
                // Each NewMovieDownloaded raised Added and DeleteMovie raised Removed, in that
                // order.
                Assert.Equal(new[] { MovieChangeOperation.Added, MovieChangeOperation.Added, MovieChangeOperation.Removed }, changes.ToArray());
                // A third container sees only the one left, so the deletion was saved too.
                Assert.Single(Device.Wire().Resolve<ILibraryController>().GetDownloadedMovies());
            });
        }

        [Fact]
        public void PrepareToPlayMovie_ServesTheDecryptedMovieWholeAndByRange()
        {
            OnRegisteredDevice(container =>
            {
                // 963 bytes: 30 full blocks and a 31st of 3.
                var plain = RandomBytes(30 * SmallChunk + 3);
                var movie = StoreMovie(container, plain, DateTime.MaxValue);
                var library = container.Resolve<ILibraryController>();
                library.NewMovieDownloaded(movie);
                // The URL carries the movie key as a key= value in its query, which the last check
                // alters.
                var url = library.PrepareToPlayMovie(movie.Key);
                try
                {
                    Assert.Equal(plain, new WebClient().DownloadData(url));

                    var request = (HttpWebRequest)WebRequest.Create(url);
                    // AddRange(300, 799) asks for bytes 300 to 799 inclusive, 500 in all, and the
                    // answer must be 206 Partial Content with exactly those bytes.
                    request.AddRange(300, 799);
                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        var body = new MemoryStream();
                        response.GetResponseStream().CopyTo(body);
                        Assert.Equal(HttpStatusCode.PartialContent, response.StatusCode);
                        Assert.Equal(plain.Skip(300).Take(500), body.ToArray());
                    }
                    // With an x put in front of the key, the download must fail with WebException.
                    Assert.Throws<WebException>(() => new WebClient().DownloadData(url.Replace("key=", "key=x")));
                }
                finally
                {
                    // StopPlay runs in finally so that a failed check still stops serving.
                    library.StopPlay();
                }
            });
        }

        [Fact]
        public void AppClock_IsCaughtWhenTheDeviceClockIsBehindAndValidAfterReset()
        {
            Device.Reset();
            var container = Device.Wire();
            var security = container.Resolve<ISecurityController>();
            // Right after a reset the app clock is valid.
            Assert.True(new AppDateTimeProvider(new SystemDateTimeProvider(), security).IsValid);

            // A stored app time an hour ahead puts the device clock behind it, which a new
            // provider reports as not valid.
            security.StoreAppTime(DateTime.UtcNow.AddHours(1));
            var clock = new AppDateTimeProvider(new SystemDateTimeProvider(), security);
            Assert.False(clock.IsValid);
            // Reset on that provider makes it valid again.
            clock.Reset();
            Assert.True(clock.IsValid);
        }

        [Fact]
        public void AlertReporter_GivesAlertUtilsTheErrorCodeOfTheException()
        {
            Device.Reset();
            var reporter = Device.Wire().Resolve<IAlertReporter>();
            var alerts = new List<AlertReporterEventArgs>();
            // The method group Add subscribes, so every raised event is kept in order.
            reporter.AlertStateChanged += alerts.Add;

            reporter.ReportAlert(new AlsatorApplicationException("full", ErrorCode.NotEnoughFreeSpace));
            // A plain InvalidOperationException gets the generic retry message.
            reporter.ReportAlert(new InvalidOperationException());
            // This overload reports by error code directly; its alert type Inline is passed on to
            // the lookup.
            reporter.ReportAlert(AlertCategory.Info, AlertType.Inline, ErrorCode.InvalidDeviceTime, AlertLevel.High);

            var items = alerts.Select(a => AlertUtils.GetLocalizedErrorStringForError(a.ErrorCode, a.AlertType)).ToList();
            Assert.Contains("not sufficient free space", items[0].Message);
            Assert.Equal("An error occured. Please retry.", items[1].Message);
            Assert.Equal("Invalid Device Time", items[2].Title);
            // Every report, through either overload, raises an Added event.
            Assert.All(alerts, a => Assert.Equal(AlertEventType.Added, a.AlertEventType));
        }

        [Fact]
        public void MovieOfferingViewModel_CostPeriodAndNameFollowTheOfferingType()
        {
            // 1234.5 is shown rounded as 1,235, and 7260 seconds is 2 hours and 1 minute.
            var rental = new MovieOfferingViewModel { Type = OfferingType.Rental, RentalCost = 1234.5m, RentalPeriodInSecs = 7260 };
            Assert.Equal("1,235", rental.Cost);
            Assert.Equal("2 hrs 1 mins", rental.Period);
            Assert.Equal("rent", rental.Name);

            // A purchase takes PurchaseCost and shows No Limit as its period.
            var purchase = new MovieOfferingViewModel { Type = OfferingType.Purchase, PurchaseCost = 99 };
            Assert.Equal("99", purchase.Cost);
            Assert.Equal("No Limit", purchase.Period);

            // A free offering shows cost 0, its rental period of 600 seconds as 10 mins, and the
            // name download.
            var free = new MovieOfferingViewModel { Type = OfferingType.Free, RentalPeriodInSecs = 600 };
            Assert.Equal("0", free.Cost);
            Assert.Equal("10 mins", free.Period);
            Assert.Equal("download", free.Name);

            // With no Type set, Cost throws, and an undefined type value of 9 makes Name throw.
            Assert.Throws<ArgumentOutOfRangeException>(() => new MovieOfferingViewModel().Cost);
            Assert.Throws<ArgumentOutOfRangeException>(() => new MovieOfferingViewModel { Type = (OfferingType)9 }.Name);
        }

        [Fact]
        public void MovieBasicInfoViewModel_ShrinksTitlesAndFormatsTimeAndGenres()
        {
            // 3 * 3600 + 59 is 10,859 seconds: 3 hours, 0 minutes and 59 seconds.
            var movie = new MovieDetailsViewModel { Title = "A Very Long Movie Title Indeed", LengthInSecs = 3 * 3600 + 59 };
            // The 30-character title is cut to its first 17 characters and ... is added.
            Assert.Equal("A Very Long Movie...", movie.TitleShrinked);
            // Zero minutes are left out and the seconds ignored, leaving a trailing space after
            // hrs.
            Assert.Equal("3 hrs ", movie.GetPrettyMovieTime());
            // With no genres set the list is empty; two names are joined with a comma and a space.
            Assert.Equal(string.Empty, movie.GetGenreList());
            movie.Genres = new List<MovieGenreViewModel> { new MovieGenreViewModel { Name = "Drama" }, new MovieGenreViewModel { Name = "Music" } };
            Assert.Equal("Drama, Music", movie.GetGenreList());
            // A 20-character title is kept whole.
            Assert.Equal("Exactly Twenty Chars", new MovieBasicInfoViewModel { Title = "Exactly Twenty Chars" }.TitleShrinked);
        }

        [Fact]
        public void EmailAddressHelper_SplitsCleansAndValidates()
        {
            List<MailAddress> valid;
            List<string> invalid;
            // Entries split on semicolons and commas, with empty ones dropped and spaces trimmed;
            // (b)@example.org is not valid and shows in the invalid list as <b>@example.org.
            EmailAddressHelper.ParseEmailAddresses(" a@example.com; (b)@example.org ,not-an-address,,", out valid, out invalid);
            Assert.Equal(new[] { "a@example.com" }, valid.Select(m => m.Address));
            Assert.Equal(new[] { "<b>@example.org", "not-an-address" }, invalid);

            Assert.False(EmailAddressHelper.IsEmailValid(null));
            Assert.Equal("a", EmailAddressHelper.GetFirstPortionOfEmailAddress("a@example.com"));
            // With no @ the strict getter throws while the Try form below returns false, and an @
            // at the start gives an empty first part.
            Assert.Throws<ArgumentException>(() => EmailAddressHelper.GetFirstPortionOfEmailAddress("a.example.com"));
            string first;
            Assert.True(EmailAddressHelper.TryGetFirstPortionOfEmailAddress("@x", out first));
            Assert.Equal(string.Empty, first);
            Assert.False(EmailAddressHelper.TryGetFirstPortionOfEmailAddress("x", out first));
        }

        [Fact]
        public void ArgumentValidation_ReturnsGoodValuesAndRejectsBadOnes()
        {
            Assert.Equal("x", ArgumentValidation.CheckForNullReference("x", "name"));
            Assert.Throws<ArgumentNullException>(() => ArgumentValidation.CheckForNullReference<string>(null, "name"));
            // A null parameter name is itself refused.
            Assert.Throws<ArgumentNullException>(() => ArgumentValidation.CheckForNullReference("x", null));
            // Only an empty string is refused: a single space passes.
            Assert.Equal(" ", ArgumentValidation.CheckStringNotNullOrEmpty(" ", "name"));
            Assert.Throws<ArgumentException>(() => ArgumentValidation.CheckStringNotNullOrEmpty(string.Empty, "name"));
            // Zero fails the positive check but passes the not-negative one.
            Assert.Throws<ArgumentOutOfRangeException>(() => ArgumentValidation.CheckPositive(0, "name"));
            Assert.Equal(0, ArgumentValidation.CheckNotNegative(0, "name"));
            Assert.Throws<ArgumentOutOfRangeException>(() => ArgumentValidation.CheckPercent(50m, "name"));
            Assert.Throws<ArgumentException>(() => ArgumentValidation.CheckListHasAtLeastOneItem(new List<int>(), "name"));
            // A length of 4 at a maximum of 4 passes, while 5 fails.
            Assert.Equal("abcd", ArgumentValidation.CheckStringLength("abcd", "name", 2, 4));
            Assert.ThrowsAny<ArgumentException>(() => ArgumentValidation.CheckStringLength("abcde", "name", 2, 4));
            // An int cast to string throws InvalidCastException, while null casts to null.
            Assert.Throws<InvalidCastException>(() => ArgumentValidation.CheckForNullAndCast<string>(1, "name"));
            Assert.Null(ArgumentValidation.CheckCast<string>(null, "name"));
            Assert.Equal("a@example.com", ArgumentValidation.CheckStringIsValidEmail("a@example.com", "name"));
        }
    }
}
