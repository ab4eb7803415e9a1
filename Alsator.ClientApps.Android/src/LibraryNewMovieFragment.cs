/*
 * Shows the movies the library controller returns as new. On view creation it stores the inflater
 * and container that its adapter uses to inflate rows, resolves the controller, loads the list and
 * subscribes to MovieChanged, and each change reloads the list. Loading builds view models on the
 * calling thread, then posts the swap of list, adapter and empty-state panel to the
 * synchronization context. A tapped row plays its movie by key.
 */
namespace Alsator.ClientApps.Android
{
	using System.Collections.Generic;

	using global::Android.App;
	using global::Android.Content;
	using global::Android.OS;
	using global::Android.Views;
	using global::Android.Widget;

	using Alsator.ClientApps.Core;
	using Alsator.ClientApps.Core.Interfaces;
	using Alsator.ClientApps.Core.Model;
	using Alsator.ClientApps.Core.EventArgs;
	using Alsator.ClientApps.Android.ViewModel;

	public class LibraryNewMovieFragment: FragmentBase
	{
		public View _view;
		private ListView _list;
		private ILibraryController _libraryController;
		private List<MovieInfoViewModel> _movieList;

		/// <summary>
		/// Read by NewMovieListAdapter.GetView. It is set in OnCreateView before any adapter is
		/// created.
		/// </summary>
		public LayoutInflater viewInflater;

		public ViewGroup viewContainer;

		public LinearLayout _noMovies;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			viewInflater = inflater;
			viewContainer = container;

			_view = inflater.Inflate (Resource.Layout.YourNewMoviesList, container, false);
			_list = _view.FindViewById<ListView> (Resource.Id.list);
			_list.ItemClick += OnListItemClick;

			_libraryController = ContainerManager.Container.Resolve<ILibraryController>();			
			_movieList = new List<MovieInfoViewModel> ();
			_noMovies = _view.FindViewById<LinearLayout> (Resource.Id.no_new_movies);

			LoadMovies ();

			// Subscribing after the first load means a change event always reloads onto an
			// initialised list and views.
			_libraryController.MovieChanged += MovieChanged;

			return _view;
		}

		protected void OnListItemClick(object sender, ListView.ItemClickEventArgs e)
		{
			// e.Position indexes _movieList, which matches the adapter's rows because both are
			// replaced together in the same posted callback.
			PlayMovie (_movieList [e.Position].Key);
		}

		private void LoadMovies()
		{
			var movieList = new List<MovieInfoViewModel> ();
			_libraryController.GetNewMovies ().ForEach (m => movieList.Add (new MovieInfoViewModel (m)));

			// Widget changes are posted to the application's synchronization context because
			// MovieChanged may be raised from a worker thread, such as a delete queued on the
			// thread pool; the list is filled first and taken over on the UI thread.
			Application.SynchronizationContext.Post (_ => {
				// Replacing the field inside the callback keeps clicks indexing the list the
				// visible adapter was built from.
				_movieList = movieList;
				if (_movieList.Count == 0) {
					_noMovies.Visibility = ViewStates.Visible;
					_list.Visibility = ViewStates.Gone;
					// A fresh empty adapter drops the rows of the earlier list, even though the
					// list is hidden.
					_list.Adapter = new NewMovieListAdapter (this, new List<MovieInfoViewModel> ());	
				}  else {
					_list.Visibility = ViewStates.Visible;
					_noMovies.Visibility = ViewStates.Gone;
					_list.Adapter = new NewMovieListAdapter (this, _movieList);	
				}
				_list.RefreshDrawableState ();
			}, null);
		}

		private void MovieChanged(MovieChangedEventArgs args)
		{
			LoadMovies ();
		}
	}
}
