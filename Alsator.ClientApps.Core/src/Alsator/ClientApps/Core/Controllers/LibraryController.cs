/*
 * Keeps the list of downloaded movies in memory, stores it on disk as encrypted JSON, and serves a
 * chosen movie through a local HTTP server for playback. The constructor loads the list and then
 * queues a background pass that deletes the media files of expired movies. Adding a movie,
 * deleting one, or deleting all of them rewrites the whole file through SaveMovieChanges before
 * MovieChanged is raised. File paths are absolute in memory and relative on disk, and they are
 * converted on load and on save. Expiry is judged against the injected app date-time provider
 * rather than the system clock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Newtonsoft.Json;

using Shared.Common;
using Shared.ViewModels.Logging;

using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Infrastructure;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.LocalHttpServer;
using Alsator.ClientApps.Core.Model;
using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Core.Controllers
{
    public class LibraryController : ILibraryController
    {
        #region Data Members
        private readonly ILocalFilePathProvider _localFilePathProvider;
        private readonly ISecurityController _securityController;
        private readonly ILogger _logger;
        private readonly IAppDateTimeProvider _deviceTimeProvider;
        private IHttpServer _server;
        /// <summary>
        /// LoadMoviesFromDisk sets this to an empty list before it reads anything, so it is never
        /// null once the constructor returns. Its entries hold absolute paths except for the short
        /// time inside SaveMovieChanges.
        /// </summary>
        private List<MovieInfo> _movies;
        #endregion

        #region Events
        /// <summary>
        /// This event is raised after the list file has been rewritten, so handlers see the saved
        /// state. For DeleteAllMovies the event args carry no movie.
        /// </summary>
        public event MovieChangedEventHandler MovieChanged;
        #endregion

        #region Constructor

        /// <summary>
        /// The movie list is loaded from disk synchronously here. Any exception from decryption or
        /// JSON parsing leaves the constructor, and no controller is created.
        /// </summary>
        public LibraryController(ILocalFilePathProvider localFilePathProvider,
                                 IAppDateTimeProvider deviceTimeProvider,
                                 ISecurityController securityController,
                                 IHttpServer httpServer,
                                 ILogger logger)
		{
		    _localFilePathProvider = localFilePathProvider;
            _securityController = securityController;
            _logger = logger;
            _deviceTimeProvider = deviceTimeProvider;
		    _server = httpServer;
            InitializeLibraryController();
		}
        #endregion

        #region Public Methods
        /// <summary>
        /// This returns the live list, not a copy. A caller that adds to it or removes from it
        /// changes the controller's state without saving the file or raising MovieChanged.
        /// </summary>
        public List<MovieInfo> GetDownloadedMovies()
        {
            return _movies;
        }

        /// <summary>
        /// A new list is built on each call, using the app time at the moment of the call.
        /// </summary>
        public List<MovieInfo> GetNewMovies()
        {
            if (_movies == null)
            {
                return new List<MovieInfo>();
            }

            return _movies.Where(movie => !HasMovieExpired(movie)).ToList();
        }

        public List<MovieInfo> GetExpiredMovies()
        {
            if (_movies == null)
            {
                return new List<MovieInfo>();
            }

            return _movies.Where(movie => HasMovieExpired(movie)).ToList();
        }

        /// <summary>
        /// The comparison is strict. A movie whose ExpiresOn equals Now still counts as new, and it
        /// becomes expired only once Now has passed it.
        /// </summary>
        public bool HasMovieExpired(MovieInfo movie)
        {
            return movie.ExpiresOn < _deviceTimeProvider.Now;
        }

        public string PrepareToPlayMovie(string movieKey)
        {
            int portNumber = GetRandomUnusedPort();
            _logger.Log(GetType(), "PrepareToPlay", LogLevel.Info, "Starting the server at port: " + portNumber, LogCategory.None);
            MovieToBePlayed movieInfo = new MovieToBePlayed();
            movieInfo.Id = Guid.NewGuid().ToString();
            movieInfo.MovieKey = movieKey;
            movieInfo.FilePath = GetMovieFilePath(movieKey);
            _server.Start("http://*:" + portNumber + "/", movieInfo, GetMovieStream(movieKey));
            // The key query value is the session Id created above, not the movie key.
            return String.Format("http://localhost:{0}/stream?key={1}", portNumber, movieInfo.Id);
        }


        /// <summary>
        /// The path is resolved the same way as in PrepareToPlayMovie, but the stream gets its own
        /// separate Guid Id. An expired or unknown key gives a null FilePath.
        /// </summary>
        public IMovieFileStream GetMovieStream(string movieKey)
        {
            return new MovieFileStream(new MovieToBePlayed { Id = Guid.NewGuid().ToString(), MovieKey = movieKey, FilePath = GetMovieFilePath(movieKey) });
        }

        public void StopPlay()
        {
            _logger.Log(GetType(), "StopPlay", LogLevel.Info, "Stopping the server", LogCategory.None);
            _server.Stop();
        }

        /// <summary>
        /// The movie is appended without checking for an existing entry with the same Key. The list
        /// is saved before MovieChanged is raised.
        /// </summary>
        public void NewMovieDownloaded(MovieInfo movie)
        {
            ArgumentValidation.CheckForNullReference(movie, "movie");
            _logger.Log(GetType(), "NewMovieDownloaded", LogLevel.Info, String.Format("New movie callback called. Movie Key<{0}>, Title<{1}",movie.Key,movie.Title), LogCategory.None);
            if (_movies == null)
            {
                _movies = new List<MovieInfo>();
            }
            _movies.Add(movie);
            SaveMovieChanges();

            if (MovieChanged != null)
            {
                MovieChanged(new MovieChangedEventArgs(movie, MovieChangeOperation.Added));
            }
        }

        /// <summary>
        /// Both files are deleted first. Then only the first entry with a matching Key is removed,
        /// and the file is saved only if a match was found. MovieChanged is raised even when no
        /// entry matched.
        /// </summary>
        public void DeleteMovie(MovieInfo movie)
        {
            ArgumentValidation.CheckForNullReference(movie, "movie");

            DeleteMediaFiles(movie);
            for (int i = 0; i < _movies.Count; i++)
            {
                if (_movies[i].Key == movie.Key)
                {
                    _movies.RemoveAt(i);
                    SaveMovieChanges();
                    break;
                }
            }

            if (MovieChanged != null)
            {
                MovieChanged(new MovieChangedEventArgs(movie, MovieChangeOperation.Removed));
            }
        }

        /// <summary>
        /// The loop deletes the files of every entry, then the list is emptied and saved as an
        /// empty JSON array. One event is raised with Movie left null.
        /// </summary>
        public void DeleteAllMovies()
        {
            if (_movies != null)
            {
                foreach (var movie in _movies)
                {
                    DeleteMediaFiles(movie);
                }
                _movies.RemoveAll(m => true);
                SaveMovieChanges();
                if (MovieChanged != null)
                {
                    MovieChanged(new MovieChangedEventArgs(MovieChangeOperation.Removed));
                }
            }
        }

        /// <summary>
        /// The work runs on a thread-pool thread, and this method returns before any file is
        /// removed. Only the media file is deleted; the poster and the list entry stay, so the
        /// movie still appears in GetExpiredMovies.
        /// </summary>
        public void DeleteExpiredMovieFiles()
        {
            ThreadPool.QueueUserWorkItem(state => 
            {
                if (_movies != null)
                {
                    foreach (var movie in _movies)
                    {
                        if (HasMovieExpired(movie))
                        {
                            if (File.Exists(movie.MediaFilePath))
                            {
                                File.Delete(movie.MediaFilePath);
                            }
                        }
                    }
                }
            } );
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The list must be loaded first, because the queued cleanup walks _movies to find expired
        /// entries.
        /// </summary>
        private void InitializeLibraryController()
        {
            LoadMoviesFromDisk();
            DeleteExpiredMovieFiles();
        }

        /// <summary>
        /// If the file is missing or its text is empty, the list stays empty. When the decrypted
        /// text is the JSON literal null, the ?? operator also gives an empty list. A
        /// JsonSerializationException is logged and rethrown, and any other exception, such as one
        /// from decryption, leaves without this log.
        /// </summary>
        private void LoadMoviesFromDisk()
        {
            _movies = new List<MovieInfo>();
            string movieListFilePath = _localFilePathProvider.GetMovieListFilePath();
            if (!File.Exists(movieListFilePath))
            {
                _logger.Log(GetType(), "GetDownloadedMovies", LogLevel.Info, "Movie list not found in local storage", LogCategory.None);
                return;
            }
            string encryptedMovies = File.ReadAllText(movieListFilePath);
            if (string.IsNullOrEmpty(encryptedMovies))
            {
                return;
            }

            var decryptedMovieList = _securityController.DecryptMovieList(encryptedMovies);
            try
            {
                _movies = JsonConvert.DeserializeObject<List<MovieInfo>>(decryptedMovieList) ?? new List<MovieInfo>();
                // Entries are stored with relative paths, so each one is made absolute for use in
                // memory.
                _movies.ForEach(ConvertRelativeToAbsoultePath);
            }
            catch (JsonSerializationException ex)
            {
                _logger.Log(GetType(), "GetDownloadedMovies", LogLevel.Error, "Unable to serialize the movie list file content. Error Message <" + ex.Message +">", LogCategory.None);
                throw;
            }
        }

        /// <summary>
        /// Each entry is rewritten to relative paths, then the list is serialized, encrypted and
        /// written, and finally each entry is switched back to absolute paths. If serialization,
        /// encryption or the write throws, the switch back does not run, and the entries stay
        /// relative in memory.
        /// </summary>
        private void SaveMovieChanges()
        {
            string movieListFilePath = _localFilePathProvider.GetMovieListFilePath();
            _movies.ForEach(ConvertAbsoulteToRelativePath);
            string json = JsonConvert.SerializeObject(_movies);
            json = _securityController.EncryptMovieList(json);
            File.WriteAllText(movieListFilePath, json);
            // This restores absolute paths, which playback and file deletion depend on.
            _movies.ForEach(ConvertRelativeToAbsoultePath);
        }

        private void ConvertRelativeToAbsoultePath(MovieInfo movie)
        {
            movie.PosterFilePath = _localFilePathProvider.AppendAppSpecificAbsolutePath(movie.PosterFilePath);
            movie.MediaFilePath = _localFilePathProvider.AppendAppSpecificAbsolutePath(movie.MediaFilePath);
        }

        private void ConvertAbsoulteToRelativePath(MovieInfo movie)
        {
            movie.PosterFilePath = _localFilePathProvider.TrimAppSpecificAbsolutePath(movie.PosterFilePath);
            movie.MediaFilePath = _localFilePathProvider.TrimAppSpecificAbsolutePath(movie.MediaFilePath);
        }

        /// <summary>
        /// File.Delete does not throw when the file is missing, so a movie whose files are already
        /// gone can still be removed.
        /// </summary>
        private void DeleteMediaFiles(MovieInfo movie)
        {
            File.Delete(movie.MediaFilePath);
            File.Delete(movie.PosterFilePath);
        }

        /// <summary>
        /// Binding to port 0 makes the operating system choose a free port. The number is read from
        /// the bound endpoint, and the listener is stopped so the HTTP server can take that port.
        /// </summary>
        private int GetRandomUnusedPort()
        {
            var listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Only movies that have not expired are searched. An expired or unknown key is logged as
        /// an error and gives null.
        /// </summary>
        private string GetMovieFilePath(string movieKey)
        {
            ArgumentValidation.CheckForNullReference(movieKey, "movieKey");

            var newMovies = GetNewMovies();
            if (newMovies != null)
            {
                var movie = newMovies.Find(x => x.Key == movieKey);
                if (movie != null)
                {
                    return movie.MediaFilePath;
                }
            }
                
            _logger.Log(GetType(), "GetMovieFilePath", LogLevel.Error, String.Format("Movie not found, key={0}", movieKey), LogCategory.None);
            return null;
        }
        #endregion
    }
}
