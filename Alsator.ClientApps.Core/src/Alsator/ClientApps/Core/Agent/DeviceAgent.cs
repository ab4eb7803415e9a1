/*
 * Talks to the server's device endpoints through an injected RestSharp client: a quick ping, and
 * registration of this client app in a blocking form and a callback form. Both registration paths
 * post to the same URL and count a response as success only if it is 201 Created with a
 * deserialized body. Any other response becomes an AlsatorApplicationException with
 * DeviceRegistrationFailed: the blocking form throws it, and the callback form hands it to the
 * callback. Each registration call resets the shared logger's context before logging.
 */
using Alsator.ClientApps.Core.Exceptions;
using Shared.Common;
using Shared.Common.Utilities;
using Shared.ViewModels.Logging;

namespace Alsator.ClientApps.Core.Agent
{
    using System;
    using Exceptions;
    using Interfaces;
    using Model;
    using Model.Enums;
    using RestSharp;
    using Infrastructure;

    public class DeviceAgent : IDeviceAgent
    {
        private readonly ILogger _logger;
        private readonly IRestClient _client;
        public DeviceAgent(ILogger logger, IRestClient client)
        {
            _logger = logger;
            _client = client;
        }

        public string PingAlsatorServer()
        {
            // Timeout is in milliseconds, so a ping waits at most five seconds for a reply.
            var request = new RestRequest(UrlBuilder.Ping, Method.GET) { Timeout = 5000 };
            var response = _client.Get(request);
            // The raw body is returned only for 200 OK with non-blank content; any other status,
            // or an empty or whitespace body, yields null.
            if (response.StatusCode == System.Net.HttpStatusCode.OK && !string.IsNullOrWhiteSpace(response.Content))
            {
                return response.Content;
            }
            return null;
        }

        public void RegisterClientApp(out string deviceKey, out string accountKey)
        {
            // Out arguments are written through a reference, so the caller's variables already
            // hold null if a later step throws.
            deviceKey = null;
            accountKey = null;
            _logger.SetLoggingContext(GetType(), "RegisterClientApp");
            var url = UrlBuilder.RegisterClientApp;

            var request = new RestRequest(url, Method.POST);

            IRestResponse<ClientRegisterationInfo> response;
            try
            {
                _logger.Info(string.Format("Begin call to register client app. Url<{0}>", url), LogCategory.None);
                // Only exceptions thrown by Execute itself reach this catch; the bare throw keeps
                // the original stack trace after logging.
                response = _client.Execute<ClientRegisterationInfo>(request);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Failed call to register client app. Error Message<{0}>", ex.Message), LogCategory.None);
                throw;
            }

            // A 200 OK, or a 201 whose body could not be deserialized, is treated as a failure
            // here.
            if (response.StatusCode != System.Net.HttpStatusCode.Created || response.Data == null)
            {
                _logger.Error(string.Format("Failed call to register client app. Content<{0}>", response.Content), LogCategory.None);
                throw new AlsatorApplicationException("Unable to get any data from endpoint", ErrorCode.DeviceRegistrationFailed);
            }

            _logger.Info(string.Format("Completed call to register client app. Content<{0}>", response.Content), LogCategory.None);
            deviceKey = response.Data.DeviceKey;
            accountKey = response.Data.AccountKey;
        }

        public void RegisterClientAppAsync(System.Action<CallbackResult<ClientRegisterationInfo>> callback)
        {
            // A null callback is rejected before any request is built.
            ArgumentValidation.CheckForNullReference(callback, "callback");
            _logger.SetLoggingContext(GetType(), "RegisterClientApp");
            var url = UrlBuilder.RegisterClientApp;

            var request = new RestRequest(url, Method.POST);

            // This catch sees only errors raised while PostAsync starts the request; response
            // failures reach the caller through the callback instead.
            try
            {
                _logger.Info(string.Format("Begin call to register client app. Url<{0}>", url), LogCategory.None);
                _client.PostAsync<ClientRegisterationInfo>(request, (response, handle) =>
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.Created || response.Data == null)
                    {
                        _logger.Error(string.Format("Failed call to register client app. Content<{0}>", response.Content), LogCategory.None);
                        callback(new CallbackResult<ClientRegisterationInfo>(new AlsatorApplicationException("Unable to get any data from endpoint", ErrorCode.DeviceRegistrationFailed)));
                        // Returning here stops the success callback below from firing after the
                        // error callback.
                        return;
                    }
                    _logger.Info(string.Format("Completed call to register client app. Content<{0}>", response.Content), LogCategory.None);

                    callback(new CallbackResult<ClientRegisterationInfo>(response.Data));
                });
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("Failed call to register client app. Error Message<{0}>", ex.Message), LogCategory.None);
                throw;
            }
        }
    }
}
