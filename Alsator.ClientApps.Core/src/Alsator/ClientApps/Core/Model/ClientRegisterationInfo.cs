/*
 * Carries a device key and an account key as plain strings.
 */
namespace Alsator.ClientApps.Core.Model
{
    public class ClientRegisterationInfo
    {
        public string DeviceKey { get; set; }
        public string AccountKey { get; set; }
    }
}
