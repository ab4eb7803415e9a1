/*
 * Supplies fixed identity strings to the core's application-info interface: a GUID-shaped custom
 * version and the display name.
 */
using Alsator.ClientApps.Core;
using Alsator.ClientApps.Core.Interfaces;

namespace Alsator.ClientApps.Android.Infrastructure
{
	public class AlsatorAndroidApplicationInfoProvider : IApplicationInfoProvider
	{
		public string GetCustomAppVersion()
		{
			return "00000000-0000-0000-0000-000000000000";
		}

		public string GetAppName()
		{
			return "Alsator Android App";
		}
	}
}
