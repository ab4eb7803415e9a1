/*
 * Log categories; None is the default in ILogger's methods.
 */
namespace Shared.ViewModels.Logging
{
    public enum LogCategory
    {
        None,
        Startup,
        Downloading,
        Playback,
    }
}
