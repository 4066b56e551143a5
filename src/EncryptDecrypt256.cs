using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Encrypts the API requests and replies and the local data files: AES, 256-bit key, CBC, zero
/// padding, Base64 text. Key and IV are held here; the server uses the same ones.
/// </summary>
public class EncryptDecrypt256
{
	private const string KEY = "K3g2vEz9FqSrHIfQdwLrfZXEllC7d5lP";
	private const string IV = "PjxOpB0AKNAt7nu6";

	private Aes _create()
	{
		Aes aes = Aes.Create();
		aes.Key = Encoding.UTF8.GetBytes( KEY );
		aes.IV = Encoding.UTF8.GetBytes( IV );
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.Zeros;
		return aes;
	}

	public string EncryptRJ256( string sPlain )
	{
		byte[] plain = Encoding.UTF8.GetBytes( sPlain );
		using( Aes aes = _create() ) {
			return Convert.ToBase64String( aes.CreateEncryptor().TransformFinalBlock( plain, 0, plain.Length ) );
		}
	}

	public string DecryptRJ256( string sCipher )
	{
		byte[] cipher = Convert.FromBase64String( sCipher );
		using( Aes aes = _create() ) {
			byte[] plain = aes.CreateDecryptor().TransformFinalBlock( cipher, 0, cipher.Length );
			return Encoding.UTF8.GetString( plain ).TrimEnd( '\0' );
		}
	}
}
