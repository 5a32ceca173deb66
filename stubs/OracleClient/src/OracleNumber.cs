// Stand-in for System.Data.OracleClient.OracleNumber (framework assembly): here a number is held
// as a decimal, the widest that PostgreSQL's numeric hands back through Npgsql.
using System.Globalization;

namespace System.Data.OracleClient
{
    public struct OracleNumber
    {
        readonly decimal _value;

        public OracleNumber(decimal value) { _value = value; }

        public decimal Value { get { return _value; } }

        public static OracleNumber Parse(string s)
        {
            return new OracleNumber(decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        /// <summary>Cuts (without rounding) to the given number of decimal places.</summary>
        public static OracleNumber Truncate(OracleNumber n, int position)
        {
            decimal scale = 1m;
            for (int i = 0; i < position; i++) scale *= 10m;
            return new OracleNumber(decimal.Truncate(n._value * scale) / scale);
        }

        public override string ToString()
        {
            return _value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
