/*
 * Declares a transparent activity kept out of history that sets no content and adds nothing to the
 * base OnCreate.
 */
using Android.App;
using Android.OS;

namespace Alsator.ClientApps.Android
{
    [Activity(Label = "Overlay", Theme = "@style/Theme.Transparent", NoHistory = true)]
    public class OverlayActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }
    }
}
