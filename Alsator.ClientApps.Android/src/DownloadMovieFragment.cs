/*
 * Lets the user enter a mobile number and a download code, checks them, then downloads the movie
 * with live progress and offers playback. A small state enum decides which of two containers is
 * visible: the entry form for Validation, the download screen for Progress, and neither for
 * Offline. OnCreateView inflates the layout and hooks the static MainTab events. OnActivityCreated
 * finds the widgets and fills the form from the link values kept by InitializeActivity.
 * ValidateCode runs behind the clock check, and its success callback subscribes
 * HandleDownloadProgressChanged before StartDownload. The Completed and Failed events unsubscribe
 * that handler, and a completed download can later be reset to the form through tab changes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.Model;
using Shared.ViewModels;
using Alsator.ClientApps.Core.Model.Enums;
using Alsator.ClientApps.Android.Infrastructure;
using Alsator.ClientApps.Core;
using Alsator.ClientApps.Core.Infrastructure;

namespace Alsator.ClientApps.Android
{
	public class DownloadMovieFragment : FragmentBase
	{
		/// <summary>
		/// Initial lasts only until the widgets are wired up. Validation shows the entry form,
		/// Progress shows the download screen, and Offline hides both.
		/// </summary>
		enum DownloadsViewState
		{
			Initial,
			Validation,
			Progress,
			Offline
		}

        #region Variables
        /// <summary>
        /// downloadCompleted and _tabResetEnabled are set on Completed. While _tabResetEnabled is
        /// set, choosing Help or Library sets otherTabSelected. The NewTabSelected reset clears all
        /// three flags together.
        /// </summary>
        private bool _tabResetEnabled, otherTabSelected=false, downloadCompleted = false;
        
        /// <summary>
        /// This stays Initial until OnActivityCreated finishes, and that method wires the widgets
        /// only while the state is still Initial.
        /// </summary>
        DownloadsViewState _downloadsViewState = DownloadsViewState.Initial;

        private IAppController _appController;

        private IDownloadController _downloadController;

		/// <summary>
		/// _view is assigned in OnCreateView; OnActivityCreated and every handler below look up
		/// their widgets through it.
		/// </summary>
		private View _view;

		// screens container
		private LinearLayout _downloadView;
		/// <summary>
		/// These are the two containers that SetStateAndUpdateView shows and hides.
		/// </summary>
		private LinearLayout _downloadingView;

		// downloading view

		private MovieDetailsViewModel _movie;

		private ProgressBar _progressBar;
		private ImageView _playButton;
		private TextView _downloadTime;
		private TextView _downloadPercent;
		private ImageView _cancelButton;
		private ImageView _posterImage;

        #endregion
        /// <summary>
        /// Both controllers are resolved from the container, so it must already be wired up, as
        /// InitializeActivity does in OnCreate.
        /// </summary>
        public DownloadMovieFragment()
        {
            _appController = ContainerManager.Container.Resolve<IAppController>();

            _downloadController = ContainerManager.Container.Resolve<IDownloadController>();
        }

        #region method
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // The state leaves Initial at the end of this block. A second OnActivityCreated on the
            // same instance therefore skips the lookups and keeps the handlers attached the first
            // time, so each Click handler is added only once.
            if (_downloadsViewState == DownloadsViewState.Initial)
            {
                _downloadView = _view.FindViewById<LinearLayout>(Resource.Id.download_view);
                _downloadingView = _view.FindViewById<LinearLayout>(Resource.Id.downloading_view);

                _progressBar = _view.FindViewById<ProgressBar>(Resource.Id.my_progress);
                _downloadTime = _view.FindViewById<TextView>(Resource.Id.download_status);
                _downloadPercent = _view.FindViewById<TextView>(Resource.Id.download_percent);
                _cancelButton = _view.FindViewById<ImageView>(Resource.Id.cancel_button);
                _cancelButton.Click += CancelDownload;
                _posterImage = _view.FindViewById<ImageView>(Resource.Id.imageView);

                var validateButton = _view.FindViewById<ImageView>(Resource.Id.validate_button);
                validateButton.Click += ValidateCode;

                _playButton = _view.FindViewById<ImageView>(Resource.Id.play_button);
                _playButton.Click += PlayMovie;

                // These are the values InitializeActivity.ParseUrl took from an alsator link, or
                // empty strings when the app was opened without one.
                _view.FindViewById<EditText>(Resource.Id.mobile_text).Text = InitializeActivity.MobileNumber;
                _view.FindViewById<EditText>(Resource.Id.code_text).Text = InitializeActivity.DownloadCode;

                // The switch to the entry form is posted to the UI thread, and the state is stored
                // at once.
                SetStateAndUpdateView(DownloadsViewState.Validation);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // attachToRoot is false, so the layout is returned for the fragment to place rather
            // than added to container here.
            _view = inflater.Inflate(Resource.Layout.DownloadMovieView, container, false);

            

            // The reset waits for two things: a completed download, and a later choice of Help or
            // Library. For example, Completed sets downloadCompleted and _tabResetEnabled, then
            // choosing Help sets otherTabSelected, and the next NewTabSelected event brings back
            // the entry form.
            MainTab.NewTabSelected += delegate(object o, EventArgs e) {
                //Following condition checks whether download is completed, if yes then it resets the download view and downloads screen
                if (downloadCompleted == true && otherTabSelected == true)
                {
                    otherTabSelected = false;
                    _tabResetEnabled = false;
                    downloadCompleted = false;
                    SetStateAndUpdateView(DownloadsViewState.Validation);
                    // The controllers are resolved again from the container as part of the reset.
                    _appController = ContainerManager.Container.Resolve<IAppController>();
                    _downloadController = ContainerManager.Container.Resolve<IDownloadController>();
                
                    // These lines restore the widgets that the Completed branch hid, and hide the
                    // play button it showed again.
                    _cancelButton.Visibility = ViewStates.Visible;
                    _progressBar.Visibility = ViewStates.Visible;
                    _view.FindViewById<ImageView>(Resource.Id.play_button).Visibility = ViewStates.Gone;
                    _downloadTime.Visibility = ViewStates.Visible;
                    _downloadPercent.Visibility = ViewStates.Visible;
                }
                    
                // The Help and Library handlers are attached inside the NewTabSelected handler,
                // each time it runs. They only mark otherTabSelected after _tabResetEnabled has
                // been set by a completed download.
                MainTab.HelpTabSelected += delegate (object ob, EventArgs ev) {
                    if (_tabResetEnabled == true)
                        otherTabSelected = true;
                };
                
                MainTab.LibraryTabSelected += delegate(object obj, EventArgs eve) {
                    if (_tabResetEnabled == true)
                        otherTabSelected = true;
                };
                
            };

            return _view;
        }

        private void CancelDownload(object sender, EventArgs e)
        {
            // Unsubscribed first, so the cancelled download is not reported as failed.
            _downloadController.DownloadProgressChanged -= HandleDownloadProgressChanged;
            // After the active download is cancelled, the screen returns to the entry form; the
            // progress bar keeps its last value.
            _downloadController.CancelActiveDownload();
            SetStateAndUpdateView(DownloadsViewState.Validation);
        }

        /// <summary>
        /// Rejects empty or malformed input locally before anything is sent to the download
        /// controller.
        /// </summary>
        private void ValidateCode(object sender, EventArgs e)
        {
            string mobileNo = _view.FindViewById<EditText>(Resource.Id.mobile_text).Text;
            string code = _view.FindViewById<EditText>(Resource.Id.code_text).Text;

            // An empty or whitespace-only field in either box gives the EnterCode alert.
            if (string.IsNullOrWhiteSpace(mobileNo) || string.IsNullOrWhiteSpace(code))
            {
                _alertReporter.ReportAlert(AlertCategory.Info, AlertType.Inline, ErrorCode.EnterCode, AlertLevel.High);
                return;
            }

            long temp = 0;
            // The mobile number must be exactly ten characters, of any kind, and the code must
            // parse as a long, whose value is then discarded. For example, the code "4711" passes
            // but "47a1" gives InvalidCode.
            if (mobileNo.Length != 10 || !long.TryParse(code, out temp))
            {
                _alertReporter.ReportAlert(AlertCategory.Info, AlertType.Inline, ErrorCode.InvalidCode, AlertLevel.High);
                return;
            }

            // The validation call starts only once the device clock is accepted. Otherwise the
            // base class shows its dialog, and Retry checks again with this same lambda.
            CheckAgainstClockTampering(() =>
            {
                try
                {
                    // The callback may arrive off the UI thread, so every branch marshals back
                    // with RunOnUiThread; once the user has left, Activity is null and it is dropped.
                    _downloadController.ValidateAsync(mobileNo, code, (result) =>
                    {
                        // On success, the widgets and _movie are updated on the UI thread.
                        if (result.IsSuccess)
                        {
                            this.Activity?.RunOnUiThread(() =>
                            {
                                _movie = result.Result.MovieDetails;

                                // Free space is checked before switching to Progress, so on
                                // failure the user stays on the form with only an alert.
                                if (!IsEnoughFreeSpaceAvailable(_movie))
                                {
                                    HideLoadingIndicator();
                                    _alertReporter.ReportAlert(AlertCategory.Info, AlertType.Inline, ErrorCode.NotEnoughFreeSpace, AlertLevel.High);
                                    return;
                                }

                                // The download screen is shown before the poster and title are
                                // filled in.
                                SetStateAndUpdateView(DownloadsViewState.Progress);

                                // Loads the poster image from disk.
                                Bitmap poster = BitmapFactory.DecodeFile(result.Result.InProgressImagePath);
                                ImageView imgView = _view.FindViewById<ImageView>(Resource.Id.imageView);
                                imgView.SetImageBitmap(poster);
                                _view.FindViewById<TextView>(Resource.Id.movie_titile).Text = _movie.Title;

                                // Subscribed before StartDownload so the first progress events are
                                // not missed; it is unsubscribed again on Completed or Failed.
                                _downloadController.DownloadProgressChanged += HandleDownloadProgressChanged;
                                // StartDownload receives the same mobile number and code that were
                                // validated, the movie details, and the poster path.
                                _downloadController.StartDownload(mobileNo, code, _movie, result.Result.InProgressImagePath);
                                // to hide the soft keyboard. Soft-keyboard was never getting removed
                                InputMethodManager imm = (InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService);
                                imm.HideSoftInputFromWindow(_view.FindViewById<EditText>(Resource.Id.code_text).WindowToken, HideSoftInputFlags.NotAlways);

                                HideLoadingIndicator();
                            });
                        }
                        else
                        {
                            // Any unsuccessful result is reported with the same EnterCode alert as
                            // an empty field.
                            this.Activity?.RunOnUiThread(() =>
                            {
                                HideLoadingIndicator();
                                _alertReporter.ReportAlert(AlertCategory.Info, AlertType.Inline, ErrorCode.EnterCode, AlertLevel.High);
                            });
                        }
                    });

                    // The spinner is shown after ValidateAsync has been called, and each branch of
                    // the callback hides it again.
                    ShowLoadingIndicator("Validating...");
                }
                catch (Exception)
                {
                    // Only exceptions thrown while starting the call land here; any failure inside
                    // the callback is handled by the callback's own branches.
                    HideLoadingIndicator();
                    _alertReporter.ReportAlert(AlertCategory.Info, AlertType.Burnt, ErrorCode.EnterCode, AlertLevel.High);
                }
            });
        }

        /// <summary>
        /// Updates the progress widgets for each DownloadProgressChanged event. On Completed or
        /// Failed it also unsubscribes itself and changes the screen.
        /// </summary>
        private void HandleDownloadProgressChanged(object sender, EventArgs e)
        {
            this.Activity?.RunOnUiThread(() =>
            {
                var args = e as DownloadProgressEventArgs;
                // The float division avoids integer division, which would give 0 until the end.
                // For example, 250 of 1000 bytes gives 0.25 * 100 = 25.
                this._progressBar.Progress = (int)((float)args.BytesReceived / args.TotalBytesToReceive * 100);
                // mm:ss, with the hours in front from one hour on, e.g. 1:05:00.
                this._downloadTime.Text = args.TimeRemaining.ToString(args.TimeRemaining.TotalHours >= 1 ? "h\\:mm\\:ss" : "mm\\:ss");
                // The same percentage is recomputed, so beside the time the text reads, for
                // example, "05:30 / 25%".
                this._downloadPercent.Text = " / " + (int)((float)args.BytesReceived / args.TotalBytesToReceive * 100) + "%";

                switch (args.DownloadStatus)
                {
                    // Only the field is set to Validation here, without SetStateAndUpdateView, so
                    // the download screen stays visible with just the poster, the title and the
                    // play button. The flags make the next tab round trip reset the screen.
                    case DownloadStatus.Completed: // save success
                        downloadCompleted = true;
                        _tabResetEnabled = true;
                        _downloadsViewState = DownloadsViewState.Validation;
                        _downloadController.DownloadProgressChanged -= HandleDownloadProgressChanged;
                        _cancelButton.Visibility = ViewStates.Gone;
                        _progressBar.Visibility = ViewStates.Gone;
                        _view.FindViewById<ImageView>(Resource.Id.play_button).Visibility = ViewStates.Visible;
                        _downloadTime.Visibility = ViewStates.Gone;
                        _downloadPercent.Visibility = ViewStates.Gone;
                        break;

                    // The screen returns to the form and the bar is zeroed, so the next download
                    // starts from an empty bar.
                    case DownloadStatus.Failed: // download error
                        SetStateAndUpdateView(DownloadsViewState.Validation);
                        _downloadController.DownloadProgressChanged -= HandleDownloadProgressChanged;
                        _progressBar.Progress = 0;
                        _alertReporter.ReportAlert(AlertCategory.Info, AlertType.Inline, ErrorCode.DownloadFailed, AlertLevel.High);
                        break;
                }
            });
        }

        /// <summary>
        /// The state is stored at once while the view change is posted to the UI thread, so callers
        /// see the new state before the screen updates; a fragment whose activity is gone (still
        /// called through the static tab events) only stores it.
        /// </summary>
        private void SetStateAndUpdateView(DownloadsViewState viewState)
        {
            _downloadsViewState = viewState;

            this.Activity?.RunOnUiThread(() =>
            {
                // The field is read when the posted action runs, so if the state changes again
                // before then, the latest state is shown. Initial has no case and leaves both
                // containers as they are.
                switch (_downloadsViewState)
                {
                    case DownloadsViewState.Validation:
                        _downloadView.Visibility = ViewStates.Visible;
                        _downloadingView.Visibility = ViewStates.Gone;
                        break;

                    case DownloadsViewState.Progress:
                        _downloadView.Visibility = ViewStates.Gone;
                        _downloadingView.Visibility = ViewStates.Visible;
                        break;

                    case DownloadsViewState.Offline:
                        _downloadView.Visibility = ViewStates.Gone;
                        _downloadingView.Visibility = ViewStates.Gone;
                        break;
                }
            });
        }

        /// <summary>
        /// Shows the form when the app controller reports a connection to the server, and otherwise
        /// the Offline state, which hides both containers.
        /// </summary>
        private void CheckOnlineStatusAndSetView()
        {
            if (_appController.IsConnectedToAlsatorServer)
                SetStateAndUpdateView(DownloadsViewState.Validation);
            else
                SetStateAndUpdateView(DownloadsViewState.Offline);
        }

        /// <summary>
        /// Only the visible state changes here; the download flags and any progress subscription
        /// are left as they are.
        /// </summary>
        public void ResetView()
        {
            SetStateAndUpdateView(DownloadsViewState.Validation);
        }

        /// <summary>
        /// The movie's reported size plus a 100 MB margin (104,857,600 bytes) must be strictly
        /// below the free space. For example, a 500 MB file needs more than 600 MB free.
        /// </summary>
        private bool IsEnoughFreeSpaceAvailable(MovieDetailsViewModel viewmodel)
        {
            var filePathProvider = ContainerManager.Container.Resolve<ILocalFilePathProvider>();
            // add a buffer of 100 MB to the size estimate thrown from the server. this is to be on the safe side.
            if ((ulong)viewmodel.FileSizeInBytes + (100 * 1024 * 1024) < filePathProvider.GetFreeSpaceInBytes())
                return true;

            return false;
        }

        /// <summary>
        /// _movie is assigned when validation succeeds, and the play button is shown only after a
        /// Completed event.
        /// </summary>
        void PlayMovie(object sender, EventArgs e)
        {
            PlayMovie(_movie.Key);
        }
        #endregion
    }
}
