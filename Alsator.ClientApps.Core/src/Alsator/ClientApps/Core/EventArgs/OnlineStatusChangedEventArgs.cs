/*
 * Event data saying whether the server connection is up. The parameterless constructor leaves the
 * flag false.
 */
namespace Alsator.ClientApps.Core.EventArgs
{
    public class OnlineStatusChangedEventArgs : System.EventArgs
    {
        public OnlineStatusChangedEventArgs() {}

        public OnlineStatusChangedEventArgs(bool isConnected)
        {
            IsConnectedToAlsatorServer = isConnected;
        }

        public bool IsConnectedToAlsatorServer { get; set; }
    }
}
