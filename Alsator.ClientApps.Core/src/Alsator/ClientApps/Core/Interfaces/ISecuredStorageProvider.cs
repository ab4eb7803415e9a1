/*
 * Stores and reads string values by key in secure storage.
 */
namespace Alsator.ClientApps.Core.Interfaces
{
    public interface ISecuredStorageProvider
    {
        void StoreDataSecurely(string key, string value);
        string GetDataSecurely(string key);
    }
}
