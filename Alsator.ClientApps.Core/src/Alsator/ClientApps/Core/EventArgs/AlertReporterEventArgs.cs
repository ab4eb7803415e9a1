/*
 * Describes an alert through seven enum-typed settings. Properties are set after the empty
 * constructor, so any property left unset keeps its enum's default value.
 */
using System;

using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Core.EventArgs
{
    public class AlertReporterEventArgs : System.EventArgs
    {
        public AlertReporterEventArgs() {}

        public AlertEventType AlertEventType { get; set; }
        public AlertCategory AlertCategory { get ; set ; }
        public AlertType AlertType { get ; set ; }
        public ErrorCode ErrorCode { get; set; }
        public AlertLevel AlertLevel { get; set; }
        public AlertPriority AlertPriority { get; set; }
        public AlertTimeout AlertTimeout { get; set; }
    }
}
