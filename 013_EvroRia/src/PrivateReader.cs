/*
 * Wraps an OracleDataReader and forwards almost every member to it unchanged. GetValue is the one
 * point that adds behaviour: it catches Oracle error 22053 and returns a corrected OracleNumber
 * instead. Both indexers, GetDecimal and GetValues all read through GetValue, so they share that
 * fallback. GetData is not supported.
 */
using System;
using System.Data;
using System.Data.OracleClient;

namespace EvroRia
{
    /// <summary>
    /// The reader OraDataFactory hands to BririRo: an OracleDataReader that returns RAW(16)
    /// columns as Guids and numbers too precise for decimal truncated (OraDataFactory.Correct)
    /// instead of failing.
    /// </summary>
    public class PrivateReader : IDataReader
    {
        /// <summary>
        /// The wrapped reader is the only state. Position, Close and Dispose act directly on it, so
        /// any other holder of the same reader sees the same row.
        /// </summary>
        private OracleDataReader _reader;

        public PrivateReader(OracleDataReader reader)
        {
            _reader = reader;
        }

        #region IDataReader

        public int Depth { get { return _reader.Depth; } }
        public bool IsClosed { get { return _reader.IsClosed; } }
        public int RecordsAffected { get { return _reader.RecordsAffected; } }
        public void Close() { _reader.Close(); }
        public DataTable GetSchemaTable() { return _reader.GetSchemaTable(); }
        public bool NextResult() { return _reader.NextResult(); }
        public bool Read() { return _reader.Read(); }
        public void Dispose() { _reader.Dispose(); }

        #endregion

        #region IDataRecord

        public int FieldCount { get { return _reader.FieldCount; } }
        public object this[int i] { get { return GetValue(i); } }
        /// <summary>
        /// The name is resolved with GetOrdinal before reading, so a lookup by name also gets the
        /// overflow fallback in GetValue.
        /// </summary>
        public object this[string name] { get { return GetValue(_reader.GetOrdinal(name)); } }
        public bool GetBoolean(int i) { return _reader.GetBoolean(i); }
        public byte GetByte(int i) { return _reader.GetByte(i); }
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return _reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
        public char GetChar(int i) { return _reader.GetChar(i); }
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return _reader.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
        /// <summary>
        /// Nested readers are not offered, and every call throws.
        /// </summary>
        public IDataReader GetData(int i) { throw new NotSupportedException(); }
        public string GetDataTypeName(int i) { return _reader.GetDataTypeName(i); }
        public DateTime GetDateTime(int i) { return _reader.GetDateTime(i); }
        /// <summary>
        /// This unboxes GetValue's result instead of calling the Oracle reader's GetDecimal, so an
        /// overflowing NUMBER yields the corrected value. The cast needs a boxed decimal: DBNull or
        /// any other type throws InvalidCastException.
        /// </summary>
        public decimal GetDecimal(int i) { return (decimal)GetValue(i); }
        public double GetDouble(int i) { return _reader.GetDouble(i); }
        public Type GetFieldType(int i) { return _reader.GetFieldType(i); }
        public float GetFloat(int i) { return _reader.GetFloat(i); }

        /// <summary>
        /// Guids are stored as RAW(16), the bytes GuidConvert writes.
        /// </summary>
        public Guid GetGuid(int i) { return new Guid((byte[])_reader.GetValue(i)); }

        public short GetInt16(int i) { return _reader.GetInt16(i); }
        public int GetInt32(int i) { return _reader.GetInt32(i); }
        public long GetInt64(int i) { return _reader.GetInt64(i); }
        public string GetName(int i) { return _reader.GetName(i); }
        public int GetOrdinal(string name) { return _reader.GetOrdinal(name); }
        public string GetString(int i) { return _reader.GetString(i); }

        /// <summary>
        /// A NUMBER with more digits than decimal holds (error 22053, numeric overflow) is
        /// truncated by OraDataFactory.Correct rather than failing the read.
        /// </summary>
        public object GetValue(int i)
        {
            try
            {
                // Only an OracleException with Code 22053 is caught below. Any other failure
                // reaches the caller unchanged.
                return _reader.GetValue(i);
            }
            catch (OracleException ex) when (ex.Code == 22053)
            {
                // The same column is read a second time, as an OracleNumber, and passed on for
                // correction.
                return OraDataFactory.Correct(_reader.GetOracleNumber(i));
            }
        }

        public int GetValues(object[] values)
        {
            // Fills only as many slots as both the array and the row have. For example, a 3-slot
            // array and a 5-column row fill slots 0 to 2 and return 3. Array slots beyond the row
            // stay untouched.
            int l = Math.Min(values.Length, _reader.FieldCount);
            for (int i = 0; i < l; i++)
                values[i] = GetValue(i);
            return l;
        }

        public bool IsDBNull(int i) { return _reader.IsDBNull(i); }

        #endregion
    }
}
