/*
 * Converts Country values for the database, accepting three stored code forms on read but always
 * writing the two-letter code. FromDB and ToDB delegate to the static helpers, which other code
 * can call directly, and FromRecord repeats the read logic on a record column.
 */
using System;
using System.Text;
using System.Data;
using GalreNex;

namespace BririRo.Mapping
{
	public class CountryISO2Convert : DataConvert<Country>
	{
		public static readonly CountryISO2Convert Instance = new CountryISO2Convert();
		public static Country FromDBValue(object dbValue)
		{
			if (dbValue == System.DBNull.Value) return null;
			string inp = (string)dbValue;
			// A leading digit selects the numeric lookup; otherwise a length of 3 selects the
			// three-letter code and any other length is treated as two-letter. An empty string
			// throws on inp[0].
			if (Char.IsNumber(inp[0])) return Country.GetCountryByNumericCode(inp);
			else if (inp.Length == 3) return Country.GetCountryByThreeLetterCode(inp);
			else return Country.GetCountryByTwoLetterCode(inp);
		}

		public static object ToDBValue(Country obValue)
		{
			if (obValue == null) return System.DBNull.Value;
			return obValue.TwoLetterISOCountryCode;
		}

		public override object FromDB(object dbValue)
		{
			return FromDBValue(dbValue);
		}

		public override object FromRecord(IDataRecord record, int index)
		{
			if (record.IsDBNull(index)) return null;
			else
			{
				string inp = record.GetString(index);
				if (Char.IsNumber(inp[0])) return Country.GetCountryByNumericCode(inp);
				else if (inp.Length == 3) return Country.GetCountryByThreeLetterCode(inp);
				else return Country.GetCountryByTwoLetterCode(inp);
			}
		}

		public override object ToDB(object obValue)
		{
			return ToDBValue((Country)obValue);
		}
	}
}
