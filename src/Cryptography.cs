using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class Cryptography
{
	
	

	static byte[] rijnKey = Encoding.ASCII.GetBytes ("KEY_PLACEHOLDER_0123456789ABCDEF"); // must be 32 bytes
	static byte[] rijnIV =  Encoding.ASCII.GetBytes ("IV_PLACEHOLDER__0123456789ABCDEF");// must be 32 bytes
	
	static bool encrypt_on = true;
	static bool decrypt_on = true;

	/// <summary>
	/// Input is trimmed first, so leading and trailing whitespace is lost. On any exception the
	/// plain message is returned unchanged.
	/// </summary>
	public static string Encrypt (string message)
	{
		if (!encrypt_on)
			return message;
		try {
			return EncryptIt (message.Trim (), rijnKey, rijnIV);
		} catch (System.Exception) {
		}
		return message;	
	}
	
	/// <summary>
	/// On any failure, such as text that is not Base64, the input comes back as is, so a plain
	/// response still passes through.
	/// </summary>
	public static string Decrypt (string message)
	{
		if (!decrypt_on)
			return message;
		
		try {
			return DecryptIt (message.Trim (), rijnKey, rijnIV);
		} catch (System.Exception) {
		}
		return message;	
	}

	/// <summary>
	/// The block size of 256 bits makes the IV 32 bytes long. Decryption must use the same mode,
	/// padding and block size. The output is Base64 text.
	/// </summary>
	public static string EncryptIt (string s, byte[] key, byte[] IV)
	{
		string data = null;

		var rijndael = new RijndaelManaged ();
		rijndael.Mode = CipherMode.CBC;
		rijndael.Padding = PaddingMode.ISO10126;
		rijndael.BlockSize = 256;

		// Create a new MemoryStream.
		using (MemoryStream memoryStream = new MemoryStream ()) {
			// Create a CryptoStream using the MemoryStream 
			// and the passed key and initialization vector (IV).
			using (ICryptoTransform transform = rijndael.CreateEncryptor (key, IV)) {
				using (CryptoStream cryptoStream = new CryptoStream (memoryStream,
                                                  transform,
                                                  CryptoStreamMode.Write)) {
					// Create a StreamWriter using the CryptoStream.
					using (StreamWriter streamWriter = new StreamWriter (cryptoStream)) {
		
						// Write the data to the stream
						// to encrypt it.
						streamWriter.Write (s);

					}
				}
			}
			// Set the return value to the string in the memory stream.
			data = Convert.ToBase64String (memoryStream.ToArray ());
		}
		rijndael.Clear ();
		return data;
	}
	
	
	/// <summary>
	/// Settings must match EncryptIt exactly, or reading throws and Decrypt falls back to returning
	/// its input.
	/// </summary>
	public static string DecryptIt (string s, byte[] key, byte[] IV)
	{		// Declare the string used to hold
		// the decrypted text.
		string data = string.Empty;
		var rijndael = new RijndaelManaged ();
		rijndael.Mode = CipherMode.CBC;
		rijndael.Padding = PaddingMode.ISO10126;
		rijndael.BlockSize = 256;

		// Create a new MemoryStream using the passed 
		// array of encrypted data.
		using (MemoryStream memoryStream = new MemoryStream (Convert.FromBase64String (s))) {
			// Create a CryptoStream using the MemoryStream 
			// and the passed key and initialization vector (IV).
			using (ICryptoTransform transform = rijndael.CreateDecryptor (key, IV)) {
				using (CryptoStream cryptoStream = new CryptoStream (memoryStream,
                                                   transform,
                                                   CryptoStreamMode.Read)) {
					// Create a StreamReader using the CryptoStream.
					using (StreamReader streamReader = new StreamReader (cryptoStream)) {
		
						// Read the data from the stream 
						// to decrypt it.
						data = streamReader.ReadToEnd ();		


					}
				}
			}
		}
		rijndael.Clear ();

		// Return the decrypted text.
		return data;
	}
}
