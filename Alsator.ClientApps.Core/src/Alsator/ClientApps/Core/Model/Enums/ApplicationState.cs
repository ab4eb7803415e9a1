/*
 * Application lifecycle states; Starting is zero, so the default value.
 */
namespace Alsator.ClientApps.Core.Model.Enums
{
    public enum ApplicationState
    {
        Starting,
        Terminated,
        Inactive,
        Active,
        Background,
        Suspended
    }
}
