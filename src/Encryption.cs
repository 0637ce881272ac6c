using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using UnityEngine;


/// <summary>
///	The class to use for encrypting and decrpting messages using the Rijndael algorithm.
/// </summary>
public static class Encryption
{
    /// <summary>
    ///	Encrypts UTF-8 bytes using Rijndael algorithm in CBC mode.
    /// 
    /// This returns an encrypted Base64 String. 
    /// </summary>
    /// <param name="message">
    ///	Message to be encrypted.
    /// 
    /// A 256-bit secret key "Game.TOMATO" is used to encrypt the plaintext message. 
    /// </param>
    /// <returns>
    ///	Returns an encrypted base 64 string of UTF-8 bytes. 
    /// </returns>
    public static string Encrypt( string message )
    {
        // Encrypt and Decrypt must run under the same Game.ENCRYPTION_MODE that was used when the
        // data was written. An unknown mode logs and returns an empty string, not null.
        switch( Game.ENCRYPTION_MODE )
        {
            case EncryptionMode.AES:
                return EncryptionAES.Encrypt( message );
            case EncryptionMode.Rijndael:
                return EncryptionRijndael.Encrypt( message );
            default:
                Debug.LogError( "(Encryption) - Error: Unknown Encryption mode: " + Game.ENCRYPTION_MODE.ToString() );
                return string.Empty;
        }
    }

    /// <summary>
    ///	Decrypts a Base64 string using the Rijndael/AES algorithm in Cipher Block Chaining (CBC) mode.
    /// 
    /// This returns the original UTF-8 encoded bytes.
    /// </summary>
    /// <param name="message">
    ///	Message to be decrypted.
    /// 
    /// A 256-bit secret key "Game.TOMATO" is used to decrypt the encrypted text. 
    /// </param>
    /// <returns>
    ///	Returns the original UTF-8 bytes.
    /// </returns>
    public static string Decrypt( string message )
    {
        switch( Game.ENCRYPTION_MODE )
        {
            case EncryptionMode.AES:
                return EncryptionAES.Decrypt( message );
            case EncryptionMode.Rijndael:
                return EncryptionRijndael.Decrypt( message );
            default:
                Debug.LogError( "(Encryption) - Error: Unknown Encryption mode: " + Game.ENCRYPTION_MODE.ToString() );
                return string.Empty;
        }
    }
    
    /// <summary>
    ///	Base64Url Encodes a byte array      
    /// </summary>
    /// <param name="text">
    ///	The text to encode.
    /// </param>
    /// <returns>
    ///	Returns the Base64Url encoded version of the input bytes.
    /// </returns>
    public static string Base64UrlEncode( byte[] text )
    {
        // The result is Base64 that is then URL-escaped, so '+', '/' and '=' become percent
        // escapes. Base64UrlDecode undoes both steps.
        return WWW.EscapeURL( Base64Encode( text ) );
    }

    /// <summary>
    ///	Base64Url Decodes a text string
    /// </summary>
    /// <param name="text">
    ///	The text to decode.
    /// </param>
    /// <returns>
    ///	Returns the Base64Url decoded version of the input string.
    /// </returns>
    public static byte[] Base64UrlDecode( string text )
    {
        return Base64Decode( WWW.UnEscapeURL( text ) );
    }

	/// <summary>
	///	Decodes the specified Base64 string
	/// </summary>
	/// <returns>
	///	The Base64 decoded string.
	/// </returns>
	/// <param name='text'>
	///	The Base64 encoded string to decode.
	/// </param>
	public static byte[] Base64Decode( string text )
	{
        // Encrypt joins two Base64 strings, so padding can stand inside the text: each part is decoded
        // on its own, and each '=' inside gives a spare byte at the end, as both Decrypts count on.
        List<byte> bytes = new List<byte>();
        // "[^=]+=*" takes each run of non-'=' characters together with the padding that follows
        // it. Each piece is then decoded on its own.
        foreach( Match part in Regex.Matches( text, "[^=]+=*" ) )
            bytes.AddRange( Convert.FromBase64String( part.Value ) );
        // Counts only '=' runs before the last data: for a 16-byte IV (24 chars ending "==")
        // followed by ciphertext, Split gives 3 parts, so 2 zero bytes are appended.
        bytes.AddRange( new byte[text.TrimEnd( '=' ).Split( '=' ).Length - 1] );
        return bytes.ToArray();
	}

	/// <summary>
	///	Encodes the specified unencoded text to a Base64 string
	/// </summary>
	/// <returns>
	///	The Base64 encoded string.
	/// </returns>
	/// <param name='text'>
	///	The unencoded string to Base64 encode.
	/// </param>
	public static string Base64Encode( byte[] text )
	{
        return Convert.ToBase64String( text );
	}
}
