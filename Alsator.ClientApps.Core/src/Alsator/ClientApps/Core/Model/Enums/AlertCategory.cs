/*
 * Alert categories; None is value zero and so the default.
 */
namespace Alsator.ClientApps.Core.Model.Enums
{
    public enum AlertCategory
    {
        None,
        Application,
        Connection,
        Security,
        Info
    }
}
