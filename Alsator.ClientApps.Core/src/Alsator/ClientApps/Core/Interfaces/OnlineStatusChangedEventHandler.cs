/*
 * Handler type for IAppController.OnlineStatusChanged, which receives the event's arguments.
 */
using Alsator.ClientApps.Core.EventArgs;

namespace Alsator.ClientApps.Core.Interfaces
{
    public delegate void OnlineStatusChangedEventHandler(OnlineStatusChangedEventArgs args);
}
