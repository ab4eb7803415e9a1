/*
 * Server calls that ping and register this client, returning device and account keys either
 * synchronously or through a callback.
 */
using Alsator.ClientApps.Core.Infrastructure;

namespace Alsator.ClientApps.Core.Interfaces
{
    public interface IDeviceAgent
    {
        string PingAlsatorServer();
        void RegisterClientApp(out string deviceKey, out string accountKey);
        void RegisterClientAppAsync(System.Action<CallbackResult<Model.ClientRegisterationInfo>> callback);
    }
}
