/*
 * Download workflow contract: validate credentials asynchronously, start a download for a movie
 * and an image path, cancel the active download, and report progress through
 * DownloadProgressChanged.
 */
using System;
using Alsator.ClientApps.Core.Infrastructure;
using Alsator.ClientApps.Core.Model;
using Shared.ViewModels;

namespace Alsator.ClientApps.Core.Interfaces
{
    public interface IDownloadController : IController
    {
        event EventHandler DownloadProgressChanged;

        void ValidateAsync(string username, string password, Action<CallbackResult<MovieDetailsContainer>> callback);
        void StartDownload(string username, string password, MovieDetailsViewModel movie, string imagePath);
        void CancelActiveDownload();
    }
}
