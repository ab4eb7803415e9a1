/*
 * Background log handler; FileSystemLogHandler's Initialize starts the scan of stored logs for
 * upload.
 */
namespace Shared.Manager.Interfaces
{
    public interface ILogHandler
    {
        void Initialize();
    }
}
