/*
 * Provides two separate ciphers. The file methods use Blowfish keyed with the ASCII bytes of a
 * fixed string: DecryptFile returns a whole file's decrypted UTF-8 text, and EncryptFile replaces
 * a plain-text file with its encrypted bytes, so the two round-trip the settings file. The MD5
 * methods pair Triple DES, keyed by the MD5 hash of the caller's key, with Base64 text, and they
 * return an empty string on any failure.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace calnoTo.Utility
{
    public class EncryptionUtil
    {
        /// <summary>
        /// These fields are shared by DecryptMD5 and EncryptMD5 and replaced with new instances on
        /// every call.
        /// </summary>
        private static TripleDESCryptoServiceProvider cryptDES3;
        private static MD5CryptoServiceProvider cryptMD5Hash;

        public static string DecryptFile(string xmlPath)
        {
            FileStream fs = new FileStream(xmlPath, System.IO.FileMode.Open);
            long lsFileSize = fs.Length;
            byte[] buffer = new byte[lsFileSize];
            // A file longer than int.MaxValue bytes makes Convert.ToInt32 throw OverflowException,
            // and a missing path has already thrown at FileMode.Open.
            fs.Read(buffer, 0, Convert.ToInt32(lsFileSize.ToString()));
            fs.Close();
            return DecryptByte(buffer);
        }
        public static string DecryptByte(Byte[] buffer)
        {
            // A null buffer yields an empty string instead of an exception.
            if (buffer == null)
            {
                return string.Empty;
            }
            ASCIIEncoding utf8 = new ASCIIEncoding();
            byte[] keySrc = utf8.GetBytes("BLOWFISH_KEY_PLACEHOLDER");
            CalvoMex.VOB.Blowfish blowfish = new CalvoMex.VOB.Blowfish(keySrc);
            byte[] decrypted = blowfish.Decrypt(buffer);

            return Encoding.UTF8.GetString(decrypted);
        }


        public static bool EncryptFile(string xmlPath)
        {

            string sourceData = File.ReadAllText(xmlPath);
            // Deleting first means OpenOrCreate below always creates a fresh file, so no old bytes
            // remain past the new length. If encryption then throws, the path no longer exists.
            File.Delete(xmlPath);
            ASCIIEncoding utf8 = new ASCIIEncoding();
            byte[] desVal = utf8.GetBytes("BLOWFISH_KEY_PLACEHOLDER");
            CalvoMex.VOB.Blowfish blowfish = new CalvoMex.VOB.Blowfish(desVal);
            byte[] keySrc = Encoding.UTF8.GetBytes(sourceData);
            keySrc = blowfish.Encrypt(keySrc);

            FileStream fs = new FileStream(xmlPath, System.IO.FileMode.OpenOrCreate);
            long lsFileSize = keySrc.Length;
            fs.Write(keySrc, 0, Convert.ToInt32(lsFileSize.ToString()));
            fs.Close();
            // Returns true on every completed run, and failures surface as exceptions rather than
            // false.
            return true;
        }

        public static string DecryptMD5(string phrase, string key)
        {
            string res = string.Empty;
            try
            {
                cryptDES3 = new TripleDESCryptoServiceProvider();
                cryptMD5Hash = new MD5CryptoServiceProvider();
                // MD5 yields 16 bytes, which Triple DES takes as a two-part key, so any key
                // string, "abc" included, becomes a 16-byte key.
                byte[] keySrc = cryptMD5Hash.ComputeHash(Encoding.ASCII.GetBytes(key));
                //Remember what ever algorithm follows, need to change in both encryption, decryption.
                cryptDES3.Key = keySrc;
                // ECB mode uses no IV, so the same phrase and key always give the same output, and
                // the hashing and mode here must match EncryptMD5.
                cryptDES3.Mode = CipherMode.ECB;

                string decryptstring;
                byte[] decButeArr;
                ICryptoTransform objpTransform = cryptDES3.CreateDecryptor();
                
                // A phrase that is not valid Base64, or whose padding fails the check after
                // decryption, throws and is caught, returning "".
                decButeArr = System.Convert.FromBase64String(phrase);
                decryptstring = Encoding.ASCII.GetString(objpTransform.TransformFinalBlock(decButeArr, 0, decButeArr.Length));

                res = decryptstring;
            }
            catch (Exception)
            {
                res = "";
            }
            return res;
        }

        public static string EncryptMD5(string phrase, string key)
        {
            string res = string.Empty;
            try
            {
                cryptDES3 = new TripleDESCryptoServiceProvider();
                cryptMD5Hash = new MD5CryptoServiceProvider();
                byte[] keySrc = cryptMD5Hash.ComputeHash(Encoding.ASCII.GetBytes(key));
                //Remember what ever algorithm follows, need to change in both encryption, decryption.
                cryptDES3.Key = keySrc;
                cryptDES3.Mode = CipherMode.ECB;

                string encryptstring;
                byte[] encButeArr;
                ICryptoTransform objpTransform = cryptDES3.CreateEncryptor();

                // Characters outside ASCII become '?' here, so they do not survive a round trip.
                encButeArr = Encoding.ASCII.GetBytes(phrase);
                // With the default PKCS7 padding, a 5-character phrase becomes one 8-byte block
                // and 12 Base64 characters, while an 8-character phrase gains a full padding
                // block, giving 16 bytes and 24 characters.
                encryptstring = Convert.ToBase64String(objpTransform.TransformFinalBlock(encButeArr, 0, encButeArr.Length));


                res = encryptstring;
            }
            catch (Exception)
            {
                res = "";
            }
            return res;
        }

    }
}
