/*
 * Reversible, deterministic encryption for stored prefs and server messages: AES with a fixed key
 * and IV, written as Base64. Text that does not decrypt gives an empty string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class Encryption
{
	static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("poco secured data"));
	static readonly byte[] iv = MD5.HashData(key);

	public static string Encrypt(string _text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(_text), iv));
		}
	}

	public static string Decrypt(string _text)
	{
		try
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(_text), iv));
			}
		}
		catch (Exception)
		{
			return string.Empty;
		}
	}
}
