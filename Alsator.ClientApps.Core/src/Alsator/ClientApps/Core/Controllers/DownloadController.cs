/*
 * ValidateAsync chains code validation, poster fetch and saving the poster, and gives callback
 * either the failing step's exception or the movie with its poster path. StartDownload creates the
 * media file, attaches a progress handler to a newly resolved IDownloader and starts it; the
 * handler converts and writes each chunk, hands the movie to the library on completion, closes the
 * file on failure, and re-raises every event as DownloadProgressEventArgs with a time estimate.
 * The downloader, file and path are kept in fields so CancelActiveDownload can stop the latest
 * download and delete its file.
 */
using System;
using System.Diagnostics;
using System.IO;
using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Infrastructure;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.Model;
using Alsator.ClientApps.Core.Model.Enums;
using Shared.Common;
using Shared.ViewModels;
using Shared.ViewModels.Logging;

namespace Alsator.ClientApps.Core.Controllers
{
    /// <summary>
    /// Validates a download code, then downloads the movie, turning each PSL-encrypted chunk into a
    /// DSL-encrypted one for this device, and hands the finished movie to the library.
    /// </summary>
    public class DownloadController : IDownloadController
    {
        #region Data Members
        private readonly ILogger _logger;
        private readonly IDownloadCodeAgent _downloadCodeAgent;
        private readonly IMovieAgent _movieAgent;
        private readonly ISecurityController _securityController;
        private readonly ILibraryController _libraryController;
        private readonly ILocalFilePathProvider _localFilePathProvider;
        private readonly IAppDateTimeProvider _appDateTimeProvider;
        /// <summary>
        /// These three fields describe the most recent StartDownload; a second call overwrites
        /// them.
        /// </summary>
        private IDownloader _activeDownloader;
        private FileStream _mediaFile;
        private string _mediaFilePath;
        #endregion

        #region Events
        public event EventHandler DownloadProgressChanged;
        #endregion

        #region Constructor
        public DownloadController(ILogger logger,
                                  IDownloadCodeAgent downloadCodeAgent,
                                  IMovieAgent movieAgent,
                                  ISecurityController securityController,
                                  ILibraryController libraryController,
                                  ILocalFilePathProvider localFilePathProvider,
                                  IAppDateTimeProvider appDateTimeProvider)
        {
            _logger = logger;
            _downloadCodeAgent = downloadCodeAgent;
            _movieAgent = movieAgent;
            _securityController = securityController;
            _libraryController = libraryController;
            _localFilePathProvider = localFilePathProvider;
            _appDateTimeProvider = appDateTimeProvider;
        }
        #endregion

        #region Public Methods
        public void ValidateAsync(string username, string password, Action<CallbackResult<MovieDetailsContainer>> callback)
        {
            ArgumentValidation.CheckForNullReference(callback, "callback");
            // A failed validation ends the chain before any poster is fetched, and a failed fetch
            // ends it before anything is written.
            _downloadCodeAgent.ValidateAsync(username, password, validation =>
            {
                if (!validation.IsSuccess)
                {
                    callback(new CallbackResult<MovieDetailsContainer>(validation.Exception));
                    return;
                }
                var movie = validation.Result;
                _movieAgent.GetPosterAsync(movie.Key, poster =>
                {
                    if (!poster.IsSuccess)
                    {
                        callback(new CallbackResult<MovieDetailsContainer>(poster.Exception));
                        return;
                    }
                    var imagePath = _localFilePathProvider.GetMovieImageFilePath(".jpg");
                    // The poster is on disk before callback runs, so InProgressImagePath already
                    // points at a file.
                    File.WriteAllBytes(imagePath, poster.Result);
                    callback(new CallbackResult<MovieDetailsContainer>(new MovieDetailsContainer { MovieDetails = movie, InProgressImagePath = imagePath }));
                });
            });
        }

