using System.Security.Cryptography;
using System.Text;

public static class Encription
{
	// The MD5 digest of the text's UTF-8 bytes, as 32 lowercase hex digits.
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
		StringBuilder sb = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}
}
