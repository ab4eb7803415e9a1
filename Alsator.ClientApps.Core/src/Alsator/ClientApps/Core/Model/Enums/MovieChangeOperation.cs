/*
 * The kind of library change reported for a movie: added, removed or updated.
 */
using Alsator.ClientApps.Core.Model;

namespace Alsator.ClientApps.Core.Model.Enums
{
    public enum MovieChangeOperation
    {
        Added,
        Removed,
        Updated
    }
}
