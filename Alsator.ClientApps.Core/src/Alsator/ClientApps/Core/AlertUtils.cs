/*
 * Turns an error code into a fixed English title and message pair for showing to the user. The
 * title starts as "Error", and only a few codes replace it. Any code that is not listed falls
 * through to a generic retry message. Every call builds a new AlertItem, so nothing is shared
 * between calls.
 */
using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Core
{
    /// <summary>
    /// Holds the result of GetLocalizedErrorStringForError. Both properties have public setters, so
    /// a caller can reword an alert after it is built.
    /// </summary>
    public class AlertItem
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }

    public class AlertUtils
    {
        /// <summary>
        /// The switch picks the message, and the title keeps its "Error" default unless the case
        /// assigns its own. For example, DownloadFailed gives the title "Error" with "Movie
        /// download failed. Please retry.", while PlaybackFailed gives "Failed to play the movie".
        /// The type argument does not take part in the choice, so the same code always yields the
        /// same text.
        /// </summary>
        public static AlertItem GetLocalizedErrorStringForError(ErrorCode errorCode, AlertType type)
        {
            // This is the default title for every case below that assigns only a message.
            string title = "Error";
            string message;
            switch (errorCode)
            {
                case ErrorCode.NotRegisteredNotOnline:
                    message = "You have to be connected to Alsator Wifi when using the application for the first time.";
                    break;

                case ErrorCode.DownloadWhenOffline:
                    message = "You have to be connected to Alsator Wifi to download movies.";
                    break;

                case ErrorCode.DeviceRegistrationFailed:
                    message = "Device registration failed.";
                    break;

                case ErrorCode.InvalidUsernameAndPassword:
                    message = "Please enter a valid username and password.";
                    break;

                case ErrorCode.InvalidMobileNumber:
                    message = "Please enter a valid 10 digit mobile number. Do not include country code or the leading 0";
                    break;

                case ErrorCode.NotEnoughFreeSpace:
                    message =
                        "There is not sufficient free space available on your device. Please free up unused memory before downloading the movie.";
                    break;

                case ErrorCode.DownloadFailed:
                    message = "Movie download failed. Please retry.";
                    break;

                case ErrorCode.UpdateRequired:
                    message = "A new version of client is available. Please upgrade the client.";
                    break;

                // This message has two paragraphs joined by "\n" and names the 'Retry' and 'Reset'
                // choices. ResetDeviceTime below holds the confirmation text for that same reset,
                // where the user answers with 'Yes'.
                case ErrorCode.InvalidDeviceTime:
                    title = "Invalid Device Time";
                    message =
                        "Movies in your library cannot be played untill the device clock is restored to the actual time. Press 'Retry' after you have restored the clock.\n"
                      + "If you want to use current time of your device for viewing movies then press 'Reset'. Pressing 'Reset' will delete all the current movies in your library but you will be able to use the app to download and play movies in future.";
                    break;
                case ErrorCode.ResetDeviceTime:
                    title = "Reset device time";
                    message =
                        "Are you sure you want to reset app clock to use your current device time? \n"
                        + "Pressing 'Yes' will delete all the current movies in your library but you will be able to use the app to download and play movies in future.";
                    break;

                case ErrorCode.PlaybackFailed:
                    title = "Failed to play the movie";
                    message =
                        "Unable to play the movie. We have recorded the error and our team will look into it immediately.";
                    break;

                case ErrorCode.MultipleMonitorsConnected:
                    message =
                        "We have detected that you have more than one display monitor connected to your device which is not supported by the Alsator App. Please disconnect all the secondary monitors before playing the movie";
                    break;

                // Here the title is assigned after the message. Both are plain assignments, so the
                // order has no effect on the result.
                case ErrorCode.CodecInstallationWarning:
                    message =
                        "Your system does not seem to have required codecs to play the movie. We will try installing them now.";
                    title = "Please note";
                    break;

                case ErrorCode.RuntimeInstallationWarning:
                    message =
                        "Your system does not seem to have required runtime to play the movie. We will try installing them now.";
                    title = "Please note";
                    break;

                case ErrorCode.SystemRebootRequired:
                    message =
                        "We have updated some files on your system to improve your movie experience. If the movie does not play, just restart your system to complete the installation and try again. It will work.";
                    title = "Almost Done";
                    break;

                // This covers any ErrorCode not named above, including an integer cast to the enum
                // that matches no named member.
                default:
                    message = "An error occured. Please retry.";
                    break;
            }

            // A fresh object is returned on each call, so a caller that edits Title or Message
            // does not affect later alerts.
            return new AlertItem { Title = title, Message = message };
        }
    }
}
