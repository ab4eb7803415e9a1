/*
 * Lists the expired movies from the library controller and shows a "no movies" text instead when
 * there are none. Every MovieChanged event from the controller rebuilds the whole list. The view
 * models are built on the calling thread, and the adapter and visibility changes are posted to the
 * UI thread.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Alsator.ClientApps.Android.ViewModel;
using System.Threading;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.Model;
using Alsator.ClientApps.Core;
using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Android
{
    public class LibraryExpiredMovieFragement : FragmentBase
    {
        public View _view;

        private ListView _list;

        private ILibraryController _libraryController;

        private List<MovieInfoViewModel> _movieList;

        public LayoutInflater viewInflater;

        public ViewGroup viewContainer;

        public TextView _noMovies;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            viewInflater = inflater;
            viewContainer = container;

            _view = inflater.Inflate(Resource.Layout.LibraryExpiredMovieView, container, false);
            _list = _view.FindViewById<ListView>(Resource.Id.expiredMovies);

            _libraryController = ContainerManager.Container.Resolve<ILibraryController>();
            _movieList = new List<MovieInfoViewModel>();
            _noMovies = _view.FindViewById<TextView>(Resource.Id.noMovies);
            LoadMovies();
            // The handler is subscribed after the first load, and each change reloads every
            // expired movie rather than updating a single row.
            _libraryController.MovieChanged += MovieChanged;
            return _view;
        }

        private void LoadMovies()
        {
            // A new list each time so the adapter already bound is not changed under it; it is
            // filled first and taken over on the UI thread.
            var movieList = new List<MovieInfoViewModel>();
            _libraryController.GetExpiredMovies().ForEach(m => movieList.Add(new MovieInfoViewModel(m)));
            
            // Application.SynchronizationContext is the main thread's context, so the adapter and
            // visibility are changed on the UI thread even when MovieChanged is raised on another
            // thread.
            Application.SynchronizationContext.Post(_ =>
            {
                _movieList = movieList;
                // Both branches give the list a new adapter; when the list is empty, that adapter
                // gets a fresh empty list.
                if (_movieList.Count == 0)
                    _list.Adapter = new ExpiredMovieListAdapter(this, new List<MovieInfoViewModel>());
                else
                    _list.Adapter = new ExpiredMovieListAdapter(this, _movieList);

                // Either the list or the "no movies" text is visible, never both.
                if (_movieList.Count == 0)
                {
                    _noMovies.Visibility = ViewStates.Visible;
                    _list.Visibility = ViewStates.Gone;
                }
                else
                {
                    _list.Visibility = ViewStates.Visible;
                    _noMovies.Visibility = ViewStates.Gone;
                }
            }, null);
        }

        void MovieChanged(MovieChangedEventArgs args)
        {
            LoadMovies();
        }
    }
}
