/*
 * Uploads one log entry to the app's own logging URL as a JSON request body with authentication
 * headers. It reports the outcome through a callback once the asynchronous POST returns.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using RestSharp;
using Shared.Manager.Interfaces;
using Shared.ViewModels.Logging;

namespace Alsator.ClientApps.Core.Infrastructure
{
    public class AlsatorLogUploadProvider : ILogUploadProvider
    {
        public void UploadLog(LogEntry entry, Action<bool> uploadComplete)
        {
            var request = new RestRequest(UrlBuilder.GetAppLoggingUrl(), Method.POST);
            request.AddAuthneticationHeaders();
            request.AddParameter("text/json", JsonConvert.SerializeObject(entry), ParameterType.RequestBody);

            var client = new RestClient();
            // Only status 200 counts as success; any other code, such as 201 or 500, passes false.
            client.PostAsync(request, (response, handle) => { uploadComplete(response.StatusCode == HttpStatusCode.OK); });
        }
    }
}
