/*
 * Turns the server's "unsupported app version" reply into an application exception that carries
 * ErrorCode.UpdateRequired.
 */
using System.Net;
using Alsator.ClientApps.Core.Exceptions;
using Alsator.ClientApps.Core.Model.Enums;
using RestSharp;

namespace Alsator.ClientApps.Core
{
    public static class RestResponseHelper
    {
        public static void CheckAndThrowIfUpgradeRequired(this IRestResponse response)
        {
            // Both the 403 status and the exact description text must match; any other response,
            // including other 403s, returns without throwing.
            if (response.StatusCode == HttpStatusCode.Forbidden &&
                response.StatusDescription == "App version not supported")
            {
                throw new AlsatorApplicationException("Upgrade client app",ErrorCode.UpdateRequired);
            }
        }
    }
}
