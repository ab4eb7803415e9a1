/*
 * One log record: its origin, level, category, text, timestamp and system info.
 * FileSystemLogHandler reads it from disk and stamps AppName on it before upload.
 */
using System;
using Shared.Manager.Interfaces;

namespace Shared.ViewModels.Logging
{
    public class LogEntry
    {
        public Type Type { get; set; }
        public string MethodName { get; set; }
        public string Message { get; set; }
        public LogLevel LogLevel { get; set; }
        public LogCategory LogCategory { get; set; }
        public string GeneratedOn { get; set; }
        public string SystemInfo { get; set; }
        public string AppName { get; set; }

    }
}
