using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;


/// <summary>
///	Implementation of AES
/// </summary>
public class EncryptionAES : MonoBehaviour
{
    /// <summary>
    ///	The number of bytes used by the initialization vector.
    /// </summary>
    private const int IV_BYTE_SIZE = 16;

    /// <summary>
    /// Size of the key
    /// </summary>
    private static int KEY_SIZE = 32; 

    /// <summary>
    /// Decrypts a Base64 string using the Rijndael/AES algorithm in Cipher Block Chaining (CBC) mode.
    /// </summary>
    /// <param name='message'>
    ///	Message to be decrypted.
    /// 
    /// A 256-bit secret key "Game.TOMATO" is used to decrypt the cipher text. 
    /// </param>
    /// <returns>
    ///	Returns the original ASCII string.
    /// </returns>
    public static string Decrypt( string message )
    {        
        // The key is the UTF-8 bytes of Game.TOMATO, cut or zero-padded to 32 bytes for AES-256.
        // Encrypt must derive it the same way.
        byte[] key = new byte[KEY_SIZE];
        // These are the raw UTF-8 bytes, whereas EncryptionRijndael Base64-decodes the same
        // constant. Data written in one mode therefore cannot be read in the other.
        byte[] encodedKey = System.Text.Encoding.UTF8.GetBytes( Game.TOMATO );
        for( int i = 0; i < KEY_SIZE; ++i )
        {
            if( i >= encodedKey.Length )
                key[i] = 0;
            else
                key[i] = encodedKey[i];
        }

        // Convert the urlencoded Base64 message to Base64
        byte[] messageBytes = Encryption.Base64UrlDecode( message );

        // The first 16 bytes are the IV, as Encrypt writes it first. Input shorter than 18 decoded
        // bytes throws here or just below.
        byte[] ivBytes = new byte[IV_BYTE_SIZE];
        for( int i = 0; i < IV_BYTE_SIZE; ++i )
        {
            ivBytes[i] = messageBytes[i];
        }

        // Drops the IV and the last 2 bytes, which are the spare bytes Base64Decode adds for the
        // IV's "==". For example, 16 + 32 + 2 = 50 bytes leaves 32 bytes of ciphertext.
        byte[] newMessageBytes = new byte[messageBytes.Length - IV_BYTE_SIZE - 2];
        for( int i = IV_BYTE_SIZE; i < messageBytes.Length - 2; ++i )
            newMessageBytes[i - IV_BYTE_SIZE] = messageBytes[i];
        string base64message = Encryption.Base64UrlEncode( newMessageBytes );
        byte[] encryptedMessageBytes = Encryption.Base64UrlDecode( base64message );

        // No catch here, so a wrong key or bad padding throws to the caller instead of returning
        // null.
        return DecryptStringFromBytes_Aes( encryptedMessageBytes, key, ivBytes );
    }
    
    /// <summary>
    ///	Encrypts UTF-8 bytes using Rijndael algorithm in CBC mode.
    /// 
    /// This returns an encrypted Base64 String. 
    /// </summary>
    /// <param name="message">
    ///	Message to be encrypted.
    /// 
    /// A 256-bit secret key "Game.TOMATO" is used to encrypt the cleartext message. 
    /// </param>
    /// <returns>
    ///	Returns an encrypted base 64 string of UTF-8 bytes. 
    /// </returns>
    public static string Encrypt( string message )
    {        
        byte[] key = new byte[KEY_SIZE];
        byte[] encodedKey = System.Text.Encoding.UTF8.GetBytes( Game.TOMATO );

        for( int i = 0; i < KEY_SIZE; ++i )
        {
            if( i >= encodedKey.Length )
                key[i] = 0;
            else
                key[i] = encodedKey[i];
        }

        // Now, we need an IV. Now, you can use the same IV for all messages, but it isn't as secure. 
        byte[] ivBytes;
        // A fresh random IV is made for every message. The key this instance generates is
        // discarded.
        using( var aesAlg = new AesManaged() )
        {
            aesAlg.GenerateIV();
            ivBytes = aesAlg.IV;
        }

        // Encrypt the string to an array of bytes. 
        byte[] encrypted = EncryptStringToBytes_Aes( message, key, ivBytes );
        // The IV part always ends in "==" because 16 bytes become 24 Base64 chars. That padding is
        // what lets Decrypt find where the ciphertext starts.
        return Encryption.Base64UrlEncode( ivBytes ) + Encryption.Base64UrlEncode( encrypted );
    }

