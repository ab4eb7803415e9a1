/*
 * Registers the device and keeps the resulting device and account keys. It also builds the
 * encryption settings for movie files, for the movie list and for a stored app time. Each key and
 * the app time sit in their own file in the app data folder, encrypted with a fixed passphrase and
 * with grains made of the device's unique key plus a label. Nothing is cached: every read opens
 * and decrypts its file again. Registration, whether synchronous or asynchronous, writes both keys
 * and sets IsAppRuningForFirstTime.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Alsator.ClientApps.Core.Infrastructure;
using Alsator.ClientApps.Core.Interfaces;

namespace Alsator.ClientApps.Core.Controllers
{
    public class SecurityController : ISecurityController
    {
        #region Private Data Members
        /// <summary>
        /// This passphrase encrypts the device key, account key and app time files. It is not used
        /// for the movie list or movie files.
        /// </summary>
        private string AppDataEncryptionPassphrase = "<APP_DATA_PASSPHRASE>";
        private string MoviePslPassphrase = "<MOVIE_PSL_PASSPHRASE>";
        private string AppTimeFileName = "8a124fca04ee4c3d964b2a2ce776c3cd";
        private string DeviceKeyFilename = "fdae85dbabb34919943106c7bb7256e0";
        private string AccountKeyFilename = "250ecd5a6bf4470ca67b2ef4133a4bfb";
        /// <summary>
        /// This chunk size is passed to every media encryption provider built below.
        /// </summary>
        private int MovieChunkSize = Constants.ChunkSize;
        private readonly IDeviceAgent _deviceAgent;
        private readonly ILocalFilePathProvider _localFilePathProvider;
        private readonly IAppDataEncryptionProvider _appDataEncryptionProvider;
        /// <summary>
        /// The name of the cookie that GetAuthenticationCookies fills with the device key.
        /// </summary>
        public static string DeviceCookieKey = "device-key";
        public static string AppVersionHeaderName = "ClientAppVersion";


        private readonly IApplicationInfoProvider _applicationInfo;

        #endregion

        #region Constructor
        public SecurityController(IDeviceAgent deviceAgent,
                                  ILocalFilePathProvider localFilePathProvider,
                                  IAppDataEncryptionProvider appDataEncryptionProvider,
                                  IApplicationInfoProvider applicationInfo)
        {
            _deviceAgent = deviceAgent;
            _localFilePathProvider = localFilePathProvider;
            _appDataEncryptionProvider = appDataEncryptionProvider;
            _applicationInfo = applicationInfo;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This is true only after a registration has succeeded on this instance; otherwise it
        /// keeps its default of false.
        /// </summary>
        public Boolean IsAppRuningForFirstTime { get; private set; }

        /// <summary>
        /// The device counts as registered when the key file exists and decrypts to a non-empty
        /// string.
        /// </summary>
        public Boolean IsDeviceRegistered()
        {
            return !String.IsNullOrEmpty(GetDeviceKey());
        }

        /// <summary>
        /// The device key is stored before the account key. If RegisterClientApp throws, nothing is
        /// stored and the flag stays unchanged.
        /// </summary>
        public void RegisterDevice()
        {
            string deviceKey;
            string accountKey;
            _deviceAgent.RegisterClientApp(out deviceKey, out accountKey);
            StoreDeviceKey(deviceKey);
            StoreAccountKey(accountKey);
            IsAppRuningForFirstTime = true;
        }

        /// <summary>
        /// When Result is null, no key is stored and the flag is left unchanged, but the callback
        /// still runs. The caller has to check IsDeviceRegistered to learn whether registration
        /// worked.
        /// </summary>
        public void RegisterDeviceAsync(Action callback)
        {
            _deviceAgent.RegisterClientAppAsync(result =>
            {
                if (result.Result != null)
                {
                    StoreDeviceKey(result.Result.DeviceKey);
                    StoreAccountKey(result.Result.AccountKey);
                    IsAppRuningForFirstTime = true;
                }
                callback();
            });
        }

        /// <summary>
        /// A new provider is resolved from the container on each call. The PSL form uses the fixed
        /// passphrase with the movie key as its only grain, so it does not depend on registration.
        /// </summary>
        public IMediaFileEncryptionProvider GetPslMovieEncryptionProvider(string movieKey)
        {
            IMediaFileEncryptionProvider provider = ContainerManager.Container.Resolve<IMediaFileEncryptionProvider>();
            provider.Intialize(MovieChunkSize, MoviePslPassphrase, new[] {movieKey});
            return provider;
        }

        /// <summary>
        /// The DSL form uses the account key as the passphrase, with the movie key and then the
        /// device key as grains. Its setup therefore depends on the keys stored at registration.
        /// </summary>
        public IMediaFileEncryptionProvider GetDslEncryptionProvider(string movieKey)
        {
            IMediaFileEncryptionProvider provider = ContainerManager.Container.Resolve<IMediaFileEncryptionProvider>();
            var grains = new List<string>(2);
            grains.AddRange(new[] { movieKey, GetDeviceKey() });
            provider.Intialize(MovieChunkSize, GetAccountKey(), grains);
            return provider;
        }

        /// <summary>
        /// DecryptMovieList must use the same account key and the same grains in the same order.
        /// This method and that one are the only two that build this grain list.
        /// </summary>
        public string EncryptMovieList(string content)
        {

            return _appDataEncryptionProvider.Encrypt(content, GetAccountKey(), new List<string> { DeviceUtilities.GetUniqueKey(), GetDeviceKey() });
        }

        public string DecryptMovieList(string content)
        {
            return _appDataEncryptionProvider.Decrypt(content, GetAccountKey(), new List<string> { DeviceUtilities.GetUniqueKey(), GetDeviceKey() });
        }

        /// <summary>
        /// The list holds a single cookie named by DeviceCookieKey, whose value is the device key
        /// read from disk. It is null when the device is unregistered.
        /// </summary>
        public List<Cookie> GetAuthenticationCookies()
        {
            return new List<Cookie> {new Cookie(DeviceCookieKey, GetDeviceKey())};
        }

        /// <summary>
        /// Only the app version header is sent. No key is included.
        /// </summary>
        public List<KeyValuePair<string, string>> GetAuthenticationHeaders()
        {
            return new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>(AppVersionHeaderName, _applicationInfo.GetCustomAppVersion()) };
        }
        
        #endregion

        #region Secure App DateTime
        /// <summary>
        /// Any old file is replaced. The time is written with ToString in the current culture, and
        /// GetAppTime reads it back with DateTime.Parse, so both rely on the same culture settings.
        /// </summary>
        public void StoreAppTime(DateTime time)
        {
            string path = _localFilePathProvider.GetAppDataFolderPath();
            string filename = Path.Combine(path, AppTimeFileName);
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            File.WriteAllText(filename, _appDataEncryptionProvider.Encrypt(time.ToString(), AppDataEncryptionPassphrase, new List<string>{DeviceUtilities.GetUniqueKey(),"AccountKey"}));
        }

        /// <summary>
        /// When the file is missing or decrypts to empty text, this returns new DateTime(), which
        /// is DateTime.MinValue.
        /// </summary>
        public DateTime GetAppTime()
        {
            string path = _localFilePathProvider.GetAppDataFolderPath();
            string filename = Path.Combine(path, AppTimeFileName);
            if (File.Exists(filename))
            {
                string encryptedTime = File.ReadAllText(filename);
                var time = _appDataEncryptionProvider.Decrypt(encryptedTime, AppDataEncryptionPassphrase, new List<string>{DeviceUtilities.GetUniqueKey(),"AccountKey"});
                if (String.IsNullOrEmpty(time))
                {
                    return new DateTime();
                }
                return DateTime.Parse(time);
            }
            return new DateTime();
        }
        #endregion
        #region Device / Account Keys
        /// <summary>
        /// The old file is deleted before the new encrypted key is written. The "DeviceKey" grain
        /// keeps this file apart from the account key file.
        /// </summary>
        private void StoreDeviceKey(string key)
        {
            string path = _localFilePathProvider.GetAppDataFolderPath();
            string filename = Path.Combine(path, DeviceKeyFilename);
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            File.WriteAllText(filename, _appDataEncryptionProvider.Encrypt(key, AppDataEncryptionPassphrase, new List<string> { DeviceUtilities.GetUniqueKey(), "DeviceKey" }));
        }

        /// <summary>
        /// This returns null when no key file exists. Each call reads and decrypts the file again.
        /// </summary>
        private string GetDeviceKey()
        {
            string path = _localFilePathProvider.GetAppDataFolderPath();
            string filename = Path.Combine(path, DeviceKeyFilename);
            if (File.Exists(filename))
            {
                string encryptedKey = File.ReadAllText(filename);
                return _appDataEncryptionProvider.Decrypt(encryptedKey, AppDataEncryptionPassphrase, new List<string> { DeviceUtilities.GetUniqueKey(), "DeviceKey" });
            }
            return null;

        }

        private void StoreAccountKey(string key)
        {
            string path = _localFilePathProvider.GetAppDataFolderPath();
            string filename = Path.Combine(path, AccountKeyFilename);
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            File.WriteAllText(filename, _appDataEncryptionProvider.Encrypt(key, AppDataEncryptionPassphrase, new List<string>{DeviceUtilities.GetUniqueKey(),"AccountKey"}));
        }

        /// <summary>
        /// The file is read and decrypted on every call. Movie-list encryption, movie-list
        /// decryption and the DSL provider all call this, and they get null before registration.
        /// </summary>
        private string GetAccountKey()
        {
            string path = _localFilePathProvider.GetAppDataFolderPath();
            string filename = Path.Combine(path, AccountKeyFilename);
            if (File.Exists(filename))
            {
                string encryptedKey = File.ReadAllText(filename);
                return _appDataEncryptionProvider.Decrypt(encryptedKey, AppDataEncryptionPassphrase, new List<string> { DeviceUtilities.GetUniqueKey(), "AccountKey" });
            }
            return null;
        }
        #endregion
    }
}
