// Stand-in for System.Data.OracleClient.OracleDataReader (framework assembly): rows read from
// PostgreSQL and shown as Oracle gives them: column names in upper case (Oracle's unquoted
// names), every number as decimal (Oracle's NUMBER), a uuid as the 16 bytes of a RAW(16).
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Npgsql;

namespace System.Data.OracleClient
{
    public sealed class OracleDataReader : DbDataReader
    {
        readonly string[] _names;
        readonly Type[] _types;
        readonly string[] _typeNames;
        readonly List<object[]> _rows = new List<object[]>();
        readonly DataTable _schema;
        readonly int _affected;
        int _pos = -1;
        bool _closed;

        /// <summary>
        /// All rows are read into memory here, and the Npgsql reader is closed before the
        /// constructor returns, whereas the framework reader fetches rows from the server as Read
        /// asks for them. With singleRow only the first row is kept.
        /// </summary>
        internal OracleDataReader(NpgsqlDataReader r, bool singleRow)
        {
            int n = r.FieldCount;
            _names = new string[n];
            _types = new Type[n];
            _typeNames = new string[n];
            for (int i = 0; i < n; i++)
            {
                _names[i] = r.GetName(i).ToUpperInvariant();
                _types[i] = ToOracleType(r.GetFieldType(i));
                _typeNames[i] = r.GetDataTypeName(i);
            }
            _schema = n > 0 ? r.GetSchemaTable() : null;
            if (_schema != null)
                foreach (DataRow row in _schema.Rows)
                {
                    row["ColumnName"] = Convert.ToString(row["ColumnName"]).ToUpperInvariant();
                    row["DataType"] = ToOracleType((Type)row["DataType"]);
                }
            while (r.Read())
            {
                object[] vals = new object[n];
                r.GetValues(vals);
                for (int i = 0; i < n; i++) vals[i] = ToOracleValue(vals[i]);
                _rows.Add(vals);
                if (singleRow) break;
            }
            r.Close();
            _affected = r.RecordsAffected;
        }

        static Type ToOracleType(Type t)
        {
            if (t == typeof(short) || t == typeof(int) || t == typeof(long) || t == typeof(float) || t == typeof(double) || t == typeof(decimal))
                return typeof(decimal);
            if (t == typeof(Guid)) return typeof(byte[]);
            return t;
        }

        static object ToOracleValue(object v)
        {
            if (v is short || v is int || v is long || v is decimal) return Convert.ToDecimal(v);
            if (v is float || v is double)
            {
                double d = Convert.ToDouble(v);
                return double.IsNaN(d) || double.IsInfinity(d) || Math.Abs(d) > 7.9e28 ? v : (object)Convert.ToDecimal(d);
            }
            if (v is Guid) return FromUuid((Guid)v);
            if (v is char) return v.ToString();
            return v;
        }

        /// <summary>The uuid whose text is the hex of these bytes in order.</summary>
        internal static Guid ToUuid(byte[] b)
        {
            return new Guid(BitConverter.ToString(b).Replace("-", string.Empty));
        }

        /// <summary>The bytes of a uuid in the order of its text (the RAW(16) that was stored).</summary>
        internal static byte[] FromUuid(Guid g)
        {
            string hex = g.ToString("N");
            byte[] b = new byte[16];
            for (int i = 0; i < 16; i++) b[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
            return b;
        }

        public override bool Read()
        {
            if (_pos < _rows.Count) _pos++;
            return _pos < _rows.Count;
        }

        object[] Row
        {
            get
            {
                if (_pos < 0 || _pos >= _rows.Count) throw new InvalidOperationException("No data exists for the row/column.");
                return _rows[_pos];
            }
        }

        public override object GetValue(int ordinal) { return Row[ordinal]; }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            Array.Copy(Row, values, n);
            return n;
        }

        public override int FieldCount { get { return _names.Length; } }
        public override string GetName(int ordinal) { return _names[ordinal]; }
        public override Type GetFieldType(int ordinal) { return _types[ordinal]; }
        public override string GetDataTypeName(int ordinal) { return _typeNames[ordinal]; }

        public override int GetOrdinal(string name)
        {
            for (int i = 0; i < _names.Length; i++)
                if (string.Equals(_names[i], name, StringComparison.OrdinalIgnoreCase)) return i;
            throw new IndexOutOfRangeException(name);
        }

        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override bool IsDBNull(int ordinal) { return Row[ordinal] is DBNull; }

        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(Row[ordinal], CultureInfo.InvariantCulture); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(Row[ordinal], CultureInfo.InvariantCulture); }
        public override char GetChar(int ordinal) { return Convert.ToChar(Row[ordinal], CultureInfo.InvariantCulture); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(Row[ordinal], CultureInfo.InvariantCulture); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(Row[ordinal], CultureInfo.InvariantCulture); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(Row[ordinal], CultureInfo.InvariantCulture); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(Row[ordinal], CultureInfo.InvariantCulture); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(Row[ordinal], CultureInfo.InvariantCulture); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(Row[ordinal], CultureInfo.InvariantCulture); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(Row[ordinal], CultureInfo.InvariantCulture); }
        public override string GetString(int ordinal) { return (string)Row[ordinal]; }
        public override Guid GetGuid(int ordinal) { return new Guid((byte[])Row[ordinal]); }
        public OracleNumber GetOracleNumber(int ordinal) { return new OracleNumber(GetDecimal(ordinal)); }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            byte[] b = (byte[])Row[ordinal];
            if (buffer == null) return b.Length;
            int n = (int)Math.Max(0, Math.Min(length, b.Length - dataOffset));
            Array.Copy(b, dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string s = (string)Row[ordinal];
            if (buffer == null) return s.Length;
            int n = (int)Math.Max(0, Math.Min(length, s.Length - dataOffset));
            s.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }

        public override DataTable GetSchemaTable() { return _schema; }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
        public override bool HasRows { get { return _rows.Count > 0; } }
        public override bool IsClosed { get { return _closed; } }
        public override int RecordsAffected { get { return _affected; } }
        public override int Depth { get { return 0; } }
        /// <summary>
        /// This always returns false, so only the first result set is seen, whereas the framework
        /// reader can move on to a further result set, such as one for another REF CURSOR
        /// parameter.
        /// </summary>
        public override bool NextResult() { return false; }
        /// <summary>
        /// Close only sets the flag, so Read and the getters go on returning the buffered rows,
        /// whereas the framework reader throws InvalidOperationException when used after Close.
        /// </summary>
        public override void Close() { _closed = true; }
    }
}
