/*
 * Logging contract with a level, a message and a category that defaults to None. The type and
 * method are passed with each call or set through SetLoggingContext.
 */
using System;
using Shared.ViewModels.Logging;

namespace Alsator.ClientApps.Core.Interfaces
{
    public interface ILogger
    {
        void Log(Type type, string methodName, LogLevel logLevel, string message, LogCategory category = LogCategory.None);
        void SetLoggingContext(Type type, string methodName);
        void Log(LogLevel logLevel, string message, LogCategory category = LogCategory.None);
        void Info(string message, LogCategory category = LogCategory.None);
        void Error(string message, LogCategory category = LogCategory.None);
    }
}
