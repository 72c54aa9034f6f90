using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System.Linq; // .NET 3.5 or higher, System.Core.dll

public class MGEncryptor
{
	private static string defaultKey = "PLACEHOLDER_DEFAULT_KEY_00000000";
	private static int keyLength = 8;

	public static byte[] encrypt(string plainText, string key = "")
	{
		byte[] encrypted = null;
		try
		{
			// Select DES CSP
			var csp = new DESCryptoServiceProvider();
			csp.Mode = CipherMode.CBC;
			csp.Padding = PaddingMode.PKCS7;

			csp.GenerateIV(); // Generate a new Initialization Vector
			var byteIV = csp.IV;

			// calc key
			var byteKey = calcKey(key, byteIV);

			// encrypt bit
			var ms = new System.IO.MemoryStream();
			var encryptor = csp.CreateEncryptor(byteKey, byteIV);
			var cs = new CryptoStream(ms,encryptor,CryptoStreamMode.Write);

			// encrypt string data
			var encoder = Encoding.UTF8;
			byte[] encodedStr = encoder.GetBytes(plainText);
			cs.Write(encodedStr, 0, encodedStr.Length);
			cs.FlushFinalBlock();

			var encoded = ms.ToArray();
			// swap bytes
			encoded = swapBytes(encoded, byteIV);

			// output with IV prepended
			encrypted = byteIV.Concat(encoded).ToArray();
			cs.Close();
			ms.Close();
		}
		catch(System.Exception exp)
		{
			Debug.Log("Encryption error: " + exp.Message);
		}
		return encrypted;
	}
	public static string decrypt(byte[] source, string key = "")
	{
		string resultStr = null;
		try
		{
			// Select DES CSP
			var csp = new DESCryptoServiceProvider();
			csp.Mode = CipherMode.CBC;
			csp.Padding = PaddingMode.PKCS7;

			// Split [IV] and [encrypted]
			if( source== null || source.Length<=0) {
				throw new System.ArgumentNullException("source");
			}
			var blockSize = csp.BlockSize/8;
			if( source.Length<= blockSize){
				throw new System.ArgumentNullException("source");
			}
			var byteIV = source.Take(blockSize).ToArray();
			var encrypted = source.Skip(blockSize).Take(source.Length-blockSize).ToArray();

			// calc key
			var byteKey = calcKey(key, byteIV);

			// swap bytes
			encrypted = swapBytes(encrypted, byteIV);

			// decryptor
			var ms = new System.IO.MemoryStream(encrypted);
			var decryptor = csp.CreateDecryptor(byteKey, byteIV);
			var cs = new CryptoStream(ms,decryptor,CryptoStreamMode.Read);

			// deencrypt byte
			var deencrypted = new byte[encrypted.Length];
			// Read until the stream ends: one read may return only part of the text.
			int readLength = 0, read;
			while ((read = cs.Read(deencrypted, readLength, deencrypted.Length - readLength)) > 0) {
				readLength += read;
			}

			// output result (only the bytes read: the padding is not part of the text)
			var encoder = Encoding.UTF8;
			resultStr = encoder.GetString(deencrypted, 0, readLength);

			cs.Close();
			ms.Close();
		} catch(System.Exception exp) {
			Debug.Log ("Decryption error: " + exp.Message);
		}
		return resultStr;
	}

	/// <summary>
	/// calc key from default key and IV
	/// </summary>
	/// <returns>key</returns>
	/// <param name="key">Key.</param>
	/// <param name="byteIV">IV</param>
	private static byte[] calcKey(string key, byte[] byteIV){
		if( key.Length< keyLength)
		{
			key = defaultKey;
		}
		byte[] byteKey;
		var encoder = Encoding.UTF8;
		byteKey = encoder.GetBytes(key);
		if( key.Length>keyLength) {
			int index = System.Convert.ToInt16( byteIV[0] ) % (key.Length-keyLength+1);
			byteKey = byteKey.Skip(index).Take(keyLength).ToArray();
		}
		return byteKey;
	}
	/// <summary>
	/// swap bytes
	/// </summary>
	/// <returns>swapped bytes</returns>
	/// <param name="encrypted">Encrypted byte-datas.</param>
	/// <param name="byteIV">IV</param>
	private static byte[] swapBytes(byte[] encrypted, byte[] byteIV){
		int maxLength = encrypted.Length;
		int index = System.Convert.ToInt16(byteIV[1]) % keyLength;
		while( index < maxLength) {
			encrypted[index] = (byte)(256-System.Convert.ToInt16(encrypted[index]));
			index += keyLength;
		}
		return encrypted;
	}
}
