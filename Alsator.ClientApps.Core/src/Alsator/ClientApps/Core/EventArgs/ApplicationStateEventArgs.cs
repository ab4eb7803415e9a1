/*
 * Event data holding one ApplicationState, set in the constructor and read-only outside because
 * the setter is private.
 */
using System;

using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Core.EventArgs
{
    public class ApplicationStateEventArgs : System.EventArgs
    {
        public ApplicationStateEventArgs(ApplicationState state)
        {
            ApplicationState = state;
        }

        public ApplicationState ApplicationState { get; private set; }
    }
}
