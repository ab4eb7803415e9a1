/*
 * Application-wide controller contract that exposes the default download code, the application
 * state and the online status, each with its own change event. FileSystemLogHandler reads
 * IsConnectedToAlsatorServer to choose between the app's own log upload and Loggly.
 */
using System;
using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Core.Interfaces
{
    public delegate void ApplicationStateChangedEventHandler(ApplicationStateEventArgs args);

    public interface IAppController : IController
    {
        event EventHandler DefaultDownloadCodeChanged;
        event ApplicationStateChangedEventHandler ApplicationStateChanged;
        event OnlineStatusChangedEventHandler OnlineStatusChanged;
        void Intialize();
        string DefaultDownloadCode { get; set; }
        ApplicationState ApplicationState { get; set; }
        bool IsConnectedToAlsatorServer { get; }
    }
}
