/*
 * Supplies the app name and version string; FileSystemLogHandler stamps the name onto each
 * uploaded log entry.
 */
namespace Alsator.ClientApps.Core
{
    public interface IApplicationInfoProvider
    {
        string GetCustomAppVersion();
        string GetAppName();
    }
}
