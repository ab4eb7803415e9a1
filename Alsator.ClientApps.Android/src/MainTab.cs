/*
 * Static relay for tab selection. Any code may subscribe to the three events, and each Raise
 * method invokes its subscribers with null sender and null arguments, doing nothing when none are
 * attached.
 */
using System;

namespace Alsator.ClientApps.Android
{
	static class MainTab
	{
		public static event EventHandler NewTabSelected;

		public static event EventHandler HelpTabSelected;

		public static event EventHandler LibraryTabSelected;

		public static void RaiseNewTabSelectedEvent()
		{
			if (NewTabSelected != null)
			{
				NewTabSelected (null, null);
			}
		}

		public static void RaiseLibraryTabSelectedEvent()
		{
			if (LibraryTabSelected != null)
			{
				LibraryTabSelected (null, null);
			}
		}

		public static void RaiseHelpTabSelectedEvent()
		{
			if (HelpTabSelected != null)
			{
				HelpTabSelected (null, null);
			}
		}
	}
}
