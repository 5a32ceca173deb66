using System;
using System.Collections.Generic;
using System.Data;

namespace GalreNex
{
    /// <summary>
    /// Helpers for database values shared by the data parts.
    /// </summary>
    public static partial class DataUtils
    {
        private static readonly Dictionary<Type, DbType> _dbTypes = new Dictionary<Type, DbType>()
        {
            { typeof(string), DbType.String },
            { typeof(char), DbType.StringFixedLength },
            { typeof(bool), DbType.Boolean },
            { typeof(byte), DbType.Byte },
            { typeof(sbyte), DbType.SByte },
            { typeof(short), DbType.Int16 },
            { typeof(ushort), DbType.UInt16 },
            { typeof(int), DbType.Int32 },
            { typeof(uint), DbType.UInt32 },
            { typeof(long), DbType.Int64 },
            { typeof(ulong), DbType.UInt64 },
            { typeof(float), DbType.Single },
            { typeof(double), DbType.Double },
            { typeof(decimal), DbType.Decimal },
            { typeof(DateTime), DbType.DateTime },
            { typeof(DateTimeOffset), DbType.DateTimeOffset },
            { typeof(TimeSpan), DbType.Time },
            { typeof(Guid), DbType.Guid },
            { typeof(byte[]), DbType.Binary },
        };

        /// <summary>
        /// The DbType a value of this runtime type is bound as: a nullable type as its underlying
        /// type, an enum as its underlying integer type, anything unknown as Object.
        /// </summary>
        public static DbType Translate(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum) type = Enum.GetUnderlyingType(type);
            DbType result;
            return _dbTypes.TryGetValue(type, out result) ? result : DbType.Object;
        }
    }
}
