using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using Alsator.ClientApps.Core.Interfaces;
using Shared.Manager;
using Shared.Manager.Interfaces;
using Shared.ViewModels.Logging;

namespace Alsator.ClientApps.Core.Infrastructure
{
    /// <summary>
    /// Uploads every file in the app data "logs" folder, one file per entry, and deletes each file
    /// only after a successful upload.
    /// </summary>
    public class FileSystemLogHandler : ILogHandler
    {
        private readonly string _logFolder;
        private readonly string _appName;
        private readonly IAppDataEncryptionProvider _appDataEncryptionProvider;
        private readonly ILogUploadProvider _logglyLogUploadProvider;
        private readonly ILogUploadProvider _alsatorLogUploadProvider;
        private readonly IAppController _appController;
        private readonly ConcurrentDictionary<string, bool> _pendingUploads = new ConcurrentDictionary<string, bool>();
        private Timer _timer;

        /// <summary>
        /// Both uploaders are created here rather than injected, so the choice between them is
        /// fixed to these two classes.
        /// </summary>
        public FileSystemLogHandler(ILocalFilePathProvider localFilePathProvider, IAppDataEncryptionProvider appDataEncryptionProvider, IApplicationInfoProvider applicationInfo, IAppController appController)
        {
            _appDataEncryptionProvider = appDataEncryptionProvider;
            _appController = appController;
            _logglyLogUploadProvider = new LogglyLogUploadProvider();
            _alsatorLogUploadProvider = new AlsatorLogUploadProvider();
            _logFolder = Path.Combine(localFilePathProvider.GetAppDataFolderPath(), "logs");
            _appName = applicationInfo.GetAppName();
        }

        /// <summary>
        /// One-shot timer with no period: the first scan runs after one second, and each scan
        /// schedules the next itself, so scans never overlap.
        /// </summary>
        public void Initialize()
        {
            // The field holds the timer reference; replacing it on each scan keeps the current one
            // from being collected.
            _timer = new Timer(state => { ScanAndUploadLogs(); }, null, 1000, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread; a file that cannot be read or parsed (locked, empty or
        /// corrupt) is left for a later scan, and the next timer is always created.
        /// </summary>
        private void ScanAndUploadLogs()
        {
            // Next scan is 60*1000/2 = 30000 ms after this one finishes, not every 30 seconds on
            // the clock.
            const int oneMinuteInMilliSeconds = 60*1000;

            var logFolder = new DirectoryInfo(_logFolder);
            // A missing folder is not an error; the scan is simply rescheduled.
            if (logFolder.Exists)
            {
                foreach (var file in logFolder.GetFiles())
                {
                    try
                    {
                        UploadLog(file.FullName);
                    }
                    catch (Exception)
                    {
                        // Left for a later scan.
                    }
                }
            }

            _timer = new Timer(state => { ScanAndUploadLogs(); }, null, oneMinuteInMilliSeconds/2, Timeout.Infinite);
        }

        private void UploadLog(string fullPath)
        {
            // File text is the encrypted JSON of a LogEntry; it must be decrypted with the same
            // key and grains the writer used.
            LogEntry logEntry = JsonConvert.DeserializeObject<LogEntry>(Decrypt(File.ReadAllText(fullPath)));

            logEntry.AppName = _appName;
            // Uploads are asynchronous, so a file still pending from the last scan is not sent again.
            if (!_pendingUploads.TryAdd(fullPath, true))
            {
                return;
            }
            // Failed uploads leave the file in place, so it is retried on a later scan.
            Action<bool> uploadComplete = result =>
                {
                    if (result)
                    {
                        File.Delete(fullPath);
                    }
                    bool pending;
                    _pendingUploads.TryRemove(fullPath, out pending);
                };

            // Connection state is read per file, so files in one scan may go to different
            // destinations.
            if (_appController.IsConnectedToAlsatorServer)
            {
                _alsatorLogUploadProvider.UploadLog(logEntry, uploadComplete);
            }
            else
            {
                _logglyLogUploadProvider.UploadLog(logEntry, uploadComplete);    
            }
        }

        private string Decrypt(string msg)
        {
            // Key and the "ErrorMessage" grain must match what Logger used to encrypt.
            return _appDataEncryptionProvider.Decrypt(msg, Logger.LogEncryptionKey, new List<string> {"ErrorMessage"});
        }
    }
}
