/*
 * Marker interface with no members.
 */
namespace Alsator.ClientApps.Core.Interfaces
{
    public interface IController
    {
    }
}
