/*
 * Maps a bool to a character column: FromDB and FromRecord read true only when the first character
 * is '1', ToDB writes "1" or "0", and DBNull and null map to each other.
 */
using System;
using System.Text;
using System.Data;

namespace BririRo.Mapping
{
	public class BoolConvert : DataConvert<bool>
	{
		public static readonly BoolConvert Instance = new BoolConvert();

		public override object FromDB(object dbValue)
		{
			if (dbValue == System.DBNull.Value) return null;
			else return ((string)dbValue)[0] == '1';
		}

		public override object FromRecord(IDataRecord record, int index)
		{
			if (record.IsDBNull(index)) return null;
			else return record.GetString(index)[0] == '1';
		}

		public override object ToDB(object obValue)
		{
			if (obValue == null) return System.DBNull.Value;
			return (bool)obValue ? "1" : "0";
		}
	}
}
