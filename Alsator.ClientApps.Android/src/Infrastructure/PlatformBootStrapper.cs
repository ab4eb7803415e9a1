/*
 * Registers the Android implementations of the core interfaces in a TinyIoC container, which must
 * happen before they are resolved. Each provider is one shared instance; only IDownloader is
 * multi-instance, so each resolve yields a new Downloader with its own download state.
 */
using Alsator.ClientApps.Core;
using Alsator.ClientApps.Core.Interfaces;
using TinyIoC;

namespace Alsator.ClientApps.Android.Infrastructure
{
    internal class PlatformBootStrapper
    {
        public static void Initialize(TinyIoCContainer container)
        {
            InitializeProviders(container);
        }

        private static void InitializeProviders(TinyIoCContainer container)
        {
            container.Register<ILocalFilePathProvider, LocalFilePathProvider>().AsSingleton();
            container.Register<ISecuredStorageProvider, SecuredStorageProvider>().AsSingleton();
            container.Register<IApplicationInfoProvider, AlsatorAndroidApplicationInfoProvider>().AsSingleton();
            container.Register<IAnalyticsProvider, EmptyAnalyticsProvider>().AsSingleton();
            container.Register<IAppDateTimeProvider, AppDateTimeProvider>().AsSingleton();
            container.Register<ISystemDateTimeProvider, SystemDateTimeProvider>().AsSingleton();
            container.Register<IDownloader, Downloader>().AsMultiInstance();
        }
    }
}
