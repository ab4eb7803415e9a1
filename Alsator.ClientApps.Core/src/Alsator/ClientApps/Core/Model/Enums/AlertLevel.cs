/*
 * Alert levels numbered by order: Error is 0, High 3.
 */
namespace Alsator.ClientApps.Core.Model.Enums
{
    public enum AlertLevel
    {
        Error,
        Warning,
        Info,
        High
    }
}
