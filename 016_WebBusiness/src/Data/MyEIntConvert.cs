/*
 * Converts between an enum T and a decimal numeric column. Reading truncates the decimal to int
 * and casts it to T, and writing stores the integer value as decimal. DBNull and null map to each
 * other.
 */
using System.Data;

namespace WebBusiness.Data
{
	public class MyEIntConvert<T> : BririRo.Mapping.DataConvert<int>
	{
		public override object FromDB(object dbValue)
		{
			if(dbValue == System.DBNull.Value)
				return null;
			else
				return System.Enum.ToObject(typeof(T), (int)(decimal)dbValue);
		}

		public override object FromRecord(IDataRecord record, int index)
		{
			if (record.IsDBNull(index))
				return null;
			else
				return System.Enum.ToObject(typeof(T), (int)record.GetDecimal(index));
		}

		public override object ToDB(object obValue)
		{
			if (obValue == null)
				return System.DBNull.Value;
			else
				return (decimal)(int)obValue;
		}
	}
}