    /// <summary>
    /// Encrypt UTF-8 message using AES algorithm with a key and initial vector. 
    /// </summary>
    static byte[] EncryptStringToBytes_Aes( string plainText, byte[] Key, byte[] IV )
    {
        // Check arguments. 
        if( plainText == null )
            throw new ArgumentNullException( "plainText" );
        // Null plaintext is rejected but an empty string is allowed; it still encrypts to one
        // padded block.
        if( Key == null || Key.Length <= 0 )
            throw new ArgumentNullException( "Key" );
        if( IV == null || IV.Length <= 0 )
            throw new ArgumentNullException( "IV" );
        byte[] encrypted;
        // Create an AesManaged object with the specified key and IV. 
        using( var aesAlg = new AesManaged() )
        {
            // AesManaged defaults to CBC with PKCS7 padding. Key must be 16, 24 or 32 bytes.
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            // Create an encryptor to perform the stream transform.
            var encryptor = aesAlg.CreateEncryptor( aesAlg.Key, aesAlg.IV );

            // Create the streams used for encryption. 
            using( var msEncrypt = new MemoryStream() )
            {
                using( var csEncrypt = new CryptoStream( msEncrypt, encryptor, CryptoStreamMode.Write ) )
                {
                    // StreamWriter's default encoding is UTF-8 without a BOM, which the
                    // StreamReader in DecryptStringFromBytes_Aes reads back.
                    using( var swEncrypt = new StreamWriter( csEncrypt ) )
                    {
                        //Write all data to the stream.
                        swEncrypt.Write( plainText );
                    }

                    // Read after the writer's dispose has closed the CryptoStream, which writes
                    // the final padded block. MemoryStream.ToArray still works once the stream is
                    // closed.
                    encrypted = msEncrypt.ToArray();
                }
            }
        }

        // Return the encrypted bytes from the memory stream. 
        return encrypted;
    }

    /// <summary>
    /// Decrypt a message using the AES algorithm. 
    /// </summary>
    static string DecryptStringFromBytes_Aes( byte[] cipherText, byte[] Key, byte[] IV )
    {
        // Check arguments. 
        if( cipherText == null || cipherText.Length <= 0 )
            throw new ArgumentNullException( "cipherText" );
        if( Key == null || Key.Length <= 0 )
            throw new ArgumentNullException( "Key" );
        if( IV == null || IV.Length <= 0 )
            throw new ArgumentNullException( "IV" );

        // Declare the string used to hold the decrpyted text. 
        string plaintext = null;

        // Create an AesManaged object with the specified key and IV. 
        using( var aesAlg = new AesManaged() )
        {
            aesAlg.Key = Key;
            aesAlg.IV = IV;


            // Create a decrytor to perform the stream transform.
            var decryptor = aesAlg.CreateDecryptor( aesAlg.Key, aesAlg.IV );

            // Create the streams used for decryption. 
            using( var msDecrypt = new MemoryStream( cipherText ) )
            {
                // A wrong key or damaged data usually surfaces as a CryptographicException from
                // the padding check while reading.
                using( var csDecrypt = new CryptoStream( msDecrypt, decryptor, CryptoStreamMode.Read ) )
                {
                    using( var srDecrypt = new StreamReader( csDecrypt ) )
                    {
                        // Read the decrpyted bytes from the decrypting stream
                        // and place them in a string.
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
        }

        return plaintext;
    }

}
