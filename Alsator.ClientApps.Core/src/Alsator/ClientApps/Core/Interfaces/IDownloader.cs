/*
 * A single download: Initialize with a URL, then start or cancel it; progress is raised as events.
 */
using System;

namespace Alsator.ClientApps.Core.Interfaces
{
    public interface IDownloader
    {
        event EventHandler DownloadProgressChanged;
       
        void Initialize(string url);
        void StartDownload();
        void CancelDownload();
    }
}
