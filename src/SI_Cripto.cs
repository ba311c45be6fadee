/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the digest as lowercase hex, reusing one
 * lazily created provider across calls.
 */
using System;
using System.Text;
using System.Security.Cryptography;

internal static class SI_Cripto
{
	private static MD5CryptoServiceProvider m_md5 = null;
	private static int m_count = 0;

	public static string Md5(string strToEncrypt)
	{
		if( m_md5 == null)
		{
			m_md5 = new MD5CryptoServiceProvider();
		}
		
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);

		// hash bytes
		byte[] hashBytes = m_md5.ComputeHash(bytes);

		// Convert the hashed bytes to a string (base 16)
		StringBuilder strb = new StringBuilder(string.Empty, 32);

		for (int i = 0; i < hashBytes.Length; i++)
		{
			// Each byte becomes two hex digits, 0x0A giving "0a", so the 16-byte digest yields 32
			// characters and the final pad changes nothing.
			strb.Append( Convert.ToString( hashBytes[i], 16 ).PadLeft( 2, '0' ) );       
		}

		string unchangedOutput = strb.ToString();
		return unchangedOutput.PadLeft(32, '0');
	}
}
