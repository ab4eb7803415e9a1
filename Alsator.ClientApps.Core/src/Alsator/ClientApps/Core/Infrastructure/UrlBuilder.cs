/*
 * Builds service endpoint URLs by appending fixed paths and query strings to a base URL that the
 * static UseSsl flag selects. Each member recomputes its URL on every call, so changing UseSsl
 * affects all later URLs.
 */
using System.Web;

namespace Alsator.ClientApps.Core.Infrastructure
{
    public static class UrlBuilder
    {
        /// <summary>
        /// Process-wide setting shared by every caller; it chooses between the https and http base
        /// addresses.
        /// </summary>
        public static bool UseSsl { get; set; }
        public static string BaseUrl
        {
            get
            {
                if (UseSsl)
                {
                    return "https://secure.example/api/v1";

                }
                return "http://service.example/api/v1";
            }
        }

        public static string Ping
        {
            get
            {
                return string.Format("{0}/device/ping", BaseUrl);
            }
        }

        public static string RegisterClientApp
        {
            get
            {
                return string.Format("{0}/device/registerdeviceapp", BaseUrl);
            }
        }

        /// <summary>
        /// pwd goes into the key parameter and mobileNo into mno. Both are inserted as given, so
        /// callers that need escaping can pass them through UrlEncode first.
        /// </summary>
        public static string GetValidateDownloadCodeUrl(string mobileNo, string pwd)
        {
            return string.Format("{0}/download/validate?key={1}&mno={2}", BaseUrl, pwd, mobileNo);
        }

        public static string GetMoviePosterUrl(string key)
        {
            return string.Format("{0}/image/get/{1}", BaseUrl, key);
        }

        /// <summary>
        /// Uses the same parameter order and query names as GetValidateDownloadCodeUrl, only on the
        /// movie path.
        /// </summary>
        public static string GetDownloadMovieUrl(string mobileNo, string pwd)
        {
            return string.Format("{0}/download/movie?key={1}&mno={2}", BaseUrl, pwd, mobileNo);
        }

        /// <summary>
        /// Thin wrapper over HttpUtility; for example, a space becomes '+' and '/' becomes %2f.
        /// </summary>
        public static string UrlEncode(string url)
        {
            return HttpUtility.UrlEncode(url);
        }

        public static string UrlDecode(string url)
        {
            return HttpUtility.UrlDecode(url);
        }

        public static string GetAppLoggingUrl()
        {
            return string.Format("{0}/log/record", BaseUrl);
        }
    }
}
