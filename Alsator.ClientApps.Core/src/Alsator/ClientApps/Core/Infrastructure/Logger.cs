/*
 * Builds a LogEntry with UTC time and OS version, serializes it with Json.NET, encrypts the JSON
 * through the app-data provider and writes it to a new file. SetLoggingContext stores a type and
 * method name on the instance, which the overloads without them fill in, so it must be called
 * first or those entries carry nulls; as the instance is registered as a singleton, every caller
 * shares and can overwrite that context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Alsator.ClientApps.Core.Interfaces;
using Newtonsoft.Json;
using Shared.ViewModels.Logging;

namespace Alsator.ClientApps.Core.Infrastructure
{
    /// <summary>
    /// Writes each entry as an encrypted JSON LogEntry, one file per entry, into the app data
    /// "logs" folder, where FileSystemLogHandler picks it up for upload.
    /// </summary>
    public class Logger : ILogger
    {
        /// <summary>
        /// Static, so one value serves every Logger instance, and a change affects only entries
        /// written afterwards.
        /// </summary>
        public static string LogEncryptionKey = "<LOG_ENCRYPTION_KEY>";

        #region Data Members
        private readonly string _logFolder;
        private readonly IAppDataEncryptionProvider _appDataEncryptionProvider;
        private Type _contextType;
        private string _contextMethodName;
        #endregion

        #region Constructor
        public Logger(ILocalFilePathProvider localFilePathProvider, IAppDataEncryptionProvider appDataEncryptionProvider)
        {
            _appDataEncryptionProvider = appDataEncryptionProvider;
            _logFolder = Path.Combine(localFilePathProvider.GetAppDataFolderPath(), "logs");
        }
        #endregion

        #region Public Methods
        public void Log(Type type, string methodName, LogLevel logLevel, string message, LogCategory category = LogCategory.None)
        {
            var entry = new LogEntry
            {
                Type = type,
                MethodName = methodName,
                Message = message,
                LogLevel = logLevel,
                LogCategory = category,
                GeneratedOn = DateTime.UtcNow.ToString("o"),
                SystemInfo = Environment.OSVersion.ToString()
            };
            var encrypted = _appDataEncryptionProvider.Encrypt(JsonConvert.SerializeObject(entry), LogEncryptionKey, new List<string> { "ErrorMessage" });
            // CreateDirectory does nothing when the folder exists, so calling it per entry
            // recreates a folder removed since the constructor ran.
            Directory.CreateDirectory(_logFolder);
            // A new GUID per file keeps entries from overwriting each other; the names carry no
            // order, so GeneratedOn, in round-trip "o" format, is what orders entries.
            File.WriteAllText(Path.Combine(_logFolder, Guid.NewGuid().ToString()), encrypted);
        }

        public void SetLoggingContext(Type type, string methodName)
        {
            _contextType = type;
            _contextMethodName = methodName;
        }

        public void Log(LogLevel logLevel, string message, LogCategory category = LogCategory.None)
        {
            Log(_contextType, _contextMethodName, logLevel, message, category);
        }

        public void Info(string message, LogCategory category = LogCategory.None)
        {
            Log(LogLevel.Info, message, category);
        }

        public void Error(string message, LogCategory category = LogCategory.None)
        {
            Log(LogLevel.Error, message, category);
        }
        #endregion
    }
}
