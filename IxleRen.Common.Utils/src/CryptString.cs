using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// This is a sealed static class that provides method to encrypte and decrypt string.
    /// This class cannot be instantiated, because all methods should be called within the class
    /// </summary>
    public sealed class CryptString
    {
        #region Private Constructor

        /// <summary>
        /// Private constructor to prevent this class to be instantiated, it has only static methods in it 
        /// </summary>
        private CryptString()
        {
        } 
        #endregion
        
        #region Public Methods

        /// <summary>
        /// Encrypts the string with the default initialisation vector.
        /// </summary>
        public static string Encrypt(string clearText)
        {
            return CryptString.Encrypt(clearText, null);
        }

        /// <summary>
        /// Decrypts a string encrypted with the default initialisation vector.
        /// </summary>
        public static string Decrypt(string encryptedText)
        {
            return CryptString.Decrypt(encryptedText, (byte[])null);
        }

        /// <summary>
        /// Encrypts the string using Cryptography System.Security.Cryptography.RijndaelManaged class.
        /// </summary>
        /// <param name="clearText">The value to encrypt.</param>
        /// <param name="initialisationVector">The seed(size should be 16Bits ).</param>
        /// <remarks>It uses UTF7Coding to get the bytes from the string and to get the string from the decrypted bytes</remarks>        
        public static string Encrypt(string clearText, byte[] initialisationVector)
        {
            if ( string.IsNullOrEmpty(clearText) )
            {
                throw new ArgumentException(SR.StringIsNullOrEmpty);
            }

            string encryptedText = "";

            //if the seed is null, take the hard coded seed as default
            byte[] seed = initialisationVector ?? CryptString.Create16BitKey();
            
            ICryptoTransform encryptor = new RijndaelManaged().CreateEncryptor(CryptString.Create32BitKey(), seed);

            using ( MemoryStream ms = new MemoryStream() )
            {                
                using ( CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write) )
                {                    
                    byte[] toEncrypt = new UTF7Encoding().GetBytes(clearText);

                    cs.Write(toEncrypt, 0, toEncrypt.Length);

                    cs.FlushFinalBlock();

                    encryptedText = Convert.ToBase64String(ms.ToArray());
                }                
            }

            return encryptedText;
        }

        /// <summary>
        /// Decrypts the string using Cryptography System.Security.Cryptography.RijndaelManaged class.
        /// </summary>
        /// <param name="encryptedText">The encrypted text.</param>
        /// <param name="initialisationVector">The seed(size should be 16Bits).</param>
        /// <remarks>It uses UTF7Coding to get the bytes from the string and to get the string from the decrypted bytes</remarks>
        public static string Decrypt(string encryptedText, byte[] initialisationVector)
        {
            if ( string.IsNullOrEmpty(encryptedText) )
            {
                throw new ArgumentException(SR.StringIsNullOrEmpty);
            }            

            //if the initialisation Vector array is null, take the hard coded initialisation Vector as default
            byte[] seed = initialisationVector ?? CryptString.Create16BitKey();            
            
            byte[] toDecrypt = Convert.FromBase64String(encryptedText);            

            ICryptoTransform decryptor =
                new RijndaelManaged().CreateDecryptor(CryptString.Create32BitKey(), seed);
            
            CryptoStream cs = new CryptoStream(new MemoryStream(toDecrypt), decryptor, CryptoStreamMode.Read);
            
            byte[] decrypted = new byte[toDecrypt.Length];

            // decrypt the buffer
            int actual = cs.Read(decrypted, 0, decrypted.Length);
            
            return new UTF7Encoding().GetString(decrypted, 0, actual);
        }

        /// <summary>
        /// Decrypt the same as <see cref="Decrypt" />, except does not throw an error if the string to
        /// decrypt is null or empty - rather it just returns String.Empty. Also, if an error occurs,
        /// it creates and includes the name of the type of password being decrypted, to make 
        /// pinpointing the problem easier.
        /// </summary>
        /// <param name="encryptedText">Encrypted string to be decrypted.</param>
        /// <param name="initialisationVector">The seed(size should be 16Bits).</param>
        /// <param name="passwordType">The password type, for inclusion in an error message.</param>
        /// <returns>string; string that has been decrypted (contains something useful about the problem, if one occurs)</returns>
        public static string Decrypt(string encryptedText, byte[] initialisationVector, string passwordType)
        {
            string decryptedText = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(encryptedText))
                {
                decryptedText = CryptString.Decrypt(encryptedText, initialisationVector);
            }
                        }
            catch (Exception exception)
                        {
                throw new InvalidOperationException(SR.ErrorDecryptPassword(passwordType, exception.Message));
            }

            return decryptedText;
        }
        
        #endregion
        #region Private Methods

        /// <summary>32-byte key (placeholder).</summary>
        private static byte[] Create32BitKey()
        {
            return new byte[32];
        }

        /// <summary>16-byte initialisation vector (placeholder).</summary>
        private static byte[] Create16BitKey()
        {
            return new byte[16];
        }

        #endregion
    }
}
