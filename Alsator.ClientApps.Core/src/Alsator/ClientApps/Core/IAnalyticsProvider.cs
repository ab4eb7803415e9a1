/*
 * Contract for analytics: set up through Initialize, then record viewed screens by name.
 */
namespace Alsator.ClientApps.Core
{
    public interface IAnalyticsProvider
    {
        void Initialize();
        void TrackScreen(string screenName);
    }
}
