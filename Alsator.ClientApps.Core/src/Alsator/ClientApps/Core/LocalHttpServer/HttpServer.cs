/*
 * Start stops any earlier session, keeps the movie and its stream, opens an HttpListener on
 * urlBase and runs Listen on a new background thread. Each request goes through the private
 * ReceiveWebRequest event to ServeMovie, one at a time on that thread. Start(urlBase) with no
 * movie answers every request with 404. Stop closes the listener, which makes the blocked
 * GetContext throw and ends the thread, and disposes the stream.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.Model;

namespace Alsator.ClientApps.Core.LocalHttpServer
{
    /// <summary>
    /// Local HTTP server that streams the decrypted movie to the player at
    /// /stream?key=&lt;movie Id&gt;, answering Range requests with 206.
    /// </summary>
    public class HttpServer : IHttpServer
    {
        #region Data Members
        private HttpListener _listener;
        private MovieToBePlayed _movie;
        private IMovieFileStream _movieFileStream;
        private event ReceiveWebRequest ReceiveWebRequest;
        #endregion

        #region Constructor
        public HttpServer()
        {
            ReceiveWebRequest += ServeMovie;
        }
        #endregion

        #region Public Methods
        public void Start(string urlBase, MovieToBePlayed movie, IMovieFileStream movieFileStream)
        {
            Stop();
            _movie = movie;
            _movieFileStream = movieFileStream;
            _listener = new HttpListener();
            _listener.Prefixes.Add(urlBase);
            _listener.Start();
            // The thread gets its own reference, so it keeps serving this listener after Stop
            // clears the field or a later Start replaces it.
            var listener = _listener;
            new Thread(() => Listen(listener)) { IsBackground = true }.Start();
        }

        public void Start(string urlBase)
        {
            Start(urlBase, null, null);
        }

        public void Stop()
        {
            if (_listener != null)
            {
                _listener.Close();
                _listener = null;
            }
            var disposable = _movieFileStream as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            _movieFileStream = null;
        }
        #endregion

        #region Private Methods
        private void Listen(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks until a request arrives and throws once Stop closes the
                    // listener; returning then ends the thread.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    ReceiveWebRequest(context);
                }
                catch (Exception)
                {
                    // The player closed the connection.
                }
                finally
                {
                    // Closing in finally answers every request, including a 404 or a transfer cut
                    // short.
                    context.Response.Close();
                }
            }
        }

        private void ServeMovie(HttpListenerContext context)
        {
            var response = context.Response;
            // Read once so this request uses one stream even if Start or Stop replaces the field
            // meanwhile.
            var movieFileStream = _movieFileStream;
            if (_movie == null || context.Request.Url.AbsolutePath != "/stream" || context.Request.QueryString["key"] != _movie.Id)
            {
                response.StatusCode = (int)HttpStatusCode.NotFound;
                return;
            }

            var length = movieFileStream.GetLength();
            long start = 0, end = length - 1;
            // Only a single range matches. For a 1000-byte movie, bytes=100-199 gives 100 to 199,
            // bytes=-200 gives the last 200 bytes (800 to 999), and bytes=500- and bytes=500-5000
            // both give 500 to 999. No header, or any other form such as several ranges, sends the
            // whole file with 200.
            var range = Regex.Match(context.Request.Headers["Range"] ?? string.Empty, @"^bytes=(\d*)-(\d*)$");
            if (range.Success)
            {
                if (range.Groups[1].Value.Length == 0)
                {
                    start = length - long.Parse(range.Groups[2].Value);
                }
                else
                {
                    start = long.Parse(range.Groups[1].Value);
                    if (range.Groups[2].Value.Length > 0)
                    {
                        end = Math.Min(long.Parse(range.Groups[2].Value), end);
                    }
                }
                response.StatusCode = (int)HttpStatusCode.PartialContent;
                response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", start, end, length));
            }
            response.ContentType = "video/mp4";
            response.AddHeader("Accept-Ranges", "bytes");
            // Headers, including the length, must be set before the first byte is written to
            // OutputStream.
            response.ContentLength64 = end - start + 1;
            lock (movieFileStream)
            {
                movieFileStream.Read(start, null, 0, end - start + 1, response.OutputStream);
            }
        }
        #endregion
    }
}
