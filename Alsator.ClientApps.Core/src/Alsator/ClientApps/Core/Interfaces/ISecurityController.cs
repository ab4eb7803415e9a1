/*
 * Security contract covering first-run and device registration checks, per-movie encryption
 * providers, authentication cookies and headers for requests, movie list encryption and a stored
 * app time. Registration is offered both as a blocking call and with a completion callback.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Alsator.ClientApps.Core.Interfaces
{
    public interface ISecurityController
    {
        bool IsAppRuningForFirstTime { get; }
        bool IsDeviceRegistered();
        void RegisterDevice();
        void RegisterDeviceAsync(Action callback);
        IMediaFileEncryptionProvider GetPslMovieEncryptionProvider(string movieKey);
        IMediaFileEncryptionProvider GetDslEncryptionProvider(string movieKey);
        List<Cookie> GetAuthenticationCookies();
        List<KeyValuePair<string, string>> GetAuthenticationHeaders();
        string EncryptMovieList(string content);
        string DecryptMovieList(string content);
        void StoreAppTime(DateTime time);
        DateTime GetAppTime();
    }
}
