/*
 * Callback type that is handed each incoming HttpListenerContext; it is visible only inside this
 * assembly.
 */
using System.Net;

namespace Alsator.ClientApps.Core.LocalHttpServer
{
    internal delegate void ReceiveWebRequest(HttpListenerContext context);
}
