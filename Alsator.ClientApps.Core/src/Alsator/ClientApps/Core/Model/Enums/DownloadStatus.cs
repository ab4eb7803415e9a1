/*
 * Download states running from Started through InProgress to Completed or Failed.
 */
namespace Alsator.ClientApps.Core.Model.Enums
{
    public enum DownloadStatus
    {
        Started,
        InProgress,
        Completed,
        Failed
    }
}
