/*
 * Serves as the launcher activity, which is also opened by links with the alsator scheme. OnCreate
 * bootstraps the dependency container, marks the app as Starting and copies the mobile number and
 * code from the link into static fields for DownloadMovieFragment. OnStart initializes the app
 * controller and opens either device registration or the main tabs. It then finishes itself.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Alsator.ClientApps.Android.Infrastructure;
using Alsator.ClientApps.Core;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.Model.Enums;
using TinyIoC;
using Android.Net;
using System;
using System.Collections.Generic;

namespace Alsator.ClientApps.Android
{
	[Activity(MainLauncher = true)]
	[IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "alsator")]
	public class InitializeActivity : Activity
	{
		private IAppController _appController;

        // These fields are static, so they outlive this activity, which finishes at once. They
        // stay empty when the app is started without a link.
        public static string MobileNumber = string.Empty;
        public static string DownloadCode = string.Empty;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.InitializingView);
            Initialize();
            ParseUrl();
        }

		protected override void OnStart()
		{
            base.OnStart();

            // The activity finishes once it has started the next one, so this runs once per launch.
            _appController.Intialize();

			var securityController = ContainerManager.Container.Resolve<ISecurityController>();

			// An unregistered device goes to registration first, and a registered one goes
			// straight to the main tabs.
			if (!securityController.IsDeviceRegistered())
			{
				var intent = new Intent(this, typeof(RegisterDeviceActivity));
				StartActivity(intent);
			}
			else
			{
				var intent = new Intent(this, typeof(MainTabActivity));
                StartActivity(intent);
            }
            // Finish takes this activity off the back stack, so Back does not return to the splash
            // screen.
            Finish();
		}
        #region Methods
		private void Initialize()
		{
            WireupDependencies();

            _appController = ContainerManager.Container.Resolve<IAppController>();
            _appController.ApplicationState = ApplicationState.Starting;
		}

		private void WireupDependencies()
		{
			// The core registrations are created first, then the platform ones are added to the
			// same container. Every Resolve call in the app depends on this having run.
			var container = BootStrapper.Initialize();
			PlatformBootStrapper.Initialize(container);
		}

        private void ParseUrl()
        {
            var data = Intent.Data;
            // Only links with the alsator scheme are used, matched case-insensitively; the first
            // two path segments are taken as mobile number and code, and a link with fewer is ignored.
            if (data != null && data.Scheme.ToLower() == "alsator" && data.PathSegments.Count > 1)
            {
                IList<string> pathSegments = data.PathSegments;
                MobileNumber = pathSegments[0];
                DownloadCode = pathSegments[1];
            }
        }

       #endregion
    }
}