        public void StartDownload(string username, string password, MovieDetailsViewModel movie, string imagePath)
        {
            ArgumentValidation.CheckForNullReference(movie, "movie");
            _logger.Log(GetType(), "StartDownload", LogLevel.Info, string.Format("Starting download. Movie Key<{0}>", movie.Key), LogCategory.Downloading);

            // Both providers are obtained once for movie.Key and reused for every chunk of this
            // download.
            var psl = _securityController.GetPslMovieEncryptionProvider(movie.Key);
            var dsl = _securityController.GetDslEncryptionProvider(movie.Key);
            var mediaFilePath = _localFilePathProvider.GetMovieSavePath(".mp4");
            // File.Create overwrites any existing file at the path; the stream stays open across
            // progress events until completion, failure or cancel closes it.
            var mediaFile = File.Create(mediaFilePath);
            var downloader = ContainerManager.Container.Resolve<IDownloader>();
            var stopwatch = Stopwatch.StartNew();
            // Captured by the handler and advanced once per event that carries data, so block
            // numbers follow arrival order.
            var blockIndex = 0;

            downloader.DownloadProgressChanged += (sender, e) =>
            {
                var args = (DownloadProgressChangedEventArgs)e;
                try
                {
                    if (args.ReceivedData != null)
                    {
                        var chunk = args.ReceivedData;
                        // Blocks that MovieFileStream reports as start or end blocks are stored
                        // exactly as received; every other block is decrypted and re-encrypted
                        // with the same blockIndex, so sender and receiver must number blocks
                        // alike.
                        if (!MovieFileStream.IsStartBlock(blockIndex, args.TotalBytesToReceive) && !MovieFileStream.IsEndBlock(blockIndex, args.TotalBytesToReceive))
                        {
                            chunk = dsl.Encrypt(psl.Decrypt(chunk, blockIndex), blockIndex);
                        }
                        mediaFile.Write(chunk, 0, chunk.Length);
                        blockIndex++;
                    }
                    if (args.DownloadStatus == DownloadStatus.Completed)
                    {
                        // The file is closed before the library is told, so the MovieInfo points
                        // at a complete file.
                        mediaFile.Close();
                        _libraryController.NewMovieDownloaded(CreateMovieInfo(movie, imagePath, mediaFilePath));
                    }
                }
                catch (Exception exception)
                {
                    _logger.Log(GetType(), "StartDownload", LogLevel.Error, string.Format("Download failed. Movie Key<{0}>, Exception<{1}>", movie.Key, exception), LogCategory.Downloading);
                    // Any exception while converting, writing or registering turns this event into
                    // Failed, which closes the file below and reaches subscribers as Failed.
                    args.DownloadStatus = DownloadStatus.Failed;
                }
                if (args.DownloadStatus == DownloadStatus.Failed)
                {
                    mediaFile.Close();
                }

                // Elapsed time is scaled by remaining over received bytes: 30 s elapsed with 25 of
                // 100 MB received gives 30 × 75 / 25 = 90 s; with nothing received yet it reports
                // zero.
                var timeRemaining = args.BytesReceived > 0
                    ? TimeSpan.FromTicks((long)(stopwatch.Elapsed.Ticks * ((double)(args.TotalBytesToReceive - args.BytesReceived) / args.BytesReceived)))
                    : TimeSpan.Zero;
                RaiseDownloadProgressChanged(new DownloadProgressEventArgs(args.DownloadStatus, args.BytesReceived, args.TotalBytesToReceive, timeRemaining));
            };

            _activeDownloader = downloader;
            _mediaFile = mediaFile;
            _mediaFilePath = mediaFilePath;
            // The handler was attached above, before Initialize and StartDownload, so no progress
            // event can be missed.
            downloader.Initialize(UrlBuilder.GetDownloadMovieUrl(username, password));
            downloader.StartDownload();
        }

        /// <summary>
        /// Stops the active download and removes its partial file.
        /// </summary>
        public void CancelActiveDownload()
        {
            // Nothing happens when no download was started or the last one was already cancelled.
            if (_activeDownloader == null)
            {
                return;
            }
            _activeDownloader.CancelDownload();
            _activeDownloader = null;
            // Closing first releases the file handle so the partial file can be deleted.
            _mediaFile.Close();
            File.Delete(_mediaFilePath);
        }
        #endregion

        #region Private Methods
        private MovieInfo CreateMovieInfo(MovieDetailsViewModel movie, string imagePath, string mediaFilePath)
        {
            var downloadedOn = _appDateTimeProvider.Now;
            // ExpiresOn takes PsExpiryDate when set, otherwise the download time plus
            // ExpiryInDaysRemaining (7 days remaining gives DownloadedOn plus 7 days), otherwise
            // DateTime.MaxValue.
            var expiresOn = DateTime.MaxValue;
            if (movie.PsExpiryDate.HasValue)
            {
                expiresOn = movie.PsExpiryDate.Value;
            }
            else if (movie.ExpiryInDaysRemaining.HasValue)
            {
                expiresOn = downloadedOn.AddDays(movie.ExpiryInDaysRemaining.Value);
            }

            // The combined text joins time, language and genres with " | "; a movie without
            // language keeps an empty middle part between two separators.
            return new MovieInfo
            {
                Key = movie.Key,
                Title = movie.Title,
                PosterFilePath = imagePath,
                MediaFilePath = mediaFilePath,
                LengthInSecs = movie.LengthInSecs,
                DownloadedOn = downloadedOn,
                ExpiresOn = expiresOn,
                CombinedMovieTimeLanguageGenre = string.Join(" | ", movie.GetPrettyMovieTime(), movie.Language != null ? movie.Language.Name : string.Empty, movie.GetGenreList()),
                Synopsis = movie.Synopsis,
                Genre = movie.GetGenreList()
            };
        }

        private void RaiseDownloadProgressChanged(DownloadProgressEventArgs args)
        {
            // Copying the delegate first keeps an unsubscribe between the check and the call from
            // leaving null to invoke.
            var handler = DownloadProgressChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        #endregion
    }
}
