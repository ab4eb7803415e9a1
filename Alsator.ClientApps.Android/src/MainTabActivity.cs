/*
 * Hosts three action-bar tabs, each of which shows one of three layout containers, hides the rest
 * and raises its own MainTab event. It also shows an alert dialog for each AlertStateChanged
 * raised by the container's IAlertReporter between OnCreate and OnDestroy. The dialog text is
 * looked up from the error code and alert type.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Alsator.ClientApps.Core;
using Alsator.ClientApps.Core.Interfaces;

namespace Alsator.ClientApps.Android
{
    [Activity]
    public class MainTabActivity : Activity
    {
        #region Variables

        /// <summary>
        /// Positions in this list are the tab indexes AddTab uses: 0 new, 1 library, 2 help.
        /// </summary>
        List<LinearLayout> _fragmentContainers = new List<LinearLayout>();
        private IAlertReporter _alertReporter;
        /// <summary>
        /// Kept so OnDestroy can remove this same delegate; unsubscribing a fresh lambda would
        /// leave the original attached.
        /// </summary>
        private AlertReporterEventHandler _showAlert;
        #endregion
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.MainTab);

            _fragmentContainers.Add(FindViewById<LinearLayout>(Resource.Id.FragmentContainerDownloadMovie));
            _fragmentContainers.Add(FindViewById<LinearLayout>(Resource.Id.FragmentContainerMyLibrary));
           _fragmentContainers.Add(FindViewById<LinearLayout>(Resource.Id.FragmentContainerHelp));

            ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
            // The index must match the order the containers were added in above; the icon
            // argument is unused.
            AddTab("New", 0, 0);
            AddTab("My Library", 0, 1);
            AddTab("Help", 0, 2);

            // Subscribes to a container-resolved reporter until OnDestroy, so a destroyed activity
            // shows no alerts.
            _alertReporter = ContainerManager.Container.Resolve<IAlertReporter>();
            _showAlert = args =>
            {
                var alert = new AlertDialog.Builder(this).Create();
                var alertItem = AlertUtils.GetLocalizedErrorStringForError(args.ErrorCode, args.AlertType);
                alert.SetMessage(alertItem.Message);
                alert.SetTitle(alertItem.Title);
                // Dismisses only this dialog; no other action follows.
                alert.SetButton("Ok", (o, e) => alert.Dismiss());
                alert.Show();
            };
            _alertReporter.AlertStateChanged += _showAlert;
        }

        protected override void OnDestroy()
        {
            _alertReporter.AlertStateChanged -= _showAlert;
            base.OnDestroy();
        }

        /// <summary>
        /// The index picks both the MainTab event to raise and the container to show, so it must be
        /// 0 to 2.
        /// </summary>
        private void AddTab(string tabText, int iconResourceId, int index)
        {
            var tab = this.ActionBar.NewTab();
            // A tab can carry several TabSelected handlers: the event one is added first, then the
            // visibility one below.
            if (index == 0)
            {
                tab.TabSelected += (sender, e) => MainTab.RaiseNewTabSelectedEvent();
            }
            if (index == 1)
            {
                tab.TabSelected += (sender, e) => MainTab.RaiseLibraryTabSelectedEvent();
            }
            if (index == 2)
            {
                tab.TabSelected += (sender, e) => MainTab.RaiseHelpTabSelectedEvent();
            }
            tab.SetText(tabText);
            // Hiding every container first and then showing this one leaves exactly one visible.
            tab.TabSelected += (sender, e) =>
            {
                HideAllContainers();
                _fragmentContainers[index].Visibility = ViewStates.Visible;
            };
            ActionBar.AddTab(tab);
            
        }

        private void HideAllContainers()
        {
            for (int i = 0; i < _fragmentContainers.Count; i++)
            {
                // Gone also frees the container's layout space, unlike Invisible.
                _fragmentContainers[i].Visibility = ViewStates.Gone;
            }
        }
    }
}
