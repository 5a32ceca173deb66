/*
 * Keeps a registry of converters that turn database values into .NET objects and back, keyed by
 * the exact .NET type being mapped. The base class passes values through unchanged, except that
 * DBNull becomes null on the way in and null becomes DBNull on the way out. Each subclass
 * overrides some of FromDB, FromRecord, FromOpenXMLDB, ToDB and PrepareParamter for one storage
 * format, such as a Guid held as bytes or an enum held as one character. The static constructor
 * fills the registry with singleton instances, and Get resolves a type by exact lookup, then by an
 * enum check, and finally falls back to the untyped pass-through.
 */
using System;
using System.Collections.Generic;
using System.Data;

using GalreNex;

namespace BririRo.Mapping
{
    public class DataConvert
    {
        /// <summary>
        /// Lookups match the Type exactly, so int and int? each need their own entry even though
        /// both point to the same converter.
        /// </summary>
        private static Dictionary<Type, DataConvert> _registered = new Dictionary<Type, DataConvert>();

        public static readonly DataConvert UntypedInstance = new DataConvert();

        /// <summary>
        /// Runs before any static member of DataConvert is first used, so Get always sees these
        /// entries; a later Register call for the same type overwrites the entry set here.
        /// </summary>
        static DataConvert()
        {
            Register(typeof(Guid), GuidConvert.Instance);
            Register(typeof(Guid?), GuidConvert.Instance);
            Register(typeof(short), ShortConvert.Instance);
            Register(typeof(short?), ShortConvert.Instance);
            Register(typeof(int), IntConvert.Instance);
            Register(typeof(int?), IntConvert.Instance);
            Register(typeof(long), LongConvert.Instance);
            Register(typeof(long?), LongConvert.Instance);
            // This entry only matches a request for System.Enum itself; a concrete enum type such
            // as DayOfWeek reaches EnumConvert through the IsEnum branch in Get instead.
            Register(typeof(Enum), EnumConvert.Instance);
            Register(typeof(bool), BoolConvert.Instance);
            Register(typeof(bool?), BoolConvert.Instance);
            Register(typeof(Currency), CurrencyConvert.Instance);
            Register(typeof(Country), CountryISO2Convert.Instance);
            Register(typeof(TimeSpan), TimeSpanConvert.Instance);
            Register(typeof(TimeSpan?), TimeSpanConvert.Instance);
        }

        /// <summary>
        /// Protected, so instances come only from subclasses or the shared UntypedInstance.
        /// </summary>
        protected DataConvert()
        {
        }

        public virtual object FromOpenXMLDB(string value)
        {
            return value;
        }

        public virtual object FromDB(object dbValue)
        {
            return dbValue == DBNull.Value ? null : dbValue;
        }

        public virtual object FromRecord(IDataRecord record, int index)
        {
            return record.IsDBNull(index) ? null : record.GetValue(index);
        }

        /// <summary>
        /// By default the value is handed to ParameterCollection.SetWithValue unchanged;
        /// TimeSpanConvert overrides this to let the factory prepare the parameter.
        /// </summary>
        public virtual void PrepareParamter(IDataParameter parameter, object value, IDbFactory factory)
        {
            ParameterCollection.SetWithValue(parameter, value);
        }

        public virtual object ToDB(object obValue)
        {
            return obValue == null ? DBNull.Value : obValue;
        }

        /// <summary>
        /// The factory is ignored here, so subclasses that override only the one-argument ToDB
        /// still take effect on this path.
        /// </summary>
        public virtual object ToDB(object obValue, IDbFactory factory)
        {
            return ToDB(obValue);
        }

        public virtual object Cast(object orig)
        {
            return orig;
        }

        /// <summary>
        /// Worked cases: Get(typeof(int?)) returns IntConvert; Get(typeof(DayOfWeek)) misses the
        /// registry but IsEnum is true, so it returns EnumConvert; Get(typeof(DayOfWeek?)) is not
        /// an enum type and returns UntypedInstance, as does Get(typeof(string)).
        /// </summary>
        public static DataConvert Get(Type type)
        {
            DataConvert result;
            if (_registered.TryGetValue(type, out result)) return result;
            else if (type.IsEnum) return EnumConvert.Instance;
            else return UntypedInstance;
        }

