/*
 * Serves as the shared base of the app's fragments: it resolves the alert reporter, library
 * controller and clock provider when constructed, and gives subclasses a modal spinner, a
 * clock-validity gate and movie playback. The spinner is built in OnActivityCreated because it
 * needs the Activity. ShowLoadingIndicator and HideLoadingIndicator therefore work only after
 * base.OnActivityCreated has run. PlayMovie asks the library controller for a URL and hands it to
 * MoviePlayerActivity.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using Alsator.ClientApps.Core;
using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.Model;
using Alsator.ClientApps.Core.Model.Enums;
using Alsator.ClientApps.Core.Infrastructure;

namespace Alsator.ClientApps.Android
{
    public class FragmentBase : Fragment
    {
        protected readonly IAlertReporter _alertReporter;

        private readonly ILibraryController _libraryController;

        private readonly IAppDateTimeProvider _appDateTimeProvider;

        private ProgressDialog _progressDialog;

        public FragmentBase()
        {
            _libraryController = ContainerManager.Container.Resolve<ILibraryController>();
            _appDateTimeProvider = ContainerManager.Container.Resolve<IAppDateTimeProvider>();
            _alertReporter = ContainerManager.Container.Resolve<IAlertReporter>();
        }

        /// <summary>
        /// Subclasses call this base method first, so the spinner exists before their own setup can
        /// show it.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            InitializeLoadingIndicator();
        }

        /// <summary>
        /// When the clock is valid, continueWith runs at once. Otherwise Retry dismisses the dialog
        /// and checks again, possibly showing it once more. Reset asks for confirmation, then
        /// deletes all movies and resets the app clock. The confirmed Reset does not run
        /// continueWith, so the user has to start the action again.
        /// </summary>
        protected void CheckAgainstClockTampering(Action continueWith)
        {
            if (!_appDateTimeProvider.IsValid)
            {
                // show alert and ask to either resolve the clock or uninstall all movie and reset clock
                var dialog = new AlertDialog.Builder(Activity).Create();
                dialog.SetMessage("Movies in your library cannot be played untill the device clock is restored to the actual time. Press 'Retry' after you have restored the clock.\n If you want to use current time of your device for viewing movies then press 'Reset'.");
                dialog.SetButton("Retry", (o, e) =>
                    {
                        dialog.Dismiss();
                        CheckAgainstClockTampering(continueWith);
                    });
                dialog.SetButton2("Reset", (o, e) =>
                    {
                        dialog.Dismiss();

                        var confirmDialog = new AlertDialog.Builder(Activity).Create();
                        confirmDialog.SetMessage("Are you sure you want to reset app clock to use your current device time? \nPressing 'Reset' will delete all the current movies in your library but you will be able to use the app to download and play movies in future");
                        confirmDialog.SetButton("Reset", (o1, e1) =>
                        {
                            confirmDialog.Dismiss();
                            // All movies are deleted first, and then the app clock is reset to the
                            // device time.
                            ContainerManager.Container.Resolve<ILibraryController>().DeleteAllMovies();
                            _appDateTimeProvider.Reset();
                        });
                        confirmDialog.SetButton2("Cancel", (o1, e1) =>
                        {
                            confirmDialog.Dismiss();
                        });
                        confirmDialog.Show();
                    });
                dialog.Show();
            }
            else
                continueWith();
        }

        /// <summary>
        /// The URL from PrepareToPlayMovie is passed under the "url" extra, which
        /// MoviePlayerActivity reads.
        /// </summary>
        public void PlayMovie(string movieKey)
        {
            var url = _libraryController.PrepareToPlayMovie(movieKey);
            var intent = new Intent(Activity, typeof(MoviePlayerActivity));
            intent.PutExtra("url", url);
            Activity.StartActivity(intent);
        }

        protected void ShowLoadingIndicator(string message)
        {
            _progressDialog.SetMessage(message);
            _progressDialog.Show();
        }

        protected void HideLoadingIndicator()
        {
            _progressDialog.Hide();
        }

        private void InitializeLoadingIndicator()
        {
            _progressDialog = new ProgressDialog(Activity);
            _progressDialog.Indeterminate = true;
            _progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            // The spinner is not cancelable, so the Back key cannot close it and only
            // HideLoadingIndicator does.
            _progressDialog.SetCancelable(false);
        }
    }
}
