/*
 * Produces a device identifier from the first Ethernet interface's MAC address, or a fixed
 * fallback string when no such interface is found.
 */
using System.Net.NetworkInformation;

namespace Alsator.ClientApps.Core.Infrastructure
{
    public class DeviceUtilities
    {
        /// <summary>
        /// Gets the unique key (MAC address) for the device.
        /// </summary>
        /// <returns>The unique key (MAC address) for the device.</returns>
        public static string GetUniqueKey()
        {
            var key = GetNicId();
            return key ?? FallbackUniqueKey;
        }

        static string GetNicId()
        {
            NetworkInterface[] nis = null;
            // Any failure while listing interfaces is swallowed and leaves nis null, which leads
            // to the fallback key.
            try
            {
                nis = NetworkInterface.GetAllNetworkInterfaces();
            }
            catch (System.Exception)
            {
            }

            if (nis != null)
            {

                foreach (var ni in nis)
                {
                    // Only Ethernet interfaces are considered, and the first one found wins even
                    // if its address is empty; that gives "" rather than null, so the fallback is
                    // not used.
                    if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                    {
                        System.Net.NetworkInformation.PhysicalAddress address = ni.GetPhysicalAddress();
                        // Bytes 00 1A 2B become "00-1A-2B": uppercase hex pairs joined by hyphens.
                        return System.BitConverter.ToString(address.GetAddressBytes());
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Used only when GetNicId returns null.
        /// </summary>
        private static string FallbackUniqueKey = "541d7205c31e487a9525d08e1306d1d6";
    }
}
