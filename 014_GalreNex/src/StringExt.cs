/*
 * Cuts a string to at most length characters and returns shorter strings unchanged.
 */
namespace GalreNex
{
	public static class StringExt
	{
        public static string TrimLength(this string str, int length)
        {
            if (str.Length > length) str = str.Substring(0, length);
            return str;
        }
	}

}
