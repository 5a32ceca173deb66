using System;
using System.Data;
using DataObjects;

namespace DataObjects
{
    /// <summary>
    /// Utilities in extracting object from resultsets
    /// </summary>
    public static class DataUtils
    {
        /// <summary>
        /// Returns zero when the field holds a database null
        /// </summary>
        public static decimal GetSafeDecimal(IDataRecord record, string field)
        {
            var val = record[field];
            if (val == DBNull.Value)
                return decimal.Zero;
            // Unboxing needs the field to hold exactly a decimal; any other numeric type throws
            // InvalidCastException.
            return (decimal)val;
        }

        public static T GetFromRecord<T>(IDataRecord rec) where T : new()
        {            
            var map = CNewSession.TypeMapping.GetMapping(typeof(T));
            T obj = new T();
            // Fills a new T from rec starting at column 0, using the type mapping for T.
            map.FillObject(obj, rec, 0);
            return obj;
        }
    }
}
