/*
 * Converts between strings and columns stored as binary or large text: raw byte values are decoded
 * as UTF-8, record reads use GetString, and parameters are handed to the factory's big-string
 * preparation.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace BririRo.Mapping
{
	public class StrBinUTF8Convert : DataConvert
	{
		public static readonly StrBinUTF8Convert Instance = new StrBinUTF8Convert();
		public override object Cast(object orig)
		{
			return base.Cast(orig);
		}

		public override object FromDB(object dbValue)
		{
			if (dbValue == System.DBNull.Value) return null;
			return Encoding.UTF8.GetString((byte[])dbValue);
		}

		public override object FromRecord(IDataRecord record, int index)
		{
			if (record.IsDBNull(index)) return null;
			else return record.GetString(index);
		}


		public override void PrepareParamter(System.Data.IDataParameter parameter, object value, IDbFactory factory)
		{
			// Null and DBNull both become DBNull without calling the factory.
			if (value == null || DBNull.Value.Equals(value)) parameter.Value = DBNull.Value;
			else factory.PrepareBigStringParameter(parameter, value);
		}
	}
}
