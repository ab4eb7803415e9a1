/*
 * Turns each alert report or clear into an AlertReporterEventArgs and passes it to
 * AlertStateChanged through Raise; when nothing is subscribed the report is dropped, and nothing
 * is kept between calls.
 */
using System;
using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Exceptions;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Core
{
    /// <summary>
    /// Hands every reported alert to the subscribers of AlertStateChanged.
    /// </summary>
    public class AlertReporter : IAlertReporter
    {
        public event AlertReporterEventHandler AlertStateChanged;

        public void ReportAlert(Exception exception)
        {
            var applicationException = exception as AlsatorApplicationException;
            // An exception of any other type, or null, maps to ErrorCode.GenericFailure; an
            // exception is always reported as Application, Unknown and Error.
            var errorCode = applicationException != null ? applicationException.ErrorCode : ErrorCode.GenericFailure;
            ReportAlert(AlertCategory.Application, AlertType.Unknown, errorCode, AlertLevel.Error);
        }

        public void ReportAlert(AlertCategory category, AlertType type, ErrorCode errorCode, AlertLevel level)
        {
            Raise(new AlertReporterEventArgs { AlertEventType = AlertEventType.Added, AlertCategory = category, AlertType = type, ErrorCode = errorCode, AlertLevel = level });
        }

        public void ClearAlert(AlertCategory category)
        {
            // A Removed event sets only the category; type, error code and level keep their
            // default values.
            Raise(new AlertReporterEventArgs { AlertEventType = AlertEventType.Removed, AlertCategory = category });
        }

        private void Raise(AlertReporterEventArgs args)
        {
            // Copying the delegate first keeps an unsubscribe between the check and the call from
            // leaving null to invoke.
            var handler = AlertStateChanged;
            if (handler != null)
            {
                handler(args);
            }
        }
    }
}
