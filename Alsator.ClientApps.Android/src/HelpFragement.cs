/*
 * Shows the help page bundled with the app in a WebView. The layout is inflated in OnCreateView
 * and the page is loaded once the activity exists.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;

namespace Alsator.ClientApps.Android
{
	public class HelpFragement : FragmentBase
	{
		View _view;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			_view = inflater.Inflate(Resource.Layout.HelpView, container, false);

			return _view;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			var view = _view.FindViewById<WebView>(Resource.Id.web_view);
			view.LoadUrl("file:///android_asset/HelpContent.html");
		}
	}
}
