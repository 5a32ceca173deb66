/*
 * Encrypts a string with DES into Base64 text and decrypts it back, using a text key cut or padded
 * to eight characters. Value holds the Base64 cipher text: SetPlain encrypts into it and GetPlain
 * decrypts from it, so both calls need the same key.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace GalreNex

{
    /// <summary>
    /// Simple string encrypt/decrypt class
    /// </summary>
    public class CryptString
    {
        private string _value;

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public void SetPlain(string value, string key)
        {
            Value = Encryp(value,key);
        }

        public string GetPlain(string key)
        {
            return CryptString.Decrypt(Value, key);
        }

        static string GetValidKey(string key)
        {
            // DES needs exactly eight key bytes. For example, "abc" becomes "abc" plus five tab
            // characters, and "abcdefghij" becomes "abcdefgh". A null key throws
            // NullReferenceException.
            if (key.Length < 8)
                return key.PadRight(8, '\t');
            else if (key.Length > 8)
                return key.Substring(0, 8);
            else
                return key;
        }

        public static string Encryp(string value, string key)
        {
            key = GetValidKey(key);
            DESCryptoServiceProvider crypt = new DESCryptoServiceProvider();
            MemoryStream memoryStream = new MemoryStream();
            // The same eight ASCII bytes serve as both key and initialization vector, so Decrypt
            // has to derive them identically.
            byte[] k = Encoding.ASCII.GetBytes(key);
            CryptoStream cStream = new CryptoStream(memoryStream, 
                crypt.CreateEncryptor(k,k),CryptoStreamMode.Write);
            
            StreamWriter sWriter = new StreamWriter(cStream);
            sWriter.Write(value);
            sWriter.Flush();
            // FlushFinalBlock writes the padded last block. Without it, the trailing bytes would
            // be missing from memoryStream.
            cStream.FlushFinalBlock();
            sWriter.Flush();
            
            // GetBuffer can be longer than the written data, so only the first Length bytes are
            // encoded.
            return Convert.ToBase64String(
                memoryStream.GetBuffer(), 
                0, 
                (int)memoryStream.Length);
        }

        public static string Decrypt(string value, string key)
        {
            // A null or empty cipher text yields an empty string without touching the key.
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            key = GetValidKey(key);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(value));
            byte[] k = Encoding.ASCII.GetBytes(key);
            CryptoStream crypto = new CryptoStream(memoryStream,
                des.CreateDecryptor(k,k),CryptoStreamMode.Read);
            StreamReader sReader = new StreamReader(crypto);
            
            return sReader.ReadToEnd();
        }
    }
}
