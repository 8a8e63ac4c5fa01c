/*
 * Turns text into Base64 of IV, cipher text and tag, and back again. Both directions get their
 * keys from CreateAes, so only the same secret reproduces them.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TelriLix.Agent.Library.Communication
{
	// AES with a key derived from the secret; the Base64 text holds the IV, the cipher text and an HMAC of both
	public class CryptoHelper
	{
		private static readonly byte[] salt = Encoding.UTF8.GetBytes("TelriLix.Agent.Library");

		public string EncryptStringAES(string plainText, string sharedSecret)
		{
			using (var aes = CreateAes(sharedSecret, out var mac))
			{
				var plain = Encoding.UTF8.GetBytes(plainText);
				// Aes.Create picks a random IV, which is kept in front. "uninstall me" is 12 UTF-8
				// bytes, padded (PKCS7) to one 16-byte block, so 16+16+32 = 64 bytes give 88
				// Base64 characters.
				var data = aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).ToArray();
				return Convert.ToBase64String(data.Concat(mac.ComputeHash(data)).ToArray());
			}
		}

		public string DecryptStringAES(string cipherText, string sharedSecret)
		{
			var bytes = Convert.FromBase64String(cipherText);
			// Under 32 bytes, Take gets a negative count and data is empty, so the check below
			// rejects it: that check needs one IV and one block.
			var data = bytes.Take(bytes.Length - 32).ToArray();
			using (var aes = CreateAes(sharedSecret, out var mac))
			{
				if (data.Length < 32 || !mac.ComputeHash(data).SequenceEqual(bytes.Skip(data.Length)))
				{
					throw new CryptographicException("Not cipher text made with this secret.");
				}
				aes.IV = data.Take(16).ToArray();
				return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16));
			}
		}

		private static Aes CreateAes(string sharedSecret, out HMACSHA256 mac)
		{
			using (var derive = new Rfc2898DeriveBytes(sharedSecret, salt, 10000))
			{
				var aes = Aes.Create();
				// Successive GetBytes calls continue one stream: the first 32 bytes key AES and
				// the next 32 key the HMAC.
				aes.Key = derive.GetBytes(32);
				mac = new HMACSHA256(derive.GetBytes(32));
				return aes;
			}
		}
	}
}
