/*
 * Result codes numbered implicitly in declaration order, from Success at zero to InvalidCode at
 * 20.
 */
namespace Alsator.ClientApps.Core.Model.Enums
{
    /// <summary>
    /// Success is the zero value, so an unset code reads as success.
    /// </summary>
    public enum ErrorCode
    {
        Success,
        GenericFailure,
        DeviceRegistrationFailed,
        
        InvalidUsernameAndPassword,
        InvalidMobileNumber,
        
        NotEnoughFreeSpace,
        DownloadPosterFailed,
        DownloadFailed,
        StorageFailed,

        UpdateRequired,

        InvalidDeviceTime,
        NotRegisteredNotOnline,
        DownloadWhenOffline,
        ResetDeviceTime,

        /// <summary>
        /// Blank lines only group members; numbering continues, so MultipleMonitorsConnected is 14
        /// and inserting a member shifts all later values.
        /// </summary>
        MultipleMonitorsConnected,
        PlaybackFailed,
        CodecInstallationWarning,
        SystemRebootRequired,
        RuntimeInstallationWarning,
        EnterCode,
        InvalidCode
    }
}
