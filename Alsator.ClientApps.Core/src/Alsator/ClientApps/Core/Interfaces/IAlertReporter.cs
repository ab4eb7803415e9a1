/*
 * Contract for raising alerts, either from an exception or from an explicit category, type, code
 * and level. Alerts are cleared by category, and listeners are notified through AlertStateChanged.
 */
using System;
using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Core.Interfaces
{
    public delegate void AlertReporterEventHandler(AlertReporterEventArgs args);

    public interface IAlertReporter
    {
        event AlertReporterEventHandler AlertStateChanged;
        void ReportAlert(Exception exception);
        void ReportAlert(AlertCategory category, AlertType type, ErrorCode errorCode, AlertLevel level);
        void ClearAlert(AlertCategory category);
    }
}
