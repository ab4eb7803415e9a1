using System;

using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Core.EventArgs
{
    public class DownloadProgressChangedEventArgs : DownloadProgressEventArgs
    {

        public DownloadProgressChangedEventArgs(DownloadStatus status,
                                                long bytesReceived,
                                                long totalBytesToReceive,
                                                byte[] receivedData,
                                                TimeSpan timeRemaining)
            : base(status, bytesReceived, totalBytesToReceive, timeRemaining)
        {
            ReceivedData = receivedData;
        }

        public byte[] ReceivedData { get; set; }
    }
}
