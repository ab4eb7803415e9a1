using Alsator.ClientApps.Core.Interfaces;
using Shared.Common;
using System;
using System.Security.Cryptography;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace Alsator.ClientApps.Core
{
    public class DotnetCtrEncrypter : IMediaFileEncryptionProvider
    {
        int _chunkSize;

        const int NonceSize = 16;

        ICryptoTransform _encryptor;
        List<byte[]> _nonces;

        public void Intialize(int chunkSize, string passphrase, IList<string> grains)
        {
            ArgumentValidation.CheckPositive(chunkSize, "chunkSize");
            ArgumentValidation.CheckStringNotNullOrEmpty(passphrase, "passphrase");
            ArgumentValidation.CheckForNullReference(grains, "grains");
            ArgumentValidation.CheckListHasAtLeastOneItem(grains, "grains");

            if (chunkSize % 16 != 0)
            {
                throw new ArgumentException("chunkSize must be an multiple of 16");
            }

            this._chunkSize = chunkSize;
            var salt = Encoding.ASCII.GetBytes(DeriveSalt(grains));

            //initialization vector
            var pdb = new Rfc2898DeriveBytes(passphrase, salt);
            var nonce = pdb.GetBytes(NonceSize);

            // precompute 1000 nonces (16 bytes each)
            _nonces = new List<byte[]>();
            for (var i = 0; i < 1000; i++)
            {
                var tmp = new byte[NonceSize];
                for (var j = 0; j < NonceSize; j++)
                {
                    tmp[j] = nonce[j];
                }

                _nonces.Add(tmp);
                this.IncrementAtIndex(nonce, NonceSize - 1);
            }

            // key Initialization
            var crypto = new AesManaged { Mode = CipherMode.ECB, Padding = PaddingMode.None };

            // encryptor/decryptor only need to be initialized once.
            _encryptor = crypto.CreateEncryptor(_nonces[0], null);
        }

        public byte[] Encrypt(byte[] plainText, int blockIndex)
        {
            if (plainText.Length > this._chunkSize)
            {
                throw new ArgumentException("The length of plainText cannot be greater than the chunk size used during initialization");
            }

            // key is a 16 byte array that will be expanded before
            // being used for encryption adding a pseudorandom element.
            var key = new byte[NonceSize];
            var cipherText = new byte[_chunkSize];

            // chunks smaller than the chunk size aren't encrypted, simply returned
            // we defined a chunk as the block with the full chunk size
            if (plainText.Length < _chunkSize)
            {
                return plainText;
            }

            _encryptor.TransformBlock(_nonces[blockIndex], 0, NonceSize, key, 0);

            for (var i = 0; i < _chunkSize; i++)
            {
                cipherText[i] = (byte)(plainText[i] ^ key[i % NonceSize]);
            }

            return cipherText;
        }

        public byte[] Decrypt(byte[] encryptedText, int blockIndex)
        {
            // key is a 16 byte array that will be expanded before
            // being used for encryption adding a pseudorandom element.
            var key = new byte[NonceSize];
            var plainText = new byte[_chunkSize];

            // chunks smaller than the chunk size aren't encrypted, simply returned
            // we defined a chunk as the block with the full chunk size
            if (encryptedText.Length < _chunkSize)
            {
                return encryptedText;
            }

            _encryptor.TransformBlock(_nonces[blockIndex], 0, NonceSize, key, 0);

            int k = 0;
            for (int i = 0; i < _chunkSize; i++)
            {
                if (k == NonceSize)
                {
                    k = 0;
                }

                plainText[i] = (byte)(encryptedText[i] ^ key[k]);

                k++;
            }

            return plainText;
        }

        void IncrementAtIndex(byte[] array, int index)
        {
            if (array[index] == 0xFF)
            {
                array[index] = 0;
                if (index > 0)
                {
                    this.IncrementAtIndex(array, index - 1);
                }
            }
            else
            {
                array[index]++;
            }
        }

        string DeriveSalt(IEnumerable<string> grains)
        {
            var saltSource = new string(grains.Cast<IEnumerable<char>>().TransposeOverhanging().SelectMany(g => g).ToArray());
            var random = new MersenneTwister(HashString(saltSource));

            var salt = new StringBuilder(string.Empty);
            for (var i = 0; i < 16; i++)
            {
                salt.Append(random.Next(9));
            }

            return salt.ToString();
        }

        uint HashString(string text)
        {
            // http://stackoverflow.com/questions/6122571/simple-non-secure-hash-function-for-javascript
            // http://stackoverflow.com/questions/7616461/generate-a-hash-from-string-in-javascript-jquery

            return text.Aggregate<char, uint>(23, (current, c) => current*31 + c);
        }
    }
}
