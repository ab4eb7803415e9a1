/*
 * Sends a log entry to the Loggly HTTP input, tagged with the app name, log level and category,
 * and reports whether the POST returned 200.
 */
using System;
using System.Net;
using RestSharp;
using Shared.Manager.Interfaces;
using Shared.ViewModels.Logging;

namespace Shared.Manager
{
    public class LogglyLogUploadProvider : ILogUploadProvider
    {
        public void UploadLog(LogEntry entry, Action<bool> uploadComplete)
        {
            // Spaces are stripped from the app name; for example, "My App" with Error and Playback
            // gives "MyApp,Error,Playback".
            string tagValue = entry.AppName.Replace(" ", "") + "," + entry.LogLevel + "," + entry.LogCategory;

            var request = new RestRequest("https://logs-01.loggly.com/inputs/YOUR-LOGGLY-CUSTOMER-TOKEN/tag/" + tagValue + "/", Method.POST);
            request.AddObject(entry);

            var client = new RestClient();
            client.PostAsync(request, (response, handle) => { uploadComplete(response.StatusCode == HttpStatusCode.OK); });
        }
    }
}
