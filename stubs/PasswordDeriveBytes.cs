// Stand-in for System.Security.Cryptography.PasswordDeriveBytes, whose CryptDeriveKey needs the
// Windows CryptoAPI (mono throws NotSupportedException). HTTPQuery.csproj compiles it in off Windows;
// in namespace HTTPQuery, Cryptor finds it before System.Security.Cryptography's class.
using System;
using System.Security.Cryptography;
using System.Text;

namespace HTTPQuery
{
	public class PasswordDeriveBytes
	{
		private string m_sPassword = "";

		public PasswordDeriveBytes(string sPassword, byte[] oSalt)
		{
			m_sPassword = sPassword;
		}

		//the key is the first keySize/8 bytes of the password's hash
		public byte[] CryptDeriveKey(string sAlgName, string sAlgHashName, int iKeySize, byte[] oIV)
		{
			HashAlgorithm oHash = HashAlgorithm.Create(sAlgHashName);
			byte[] oDigest = oHash.ComputeHash(Encoding.UTF8.GetBytes(m_sPassword));
			byte[] oKey = new byte[iKeySize / 8];
			Array.Copy(oDigest, oKey, oKey.Length);
			return oKey;
		}
	}
}
