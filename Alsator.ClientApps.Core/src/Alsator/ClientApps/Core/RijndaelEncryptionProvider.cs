/*
 * Encrypts and decrypts strings with Rijndael, using a key and IV derived by PBKDF2 from a
 * passphrase and from salt strings built out of the grains. Both directions derive key and IV the
 * same way, so decrypting needs the same passphrase and grains in the same order. The grains are
 * interleaved character by character through TransposeOverhanging, and the result seeds
 * System.Random, which then produces digit strings used as the salts. Ciphertext travels as
 * Base64.
 */
using Alsator.ClientApps.Core.Interfaces;
using Shared.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Alsator.ClientApps.Core
{
    public class RijndaelEncryptionProvider : IAppDataEncryptionProvider
    {
        public string Encrypt(string plainText, string passphrase, IList<string> grains)
        {
            ArgumentValidation.CheckStringNotNullOrEmpty(passphrase, "passphrase");
            ArgumentValidation.CheckForNullReference(grains, "grains");
            ArgumentValidation.CheckListHasAtLeastOneItem(grains, "grains");

            // Default RijndaelManaged settings apply: a 128-bit block, CBC mode and PKCS7 padding.
            using (var crypto = new RijndaelManaged())
            {
                byte[] key;
                byte[] iv;

                GenerateKeyAndIv(passphrase, grains, out key, out iv);
                var encryptor = crypto.CreateEncryptor(key, iv);

                // Text is encoded as UTF-8; on the way back, StreamReader decodes with UTF-8 by
                // default, so the round trip matches.
                var plainBytes = System.Text.Encoding.UTF8.GetBytes(plainText);

                using (var memoryStream = new MemoryStream())
                {
                    using (var encryptorStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        encryptorStream.Write(plainBytes, 0, plainBytes.Length);
                        // Writes the final padded block; without it the ciphertext would be cut
                        // short.
                        encryptorStream.FlushFinalBlock();
                        encryptorStream.Close();
                    }

                    // MemoryStream.ToArray still works after closing the CryptoStream has closed
                    // memoryStream.
                    var encryptedBytes = memoryStream.ToArray();
                    return Convert.ToBase64String(encryptedBytes);
                }
            }
        }

        public string Decrypt(string encryptedText, string passphrase, IList<string> grains)
        {
            ArgumentValidation.CheckStringNotNullOrEmpty(passphrase, "passphrase");
            ArgumentValidation.CheckForNullReference(grains, "grains");
            ArgumentValidation.CheckListHasAtLeastOneItem(grains, "grains");

            using (var crypto = new RijndaelManaged())
            {
                byte[] key;
                byte[] iv;

                GenerateKeyAndIv(passphrase, grains, out key, out iv);
                var decryptor = crypto.CreateDecryptor(key, iv);

                // Invalid Base64 throws a FormatException here. A wrong passphrase or wrong grains
                // usually surfaces as a CryptographicException from the padding check while
                // reading.
                var encryptedBytes = Convert.FromBase64String(encryptedText);

                using (var memoryStream = new MemoryStream(encryptedBytes, 0, encryptedBytes.Length))
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (var plainTextReader = new StreamReader(cryptoStream))
                        {
                            return plainTextReader.ReadToEnd();
                        }
                    }
                }
            }
        }

        void GenerateKeyAndIv(string passphrase, IList<string> grains, out byte[] key, out byte[] iv)
        {
            //salt
            var pdb = new Rfc2898DeriveBytes(passphrase, System.Text.Encoding.ASCII.GetBytes(DeriveSalt(grains)));
            // 128 / 8 = 16 bytes, giving a 128-bit key.
            key = pdb.GetBytes(128 / 8);

            //initialization vector
            pdb = new Rfc2898DeriveBytes(passphrase, System.Text.Encoding.ASCII.GetBytes(DeriveInitializationVector(grains)));
            iv = pdb.GetBytes(128 / 8);
        }

        /// <summary>
        /// Merges original grains entered by the user in a deterministic way in order to produce
        /// an additional grain used to generate salt
        /// </summary>
        string DeriveSalt(IEnumerable<string> grains)
        {
            // For grains {"ab","cd"} the source is "acbd".
            var saltSource = new string(grains.Cast<IEnumerable<char>>().TransposeOverhanging().SelectMany(g => g).ToArray());
            // The salt depends on string.GetHashCode and on System.Random's sequence, so data
            // decrypts only where both yield the same values they did at encryption.
            var random = new Random(saltSource.GetHashCode());

            var salt = new StringBuilder(string.Empty);
            for (var i = 0; i < 16; i++)
            {
                // Next(9) returns 0 to 8, so the salt is 16 ASCII digits, which is 16 bytes.
                salt.Append(random.Next(9));
            }

            return salt.ToString();
        }

        /// <summary>
        /// Merges original grains entered by the user in a deterministic way in order to produce
        /// an additional grain used to generate initialization vector
        /// </summary>
        string DeriveInitializationVector(IEnumerable<string> grains)
        {
            var ivSource = new string(grains.Cast<IEnumerable<char>>().TransposeOverhanging().SelectMany(g => g).ToArray());
            // Same source and seed as the salt, but two draws per position give a different
            // string.
            var random = new Random(ivSource.GetHashCode());

            var iv = new StringBuilder(string.Empty);
            for (var i = 0; i < 16; i++)
            {
                // Each sum is 0 to 16, adding one or two characters, so the string is 16 to 32
                // characters long.
                iv.Append(random.Next(9) + random.Next(9));
            }

            return iv.ToString();
        }
    }
}
