using System;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// Keeps the user's stored passwords (proxy, Exchange) encrypted in the settings: AES with a
    /// key derived from the computer and user names, so they read back only for the same user on
    /// the same computer.
    /// </summary>
    public static class Security
    {
        public static string EncryptString(SecureString input)
        {
            if (input == null)
            {
                return null;
            }

            using (var aes = Aes.Create())
            {
                aes.Key = UserKey();
                aes.GenerateIV();
                var plain = Encoding.UTF8.GetBytes(ToInsecureString(input));
                using (var encryptor = aes.CreateEncryptor())
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    output.Write(cipher, 0, cipher.Length);
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>
        /// Returns an empty password when the text can't be decrypted here (another user's or
        /// computer's, or damaged).
        /// </summary>
        public static SecureString DecryptString(string encryptedData)
        {
            try
            {
                var data = Convert.FromBase64String(encryptedData ?? "");
                using (var aes = Aes.Create())
                {
                    aes.Key = UserKey();
                    var iv = new byte[aes.BlockSize / 8];
                    Array.Copy(data, iv, iv.Length);
                    aes.IV = iv;
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        var plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                        return ToSecureString(Encoding.UTF8.GetString(plain));
                    }
                }
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException || ex is ArgumentException)
            {
                return new SecureString();
            }
        }

        public static SecureString ToSecureString(string input)
        {
            var secure = new SecureString();
            foreach (var c in input ?? "")
            {
                secure.AppendChar(c);
            }
            return secure;
        }

        public static string ToInsecureString(this SecureString input)
        {
            return input == null ? "" : new NetworkCredential("", input).Password;
        }

        private static byte[] UserKey()
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "\\" + Environment.UserName));
            }
        }
    }
}
