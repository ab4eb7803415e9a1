/*
 * Holds a movie's summary fields and derives display text from them: a shortened title, a running
 * time in hours and minutes, and a comma-separated genre list. The derived values are computed on
 * every read, not stored.
 */
namespace Shared.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class MovieBasicInfoViewModel
    {
        #region Public Properties
        public string Key { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Titles of up to 20 characters are returned unchanged; longer ones are cut to 17
        /// characters plus "...", so a 25-character title becomes 20 characters. Title must be
        /// non-null.
        /// </summary>
        public string TitleShrinked
        {
            get
            {
                return (Title.Length <= 20) ? Title : Title.Substring(0, 17) + "...";
            }
        }
        public long LengthInSecs { get; set; }
        public string ThumbnailKey { get; set; }
        public DateTime? ReleasedOn { get; set; }
        public int TotalDownloads { get; set; }
        public bool IsFeatured { get; set; }

        public List<MovieOfferingViewModel> Offerings { get; set; }
        public List<MovieGenreViewModel> Genres { get; set; }
        public MovieLanguageViewModel Language { get; set; }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Runtimes are driven off of seconds, this method returns a 'prettier' runtime. It won't include seconds.
        /// </summary>
        public string GetPrettyMovieTime()
        {
            StringBuilder time = new StringBuilder(string.Empty);
            var seconds = LengthInSecs;
            // Integer division drops remainders: 5400 s gives hh 1, leaving 1800 s and mm 30, so
            // "1 hrs 30 mins"; 7200 s gives "2 hrs " with a trailing space, and anything under 60
            // s gives an empty string.
            var hh = seconds / 3600;
            time.Append(hh > 0 ? hh + " hrs " : string.Empty);
            seconds = seconds - (hh * 3600);
            var mm = seconds / 60;
            time.Append(mm > 0 ? mm + " mins" : string.Empty);
            return time.ToString();
        }


        public string GetGenreList()
        {
            // A null Genres list yields an empty string; otherwise the names are joined with ", ".
            if (Genres != null)
            {
                return string.Join(", ", Genres.Select(x => x.Name).ToArray());    
            }
            else
            {
                return string.Empty;
            }
            
        }
        #endregion







    }
}
