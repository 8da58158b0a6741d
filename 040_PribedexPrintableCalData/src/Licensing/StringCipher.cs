/*
 * Encrypt and Decrypt are a matched pair. Both derive the AES key from the pass phrase and the
 * fixed salt. Decrypt reads back the IV length and the IV that Encrypt writes ahead of the cipher
 * bytes, so a text made by Encrypt decrypts only with the same pass phrase.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Pribedex.PrintableCal.Data.Licensing
{
    /// <summary>
    /// AES with a key derived from a pass phrase. The text is Base64 of the IV's length (4 bytes),
    /// the IV and the cipher bytes.
    /// </summary>
    public static class StringCipher
    {
        /// <summary>
        /// Both directions share this salt, so changing it makes every text already made by Encrypt
        /// impossible to decrypt.
        /// </summary>
        private static readonly byte[] _salt = Encoding.ASCII.GetBytes("{00000000-0000-0000-0000-000000000000}");

        public static string Decrypt(string cipherText, string passPhrase)
        {
            using (MemoryStream input = new MemoryStream(Convert.FromBase64String(cipherText)))
            using (Aes aes = CreateAes(passPhrase))
            {
                BinaryReader reader = new BinaryReader(input);
                // Reads the 4-byte length, then that many IV bytes. This leaves the stream at the
                // first cipher byte, where the CryptoStream starts reading.
                aes.IV = reader.ReadBytes(reader.ReadInt32());
                using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader text = new StreamReader(crypto))
                {
                    return text.ReadToEnd();
                }
            }
        }

        public static string Encrypt(string plainText, string passPhrase)
        {
            using (MemoryStream output = new MemoryStream())
            using (Aes aes = CreateAes(passPhrase))
            {
                // Aes.Create makes a fresh random IV, so the same text and pass phrase encrypt to
                // a different result each time.
                output.Write(BitConverter.GetBytes(aes.IV.Length), 0, 4);
                output.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                using (StreamWriter text = new StreamWriter(crypto))
                {
                    text.Write(plainText);
                }
                // This runs after the writers are disposed, which flushes the final padded block.
                // ToArray still works on the MemoryStream even though disposing closed it.
                return Convert.ToBase64String(output.ToArray());
            }
        }

        private static Aes CreateAes(string passPhrase)
        {
            Aes aes = Aes.Create();
            // PBKDF2 stretches the pass phrase to KeySize / 8 bytes, which is 32 bytes for the
            // default 256-bit key.
            aes.Key = new Rfc2898DeriveBytes(passPhrase, _salt).GetBytes(aes.KeySize / 8);
            return aes;
        }
    }
}
