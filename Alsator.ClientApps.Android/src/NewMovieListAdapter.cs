/*
 * Binds new-movie view models to list rows and wires each row's play and delete buttons. Rows are
 * inflated through the owning fragment's inflater and container when none is recycled. Button
 * handlers are tracked per button view, so a reused row drops the handler of its earlier item.
 * Play asks the library controller to prepare the movie and starts the player activity with the
 * returned URL as the "url" extra. Delete shows a confirmation dialog and then calls the
 * controller on a thread-pool thread.
 */
using System;
using System.Threading;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Net;

using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core;
using Alsator.ClientApps.Core.Model;
using Alsator.ClientApps.Android.ViewModel;

namespace Alsator.ClientApps.Android
{
	public class NewMovieListAdapter : BaseAdapter<MovieInfoViewModel>
	{
		
		List<MovieInfoViewModel> _items;
		LibraryNewMovieFragment _context;

		private readonly ILibraryController _libraryController;

		/// <summary>
		/// Keyed by button view, so there is one entry per button of each inflated row. Entries
		/// live as long as the adapter.
		/// </summary>
		private readonly Dictionary<View, EventHandler> _clickHandlers = new Dictionary<View, EventHandler> ();

		public NewMovieListAdapter (LibraryNewMovieFragment context, List<MovieInfoViewModel> items)
		{
			_context = context;
			this._items = items;
			_libraryController = ContainerManager.Container.Resolve<ILibraryController>();
		}
		public override long GetItemId (int position)
		{
			return position;
		}

		public override MovieInfoViewModel this [int position] {
			get { return _items [position]; }
		}

		public override int Count {
			// A null list counts as zero rows, so the indexer and GetView are never asked for a
			// position.
			get { return _items == null ? 0 : _items.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var item = _items [position];

			View view = convertView;

			if (view == null)
				view = _context.viewInflater.Inflate (Resource.Layout.NewMovieListItem, _context.viewContainer, false);

			var movieTitle = view.FindViewById<TextView> (Resource.Id.movie_title);
			var movieTime = view.FindViewById<TextView> (Resource.Id.movie_time);
			var movieImage = view.FindViewById<ImageView> (Resource.Id.imageval);
			var movieExpiry = view.FindViewById<TextView> (Resource.Id.movie_expiry);

			movieTitle.Text = item.Title;
			movieTime.Text = item.PrettyMovieTime;
			movieImage.SetImageURI (global::Android.Net.Uri.Parse (item.PosterFilePath));
			movieExpiry.Text = "Valid till " + DateTimeConverter (item.ExpiresOn);

			var playButton = view.FindViewById<ImageView> (Resource.Id.play_button);
			// The handler captures this row's item and replaces the one of the row's earlier item, so
			// a tap plays the movie shown in that row.
			SetClick (playButton, (sender, e) => {
				PlayMovie (item.Key);
			});
			
			var deleteButton = view.FindViewById<TextView> (Resource.Id.delete_button);
			SetClick (deleteButton, delegate(object sender, EventArgs e) {
				new AlertDialog.Builder (_context.Activity).SetPositiveButton ("Yes", (s, args) => {
					if (item != null) {
						// Deletion runs off the UI thread. The fragment's reload posts its widget
						// changes back, so it is safe to reach from here.
						ThreadPool.QueueUserWorkItem (state => {
							_libraryController.DeleteMovie (item);
						}
						);
					}
				}).SetNegativeButton ("No", (s, args) => {
				}).SetMessage ("Do you really want to delete this movie? ").SetTitle ("Delete Movie").Show ();
				});

			return view;
		}

		/// <summary>
		/// A recycled row's button still has the handler for the item it showed before; that one is
		/// removed, so a tap acts on the row's current item alone.
		/// </summary>
		void SetClick (View button, EventHandler handler)
		{
			EventHandler previous;
			if (_clickHandlers.TryGetValue (button, out previous))
				button.Click -= previous;
			// The map is updated before attaching, so it always holds the handler currently on the
			// button, and the next call can remove it.
			_clickHandlers [button] = handler;
			button.Click += handler;
		}

		public void PlayMovie(string movieKey)
		{
			// The controller turns the key into the URL handed to the player. Nothing here checks
			// it for null.
			string url = _libraryController.PrepareToPlayMovie (movieKey);

			Intent intent = new Intent(_context.Activity, typeof(MoviePlayerActivity));
			intent.PutExtra("url", url);
			_context.Activity.StartActivity(intent);
		}

		public string DateTimeConverter(DateTime input)
		{
			// Same format as the expired list: local time, 12-hour clock with an AM or PM marker.
			return input.ToLocalTime ().ToString ("dd MMM yyyy, hh:mm tt");
		}
	}
}
