/*
 * Shares the BootStrapper.Initialize container with code that resolves services directly.
 */
using TinyIoC;

namespace Alsator.ClientApps.Core
{
    public static class ContainerManager
    {
        public static TinyIoCContainer Container { get; set; }
    }
}
