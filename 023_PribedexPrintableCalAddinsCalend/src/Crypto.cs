/*
 * Encrypts and decrypts strings with AES, using a key derived from a shared secret and a fixed
 * salt. Encryption writes a Base64 blob laid out as a 4-byte IV length, the IV, then the
 * ciphertext. Decryption reads the IV back through ReadByteArray before decrypting the remaining
 * bytes. Both directions must use the same secret and salt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
	/// <summary>
	/// Provides cryptography utilites.
	/// </summary>
	internal class Crypto
	{
		/// <summary>
		/// Salt for encryption/decryption
		/// </summary>
		/// <remarks>
		/// When changing any of the credentials, this value is also changed.
		/// </remarks>
		private static byte[] _salt = Encoding.ASCII.GetBytes ("{00000000-0000-0000-0000-000000000000}");


		/// <summary>
		/// Decrypts a string using AES.
		/// </summary>
		public static string DecryptStringAES(string cipherText, string sharedSecret)
		{
			// An empty string is rejected with the same exception as null.
			if (string.IsNullOrEmpty(cipherText))
				throw new ArgumentNullException("cipherText");
			if (string.IsNullOrEmpty(sharedSecret))
				throw new ArgumentNullException("sharedSecret");

			RijndaelManaged aesAlg = null;

			string plaintext;

			try
			{
				var key = new Rfc2898DeriveBytes (sharedSecret, _salt);

				// Throws FormatException if the text is not valid Base64.
				var bytes = Convert.FromBase64String(cipherText);
				using (var msDecrypt = new MemoryStream (bytes)) {
					aesAlg = new RijndaelManaged ();
					// With the default 256-bit key size, this takes 32 derived bytes, the same as
					// encryption.
					aesAlg.Key = key.GetBytes (aesAlg.KeySize / 8);
					// Consumes the length prefix and the IV, leaving the stream at the start of
					// the ciphertext. For a 16-byte IV, the ciphertext begins at byte 20.
					aesAlg.IV = ReadByteArray(msDecrypt);

					var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

					using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) {
						using (var srDecrypt = new StreamReader(csDecrypt))
							plaintext = srDecrypt.ReadToEnd();
					}
				}
			}
			finally
			{
				// Releases the algorithm's resources even when decryption throws.
				aesAlg?.Clear();
			}

			return plaintext;
		}

		/// <summary>
		/// Encrypts a string using AES.
		/// </summary>
		public static string EncryptStringAES(string plainText, string sharedSecret)
		{
			if (string.IsNullOrEmpty(plainText))
				throw new ArgumentNullException("plainText");
			if (string.IsNullOrEmpty(sharedSecret))
				throw new ArgumentNullException("sharedSecret");

			string outString = null;
			RijndaelManaged aesAlg = null;

			try
			{
				var key = new Rfc2898DeriveBytes (sharedSecret, _salt);

				aesAlg = new RijndaelManaged ();
				aesAlg.Key = key.GetBytes (aesAlg.KeySize / 8);

				// The IV here is the one the algorithm generates itself. It is stored in the
				// output so decryption can recover it.
				var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
				using (var msEncrypt = new MemoryStream()) {
					msEncrypt.Write(BitConverter.GetBytes(aesAlg.IV.Length), 0, 4);
					msEncrypt.Write(aesAlg.IV, 0, aesAlg.IV.Length);

					// The writer and crypto stream must be disposed before the memory stream is
					// read, so that the final padded block is flushed.
					using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
						using (var swEncrypt = new StreamWriter(csEncrypt))
							swEncrypt.Write(plainText);
					}

					// Return the encrypted bytes from the memory stream.
					outString = Convert.ToBase64String (msEncrypt.ToArray ());
				}
			}
			finally
			{
				aesAlg?.Clear();
			}

			return outString;
		}

		/// <summary>
		/// Reads a 4-byte length and then exactly that many bytes. A short read at either step
		/// throws.
		/// </summary>
		static byte[] ReadByteArray(Stream s)
		{
			var rawLength = new byte[sizeof(int)];
			if(s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
			{
				throw new SystemException("Stream did not contain properly formatted byte array");
			}

			var buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
			if(s.Read(buffer, 0, buffer.Length) != buffer.Length)
			{
				throw new SystemException("Did not read byte array properly");
			}

			return buffer;
		}
	}
}
