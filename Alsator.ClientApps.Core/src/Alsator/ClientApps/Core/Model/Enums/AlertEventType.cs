/*
 * Tells listeners whether an alert was added or removed.
 */
namespace Alsator.ClientApps.Core.Model.Enums
{
    public enum AlertEventType
    {
        Added,
        Removed
    }
}
