/*
 * Downloads one URL asynchronously and regroups the stream's reads, whatever their sizes, into
 * fixed ChunkSize blocks sent through events. Initialize builds the request with cookies and
 * headers from the security controller, and must run before StartDownload, which resets the
 * counters and requests the response. ResponseCallback records the announced length and starts
 * reading. ReadCallback then chains one read at a time, appending each read to a held buffer. Each
 * full block goes out through FireDownloadProgressChanged, which returns the count of bytes left
 * over.
 */
using System;
using System.Net;
using System.IO;
using Alsator.ClientApps.Core.EventArgs;
using Alsator.ClientApps.Core.Infrastructure;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.Model.Enums;
using Shared.ViewModels.Logging;
using DownloadProgressChangedEventArgs = Alsator.ClientApps.Core.EventArgs.DownloadProgressChangedEventArgs;

namespace Alsator.ClientApps.Android.Infrastructure
{
    /// <summary>
    /// Streams one HTTP download and reports it through DownloadProgressChanged: one Started event
    /// with the total, InProgress events each carrying exactly ChunkSize bytes, then one Completed event
    /// with the remainder, or one Failed event.
    /// </summary>
    public class Downloader : IDownloader
    {
        #region Variables

        private readonly ISecurityController _securityController;
        private readonly ILogger _logger;
        
        private HttpWebRequest _request;
        private HttpWebResponse _response;
        private Stream _responseStream;
        /// <summary>
        /// ContentLength of the response. HttpWebResponse gives -1 when the server sends no length,
        /// and then the end-of-stream check never reports a short download.
        /// </summary>
        private long _totalBytesToReceive;
        /// <summary>
        /// Running total of bytes received, reported in every event alongside the total.
        /// </summary>
        private long _bytesRead;
        /// <summary>
        /// Bytes received but not yet sent in an event; only the first _currentBufferLength entries
        /// are valid.
        /// </summary>
        private byte[] _bufferRead;
        /// <summary>
        /// Between reads this stays below ChunkSize, since a full block is sent as soon as it
        /// forms.
        /// </summary>
        private int _currentBufferLength;
        /// <summary>
        /// Cleared by the first Failed, which is raised; once false, every later event is swallowed,
        /// so a cancelled or failed download reports Failed once.
        /// </summary>
        private bool _isInValidState;
        #endregion

        #region Events

        /// <summary>
        /// Raised from the asynchronous callbacks, except for CancelDownload's Failed, so handlers
        /// may run off the thread that started the download.
        /// </summary>
        public event EventHandler DownloadProgressChanged;

        #endregion

        #region Constructor

        public Downloader(ISecurityController securityController, ILogger logger)
        {
            _logger = logger;
            _securityController = securityController;
            // Stays false until StartDownload, so events fired before a start are dropped.
            _isInValidState = false;
        }
        #endregion
        
        #region Public
        
        public void Initialize(string url)
        {
            // The as-cast yields null for URL schemes whose request type is not HttpWebRequest,
            // and that null is turned into the exception below.
            _request = WebRequest.Create(url) as HttpWebRequest;
            if(_request == null) { throw new NullReferenceException("Unable to initialize the downloader"); }

            var cookies = _securityController.GetAuthenticationCookies();
            foreach (var cookie in cookies)
            {
                // Each cookie is added as its own raw name=value Cookie header, with no escaping
                // of either part.
                _request.Headers.Add(HttpRequestHeader.Cookie, cookie.Name + "=" + cookie.Value);
            }
            var authenticationParameters = _securityController.GetAuthenticationHeaders();
            foreach (var parameter in authenticationParameters)
            {
                _request.Headers.Add(parameter.Key, parameter.Value);
            }
        }


        public void StartDownload()
        {
            _isInValidState = true;
            // With length zero nothing is copied out of this array, and the first read replaces it
            // with an exactly sized one, so its size matters only before data arrives.
            _bufferRead = new byte[2 * Constants.ChunkSize];
            _bytesRead = 0;
            _currentBufferLength = 0;
            // Returns at once; ResponseCallback reads _request from the field, so no state object
            // is passed.
            _request.BeginGetResponse(ResponseCallback, null);
            
        }
        #endregion
        
        #region CallbackMethods

        private void ResponseCallback(IAsyncResult asyncResult)
        {
            try
            {
                // Throws here if the request failed or was aborted, including the WebException
                // HttpWebRequest raises for error status codes, and that ends as Failed.
                _response = _request.EndGetResponse(asyncResult) as HttpWebResponse;
                _responseStream = _response.GetResponseStream();
                _totalBytesToReceive = _response.ContentLength;
                FireDownloadProgressChanged(DownloadStatus.Started);
                // Each read gets a fresh array passed as the async state, which is how
                // ReadCallback finds the bytes it just received.
                var buffer = new byte[Constants.ChunkSize];
                _responseStream.BeginRead(buffer, 0, Constants.ChunkSize, ReadCallback, buffer);
            }
            catch (Exception exception)
            {
                _logger.Info(string.Format("Download failed, Movie={0}, Exception={1}",_request.RequestUri.AbsoluteUri,exception.ToString()),LogCategory.Downloading);
                FireDownloadProgressChanged(DownloadStatus.Failed);
            }
        }

