/*
 * Collects small shared helpers: DateTime extensions, an assembly-resolve wrapper and a cached
 * clock, MD5 hex hashing, AES string encryption keyed by a password, culture lookup,
 * resource-backed display names, and conversions between Guids and hex strings. Most types stand
 * alone. LocalDisplayNameAttribute gets its ResourceManager from LocalResourceManagerCollection,
 * which shares one manager per resource base name across all callers. CreateAndResolve creates its
 * instance inside RunOnResolveContext so that dependencies can be found beside codeBase. Encrypt
 * and Decrypt derive key and IV the same way, so Decrypt reverses Encrypt when given the same key
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Globalization;
using System.Data.Common;
using System.Threading;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Resources;
namespace GalreNex
{
    /// <summary>
    /// Extension methods for DateTime class
    /// </summary>
    public static class DateTimeExt
    {
        private const string separator = "/";
        /// <summary>
        /// adds newKind conversion to DateTime class
        /// </summary>
        public static DateTime ToUtcDateTime(this DateTime dateTime)
        {
            // SpecifyKind only relabels the Kind and does not shift the clock value, so a Local
            // 10:00 becomes 10:00 Utc.
            return dateTime.Kind != DateTimeKind.Utc ? DateTime.SpecifyKind(dateTime, DateTimeKind.Utc) : dateTime;
        }
        /// <summary>
        /// Converts DateTime to Hour and Minute string only format
        /// </summary>
        public static string ToHourAndMinute(this DateTime dateTime)
        {
            // "HH" is the 24-hour clock, so 3:05 PM gives "15:05"; the ':' is replaced by the
            // current culture's time separator.
            return dateTime.ToString("HH:mm");
        }
        /// <summary>
        /// Converts DateTime to yyyyMMdd format
        /// </summary>
        public static string ToUniversalDateStr(this DateTime dateTime)
        {
            // Gives zero-padded year, month and day with no separators, so four-digit years always
            // yield eight characters.
            var dateFormat = "yyyyMMdd";
            return dateTime.ToString(dateFormat);
        }
    }
    public static class EnviromentSupport
    {
        /// <summary>
        /// Together with GlobalTicks, holds the last DateTime.Now read and the TickCount value at
        /// which it was read, shared by all callers.
        /// </summary>
        static DateTime GlobalTime = DateTime.MinValue;
        static volatile int GlobalTicks = -1;
        public static object CreateAndResolve(AppDomain domain, string name, string codeBase)
        {
            // Expects "TypeName, AssemblyName[, ...]": for "Ns.Foo, FooLib, Version=..." the type
            // is "Ns.Foo" and the assembly "FooLib", and later parts are ignored; a name with no
            // comma throws IndexOutOfRangeException.
            var t = name.Split(',');
            var typeName = t[0].Trim();
            var typeAss = t[1].Trim();

            object ret = null;


            RunOnResolveContext(domain, codeBase, new Action(() =>
                {
                    // The lambda captures the original parameter, so a null domain has to be
                    // replaced by the current one here as well; ret is set through the closure and
                    // read after the call returns.
                    ret = (domain ?? AppDomain.CurrentDomain).CreateInstanceAndUnwrap(typeAss, typeName);
                }));

            return ret;


        }

        /// <summary>
        /// Attaches a resolve handler only for the duration of toRun and removes it in finally, so
        /// it is detached even when toRun throws.
        /// </summary>
        public static void RunOnResolveContext(AppDomain domain, string codeBase, Action toRun)
        {
            string basePath = null;

            if (domain == null) 
                domain = AppDomain.CurrentDomain;

            ResolveEventHandler resolve = (sender, args) =>
                {
                    // codeBase is treated as a file path, and its directory becomes the probing
                    // folder; it is computed on the first failed load and reused for later ones in
                    // the same call.
                    if (string.IsNullOrEmpty(basePath)) 
                        basePath = Path.GetDirectoryName(codeBase);

                    // The full display name is reduced to its simple name, so "FooLib,
                    // Version=..., Culture=neutral" is looked for as FooLib.dll in that folder.
                    var fileName = Path.Combine(basePath, new AssemblyName(args.Name).Name + ".dll");
                    // Returning null lets the runtime go on and fail the load in the usual way.
                    var loaded = File.Exists(fileName) ? Assembly.LoadFrom(fileName) : null;

                    return loaded;
                };
            domain.AssemblyResolve += resolve;

            try
            {
                toRun();
            }
            finally
            {
                domain.AssemblyResolve -= resolve;
            }


        }



        /// <summary>
        /// Environment.TickCount counts milliseconds, so calls made while it holds the same value
        /// get the stored time instead of a new DateTime.Now read.
        /// </summary>
        public static DateTime CurrentTime()
        {
            int ticks = Environment.TickCount;
            if (GlobalTicks == ticks)
                return GlobalTime;

            DateTime localDateT = DateTime.Now;
            GlobalTicks = ticks;
            GlobalTime = localDateT;
            return localDateT;

        }
    }
    public class Audit
    {
       
    }
    /// <summary>
    /// Represent a crypt string data - wraps the semantics of converting the original string attributes
    /// </summary>
    public class SimpleCryptString
    {
        public string Value
        {
            get;
            set;
        }
        /// <summary>
        /// Encode the Value - store the encoding in Value.
        /// </summary>
        public void Encode()
        {
            // Replaces Value with its hash, so calling Encode twice hashes the hash.
            Value = EncodeString(Value);
        }

        /// <summary>
        /// Encodes a string to a MD5 crypt string (could not be decrypted (not in logic))
        /// </summary>
        public static string EncodeString(string plainString)
        {
            var encoder = System.Security.Cryptography.MD5.Create();
            // Encoding.Default is the ANSI code page on .NET Framework and UTF-8 on .NET Core, so
            // the hash of non-ASCII text depends on the runtime.
            byte[] hash = encoder.ComputeHash(System.Text.Encoding.Default.GetBytes(plainString));
            var s = new StringBuilder();
            // Each of the 16 hash bytes becomes two lowercase hex digits, giving a 32-character
            // string.
            foreach (var v in hash)
                s.Append(v.ToString("x2"));

            return s.ToString();
        }
    }

    public class AesCryptString
    {
        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// Stores a new crypted value using a key
        /// </summary>
        public void SetPlain(string value, string key)
        {
            Value = Encrypt(value, key);
        }
        /// <summary>
        /// Tries to get the plain text using a key
        /// </summary>
        public string GetPlain(string key)
        {
            return Decrypt(Value, key);
        }

        /// <summary>
        /// Encrypt a string (Utf8) in base 64 using a key.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Encrypt(string input, string key)
        {
            var leftStr = input;
            var content = System.Text.Encoding.UTF8.GetBytes(leftStr);
            // Decrypt uses the same salt bytes; if the two differ, the derived key and IV differ
            // and decryption fails.
            var saltBytes = System.Text.Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

            var aesCsp = new System.Security.Cryptography.AesManaged();
            var rfc2898DeriveBytes = new System.Security.Cryptography.Rfc2898DeriveBytes(key, saltBytes);

            // AES allows only a 128-bit block and at most a 256-bit key, so the IV is 16 bytes and
            // the key is 32 bytes.
            aesCsp.BlockSize = aesCsp.LegalBlockSizes[0].MaxSize;
            aesCsp.KeySize = aesCsp.LegalKeySizes[0].MaxSize;
            // Successive GetBytes calls continue one derived stream, so the key is its first 32
            // bytes and the IV the next 16; Decrypt must take them in the same order.
            aesCsp.Key = rfc2898DeriveBytes.GetBytes(aesCsp.KeySize / 8);
            aesCsp.IV = rfc2898DeriveBytes.GetBytes(aesCsp.BlockSize / 8);


            var enc = aesCsp.CreateEncryptor();
            var ms = new System.IO.MemoryStream();
            var csouts = new System.Security.Cryptography.CryptoStream(ms, enc, System.Security.Cryptography.CryptoStreamMode.Write);
            csouts.Write(content, 0, content.Length);

            csouts.Flush();
            // Close writes the final padded block; without it the last block is lost. With the
            // default PKCS7 padding, 5 input bytes become 16 bytes, or 24 Base64 characters, and
            // 16 input bytes become 32.
            csouts.Close();

            // MemoryStream.ToArray still works after the CryptoStream has closed the stream.
            var encrbytes = ms.ToArray();
            var retBase64Str = Convert.ToBase64String(encrbytes);
            return retBase64Str;
        }
        /// <summary>
        /// Decrypt a base 64 string - using an AES system. Returns the result of the decryption in a string (Utf8).
        /// </summary>
        /// <param name="base64Input"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string Decrypt(string base64Input, string key)
        {
            // Invalid Base64 throws FormatException; a wrong key usually surfaces as a
            // CryptographicException about padding when the stream is closed.
            var content = Convert.FromBase64String(base64Input);
            var saltBytes = System.Text.Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

            var aesCsp = new System.Security.Cryptography.AesManaged();
            var rfc2898DeriveBytes = new System.Security.Cryptography.Rfc2898DeriveBytes(key, saltBytes);

            aesCsp.BlockSize = aesCsp.LegalBlockSizes[0].MaxSize;
            aesCsp.KeySize = aesCsp.LegalKeySizes[0].MaxSize;
            aesCsp.Key = rfc2898DeriveBytes.GetBytes(aesCsp.KeySize / 8);
            aesCsp.IV = rfc2898DeriveBytes.GetBytes(aesCsp.BlockSize / 8);

            var dec = aesCsp.CreateDecryptor();
            var ms = new System.IO.MemoryStream();
            var csouts = new System.Security.Cryptography.CryptoStream(ms, dec, System.Security.Cryptography.CryptoStreamMode.Write);
            csouts.Write(content, 0, content.Length);

            csouts.Flush();
            csouts.Close();

            var encrbytes = ms.ToArray();
            var retStr = System.Text.Encoding.UTF8.GetString(encrbytes, 0, encrbytes.Length);

            return retStr;
        }
    }
    /// <summary>
    /// Culture helper
    /// </summary>
    public static class Culture
    {
        static readonly Dictionary<string, CultureInfo> g_index = new Dictionary<string, CultureInfo>();
        static Culture()
        {
            var allCult = CultureInfo.GetCultures(CultureTypes.NeutralCultures);
            foreach (var c in allCult)
            {
                // Several neutral cultures can share a three-letter code, and the one enumerated
                // last wins.
                g_index[c.ThreeLetterISOLanguageName] = c;
            }
        }

        public static CultureInfo GetCulture(string name)
        {
            // Three-letter names are looked up in the index after lowercasing, so "FRA" finds
            // French; an unknown code throws KeyNotFoundException and a null name throws
            // NullReferenceException.
            if (name.Length == 3)
            {
                return g_index[name.ToLower()];
            }

            // Other names go to the framework lookup; "en-US" becomes "en-us", which works because
            // culture names ignore case.
            return CultureInfo.GetCultureInfo(name.ToLower());
        }
    }

    class LocalResourceManagerCollection : KeyedCollection<string, ResourceManager>
    {
        private static readonly LocalResourceManagerCollection _global = new LocalResourceManagerCollection();
        protected override string GetKeyForItem(ResourceManager item)
        {
            return item.BaseName;
        }
        public static ResourceManager GetManager(string resourceSet, Type typeForAssambly)
        {
            var ex = _global;
            // The lock makes lookup and creation one step, so each base name gets a single
            // manager. typeForAssambly matters only on the first request; later requests return
            // the cached manager whatever type they pass.
            Monitor.Enter(ex);
            try
            {
                if (_global.Contains(resourceSet))
                    return _global[resourceSet];

                var inst = new ResourceManager(resourceSet, typeForAssambly.Assembly);
                _global.Add(inst);

                return inst;
            }
            finally
            {
                Monitor.Exit(ex);
            }
        }
    }
    /// <summary>
    /// Regular DisplayNameAttribute - but uses a custom resource set defined.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    public class LocalDisplayNameAttribute : DisplayNameAttribute
    {
        ResourceManager _manager;
        string _resourceId;
        public LocalDisplayNameAttribute(string name, string resourceSet, Type typeForAssambly)
        {
            // The manager is resolved when the attribute is constructed, and each read of
            // DisplayName looks up the string again.
            _manager = LocalResourceManagerCollection.GetManager(resourceSet, typeForAssambly);
            _resourceId = name;
            var dd = base.DisplayNameValue;
        }

        public override string DisplayName
        {
            get
            {
                // Looks up the string under the current UI culture; ResourceManager returns null
                // when the id is missing.
                return _manager.GetString(_resourceId);
            }
        }
    }

    public static class DataShowHelper
    {
        /// <summary>
        /// Uses ToByteArray order, which reverses the first three groups relative to Guid.ToString,
        /// and writes uppercase digits: always 32 characters.
        /// </summary>
        public static string ToDbString(this Guid data)
        {
            StringBuilder sb = new StringBuilder();
            var bytes = data.ToByteArray();
            foreach (var b in bytes)
            {
                sb.Append(b.ToString("X2"));
            }

            return sb.ToString();
        }
        public static byte GetHex(this char ch)
        {
            // Subtracts '0', 'A'-10 or 'a'-10 and keeps the low four bits, so 'F' gives 15 and 'c'
            // gives 12; a character that is not hex still yields some value from 0 to 15 without
            // error.
            return (byte)((ch - ((char.IsDigit(ch) ? '0' : (char.IsUpper(ch) ? 'A' : 'a') - 10)) & 0xF));
        }
        public static byte[] GetHex(this string str)
        {
            int i = 0;
            // "0AFF" becomes {0x0A, 0xFF}; an odd length makes the last Substring call throw.
            byte[] rArr = new byte[str.Length / 2];


            int retIndex = 0;

            while (i < str.Length)
            {
                rArr[retIndex] = byte.Parse(str.Substring(i, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                i += 2;
                retIndex++;
            }


            return rArr;
        }

        /// <summary>
        /// Reverses ToDbString: it reads the first 32 characters in pairs, high nibble first, so
        /// "1F" becomes 0x1F; shorter input throws and any further characters are ignored.
        /// </summary>
        public static Guid ToDbGuid(this string id)
        {
            var byteAr = new byte[16];

            for (int i = 0; i < 16; i++)
            {
                int i2 = i << 1;

                byteAr[i] = (byte)(GetHex(id[i2 + 1]) + (GetHex(id[i2]) << 4));
            }


            // The Guid(byte[]) constructor uses the same byte order as ToByteArray, so a string
            // made by ToDbString gives back the original Guid.
            return new Guid(byteAr);
        }
    }
}
