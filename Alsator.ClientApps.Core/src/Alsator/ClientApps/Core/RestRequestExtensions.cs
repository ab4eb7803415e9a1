/*
 * Adds the authentication cookies and headers supplied by the container's security controller to
 * an outgoing RestSharp request.
 */
using Alsator.ClientApps.Core.Interfaces;
using RestSharp;

namespace Alsator.ClientApps.Core
{
    public static class RestRequestExtensions
    {
        /// <summary>
        /// Call before sending; each helper resolves the security controller again, so values
        /// reflect its state at call time.
        /// </summary>
        public static void AddAuthneticationHeaders(this RestRequest request)
        {
            AddDeviceKeyCookie(request);
            AddClientAppVersion(request);
            
        }

        static void AddDeviceKeyCookie(RestRequest request)
        {
            var cookies = ContainerManager.Container.Resolve<ISecurityController>().GetAuthenticationCookies();
            foreach (var cookie in cookies)
            {
                // Each cookie is added by name and value only.
                request.AddCookie(cookie.Name, cookie.Value);
            }
        }

        static void AddClientAppVersion(RestRequest request)
        {
            var headers = ContainerManager.Container.Resolve<ISecurityController>().GetAuthenticationHeaders();
            foreach (var header in headers)
            {
                // One request header per key/value entry the controller returns.
                request.AddHeader(header.Key, header.Value);
            }
        }
    }
}
