/*
 * Plays the URL passed in the "url" extra in a VideoView with standard media controls, starting as
 * soon as the activity is created.
 */
using Android.App;
using Android.Net;
using Android.Widget;
using Android.OS;

namespace Alsator.ClientApps.Android
{
	[Activity]
	public class MoviePlayerActivity : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.MoviePlayerPage);


			string url = this.Intent.GetStringExtra("url");

			var videoView = FindViewById<VideoView>(Resource.Id.video);
            
			var uri = Uri.Parse(url);
			videoView.SetVideoURI(uri);

			// This places the video surface above the rest of the window's content.
			videoView.SetZOrderOnTop(true);

			videoView.SetMediaController(new MediaController(this));
			videoView.RequestFocus();
			videoView.Start();
		}
	}
}
