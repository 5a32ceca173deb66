using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace GalreNex
{
    /// <summary>
    /// Helpers for moving values between objects and database parameters.
    /// </summary>
    public static class DataUtils
    {
        private static readonly Dictionary<Type, DbType> _dbTypes = new Dictionary<Type, DbType>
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
        /// The DbType for a value of the given type; an enum goes as its underlying type, and a
        /// type with no match as Object.
        /// </summary>
        public static DbType Translate(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
                type = Enum.GetUnderlyingType(type);
            DbType dbType;
            return _dbTypes.TryGetValue(type, out dbType) ? dbType : DbType.Object;
        }

        /// <summary>
        /// Copies every public property of source to the writable public property of the same name
        /// on dest; a property that cannot be copied is skipped.
        /// </summary>
        public static void ShadowCopy(object dest, object source)
        {
            foreach (PropertyInfo p in dest.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanWrite || p.GetIndexParameters().Length > 0)
                    continue;
                try
                {
                    PropertyInfo sp = source.GetType().GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
                    if (sp != null && sp.CanRead && sp.GetIndexParameters().Length == 0)
                        p.SetValue(dest, sp.GetValue(source, null), null);
                }
                catch { }
            }
        }

        public static string XMLSerialize<T>(T value)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }
    }
}
