/*
 * Sends a username and password, with authentication headers, to the download-code validation URL
 * and reports the result through a callback as a MovieDetailsViewModel or an exception. Arguments
 * are validated before anything is sent. The response is examined in a fixed order: the upgrade
 * check, then the status code, then whether a body was deserialized. Only exceptions raised while
 * starting the request are rethrown to the caller.
 */
using Shared.Common;
using Shared.ViewModels.Logging;

namespace Alsator.ClientApps.Core.Agent
{
    using System;
    using Exceptions;
    using Interfaces;
    using Model.Enums;
    using RestSharp;
    using Infrastructure;
    using Shared.ViewModels;

    public class DownloadCodeAgent : IDownloadCodeAgent
    {
        private readonly ILogger _logger;
        private readonly IRestClient _client;

        public DownloadCodeAgent(ILogger logger, IRestClient client)
        {
            _logger = logger;
            _client = client;
        }

        public void ValidateAsync(string username, string password, Action<CallbackResult<MovieDetailsViewModel>> callback)
        {
            // All three checks throw before any logging or network work; empty strings are
            // rejected as well as null.
            ArgumentValidation.CheckForNullReference(callback, "callback");
            ArgumentValidation.CheckStringNotNullOrEmpty(username, "username");
            ArgumentValidation.CheckStringNotNullOrEmpty(password, "password");

            _logger.SetLoggingContext(GetType(), "Validate");
            var url = UrlBuilder.GetValidateDownloadCodeUrl(username, password);

            var request = new RestRequest(url, Method.GET);
            request.AddAuthneticationHeaders();

            try
            {
                _logger.Info(string.Format("Begin call to validate download code. Username<{0}>", username), LogCategory.None);
                _client.GetAsync<MovieDetailsViewModel>(request, (response, handle) =>
                {
                    try
                    {
                        // Runs before the status check, so an upgrade-required response reaches
                        // the callback as its own exception, unlogged, and is not mapped to
                        // InvalidUsernameAndPassword.
                        response.CheckAndThrowIfUpgradeRequired();
                    }
                    catch(Exception exception)
                    {
                        callback(new CallbackResult<MovieDetailsViewModel>(exception));
                        return;
                    }

                    // Every status other than 200, including server errors, is reported as
                    // InvalidUsernameAndPassword.
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        _logger.Error(string.Format("Failed call to validate download code. Content<{0}>", response.Content), LogCategory.None);
                        callback(new CallbackResult<MovieDetailsViewModel>(new AlsatorApplicationException("Unable to get any data from endpoint", ErrorCode.InvalidUsernameAndPassword)));
                        return;
                    }
                    _logger.Info(string.Format("Completed call to validate download code. Content<{0}>", response.Content), LogCategory.None);

                    // A 200 with no deserialized body counts as an invalid code rather than an
                    // error: it is logged at Info and completed with Result set to null instead of
                    // through the exception constructor, so callers must check Result for null.
                    if (response.Data == null)
                    {
                        _logger.Info(string.Format("Invalid download code. Username<{0}>", username), LogCategory.None);
                        callback(new CallbackResult<MovieDetailsViewModel>() { Result = null});
                        return;
                    }
                    callback(new CallbackResult<MovieDetailsViewModel>(response.Data));
                    
                });
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Failed call to validate download code. Error Message<{0}>", ex.Message), LogCategory.None);
                throw;
            }

        }
    }
}
