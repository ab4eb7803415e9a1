/*
 * Alert timeout choices: quick, slow, or infinite.
 */
namespace Alsator.ClientApps.Core.Model.Enums
{
    public enum AlertTimeout
    {
        Quick,
        Slow,
        Infinite
    }
}
