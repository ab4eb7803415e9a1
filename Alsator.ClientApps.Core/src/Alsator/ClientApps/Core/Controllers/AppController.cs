/*
 * Keeps the default download code and the application state, and raises the matching event on
 * every assignment, even one that repeats the current value. Connectivity is not stored but
 * checked through the device agent's ping at each read. Intialize resolves from
 * ContainerManager.Container, so it must run after BootStrapper.Initialize has set it.
 */
using System;
using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.Model.Enums;
using Shared.Manager.Interfaces;

namespace Alsator.ClientApps.Core.Controllers
{
    public class AppController : IAppController
    {
        #region Data Members
        private readonly IDeviceAgent _deviceAgent;
        private string _defaultDownloadCode;
        private ApplicationState _applicationState;
        #endregion

        #region Events
        public event EventHandler DefaultDownloadCodeChanged;
        public event ApplicationStateChangedEventHandler ApplicationStateChanged;
        public event OnlineStatusChangedEventHandler OnlineStatusChanged;
        #endregion

        #region Constructor
        public AppController(IDeviceAgent deviceAgent)
        {
            _deviceAgent = deviceAgent;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Starts the log upload; the handler is resolved here since it depends on this controller.
        /// </summary>
        public void Intialize()
        {
            ContainerManager.Container.Resolve<ILogHandler>().Initialize();
        }

        public string DefaultDownloadCode
        {
            get { return _defaultDownloadCode; }
            set
            {
                _defaultDownloadCode = value;
                if (DefaultDownloadCodeChanged != null)
                {
                    // Subscribers get EventArgs.Empty and read the new code from the property.
                    DefaultDownloadCodeChanged(this, System.EventArgs.Empty);
                }
            }
        }

        public ApplicationState ApplicationState
        {
            get { return _applicationState; }
            set
            {
                _applicationState = value;
                if (ApplicationStateChanged != null)
                {
                    // This event instead carries the new state in its arguments.
                    ApplicationStateChanged(new ApplicationStateEventArgs(value));
                }
            }
        }

        /// <summary>
        /// Pings the server on every read, so a server that came up is seen at once.
        /// </summary>
        public bool IsConnectedToAlsatorServer
        {
            // A null ping result means not connected; any other result means connected.
            get { return _deviceAgent.PingAlsatorServer() != null; }
        }
        #endregion
    }
}