        public static void Register(Type type, DataConvert func)
        {
            _registered[type] = func;
        }
    }

    /// <summary>
    /// Cast relies on Convert.ChangeType, so a boxed long 5 with T = int comes back as a boxed int
    /// 5; values that are not IConvertible cannot be changed this way.
    /// </summary>
    public class DataConvert<T> : DataConvert
    {
        public override object Cast(object orig)
        {
            return Convert.ChangeType(orig, typeof(T));
        }
    }

    public class GuidConvert : DataConvert<Guid>
    {
        public static readonly GuidConvert Instance = new GuidConvert();

        /// <summary>
        /// Expects the column value as a 16-byte array; the Guid(byte[]) constructor throws on any
        /// other length.
        /// </summary>
        public static Guid? FromDBValue(object dbValue)
        {
            if (dbValue == DBNull.Value) return null;
            else return new Guid((byte[])dbValue);
        }

        /// <summary>
        /// ToByteArray is the inverse of the Guid(byte[]) constructor, so values written here read
        /// back unchanged through FromDBValue.
        /// </summary>
        public static object ToDBValue(Guid? obValue)
        {
            if (obValue == null) return DBNull.Value;
            else return obValue.Value.ToByteArray();
        }

        public override object FromOpenXMLDB(string value)
        {
            if (value == null) return null;
            else return new Guid(value);
        }

        /// <summary>
        /// Reads through the provider's GetGuid rather than the byte-array conversion that FromDB
        /// uses.
        /// </summary>
        public override object FromRecord(IDataRecord record, int index)
        {
            if (record.IsDBNull(index))
                return null;
            else
                return record.GetGuid(index);
        }

        public override object FromDB(object dbValue)
        {
            return FromDBValue(dbValue);
        }

        public override object ToDB(object obValue)
        {
            if (obValue == null) return DBNull.Value;
            else return ((Guid)obValue).ToByteArray();
        }
    }

   

    public class TimeSpanConvert : DataConvert<TimeSpan>
    {
        #region Static parts

        public static readonly TimeSpanConvert Instance = new TimeSpanConvert();
        #endregion
        /// <summary>
        /// Stores a span as a DateTime with the same tick count, so 1 h 30 min becomes 0001-01-01
        /// 01:30; a negative span makes the DateTime constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime ToDate(TimeSpan value)
        {
            return new DateTime(value.Ticks);
        }

        public static TimeSpan ToTimeSpan(DateTime value)
        {
            return TimeSpan.FromTicks(value.Ticks);
        }

        /// <summary>
        /// The text is parsed as an invariant-culture double OLE Automation date, and that
        /// DateTime's full tick count becomes the span.
        /// </summary>
        public override object FromOpenXMLDB(string value)
        {
            if (value == null) return null;
            else return ToTimeSpan(DateTime.FromOADate(double.Parse(value, System.Globalization.CultureInfo.InvariantCulture)));
        }

        public override object FromRecord(IDataRecord record, int index)
        {
            if (record.IsDBNull(index))
                return null;
            else
                return ToTimeSpan(record.GetDateTime(index));
        }

        public override object FromDB(object dbValue)
        {
            return FromDBValue(dbValue);
        }

        public override void PrepareParamter(IDataParameter parameter, object value, IDbFactory factory)
        {
            factory.PrepareParameter(parameter, value);
        }

        
        /// <summary>
        /// A null argument is not equal to DBNull.Value, so it reaches the DateTime cast rather
        /// than returning null.
        /// </summary>
        public static TimeSpan? FromDBValue(object dbValue)
        {
            if (DBNull.Value.Equals(dbValue)) return null;
            else return ToTimeSpan((DateTime)dbValue);
        }

        public static object ToDbValue(TimeSpan? obValue)
        {
            if (obValue == null) return DBNull.Value; 
            return ToDate(obValue.Value);
        }
    }

