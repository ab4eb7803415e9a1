/*
 * Extends download progress data with an optional buffer of received bytes. The shorter
 * constructors chain to the full one, filling in null for the data and TimeSpan.Zero for the time
 * remaining.
 */
using System;

using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Core.EventArgs
{
    public class DownloadProgressChangedEventArgs : DownloadProgressEventArgs
    {
        public DownloadProgressChangedEventArgs(DownloadStatus status, long bytesReceived, long totalBytesToReceive)
            : this(status, bytesReceived, totalBytesToReceive, null)
        {
        }

        public DownloadProgressChangedEventArgs(DownloadStatus status, long bytesReceived, long totalBytesToReceive, byte[] receivedData)
            : this(status, bytesReceived, totalBytesToReceive, receivedData, TimeSpan.Zero)
        {
        }

        public DownloadProgressChangedEventArgs(DownloadStatus status,
                                                long bytesReceived,
                                                long totalBytesToReceive,
                                                byte[] receivedData,
                                                TimeSpan timeRemaining)
            : base(status, bytesReceived, totalBytesToReceive, timeRemaining)
        {
            ReceivedData = receivedData;
        }

        /// <summary>
        /// This is null when the three-argument constructor was used, so handlers must check it
        /// before reading the bytes.
        /// </summary>
        public byte[] ReceivedData { get; set; }
    }
}
