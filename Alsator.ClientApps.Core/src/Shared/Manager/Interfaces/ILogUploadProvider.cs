/*
 * Sends one log entry; FileSystemLogHandler deletes the log file only when the callback receives
 * true.
 */
using System;
using Shared.ViewModels.Logging;

namespace Shared.Manager.Interfaces
{
    public interface ILogUploadProvider
    {
        void UploadLog(LogEntry entry, Action<bool> uploadComplete);
    }
}
