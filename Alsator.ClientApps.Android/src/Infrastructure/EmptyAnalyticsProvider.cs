/*
 * Satisfies the analytics interface with methods that do nothing, and ignores the application info
 * it is given.
 */
using Alsator.ClientApps.Core;

namespace Alsator.ClientApps.Android.Infrastructure
{
    public class EmptyAnalyticsProvider : IAnalyticsProvider
    {
        public EmptyAnalyticsProvider(IApplicationInfoProvider applicationInfo)
        {

        }

        public void Initialize()
        {
            
        }

        public void TrackScreen(string screenName)
        {
            
        }
    }
}
