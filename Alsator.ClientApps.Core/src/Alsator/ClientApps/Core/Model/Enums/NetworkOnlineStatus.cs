/*
 * Connectivity kinds: AlsatorWifi, other Wi-Fi, carrier data, or offline.
 */
namespace Alsator.ClientApps.Core.Model.Enums
{
    public enum NetworkOnlineStatus
    {
        AlsatorWifi,
        OtherWifi,
        CarrierDataNetwork,
        Offline
    }
}
