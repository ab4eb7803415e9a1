/*
 * Reports that one movie, or the whole library, was added or removed.
 */
using System;

using Alsator.ClientApps.Core.Model;
using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Core.EventArgs
{
    public class MovieChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Used when no single movie applies, as in LibraryController.DeleteAllMovies, so Movie
        /// stays null.
        /// </summary>
        public MovieChangedEventArgs(MovieChangeOperation movieChangeOperation)
        {
            MovieChangeOperation = movieChangeOperation;
        }

        public MovieChangedEventArgs(MovieInfo movie, MovieChangeOperation movieChangeOperation)
        {
            Movie = movie;
            MovieChangeOperation = movieChangeOperation;
        }

        public MovieInfo Movie { get; set; }

        public MovieChangeOperation MovieChangeOperation { get; set; }
    }
}
