/*
 * Wraps a byte array in AES-CBC with PKCS7 padding and unwraps it again, using one of two fixed
 * key and IV pairs chosen by Type. Each direction builds a fresh configured cipher through create,
 * uses it for one TransformFinalBlock call and disposes it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

// AES envelope of the game server messages (MRWWW): CBC with PKCS7 padding
public static class Aes
{
	public enum Type
	{
		Default,	// AES-256
		Simple,		// AES-128
	}

	public const string DEFAULT_KEY = "MR_merge_racer_server_key_256bit";
	public const string DEFAULT_IV = "MR_racer_iv_16by";
	public const string SIMPLE_KEY = "MR_simple_key_16";
	public const string SIMPLE_IV = "MR_simple_iv_16b";

	public static byte[] Encrypt(byte[] data, Type type)
	{
		using (System.Security.Cryptography.Aes aes = create (type))
		using (ICryptoTransform encryptor = aes.CreateEncryptor ()) {
			return encryptor.TransformFinalBlock (data, 0, data.Length);
		}
	}

	/// <summary>
	/// Returns false with result null when the input fails to decrypt, such as with a wrong key or
	/// broken padding; other exceptions still propagate.
	/// </summary>
	public static bool Decrypt(byte[] data, Type type, out byte[] result)
	{
		result = null;
		try {
			using (System.Security.Cryptography.Aes aes = create (type))
			using (ICryptoTransform decryptor = aes.CreateDecryptor ()) {
				result = decryptor.TransformFinalBlock (data, 0, data.Length);
				return true;
			}
		} catch (CryptographicException) {
			return false;
		}
	}

	static System.Security.Cryptography.Aes create(Type type)
	{
		System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create ();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = Encoding.ASCII.GetBytes (type == Type.Simple ? SIMPLE_KEY : DEFAULT_KEY);
		aes.IV = Encoding.ASCII.GetBytes (type == Type.Simple ? SIMPLE_IV : DEFAULT_IV);
		return aes;
	}
}
