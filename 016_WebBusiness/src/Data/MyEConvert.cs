/*
 * Converts between an enum T and a one-character string column. Reading casts the first
 * character's code to T, and writing turns the enum's integer value back into that character.
 * DBNull and null map to each other.
 */
using System.Data;

namespace WebBusiness.Data
{
	public class MyEConvert<T> : BririRo.Mapping.DataConvert<char>
	{
		public override object FromDB(object dbValue)
		{
			if (dbValue == System.DBNull.Value)
				return null;
			else
				return System.Enum.ToObject(typeof(T),(int)((string)dbValue)[0]);
		}

		public override object FromRecord(IDataRecord record, int index)
		{
			if(record.IsDBNull(index))
				return null;
			else
				return System.Enum.ToObject(typeof(T), (ushort)record.GetString(index)[0]);
		}

		public override object ToDB(object obValue)
		{
			if (obValue == null)
				return System.DBNull.Value;
			else
				return ((char)(int)obValue).ToString();
		}
	}
}
