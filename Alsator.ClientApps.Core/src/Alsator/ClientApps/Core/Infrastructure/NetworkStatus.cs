/*
 * Reachability states: not reachable, via carrier data, or via Wi-Fi.
 */
namespace Alsator.ClientApps.Core.Infrastructure
{
    public enum NetworkStatus
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaWiFiNetwork
    }
}
