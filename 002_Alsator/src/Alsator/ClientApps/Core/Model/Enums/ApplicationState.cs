namespace Alsator.ClientApps.Core.Model.Enums
{
    public enum ApplicationState
    {
        Terminated,
        Inactive,
        Active,
        Background,
        Suspended
    }
}
