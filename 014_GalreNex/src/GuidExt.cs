using System;
using System.Text;

namespace GalreNex
{
	/// <summary> Utility class for Guid Oracle/SQLServer Conversion
	/// </summary>
	public static class GuidExt
	{
		/// <summary>
		/// Reformats a string version of a Guid
		/// so it works with Oracle
		/// </summary>
		/// <param name="text">a Guid in String(36) format</param>
		/// <returns>A hex String in the format that Oracle likes</returns>
		public static string GuidStringNToOracle(this string text)
		{
			// The Guid constructor throws FormatException on text it cannot parse. The result is
			// 32 uppercase hex chars in ToByteArray order, where the first three groups are
			// byte-swapped, so it does not match the input text's digit order.
			Guid g = new Guid(text);
			return BitConverter.ToString(g.ToByteArray()).Replace("-","");
		}

		/// <summary> Generates a sequential GUID
        /// </summary>
        /// <returns>A COMB-algorithm GUID</returns>
        public static Guid GenerateGuid()
        {
            // A random Guid. Only its last six bytes are overwritten below, with a day count and a
            // time of day.
            byte[] guidArray = Guid.NewGuid().ToByteArray();

            DateTime baseDate = new DateTime(1900, 1, 1);
            DateTime now = DateTime.Now;

            // Get the days and milliseconds which will be used to build the byte string 
            TimeSpan days = new TimeSpan(now.Ticks - baseDate.Ticks);
            // This is the time of day only. The date is carried separately by the day count.
            TimeSpan msecs = now.TimeOfDay;

            // Convert to a byte array 
            // Note that SQL Server is accurate to 1/300th of a millisecond so we divide by 3.333333  
            byte[] daysArray = BitConverter.GetBytes(days.Days);
            // Example: at 12:00 this gives 43,200,000 ms / 3.333333 ≈ 12,960,001 units of 1/300 s.
            // A full day stays under 26 million, so it fits in four bytes.
            byte[] msecsArray = BitConverter.GetBytes((long)(msecs.TotalMilliseconds / 3.333333));

            // Reverse the bytes to match SQL Servers ordering 
            Array.Reverse(daysArray);
            Array.Reverse(msecsArray);

            // Copy the bytes into the guid 
            Array.Copy(daysArray, daysArray.Length - 2, guidArray, guidArray.Length - 6, 2);
            Array.Copy(msecsArray, msecsArray.Length - 4, guidArray, guidArray.Length - 4, 4);

            return new Guid(guidArray);
        }

        /// <summary>
        /// Reads pairs of hex digits. An odd trailing char is ignored. The Guid constructor throws
        /// unless exactly 16 bytes result, so the input needs 32 hex chars. This is the inverse of
        /// ToHex(Guid).
        /// </summary>
        public static System.Guid ToGuid(this string str)
        {
            int start = 0;
            int pos = 0;
            byte[] arr = new byte[str.Length/2];
            while (str.Length > start + 1)
            {
                long r = Convert.ToInt32(str.Substring(start, 2), 16);
                arr[pos] = Convert.ToByte(r);
                start += 2;
                pos += 1;
            }
            return new System.Guid(arr);
        }

        /// <summary>
        /// Uppercase with no separators, e.g. {0x0A, 0xFF} gives "0AFF".
        /// </summary>
        public static string ToHex(this byte[] bytes)
        {
            char[] charArray = new char[bytes.Length * 2];
            int pos = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                char[] c = bytes[i].ToString("X2").ToCharArray();
                charArray[pos] = c[0];
                charArray[pos + 1] = c[1];
                pos += 2;
            }
            return new String(charArray);
        }

        public static string ToHex(this System.Guid guid)
        {
            byte[] bytes = guid.ToByteArray();
            return bytes.ToHex();
        }
	}
}
