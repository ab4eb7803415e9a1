/*
 * Builds a new TinyIoC container, registers the core interfaces against their implementations,
 * publishes it in ContainerManager.Container and returns it so the caller can add platform
 * registrations. Singleton registrations give one shared instance per container, so every
 * controller resolving ILogger or IAlertReporter gets the same object; only the media file
 * encryption provider is created anew for each resolve. Calling Initialize again replaces the
 * static container, and instances resolved from the old one stay bound to it.
 */
using Alsator.ClientApps.Core.Agent;
using Alsator.ClientApps.Core.Controllers;
using Alsator.ClientApps.Core.Infrastructure;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.LocalHttpServer;
using RestSharp;
using Shared.Manager.Interfaces;
using TinyIoC;

namespace Alsator.ClientApps.Core
{
    /// <summary>
    /// Registers the core services; the platform registers its own providers after this.
    /// </summary>
    public static class BootStrapper
    {
        public static TinyIoCContainer Initialize()
        {
            var container = new TinyIoCContainer();
            container.Register<IRestClient, RestClient>().AsSingleton();
            container.Register<ILogger, Logger>().AsSingleton();
            container.Register<IAppDataEncryptionProvider, RijndaelEncryptionProvider>().AsSingleton();
            // Multi-instance because each provider is initialised for one movie.
            container.Register<IMediaFileEncryptionProvider, DotnetCtrEncrypter>().AsMultiInstance();
            container.Register<IDeviceAgent, DeviceAgent>().AsSingleton();
            container.Register<IDownloadCodeAgent, DownloadCodeAgent>().AsSingleton();
            container.Register<IMovieAgent, MovieAgent>().AsSingleton();
            container.Register<ISecurityController, SecurityController>().AsSingleton();
            container.Register<IHttpServer, HttpServer>().AsSingleton();
            container.Register<ILibraryController, LibraryController>().AsSingleton();
            container.Register<IDownloadController, DownloadController>().AsSingleton();
            container.Register<IAppController, AppController>().AsSingleton();
            container.Register<IAlertReporter, AlertReporter>().AsSingleton();
            container.Register<ILogHandler, FileSystemLogHandler>().AsSingleton();
            ContainerManager.Container = container;
            return container;
        }
    }
}
