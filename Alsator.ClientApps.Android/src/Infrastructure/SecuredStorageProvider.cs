/*
 * Stores nothing: StoreDataSecurely discards its input, and GetDataSecurely returns null for every
 * key.
 */
using Alsator.ClientApps.Core.Interfaces;

namespace Alsator.ClientApps.Android.Infrastructure
{
    public class SecuredStorageProvider : ISecuredStorageProvider
    {
        public void StoreDataSecurely(string key, string value)
        {
        }

        public string GetDataSecurely(string key)
        {
            return null;
        }
    }
}
