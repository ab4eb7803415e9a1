/*
 * Fetches a movie poster's bytes by key through a callback.
 */
using Alsator.ClientApps.Core.Infrastructure;

namespace Alsator.ClientApps.Core.Interfaces
{
    public interface IMovieAgent
    {
        void GetPosterAsync(string key, System.Action<CallbackResult<byte[]>> callback);
        
    }
}
