/*
 * String encryption keyed by a passphrase and a grains list; FileSystemLogHandler decrypts stored
 * log files with it.
 */
using System.Collections.Generic;

namespace Alsator.ClientApps.Core.Interfaces
{
    public interface IAppDataEncryptionProvider
    {
        string Encrypt(string plainText, string passphrase, IList<string> grains);

        string Decrypt(string encryptedText, string passphrase, IList<string> grains);
    }
}
