using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace HTTPQuery
{
	/// <summary>
	/// Summary description for Cryptor.
	/// </summary>
	public class Cryptor
	{
		public Cryptor()
		{
		}
		
		public string EncryptMessage(string plainMessage, string password) 
		{
			TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();

			// Create an initialization vector array.
			des.IV = new byte[8];

			PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[0]);

			des.Key = pdb.CryptDeriveKey("RC2", "MD5", 128, new byte[8]);

			// Create a stream to save the encrypted text to.
			MemoryStream ms = new MemoryStream(plainMessage.Length * 2);

			// Create a CryptoStream to convert the clear value into an
			// encrypted value.
			CryptoStream cs = new CryptoStream(ms,
				des.CreateEncryptor(), CryptoStreamMode.Write);

			// Convert the string value into a byte array.
			Byte[] buffer = Encoding.UTF8.GetBytes(plainMessage);

			// Encrypt the clear value.
			cs.Write(buffer, 0, buffer.Length);

			cs.FlushFinalBlock();
			
			byte[] writeBuffer = new byte[ms.Length];
			ms.Position = 0;
			ms.Read(writeBuffer, 0, (int)ms.Length);

			cs.Close();

			return Convert.ToBase64String(writeBuffer);

		}
		
		public string DecryptMessage(string encryptedBase64, string password) 
		{
			TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();

			// Create an initialization vector array.
			des.IV = new byte[8];

			PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[0]);

			des.Key = pdb.CryptDeriveKey("RC2", "MD5", 128, new byte[8]);

			// Create a memory stream (same size as encrypted text)
			// to contain the decrypted text.
			byte[] encryptedArray = Convert.FromBase64String(encryptedBase64);

			MemoryStream ms = new MemoryStream(encryptedBase64.Length);

			// Create a CryptoStream to decrypt the value.
			CryptoStream cs = new CryptoStream(ms, 
				des.CreateDecryptor(), CryptoStreamMode.Write);

			// Write the bytes from the encrypted value into the decrypt
			// stream.
			cs.Write(encryptedArray, 0, encryptedArray.Length);
			cs.FlushFinalBlock();

			// Convert our decrypted data into a byte array.
			byte[] writeBuffer = new byte[ms.Length];
			ms.Position = 0;
			ms.Read(writeBuffer, 0, (int)ms.Length);
			
			cs.Close();

			return System.Text.Encoding.UTF8.GetString(writeBuffer);
		}
	}
}
