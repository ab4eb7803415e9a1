/*
 * Block-wise media cipher: Intialize sets the chunk size, passphrase and grains, then each block
 * is encrypted or decrypted by its index.
 */
using System.Collections.Generic;

namespace Alsator.ClientApps.Core.Interfaces
{
    public interface IMediaFileEncryptionProvider
    {
        void Intialize(int chunkSize, string passphrase, IList<string> grains);
        byte[] Encrypt(byte[] plainText, int blockIndex);
        byte[] Decrypt(byte[] encryptedText, int blockIndex);
    }
}
