/*
 * Local HTTP server started at a base URL, optionally serving one movie from a file stream.
 */
using Alsator.ClientApps.Core.Interfaces;

namespace Alsator.ClientApps.Core.LocalHttpServer
{
    public interface IHttpServer
    {
        void Start(string urlBase, Model.MovieToBePlayed movie, IMovieFileStream movieFileStream);
        void Start(string urlBase);
        void Stop();
    }
}
