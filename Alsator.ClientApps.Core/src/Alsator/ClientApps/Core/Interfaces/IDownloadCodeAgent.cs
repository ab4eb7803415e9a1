/*
 * Checks a username and password pair and delivers movie details through a callback.
 */
using System;
using Alsator.ClientApps.Core.Infrastructure;
using Shared.ViewModels;

namespace Alsator.ClientApps.Core.Interfaces
{
    public interface IDownloadCodeAgent
    {
        void ValidateAsync(string username, string password, Action<CallbackResult<MovieDetailsViewModel>> callback);
 
    }
}
