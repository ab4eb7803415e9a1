/*
 * Library contract over stored movies. It lists downloaded, new and expired movies and checks
 * expiry. It records new downloads and deletes one movie, all movies or expired movie files. It
 * prepares playback or a movie stream by key and announces changes through MovieChanged.
 */
using System.Collections.Generic;
using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Model;

namespace Alsator.ClientApps.Core.Interfaces
{
    public interface ILibraryController : IController
    {
        event MovieChangedEventHandler MovieChanged;
                
        List<MovieInfo> GetDownloadedMovies();
        List<MovieInfo> GetNewMovies();
        List<MovieInfo> GetExpiredMovies();
        bool HasMovieExpired(MovieInfo movie);
        void NewMovieDownloaded(MovieInfo movie);
        void DeleteMovie(MovieInfo movie);
        void DeleteAllMovies();
        void DeleteExpiredMovieFiles();
        string PrepareToPlayMovie(string movieKey);
        void StopPlay();
        IMovieFileStream GetMovieStream(string movieKey);
    }

    public delegate void MovieChangedEventHandler(MovieChangedEventArgs args);
}
