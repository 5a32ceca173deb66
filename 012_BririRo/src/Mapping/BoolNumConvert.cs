/*
 * Maps a bool to a numeric column: any nonzero decimal reads as true, ToDB writes 1m or 0m, and
 * DBNull and null map to each other. FromDB's cast expects the value to be boxed as a decimal.
 */
using System;
using System.Data;

namespace BririRo.Mapping
{
	public class BoolNumConvert : DataConvert<bool>
	{
		public static readonly BoolNumConvert Instance = new BoolNumConvert();
		public override object FromDB(object dbValue)
		{
			if (dbValue == System.DBNull.Value) return null;
			else return ((decimal)dbValue) != 0;
		}
		public override object FromRecord(IDataRecord record, int index)
		{
			if (record.IsDBNull(index)) return null;
			else return record.GetDecimal(index) != 0;
		}

		public override object ToDB(object obValue)
		{
			if (obValue == null) return System.DBNull.Value;
			return (bool)obValue ? 1m : 0m;
		}
	}
}
