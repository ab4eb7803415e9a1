/*
 * Alert types, numbered from zero; Unknown is the default, Burnt is 10.
 */
namespace Alsator.ClientApps.Core.Model.Enums
{
    public enum AlertType
    {
        Unknown,
        Registration,
        Download,
        Validation,
        Encryption,
        Decryption,
        TimeBomb,
        Security,
        Playback,
        Inline,
        Burnt
    }
}
