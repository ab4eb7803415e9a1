/*
 * Fetches a movie poster by key and delivers its raw bytes, or an AlsatorApplicationException with
 * DownloadPosterFailed, to a callback.
 */
using System;
using Alsator.ClientApps.Core.Exceptions;
using Shared.Common;
using Shared.Common.Utilities;
using Shared.ViewModels.Logging;

namespace Alsator.ClientApps.Core.Agent
{
    using Exceptions;
    using Interfaces;
    using Model.Enums;
    using RestSharp;
    using Infrastructure;

    public class MovieAgent : IMovieAgent
    {
        private readonly ILogger _logger;
        private readonly IRestClient _client;

        public MovieAgent(ILogger logger, IRestClient client)
        {
            _logger = logger;
            _client = client;
        }

        public void GetPosterAsync(string key, System.Action<CallbackResult<byte[]>> callback)
        {
            ArgumentValidation.CheckForNullReference(callback, "callback");

            _logger.SetLoggingContext(GetType(), "GetPoster");
            var url = UrlBuilder.GetMoviePosterUrl(key);

            var request = new RestRequest(url, Method.GET);

            // Only exceptions thrown while GetAsync starts the request land in this catch;
            // response failures go to the callback.
            try
            {
                _logger.Info(string.Format("Begin call to get movie image. key<{0}>", key), LogCategory.None);
                _client.GetAsync(request, (response, handle) =>
                {
                    // The non-generic GetAsync does no deserialization; the guard tests Content
                    // for a missing body, while the success path hands over RawBytes.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK || response.Content == null)
                    {
                        _logger.Error(string.Format("Failed call to get movie image. Content<{0}>", response.Content), LogCategory.None);
                        callback(new CallbackResult<byte[]>(new AlsatorApplicationException("Unable to get any data from endpoint", ErrorCode.DownloadPosterFailed)));
                        return;
                    }
                    _logger.Info("Completed call to get movie image.", LogCategory.None);

                    callback(new CallbackResult<byte[]>(response.RawBytes));
                });
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Failed call to get movie image. Error Message<{0}>", ex.Message), LogCategory.None);
                throw;
            }
        }
    }
}
