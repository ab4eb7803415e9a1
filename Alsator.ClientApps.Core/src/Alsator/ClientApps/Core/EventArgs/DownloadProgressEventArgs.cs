/*
 * Base data for download progress events, holding the status, bytes received so far, total bytes
 * expected and estimated time remaining. All four values have public setters, so a handler can
 * change them after construction.
 */
using System;

using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Core.EventArgs
{
    public class DownloadProgressEventArgs    : System.EventArgs
    {
        public DownloadProgressEventArgs(DownloadStatus status,
                                         long bytesReceived,
                                         long totalBytesToReceive,
                                         TimeSpan timeRemaining)
        {
            DownloadStatus = status;
            BytesReceived = bytesReceived;
            TotalBytesToReceive = totalBytesToReceive;
            TimeRemaining = timeRemaining;
        }

        public DownloadStatus DownloadStatus { get; set; }
        public long BytesReceived { get; set; }
        public long TotalBytesToReceive { get; set; }
        public TimeSpan TimeRemaining { get; set; }

    }
}
