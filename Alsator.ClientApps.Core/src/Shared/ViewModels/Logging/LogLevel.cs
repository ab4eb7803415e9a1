/*
 * Log severity, Info or Error; Loggly tags include it.
 */
namespace Shared.ViewModels.Logging
{
    public enum LogLevel
    {
        Info,
        Error
    }
}
