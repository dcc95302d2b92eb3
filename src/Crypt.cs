/*
 * Encrypts text to Base64 with AES in CBC mode with PKCS7 padding, and decrypts it back, using the
 * same key and IV on every call.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-128-CBC with PKCS7 padding and Base64 text, as the encrypted API body and reply use it.
/// </summary>
public static class Crypt
{
	private static readonly byte[] KEY = Encoding.ASCII.GetBytes("k3Y9v2Lq8Zt4Wm1X");
	private static readonly byte[] IV = Encoding.ASCII.GetBytes("i7Vb0Rf5Nc2Hs6Qe");

	public static string EncryptAESBase64(string plain)
	{
		using (Aes aes = Create())
		{
			byte[] data = Encoding.UTF8.GetBytes(plain);
			return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
		}
	}

	public static string DecryptBase64AES(string base64)
	{
		using (Aes aes = Create())
		{
			byte[] data = Convert.FromBase64String(base64);
			// Bad Base64 throws FormatException, and a wrong padding after decryption throws
			// CryptographicException.
			return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
		}
	}

	/// <summary>
	/// Each call builds a new Aes, which the caller's using block disposes.
	/// </summary>
	private static Aes Create()
	{
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = KEY;
		aes.IV = IV;
		return aes;
	}
}
