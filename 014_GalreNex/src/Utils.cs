using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace GalreNex
{
    public static class Utils
    {
        /// <summary>
        /// Converts an image from one format to another and returns it as a Byte-Array<br/>
        /// For instance, you can change a image File from TIFF to PNG
        /// </summary>
        /// <param name="input">The source data as a byte-array (ie from a TIFF)</param>
        /// <param name="outFormat">The format to convert to (ie. PNG).</param>
        /// <returns>converted data as a byte-array</returns>
        public static byte[] ImageConvert(byte[] input, ImageFormat outFormat)
        {
            using (MemoryStream from = new MemoryStream(input))
            {
                using (MemoryStream to = new MemoryStream())
                {
                    from.Seek(0, SeekOrigin.Begin);
                    ImageConvert(from, to, outFormat);
                    // Called after the conversion has finished writing to the stream.
                    return to.ToArray();
                }
            }
        }

        /// <summary>
        /// Converts an image from one format to another<br/>
        /// For instance, you can convert a Image File on Disk from TIFF to PNG
        /// </summary>
        /// <param name="input">source stream</param>
        /// <param name="output">destination stream</param>
        /// <param name="outFormat">The format slect output</param>
        public static void ImageConvert(Stream input, Stream output, ImageFormat outFormat)
        {
            // Redraws onto a new bitmap cleared to white, so transparent areas come out white.
            // Image.FromStream needs the input stream readable until the image is disposed.
            using (Image orig = Image.FromStream(input))
            using (Bitmap img = new Bitmap(orig.Width, orig.Height))
            using (Graphics gr = Graphics.FromImage(img))
            {
                gr.Clear(System.Drawing.Color.White);
                gr.DrawImageUnscaled(orig, 0, 0);
                img.Save(output, outFormat);
            }
        }
        #region encoding and decoding
        /// <summary>
        /// Keys shorter than eight chars are padded with '$', e.g. "abc" becomes "abc$$$$$". DES
        /// needs exactly 8 key bytes, so a longer key makes the cipher creation throw.
        /// </summary>
        private static string GetValidKey(string key)
        {
            if (key.Length < 8)
                return key.PadRight(8, '$');
            else
                return key;
        }

        /// <summary>
        /// 对给定的串进行进行DES加密
        /// 密钥必须是8字节长的字符串或二进制字符
        /// </summary>
        public static string Encryp(string value, string key)
        {
            key = GetValidKey(key);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream();
            // Encoding.ASCII turns non-ASCII chars into '?', so such keys collide with their '?'
            // forms. Decrypt must get the same key string.
            byte[] k = Encoding.ASCII.GetBytes(key);
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(k, k), CryptoStreamMode.Write);
            StreamWriter sw = new StreamWriter(cs);
            sw.Write(value);
            // The writer is flushed before FlushFinalBlock so every char reaches the cipher before
            // the padding block is written.
            sw.Flush();
            cs.FlushFinalBlock();
            sw.Flush();
            // GetBuffer with Length avoids a copy and leaves out the stream's unused capacity.
            return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
        }

        /// <summary>
        /// 对给定的加密串解密
        /// </summary>
        public static string Decrypt(string value, string key)
        {
            // Null or empty input returns empty. Invalid Base64 throws FormatException.
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            key = GetValidKey(key);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(value));
            byte[] k = Encoding.ASCII.GetBytes(key);
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(k, k), CryptoStreamMode.Read);
            StreamReader sr = new StreamReader(cs);
            return sr.ReadToEnd();
        }
        #endregion

        #region credit_card
        /// <summary>
        /// verifies if a credit card number is valid
        /// </summary>
        /// <param name="ncar">credit card number</param>
        /// <returns>credit card type</returns>
        public static ECreditCardType ValidateCreditCard(string ncar)
        {   
            // The Luhn check. It expects digits only, and nothing is stripped. The empty string
            // sums to 0, passes, and falls through to Unknown.
            int ncarLength = ncar.Length; // length also gives a clue to the type of card
            // The second digit from the right sits at index length - 2, which has the same parity
            // as length. So the indices of that parity are the ones doubled.
            int pari = ncarLength & 1; // also it provides a way of determining which digits have to be doubled
            int sum = 0;
            for (int i = ncarLength - 1; i >= 0; i--)
            {
                // working backwards 1 number at a time, extract the ascii code and convert to numerical
                int verification = ncar[i] - 48;
                if ((i & 1) == pari) // multiply every second digit from the right by two
                {
                    int TwiceEach = verification * 2;
                    // A doubled digit above 9 contributes its digit sum, e.g. 8 becomes 16, which
                    // adds 1 + 6 = 7.
                    sum += (TwiceEach / 10) + (TwiceEach % 10); // add up the left hand digit and the right hand digit of TwiceEach
                }
                else sum += verification;
            }
            // the digits have all been used up in the sum check if the sum is a multiple of 10
            if (sum % 10 == 0)
            { 
                // the number is valid, now determine the card type
                if ((ncarLength == 16) && (ncar[0] == '5') && ((ncar[1] >= '1') && (ncar[1] <= '5'))) return ECreditCardType.MasterCard;
                if (((ncarLength == 16) || (ncarLength == 13)) && (ncar[0] == '4')) return ECreditCardType.Visa;
                if ((ncarLength == 15) && ((ncar.StartsWith("34")) || (ncar.StartsWith("37")))) return ECreditCardType.AmericanExpress;
                if ((ncarLength == 14) && (((ncar.StartsWith("30")) && (ncar[2] >= '0') && (ncar[2] <= '5')) || (ncar.StartsWith("36")) || (ncar.StartsWith("38")))) return ECreditCardType.DinersClub;
                if ((ncarLength == 15) && ((ncar.StartsWith("2014")) || (ncar.StartsWith("2149")))) return ECreditCardType.Enroute;
                if ((ncarLength == 16) && (ncar.StartsWith("6011"))) return ECreditCardType.Discover;
                if (((ncarLength == 16) && (ncar[0] == '3')) || ((ncarLength == 15) && ((ncar.StartsWith("2131")) || (ncar.StartsWith("1800"))))) return ECreditCardType.JCB;
            }
            else return ECreditCardType.Invalid; // not a valid card number

            // Reached when the checksum passes but no length and prefix rule matches.
            return ECreditCardType.Unknown;
        }
        #endregion

        #region binary
        /// <summary>
        /// Reads until a zero byte, mapping each byte to the char with the same code. Throws
        /// EndOfStreamException if the stream ends before a terminator.
        /// </summary>
        public static string GetANSIString(this BinaryReader reader)
        {
            byte b;
            var sb = new StringBuilder();

            while ((b = reader.ReadByte()) != 0)
            {
                sb.Append((char)b);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes only the low byte of each char, so chars above 0xFF do not round-trip. An
        /// embedded '\0' ends the string when read back. Null and empty both write only the
        /// terminator.
        /// </summary>
        public static void WriteANSIString(this BinaryWriter writer, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                for (var i = 0; i < value.Length; i++)
                {
                    writer.Write((byte)value[i]);
                }
            }

            writer.Write((byte)0); // terminating nul char
        }
        #endregion

        #region browse days
        /// <summary>
        /// Renvoie les jours 
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static IEnumerable<DateTime> BrowseDaysTo(this DateTime from, DateTime to)
        {
            // Because this is an iterator, the exception is raised at the first MoveNext, not at
            // the call.
            if (from > to)
                throw new ArgumentException("Invalid period");
            // Both ends are inclusive, and the time of day is kept. Equal dates yield one value,
            // and from 10:00 to 09:00 the next day yields only from.
            for (DateTime current = from; current <= to; current = current.AddDays(1))
                yield return current;
        }
        #endregion

        public static string GetRealPath(this Assembly assambly)
        {
            // CodeBase is a URI. UnescapeDataString turns escapes such as %20 back into characters
            // before the directory is taken.
            UriBuilder uri = new UriBuilder(assambly.CodeBase);
            string m_HomePath = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            return m_HomePath;
        }

        public static string ToLogString(this Exception exception)
        {
            var sb = new StringBuilder();
            // Walks from the outermost exception to the innermost, writing type, message, stack
            // trace and a separator for each.
            for (Exception ex = exception; ex != null; ex = ex.InnerException)
            {
                sb.AppendLine("[" + ex.GetType().ToString() + "] " + ex.Message);
                sb.AppendLine(ex.StackTrace);
                sb.AppendLine("----------------------------------------------------");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Remueve acentos y devuelve un texto NFC
        /// </summary>
        /// <param name="text">el texto a convertir</param>
        /// <returns>el texto sin acentos y en formato NFC</returns>
        public static string ToEquivalentASCII(this string text)
        {
            // Descompone todos los carácteres en sus partes, por ejemplo ñ => n+~
            var normalizedText = text.Normalize(NormalizationForm.FormD);

            // Busca todos los carácteres no acentuados
            char[] chars = new char[normalizedText.Length];
            int writeIndex = 0;
            for (int readIndex = 0; readIndex < normalizedText.Length; readIndex++)
            {
                char readChar = normalizedText[readIndex];
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(readChar) !=
                System.Globalization.UnicodeCategory.NonSpacingMark)
                    chars[writeIndex++] = readChar;
            }
            // Retorna en formato NFC
            return new string(chars, 0, writeIndex).Normalize(NormalizationForm.FormC);
        }
    }
}
