/*
 * Converts Currency values to and from their letter code, with DBNull standing for null in both
 * directions. The instance methods forward to the static FromDBValue and ToDBValue, while
 * FromRecord reads the column as a string and looks it up directly.
 */
using System;
using System.Text;
using System.Data;
using GalreNex;

namespace BririRo.Mapping
{
	public class CurrencyConvert : DataConvert<Currency>
	{
		public static readonly CurrencyConvert Instance = new CurrencyConvert();
		public static Currency FromDBValue(object dbValue)
		{
			if (dbValue == System.DBNull.Value) return null;
			return Currency.GetCurrencyByLetter((string)dbValue);
		}

		public static object ToDBValue(Currency obValue)
		{
			if (obValue == null) return System.DBNull.Value;
			return obValue.LetterCode;
		}

		public override object FromDB(object dbValue)
		{
			return FromDBValue(dbValue);
		}

		public override object FromRecord(IDataRecord record, int index)
		{
			if (record.IsDBNull(index)) return null;
			else return Currency.GetCurrencyByLetter(record.GetString(index));
		}

		public override object ToDB(object obValue)
		{
			return ToDBValue((Currency)obValue);
		}
	}
}
