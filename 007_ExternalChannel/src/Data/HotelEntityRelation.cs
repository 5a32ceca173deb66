using System;
using System.Linq;

using DataObjects;
using CommonTraceLog;


namespace ExternalChannel.Data
{
    /// <summary>
    /// Checks links between a hotel channel relation and an entity, stored in twnh_ecrtp.
    /// </summary>
    public class HotelEntityRelation : DatabaseObject
    {

        /// <summary>
        /// Determines if a hotel entity relation already exists.
        /// </summary>
        /// <param name="hotelChannelRelationCode">Hotel channel relation code to consult.</param>
        /// <param name="entityCode">Id of the hotel entity.</param>
        /// <returns>True if the relation already exists, false if not.</returns>
        public static bool ExistEntityHotelRelation(Guid hotelChannelRelationCode, string entityCode)
        {
            bool ret = false;

            using (Session.DoOpen())
                try
                {
                    // count always returns exactly one row, so the scalar is never missing.
                    const string QUERY = @" select count (1) cant from twnh_ecrtp where echh_id = :echh_id and newh_enti = :enti";

                    Object scalar = Session.GetValue(QUERY, ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray()).Add("enti", entityCode));
                    // The cast assumes the provider returns count as a decimal. Any other type
                    // throws.
                    decimal value = (decimal)scalar;
                    ret = value > 0;
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading hotel entoty relation ", ex);
                    ret = false;
                    // This rethrows after logging, so callers see the error instead of a false
                    // result, and the assignment to false before it has no effect. Using "throw
                    // ex" resets the stack trace.
                    throw ex;
                }

            return ret;
        }

    }

}
