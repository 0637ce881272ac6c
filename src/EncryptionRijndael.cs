using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;


/// <summary>
///	Implementation of Rijndael
/// </summary>
public class EncryptionRijndael
{
    /// <summary>
    /// The size of a block in bits.
    /// </summary>
    private static readonly int blockSize = 128;

    /// <summary>
    /// The number of bytes used by the initialization vector.
    /// </summary>
    private static readonly int ivByteSize = 16;

    /// <summary>
    ///	Encrypts UTF-8 bytes using Rijndael algorithm in CBC mode.
    ///	This returns an encrypted Base64 String. 
    /// </summary>
    /// <param name="message">
    ///	Message to be encrypted.
    /// </param>
    /// <returns>
    ///	Returns an encrypted base 64 string of UTF-8 bytes. 
    /// </returns>
    public static string Encrypt( string message )
    {
        string data = null;

        using( RijndaelManaged rijndael = new RijndaelManaged() )
        {
            try
            {
                rijndael.Mode = CipherMode.CBC;
                // A 128-bit block matches AES, so the IV is 16 bytes, as ivByteSize expects.
                rijndael.BlockSize = blockSize;

                // Game.TOMATO must Base64-decode to 16, 24 or 32 bytes. Anything else throws and
                // Encrypt returns null.
                rijndael.Key = Convert.FromBase64String( Game.TOMATO );

                rijndael.GenerateIV();
                MemoryStream byteBuffer = new MemoryStream();

                using( CryptoStream cs = new CryptoStream( byteBuffer, rijndael.CreateEncryptor(
                       rijndael.Key, rijndael.IV ), CryptoStreamMode.Write ) )
                {
                    using( StreamWriter sw = new StreamWriter( cs ) )
                    {
                        sw.Write( message );
                        // Closing flushes the final padded block before ToArray below. ToArray
                        // still works after byteBuffer.Close().
                        sw.Close();
                    }

                    cs.Close();
                }

                byteBuffer.Close();
                byte[] encryptedText = byteBuffer.ToArray();
                // Same layout as EncryptionAES: IV then ciphertext, each Base64Url-encoded.
                // Decrypt relies on the IV's padding to split them.
                data = Encryption.Base64UrlEncode( rijndael.IV ) +
                       Encryption.Base64UrlEncode( encryptedText );

            }
            catch( CryptographicException e )
            {
                // data is assigned only as the try's last step, so every catch returns null.
                // Errors go to Console.WriteLine, not Debug.Log.
                Console.WriteLine( "A Cryptographic error occurred: {0}", e.Message );
                return null;
            }
            catch( UnauthorizedAccessException e )
            {
                Console.WriteLine( "A file error occurred: {0}", e.Message );
                return null;
            }
            catch( Exception e )
            {
                Console.WriteLine( "An error occurred: {0}", e.Message );
                return data;
            }
            finally
            {
                // Runs on every path, including after the returns inside catch.
                rijndael.Clear();
            }
        }

        return data;
    }

    /// <summary>
    ///	Decrypts a Base64 string using the Rijndael algorithm in Cipher Block Chaining (CBC) mode.
    /// </summary>
    /// <param name='message'>
    ///	Message to be decrypted.
    /// </param>
    /// <returns>
    ///	Returns the original decrypted message.
    /// </returns>
    public static string Decrypt( string message )
    {
        string data = null;

        using( RijndaelManaged rijndael = new RijndaelManaged() )
        {
            try
            {
                rijndael.Mode = CipherMode.CBC;
                rijndael.BlockSize = blockSize;
                rijndael.Key = Convert.FromBase64String( Game.TOMATO );
                // Same split as EncryptionAES.Decrypt: 16 IV bytes, then the ciphertext, minus the
                // 2 spare bytes from the IV's padding.
                byte[] dataBytes = Encryption.Base64UrlDecode( message );
                byte[] ivBytes = new byte[ ivByteSize ];
                Array.Copy( dataBytes, 0, ivBytes, 0, ivByteSize );
                rijndael.IV = ivBytes;

                byte[] newDataBytes = new byte[dataBytes.Length - ivByteSize - 2];
                Array.Copy( Encryption.Base64UrlDecode( message ), ivByteSize, newDataBytes, 0, newDataBytes.Length );

                using( MemoryStream byteBuffer = new MemoryStream( newDataBytes ) )
                {
                    using( CryptoStream cs = new CryptoStream( byteBuffer, rijndael.CreateDecryptor(
                           rijndael.Key, rijndael.IV ), CryptoStreamMode.Read ) )
                    {
                        using( StreamReader sr = new StreamReader( cs ) )
                        {
                            data = sr.ReadToEnd();
                        }
                    }

                    byteBuffer.Close();
                }

            }
            catch( Exception ex )
            {
                // Any failure is logged and null is returned. This covers bad Base64, input that
                // is too short, a wrong key and bad padding.
                Debug.Log( "Error: Unable to decrypt message:\n" + ex.Message );
            }
            finally
            {
                rijndael.Clear();
            }
        }

        return data;
    }
}