    /// <summary>
    /// No Instance is declared and the static constructor registers nothing for DateTime, so
    /// Get(typeof(DateTime)) does not return this class through those registrations.
    /// </summary>
    public class DateTimeConvert : DataConvert<DateTime>
	{
        public override object FromOpenXMLDB(string value)
        {
            if (value == null) return null;
            else return DateTime.FromOADate(double.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        public override object FromRecord(IDataRecord record, int index)
        {
            if (record.IsDBNull(index))
                return null;
            else
                return record.GetDateTime(index);
        }

		public static DateTime? FromDBValue(object dbValue)
		{
			if (dbValue == DBNull.Value) return null;
			else return (DateTime)dbValue;			
		}
		
		public static object ToDbValue(DateTime? obValue)
		{
			if (obValue == null) return DBNull.Value;
			return obValue.Value;
		}
	}

    public class ShortConvert : DataConvert<Int16>
    {
        public static readonly ShortConvert Instance = new ShortConvert();

        public override object FromRecord(IDataRecord record, int index)
        {
            if (record.IsDBNull(index))
                return null;
            else
                return record.GetInt16(index);
        }

        /// <summary>
        /// The value must arrive as a boxed decimal; it is unboxed to decimal first and then
        /// narrowed, so 42m gives (short)42, while a boxed short throws InvalidCastException.
        /// </summary>
        public override object FromDB(object dbValue)
        {
            if (dbValue == DBNull.Value) return null;
            else return (short)(decimal)dbValue;
        }
    }

    public class IntConvert : DataConvert<int>
    {
        public static readonly IntConvert Instance = new IntConvert();

        public override object FromDB(object dbValue)
        {
            if (dbValue == DBNull.Value) return null;
            // Accepts either a boxed decimal or a boxed int. The decimal cast truncates, so 3.9m
            // gives 3, and a decimal outside the int range throws OverflowException.
            if (dbValue.GetType().Equals(typeof(Decimal)))
                return (int)(decimal)dbValue;
            return (int)dbValue;
        }

        public override object FromRecord(IDataRecord record, int index)
        {
            if (record.IsDBNull(index))
                return null;
            else
                return record.GetInt32(index);
        }
    }

    public class LongConvert : DataConvert<Int64>
    {
        public static readonly LongConvert Instance = new LongConvert();

        public override object FromDB(object dbValue)
        {
            if (dbValue == DBNull.Value) return null;
            // Same pattern as IntConvert: a decimal is truncated to long, and anything else must
            // already be a boxed long.
            Type t = dbValue.GetType();
            if (t.Equals(typeof(Decimal)))
                return (long)(decimal)dbValue;
            return (long)dbValue;
        }

        public override object FromRecord(IDataRecord record, int index)
        {
            if (record.IsDBNull(index))
                return null;
            else
                return record.GetInt64(index);
        }
    }

    /// <summary>
    /// Presents a numeric column as a string. On the way out, decimal.Parse uses the current
    /// culture, so a value written as "12.50" only parses as twelve and a half where '.' is the
    /// decimal separator.
    /// </summary>
    public class NumStringConvert : DataConvert<string>
    {
        public static readonly NumStringConvert Instance = new NumStringConvert();

        public override object FromDB(object dbValue)
        {
            if (dbValue == DBNull.Value) return null;
            return dbValue.ToString();
        }
        public override object FromRecord(IDataRecord record, int index)
        {
            if (record.IsDBNull(index)) return null;
            else return record.GetValue(index).ToString();
        }
        public override object ToDB(object obValue)
        {
            if (obValue == null) return DBNull.Value;
            return decimal.Parse((string)obValue);
        }
    }

    /// <summary>
    /// Stores an enum as a one-character string whose character code equals the enum's integer
    /// value, so 65 is written as "A". Reading returns the char 'A', not the enum, and an empty
    /// string throws IndexOutOfRangeException.
    /// </summary>
    public class EnumConvert : DataConvert<char>
    {
        public static readonly EnumConvert Instance = new EnumConvert();

        public override object FromDB(object dbValue)
        {
            if (dbValue == DBNull.Value) return null;
            return ((string)dbValue)[0];
        }

        public override object FromRecord(IDataRecord record, int index)
        {
            if (record.IsDBNull(index)) return null;
            return record.GetString(index)[0];
        }

        public override object ToDB(object obValue)
        {
            if (obValue == null) return DBNull.Value;
            return ((char)(int)obValue).ToString();
        }

        /// <summary>
        /// A null result becomes default(T); otherwise the cast unboxes a char, so T has to be char
        /// or object.
        /// </summary>
        public static T FromDBValue<T>(object dbValue)
        {
            object result = Instance.FromDB(dbValue);
            if (result == null)
            {
                result = default(T);
            }
			return (T)result;
		}
		
		public static object ToDBValue<T>(T obValue)
		{
			return Instance.ToDB(obValue);
		}
	}
	
	/// <summary>
	/// Unlike EnumConvert, FromDB returns a real T through Enum.ToObject, so "A" becomes the T
	/// member with value 65. FromRecord is not overridden, so the base version returns the raw
	/// string.
	/// </summary>
	public class EConvert<T> : DataConvert<char>
	{
		public override object FromDB(object dbValue)
		{
			if (dbValue == DBNull.Value) return null;
			return Enum.ToObject(typeof(T), (int)((string)dbValue)[0]);
		}

        public override object ToDB(object obValue)
		{
			if (obValue == null) return DBNull.Value;
			return ((char)(int)obValue).ToString();
		}
	}

	/// <summary>
	/// Stores an enum as a decimal number. FromDB requires a boxed decimal, so 3m reads as 3, and
	/// ToDB writes 3 as 3m.
	/// </summary>
	public class NumEnumConvert : DataConvert<int>
    {
        public static readonly NumEnumConvert Instance = new NumEnumConvert();

        public override object FromDB(object dbValue)
		{
			if (dbValue == DBNull.Value) return null;
			return (int)(decimal)dbValue;
		}

        public override object FromRecord(IDataRecord record, int index)
        {
            if (record.IsDBNull(index)) return null;
            return record.GetInt32(index);
        }

		public override object ToDB(object obValue)
		{
			if (obValue == null) return DBNull.Value;
			return (decimal)(int)obValue;
		}

		/// <summary>
		/// The cast unboxes an int, so T may be int or an enum whose underlying type is int.
		/// </summary>
		public static T FromDBValue<T>(object dbValue)
		{
			object result = Instance.FromDB(dbValue);
			if (result == null)
			{
				result = default(T);
			}
			return (T)result;
		}
		
		public static object ToDBValue<T>(T obValue)
		{
			return Instance.ToDB(obValue);
		}
	}

    /// <summary>
    /// Convert values stored somehow as string but pretened to be enum. In this
    /// case its expected that the database enum starst ALWAYS with number 0 and they
    /// are squential.
    /// For string 0 to enum with value 0
    /// </summary>
    public class StrBaseEnumConvert : DataConvert<int>
    {
        public static readonly StrBaseEnumConvert Instance = new StrBaseEnumConvert();

        public override object FromDB(object dbValue)
        {
            if (dbValue == DBNull.Value) return null;
            // Only the first character counts: "3" gives 3, and "12" gives 1.
            return (int)((string)dbValue)[0] - (int)'0'; 
        }

        public override object FromRecord(IDataRecord record, int index)
        {
            if (record.IsDBNull(index)) return null;
            return (int)record.GetString(index)[0] - (int)'0'; 
        }

        public override object ToDB(object obValue)
        {
            if (obValue == null) return DBNull.Value;
            // Convert.ToInt32 also accepts a boxed enum. Values 0 to 9 map to "0" to "9", while 10
            // maps to ':', the character that follows '9'.
            return ((char)((int)'0' + Convert.ToInt32(obValue))).ToString();
        }

        public static T FromDBValue<T>(object dbValue)
        {
            object result = Instance.FromDB(dbValue);
            if (result == null)
            {
                result = default(T);
            }
            return (T)result;
        }

        public static object ToDBValue<T>(T obValue)
        {
            return Instance.ToDB(obValue);
        }
    }
}
