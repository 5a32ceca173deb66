// Stand-in for System.Data.OracleClient.OracleParameter (framework assembly). Its value is handed
// to PostgreSQL by OracleCommand as Oracle would bind it (see ToNpgsql).
using System.Data.Common;
using Npgsql;
using NpgsqlTypes;

namespace System.Data.OracleClient
{
    public sealed class OracleParameter : DbParameter
    {
        string _name = string.Empty;
        OracleType _oracleType = OracleType.VarChar;
        DbType _dbType = DbType.AnsiString;

        public OracleParameter() { }

        public OracleParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public OracleParameter(string name, OracleType oracleType)
        {
            ParameterName = name;
            OracleType = oracleType;
        }

        public OracleParameter(string name, OracleType oracleType, int size) : this(name, oracleType)
        {
            Size = size;
        }

        public override string ParameterName
        {
            get { return _name; }
            set { _name = value ?? string.Empty; }
        }

        public OracleType OracleType
        {
            get { return _oracleType; }
            set
            {
                _oracleType = value;
                switch (value)
                {
                    case OracleType.Int32: _dbType = DbType.Int32; break;
                    case OracleType.Number: _dbType = DbType.VarNumeric; break;
                    case OracleType.Double: _dbType = DbType.Double; break;
                    case OracleType.DateTime:
                    case OracleType.Timestamp: _dbType = DbType.DateTime; break;
                    case OracleType.Raw: _dbType = DbType.Binary; break;
                    // Every other OracleType, Blob and NVarChar included, gives AnsiString here,
                    // whereas the framework class maps each of them to its own DbType, such as
                    // Binary or String.
                    default: _dbType = DbType.AnsiString; break;
                }
            }
        }

        public override DbType DbType
        {
            get { return _dbType; }
            set
            {
                _dbType = value;
                switch (value)
                {
                    case DbType.Int16:
                    case DbType.Int32:
                    case DbType.Int64:
                    case DbType.Byte:
                    case DbType.Decimal:
                    case DbType.VarNumeric: _oracleType = OracleType.Number; break;
                    case DbType.Double:
                    case DbType.Single: _oracleType = OracleType.Double; break;
                    case DbType.Date:
                    case DbType.DateTime: _oracleType = OracleType.DateTime; break;
                    case DbType.Binary:
                    case DbType.Guid: _oracleType = OracleType.Raw; break;
                    default: _oracleType = OracleType.VarChar; break;
                }
            }
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = string.Empty;
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        /// <summary>
        /// Setting Value leaves OracleType and DbType as they were, VarChar and AnsiString unless
        /// set, whereas the framework parameter infers them from the value's type when none was
        /// set.
        /// </summary>
        public override object Value { get; set; }

        public override void ResetDbType()
        {
            _oracleType = OracleType.VarChar;
            _dbType = DbType.AnsiString;
        }

        /// <summary>
        /// The PostgreSQL parameter for this value, bound as Oracle binds it: an empty string is
        /// NULL; text goes untyped, so the column it meets gives its type (Oracle converts text
        /// implicitly too); a 16-byte RAW (a GUID's bytes) goes as a uuid holding those bytes in
        /// order; a bool is 1 or 0; an enum its number.
        /// </summary>
        internal NpgsqlParameter ToNpgsql(string name)
        {
            NpgsqlParameter p = new NpgsqlParameter();
            p.ParameterName = name;
            object v = Value;
            if (v is OracleBinary) v = ((OracleBinary)v).Value;
            if (v is OracleString) v = ((OracleString)v).Value;
            if (v is OracleNumber) v = ((OracleNumber)v).Value;
            if (v is Guid) v = ((Guid)v).ToByteArray();
            if (v is char) v = v.ToString();
            if (v is bool) v = (bool)v ? 1 : 0;
            if (v != null && v.GetType().IsEnum) v = Convert.ChangeType(v, Enum.GetUnderlyingType(v.GetType()));
            if (v == null || v is DBNull || (v is string && ((string)v).Length == 0))
            {
                p.Value = DBNull.Value;
                p.NpgsqlDbType = NpgsqlDbType.Unknown;
            }
            else if (v is string)
            {
                p.Value = v;
                p.NpgsqlDbType = NpgsqlDbType.Unknown;
            }
            else if (v is byte[] && ((byte[])v).Length == 16)
            {
                p.Value = OracleDataReader.ToUuid((byte[])v);
                p.NpgsqlDbType = NpgsqlDbType.Uuid;
            }
            else
                p.Value = v;
            return p;
        }
    }
}
