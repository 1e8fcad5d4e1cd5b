/*
 * Decides whether a 15-day beta period has run out by finding a first-use date and comparing it
 * with today. The date starts as the MSI product's InstallDate, or as 365 days before today when
 * MSI gives nothing usable. If the per-user config key holds no BetaUser string, that date is
 * encrypted with Crypto and written there. Later calls read it back, decrypt it and prefer it over
 * the MSI value. Crypto turns a string into base64 of Rijndael output and back, using one fixed
 * key and IV for both directions. IsExpired is the only public entry point, and everything else
 * feeds GetInstallDate.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using PAShell;
using PAShell.PASystem;
using Microsoft.Win32;

namespace PAShell
{
    class BetaTrialUser
    {
        /// <summary>
        /// Return code of MsiGetProductInfo on success; any other code leaves the fallback date in
        /// place.
        /// </summary>
        private static int ERROR_SUCCESS = 0;

        /// <summary>
        /// Unicode Windows Installer call that fills valueBuf with a property of an installed
        /// product; len is the buffer capacity on input and the value length on output.
        /// </summary>
        [DllImport("msi.dll", EntryPoint = "MsiGetProductInfo", CharSet = CharSet.Unicode)]
        static extern int MsiGetProductInfo(string product, string property,
            [Out] StringBuilder valueBuf, ref int len);

        /// <summary>
        /// Beta User - 15 days are free to use
        /// </summary>

        public static bool IsExpired()
        {
            // Starts as expired, so only the comparison below can clear it.
            bool expired = true;

            // Both sides are midnight dates, so time of day plays no part. With install day D, the
            // last free day is D+15: on D+15 the test D+15 >= today holds, and on D+16 it fails.
            // GetInstallDate may write to the registry, so the first call has that side effect.
            if (GetInstallDate().AddDays(15.0) >= System.DateTime.Today)
                expired = false;

            return expired;
        }

        /// <summary>
        /// Check whether the install date is stored in the registry
        /// </summary>
        private static bool IsInstallDateMarked()
        {
            object objDate = GetRegData();
            // A missing key, a missing value or a non-string value all read as null and count as
            // unmarked.
            return !(null == objDate);
        }

        private static string GetRegData()
        {
            // Opened read-only; if the key does not exist the result stays null.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigReader.ConfigRoot, false);
            string objDate = null;
            if (key != null)
            {
                objDate = key.GetValue("BetaUser") as string;
                key.Close();
            }
            return objDate;
        }

        /// <summary>
        /// Return install date from either the registry or from MSI
        /// </summary>
        private static DateTime GetInstallDate()
        {
            // 1st, get the install date from the MSI
            DateTime retval = GetInstallDateFromMsiInfo();

            // 2nd, if the date is already stored in the registry, use it;
            // otherwise write it to the registry
            if (IsInstallDateMarked())
            {
                // Any failure here, such as text that is not base64, a decryption error or text
                // not in yyyyMMdd form, is swallowed and the MSI or fallback date stays in retval.
                try
                {
                    string registryDate = GetRegData();
                    string decryptedRegDate = Crypto.DecryptStringToString(registryDate);
                    // An empty decryption result also keeps the date from MSI.
                    if (!String.IsNullOrEmpty(decryptedRegDate))
                    {
                        retval = DateTime.ParseExact(decryptedRegDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                }
            }
            else
            {
                // Opened writable; if the key does not exist nothing is stored, so every later
                // call takes this branch again and uses the MSI date.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigReader.ConfigRoot, true);
                if (key != null)
                {
                    // Written in the same invariant yyyyMMdd form that the read branch parses with
                    // ParseExact, so the round trip gives back the same day.
                    string toBeEncrytedString = retval.ToString("yyyyMMdd");
                    string encryptedString = Crypto.EncryptStringToString(toBeEncrytedString);
                    key.SetValue("BetaUser", encryptedString);
                    key.Close();
                }
            }
            return retval;
        }

        /// <summary>
        /// Read the Install Date from the MSI
        /// </summary>

        private static DateTime GetInstallDateFromMsiInfo()
        {
            
            // Fallback lies far beyond 15 days, so IsExpired reports expired; if the key exists,
            // this is also the date that gets stored.
            DateTime retval =System.DateTime.Today - new System.TimeSpan(365, 0, 0, 0);

            // Passed by ref as a capacity in characters; the call overwrites it with the length of
            // the value.
            int bufsize = 512;
            StringBuilder buf = new StringBuilder(bufsize);
            if (ERROR_SUCCESS == MsiGetProductInfo("{7568CBAC-FC7F-4EE9-8CAC-B4274FC93B4E}", "InstallDate", buf, ref bufsize))
            {
                try
                {
                    // A value not in exact yyyyMMdd form throws and is ignored, leaving the
                    // fallback.
                    retval = DateTime.ParseExact(buf.ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                }
            }

            return retval;
        }
    }
    /// <summary>
    /// Symmetric string encryption used by both the registry read and write in BetaTrialUser, with
    /// the same key and IV each way, so text encrypted here decrypts to the same text.
    /// </summary>
    internal class Crypto
    {
        /// <summary>
        /// Decoded from the base64 strings below on first use, then reused by every call.
        /// </summary>
        private static byte[] _key = null;
        private static byte[] _iv = null;
        private static string _keyString = "C21uui+eBHBEa7QUGNDa9OBbzM3xvXraqIcW/o2IXWU=";
        private static string _ivString = "blYNlZzrWdBs35lELAFVeA==";

        public static string EncryptStringToString(string plainText)
        {
            byte[] bits = Encrypt(plainText);
            return Convert.ToBase64String(bits);
        }

        public static string DecryptStringToString(string base64String)
        {
            // Throws FormatException for input that is not base64; GetInstallDate catches it.
            byte[] bits = Convert.FromBase64String(base64String);
            return Decrypt(bits);
        }

        public static byte[] Encrypt(string plainText)
        {
            return __Encrypt(GetIV(), GetKey(), plainText);
        }

        public static string Decrypt(byte[] encryptedBits)
        {
            return __Decrypt(GetIV(), GetKey(), encryptedBits);
        }

        private static byte[] __Encrypt(
            byte[] IV,
            byte[] key,
            string plainText)
        {
            // Default Rijndael settings apply (CBC, PKCS7 padding, 128-bit block), so the output
            // is the UTF-8 length rounded up to a multiple of 16: the 8 bytes of a date become 16.
            RijndaelManaged myRijndael = new RijndaelManaged();
            ICryptoTransform encryptor = myRijndael.CreateEncryptor(key, IV);

            // Create the streams used for encryption.
            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
            UTF8Encoding textConverter = new UTF8Encoding();

            byte[] originalBytes = textConverter.GetBytes(plainText);
            // Write all data to the stream.
            csEncrypt.Write(originalBytes, 0, originalBytes.Length);
            // Writes the padded final block; reading the MemoryStream before this would miss it.
            csEncrypt.FlushFinalBlock();

            byte[] encryptedBits;
            encryptedBits = msEncrypt.ToArray();
            csEncrypt.Close();
            msEncrypt.Close();

            return encryptedBits;
        }

        private static string __Decrypt(
            byte[] IV,
            byte[] key,
            byte[] encryptedBits)
        {
            RijndaelManaged myRijndael = new RijndaelManaged();
            ICryptoTransform decryptor = myRijndael.CreateDecryptor(key, IV);

            // Create the streams used for decryption.
            MemoryStream msDecrypt = new MemoryStream(encryptedBits);
            CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);
            // Plaintext is never longer than the ciphertext, so this buffer is large enough; bytes
            // past the plaintext stay zero.
            byte[] decrptedBits = new byte[encryptedBits.Length];
            csDecrypt.Read(decrptedBits, 0, decrptedBits.Length);

            csDecrypt.Close();
            msDecrypt.Close();

            //remove the tailing zeroes
            UTF8Encoding textConverter = new UTF8Encoding();
            string decryptedString = textConverter.GetString(decrptedBits);
            int lengthWithoutTailing = 0;
            // Stops at the first NUL to drop the unused zero bytes: a 16-byte buffer holding an
            // 8-character date decodes to 8 characters plus 8 NULs and yields the 8-character
            // date.
            for (; lengthWithoutTailing < decryptedString.Length; lengthWithoutTailing++)
            {
                if (decryptedString[lengthWithoutTailing] == '\0')
                    break;
            }
            return decryptedString.Substring(0, lengthWithoutTailing);
        }

        static byte[] GetIV()
        {
            if (_iv == null)
            {
                _iv = Convert.FromBase64String(_ivString);
            }
            return _iv;
        }

        /// <summary>
        /// Lazily decoded like GetIV; both use the same pattern of decoding once and caching.
        /// </summary>
        static byte[] GetKey()
        {
            if (_key == null)
            {
                _key = Convert.FromBase64String(_keyString);
            }

            return _key;
        }
    }
}
