/*
 * Alert priority, declared from High to Low, so High has the value zero.
 */
namespace Alsator.ClientApps.Core.Model.Enums
{
    public enum AlertPriority
    {
        High,
        Normal,
        Low
    }
}
