using System.Text;
using System.Security.Cryptography;
using System;




/// <summary>
/// Class CryptUtility
/// </summary>
public static class CryptUtility
{


	/// <summary>
	/// MD5 String
	/// </summary>
	public static string Md5Sum(string strToEncrypt)
	{
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);

		// hash bytes
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);

		// Convert the hash bytes to a string (base 16)
		string hashString = "";

		 for (int i = 0; i < hashBytes.Length; i++)
		{
			// Each byte becomes two lowercase hex digits; PadLeft keeps 0x0a as "0a".
			hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}

		// MD5 gives 16 bytes, so the string is already 32 characters and this padding has no
		// effect.
		return hashString.PadLeft(32, '0');
	}

	public static int Md5IntByString(string strToEncrypt)
	{
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);

		// hash bytes
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		// Uses the first 4 hash bytes in the platform's byte order, so the result can be negative.
		return BitConverter.ToInt32(hashBytes, 0);
	}
}