        private void ReadCallback(IAsyncResult asyncResult)
        {
            _logger.SetLoggingContext(GetType(),"ReadCallback");
            try
            {
                var buffer = (byte[])asyncResult.AsyncState;
                // Zero means the end of the stream; any positive count is at most ChunkSize, the
                // size of each requested read.
                var bytesRead = _responseStream.EndRead(asyncResult);
                if (bytesRead > 0)
                {
                    _bytesRead += bytesRead;
                    // Example with ChunkSize 100: holding 60 bytes and reading 70 builds a
                    // 130-byte array holding the old 60 followed by the new 70.
                    var tempBuffer = new byte[_currentBufferLength + bytesRead];
                    Buffer.BlockCopy(_bufferRead, 0, tempBuffer, 0, _currentBufferLength);
                    Buffer.BlockCopy(buffer, 0, tempBuffer, _currentBufferLength, bytesRead);
                    _bufferRead = tempBuffer;
                    _currentBufferLength += bytesRead;
                    if (_currentBufferLength >= Constants.ChunkSize)
                    {
                        // Sends the first 100 of those 130 bytes and gets back 30, the count still
                        // to keep.
                        _currentBufferLength = FireDownloadProgressChanged(DownloadStatus.InProgress, _bufferRead, _currentBufferLength);
                        if (_currentBufferLength > 0)
                        {
                            var carryOverBuffer = new byte[_currentBufferLength];
                            // Moves the 30 bytes from offset ChunkSize to the front of a new array
                            // of exactly that length, so later appends land after them.
                            Buffer.BlockCopy(_bufferRead, Constants.ChunkSize, carryOverBuffer, 0, _currentBufferLength);
                            _bufferRead = new byte[_currentBufferLength];
                            Buffer.BlockCopy(carryOverBuffer, 0, _bufferRead, 0, _currentBufferLength);
                        }
                    }
                    buffer = new byte[Constants.ChunkSize];
                    // The next read starts only after this one is processed, so two reads never
                    // touch the shared fields at once.
                    _responseStream.BeginRead(buffer, 0, Constants.ChunkSize, ReadCallback, buffer);
                }
                else
                {
                    // A zero-byte read means end of stream; Completed carries whatever is left, which
                    // may be zero bytes. Short of the announced length, the connection was lost.
                    if (_bytesRead < _totalBytesToReceive)
                    {
                        // Thrown to reach the catch below, so a short stream ends in Failed rather
                        // than Completed.
                        throw new IOException("The stream ended before the whole movie arrived");
                    }
                    _responseStream.Close();
                    _response.Close();
                    _logger.Info(string.Format("Download successful, Movie={0}",_request.RequestUri.AbsoluteUri),LogCategory.Downloading);
                    FireDownloadProgressChanged(DownloadStatus.Completed, _bufferRead, _currentBufferLength);
                }
            }
            catch (Exception exception)
            {
                // Also reached when the abort from CancelDownload surfaces here; the Failed raised
                // then is dropped.
                _response.Close();
                _logger.Info(string.Format("Download failed, Movie={0}, Exception={1}",_request.RequestUri.AbsoluteUri,exception.ToString()),LogCategory.Downloading);
                FireDownloadProgressChanged(DownloadStatus.Failed);
            }
        }

      

        #endregion

        #region PublicMethods

        /// <summary>
        /// The abort usually makes the pending callback throw too; only the first of the two Failed
        /// events is raised, since it clears _isInValidState.
        /// </summary>
        public void CancelDownload()
        {
            _request.Abort();
            // Raised on the caller's thread, with the byte count reached so far.
            FireDownloadProgressChanged(DownloadStatus.Failed);
        }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Returns how many bytes past the first ChunkSize remain in buffer for the caller to keep.
        /// It returns 0 when the event is dropped or has no handlers, and then nothing is sent.
        /// </summary>
        private int FireDownloadProgressChanged(DownloadStatus status, byte[] buffer = null, int bufferLength = 0)
        {
            if (!_isInValidState)
            {
                return 0;
            }
            if (status == DownloadStatus.Failed)
            {
                _isInValidState = false;
            }
            // Copied to a local, so a handler removed between the check and the call cannot cause
            // a null invocation.
            var temporaryEvent = DownloadProgressChanged;
            if (temporaryEvent != null)
            {
                int additionalBytes = 0;
                switch (status)
                {
                    case DownloadStatus.Started:
                    case DownloadStatus.Failed:
                        // Started and Failed carry only the counts, no data.
                        temporaryEvent(this, new DownloadProgressChangedEventArgs(status,_bytesRead,_totalBytesToReceive));
                        break;
                    case DownloadStatus.InProgress:
                    case DownloadStatus.Completed:
                        // At most ChunkSize bytes go out per event; with Completed the buffer is always
                        // below ChunkSize, so it is sent whole.
                        additionalBytes = (bufferLength > Constants.ChunkSize ? bufferLength - Constants.ChunkSize : 0);
                        int length = bufferLength - additionalBytes;
                        // The handler gets its own copy of the first length bytes, apart from
                        // _bufferRead. With bufferLength 130 and ChunkSize 100, additionalBytes is
                        // 30 and length is 100.
                        var tempBuffer = new byte[length];
                        Buffer.BlockCopy(buffer, 0, tempBuffer, 0, length);
                        temporaryEvent(this, new DownloadProgressChangedEventArgs(status, _bytesRead, _totalBytesToReceive, tempBuffer));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("status");
                }
                return additionalBytes;
            }
            return 0;
        }

        #endregion
    }
}
