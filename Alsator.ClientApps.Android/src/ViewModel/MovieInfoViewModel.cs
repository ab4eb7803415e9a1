/*
 * Wraps a MovieInfo for binding by copying its values into a new instance, adds a computed display
 * time, and can raise property change notifications.
 */
using System.ComponentModel;

using Alsator.ClientApps.Core.Model;

namespace Alsator.ClientApps.Android.ViewModel {
    public class MovieInfoViewModel : MovieInfo, INotifyPropertyChanged {

        public MovieInfoViewModel(MovieInfo movieInfo) {
            CopyFrom(movieInfo);
        }

        /// <summary>
        /// Computed on every read, never cached.
        /// </summary>
        public string PrettyMovieTime {
            get { return GetPrettyMovieTime(); }
        }

        /// <summary>
        /// Copies each property by hand, so a property added to MovieInfo stays at its default here
        /// unless listed.
        /// </summary>
        private void CopyFrom(MovieInfo src) {
            Key = src.Key;
            Title = src.Title;
            PosterFilePath = src.PosterFilePath;
            MediaFilePath = src.MediaFilePath;
            LengthInSecs = src.LengthInSecs;
            DownloadedOn = src.DownloadedOn;
            ExpiresOn = src.ExpiresOn;
            CombinedMovieTimeLanguageGenre = src.CombinedMovieTimeLanguageGenre;
            Synopsis = src.Synopsis;
            Genre = src.Genre;
        }

        protected virtual void OnPropertyChanged(string propertyName) {
            // Reading the handler into a local first avoids a null call if the last subscriber
            // leaves after the check.
            var changed = PropertyChanged;
            if (changed != null) {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
