/*
 * Binds a list of expired-movie view models to list rows, reusing a recycled row when one is
 * passed in and otherwise inflating one through the owning fragment's inflater and container. Each
 * row shows the title, the running time, a poster loaded from a file path parsed as a URI, and an
 * "Expired on" line in local time.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Net;

using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core;
using Alsator.ClientApps.Android.ViewModel;


namespace Alsator.ClientApps.Android
{
	public class ExpiredMovieListAdapter : BaseAdapter<MovieInfoViewModel>
	{
		
		List<MovieInfoViewModel> _items;
		LibraryExpiredMovieFragement _context;

		public ExpiredMovieListAdapter (LibraryExpiredMovieFragement context, List<MovieInfoViewModel> items)
		{
			_context = context;
			this._items = items;
		}
		public override long GetItemId (int position)
		{
			// The id is just the position, so it changes whenever rows are inserted or removed.
			return position;
		}

		public override MovieInfoViewModel this [int position] {
			get { return _items [position]; }
		}

		public override int Count {
			get { return _items.Count; }
		}		

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			
			var item = _items [position];

			View view = convertView;

			// A recycled row keeps its widgets, but they are looked up and refilled every time, so
			// no old values stay on screen.
			if (view == null)
				view = _context.viewInflater.Inflate (Resource.Layout.ExpiredMovieListItem, _context.viewContainer, false);

			var movieTitle = view.FindViewById<TextView> (Resource.Id.movie_title);
			var movieTime = view.FindViewById<TextView> (Resource.Id.movie_time);
			var movieImage = view.FindViewById<ImageView> (Resource.Id.imageval);
			var movieExpiry = view.FindViewById<TextView> (Resource.Id.movie_expiry);

			movieTitle.Text = item.Title;

			movieImage.SetImageURI (global::Android.Net.Uri.Parse (item.PosterFilePath));

			movieExpiry.Text = "Expired on " + DateTimeConverter (item.ExpiresOn);

			movieTime.Text = item.PrettyMovieTime;

			return view;
		}

		public string DateTimeConverter(DateTime input)
		{
			// ToLocalTime treats a value of unspecified kind as UTC. The hh field is a 12-hour
			// clock, so tt adds AM or PM.
			return input.ToLocalTime ().ToString ("dd MMM yyyy, hh:mm tt");
		}

	}
}
