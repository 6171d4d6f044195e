using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Elnovik.Crypt
{
	/// <summary>
	/// Symmetric encryption of short texts (registry values) with a pass phrase. The output is
	/// Base64 text holding a random IV followed by the cipher text; the cipher key is derived from
	/// the pass phrase with PBKDF2.
	/// </summary>
	public class Encryption
	{
		public enum CryptoProvider
		{
			Rijndael,
			TripleDES
		}

		private static readonly byte[] Salt = Encoding.ASCII.GetBytes("Elnovik.Crypt.Encryption");

		private string key;
		private CryptoProvider provider;

		public Encryption(string key, CryptoProvider provider)
		{
			this.key = key;
			this.provider = provider;
		}

		public string Encrypt(string text)
		{
			return this.Encrypt(text, this.key);
		}

		public string Encrypt(string text, string key)
		{
			using (SymmetricAlgorithm algorithm = this.CreateAlgorithm(key))
			{
				algorithm.GenerateIV();
				using (MemoryStream output = new MemoryStream())
				{
					output.Write(algorithm.IV, 0, algorithm.IV.Length);
					using (CryptoStream crypto = new CryptoStream(output, algorithm.CreateEncryptor(), CryptoStreamMode.Write))
					{
						byte[] plain = Encoding.UTF8.GetBytes(text ?? "");
						crypto.Write(plain, 0, plain.Length);
						crypto.FlushFinalBlock();
						return Convert.ToBase64String(output.ToArray());
					}
				}
			}
		}

		/// <summary>
		/// Reverses Encrypt with this object's key; text that was not made so throws.
		/// </summary>
		public string Decrypt(string text)
		{
			byte[] data = Convert.FromBase64String(text);
			using (SymmetricAlgorithm algorithm = this.CreateAlgorithm(this.key))
			{
				int ivLength = algorithm.BlockSize / 8;
				if (data.Length < ivLength)
				{
					throw new CryptographicException("The text is too short to be encrypted data.");
				}
				byte[] iv = new byte[ivLength];
				Array.Copy(data, iv, ivLength);
				algorithm.IV = iv;
				using (ICryptoTransform decryptor = algorithm.CreateDecryptor())
				{
					byte[] plain = decryptor.TransformFinalBlock(data, ivLength, data.Length - ivLength);
					return Encoding.UTF8.GetString(plain);
				}
			}
		}

		private SymmetricAlgorithm CreateAlgorithm(string key)
		{
			SymmetricAlgorithm algorithm;
			if (this.provider == CryptoProvider.TripleDES)
			{
				algorithm = TripleDES.Create();
			}
			else
			{
				algorithm = Rijndael.Create();
				algorithm.BlockSize = 128;
			}
			algorithm.Mode = CipherMode.CBC;
			algorithm.Padding = PaddingMode.PKCS7;
			using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(key ?? "", Salt, 1000))
			{
				algorithm.Key = derive.GetBytes(this.provider == CryptoProvider.TripleDES ? 24 : 32);
			}
			return algorithm;
		}
	}
}
