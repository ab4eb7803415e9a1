/*
 * Shows the library screen, where two text buttons switch between a container for current movies
 * and one for expired movies. Each click shows one container, hides the other, and swaps the
 * colors of the buttons so the chosen one gets the highlight color.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace Alsator.ClientApps.Android
{
    public class MyLibraryFragement : FragmentBase
    {
        View _view;
        private TextView _newMovieButton, _expiredMovieButton;

        // fragment containers
        List<LinearLayout> _fragmentContainers = new List<LinearLayout>();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = inflater.Inflate(Resource.Layout.LibraryView, container, false);

            _fragmentContainers.Add(_view.FindViewById<LinearLayout>(Resource.Id.libraryContainer));
            _fragmentContainers.Add(_view.FindViewById<LinearLayout>(Resource.Id.libraryContainerExpired));

            _newMovieButton = _view.FindViewById<TextView>(Resource.Id.new_movie_button);
            _expiredMovieButton = _view.FindViewById<TextView>(Resource.Id.expired_movie_button);

            _newMovieButton.Click += NewMovieClicked;
            _expiredMovieButton.Click += ExpiredMovieClicked;
            return _view;
        }

        void NewMovieClicked(object sender, EventArgs e)
        {
            _fragmentContainers[1].Visibility = ViewStates.Gone;
            _fragmentContainers[0].Visibility = ViewStates.Visible;

            // The chosen button gets the first color and the other button the second;
            // ExpiredMovieClicked applies the same pair the other way round.
            _newMovieButton.SetTextColor(Color.Argb(255, 247, 99, 0));
            _expiredMovieButton.SetTextColor(Color.Argb(255, 117, 117, 117));
        }

        void ExpiredMovieClicked(object sender, EventArgs e)
        {
            _fragmentContainers[0].Visibility = ViewStates.Gone;
            _fragmentContainers[1].Visibility = ViewStates.Visible;
            _expiredMovieButton.SetTextColor(Color.Argb(255, 247, 99, 0));
            _newMovieButton.SetTextColor(Color.Argb(255, 117, 117, 117));

        }
  
    }
}
