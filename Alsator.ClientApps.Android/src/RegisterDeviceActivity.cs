/*
 * Decides where start-up goes: a registered device moves on to MainTabActivity, and an
 * unregistered one is registered behind a spinner. Without a server connection, a Retry alert is
 * shown instead. Each path that waits, whether Retry or the registration callback, runs the same
 * check again. OnStart runs the check each time the activity becomes visible.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Alsator.ClientApps.Android.Infrastructure;
using Alsator.ClientApps.Core;
using Alsator.ClientApps.Core.Interfaces;

namespace Alsator.ClientApps.Android
{
    [Activity]
    public class RegisterDeviceActivity : Activity
    {
        #region Variables
        private IAppController _appController;
        private ISecurityController _securityController;
        #endregion
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            _appController = ContainerManager.Container.Resolve<IAppController>();
            _securityController = ContainerManager.Container.Resolve<ISecurityController>();
            SetContentView(Resource.Layout.RegisterDevice);
        }

        protected override void OnStart()
        {
            base.OnStart();
            Initialize();
        }
        private void Initialize()
        {
            if (!_securityController.IsDeviceRegistered())
            {
                // Registration is attempted only with a server connection.
                if (!_appController.IsConnectedToAlsatorServer)
                {
                    var alert = new AlertDialog.Builder(this).Create();

                    alert.SetMessage("You are not connected to Alsator wifi");
                    alert.SetButton("Retry", (o, e) =>
                    {
                        alert.Dismiss();
                        Initialize();
                    });
                    alert.Show();
                    // Nothing further happens until Retry is tapped.
                    return;
                }
                RegisterDevice();
            }
            else
            {
                var nextActivity = new Intent(this, typeof(MainTabActivity));
                StartActivity(nextActivity);
                // Finish takes this activity off the back stack, so Back from the tabs does not
                // return here.
                Finish();
            }
        }

        private void RegisterDevice()
        {
            // SetCancelable(false) blocks the back button; the spinner is dismissed when the
            // registration call returns.
            var progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Registering device...");
            progress.SetCancelable(false);
            progress.Show();
            _securityController.RegisterDeviceAsync(() =>
            {
                progress.Dismiss();
                // Checking again moves on once the device is registered; if registration did not
                // take, the cycle repeats.
                Initialize();
            });
        }
    }
}
