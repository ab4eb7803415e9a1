/*
 * Record built by DownloadController.CreateMovieInfo once a download completes; ExpiresOn is
 * DateTime.MaxValue for a movie with no expiry.
 */
using System;
using Shared.ViewModels;

namespace Alsator.ClientApps.Core.Model
{
    /// <summary>
    /// A downloaded movie as the library keeps it.
    /// </summary>
    public class MovieInfo
    {
        public string Key { get; set; }
        public string Title { get; set; }
        public string PosterFilePath { get; set; }
        public string MediaFilePath { get; set; }
        public long LengthInSecs { get; set; }
        public DateTime DownloadedOn { get; set; }
        public DateTime ExpiresOn { get; set; }
        public string CombinedMovieTimeLanguageGenre { get; set; }
        public string Synopsis { get; set; }
        public string Genre { get; set; }

        /// <summary>
        /// Wraps LengthInSecs in a throwaway MovieBasicInfoViewModel so the time text is formatted
        /// exactly as for view models.
        /// </summary>
        public string GetPrettyMovieTime()
        {
            return new MovieBasicInfoViewModel { LengthInSecs = LengthInSecs }.GetPrettyMovieTime();
        }
    }
}
