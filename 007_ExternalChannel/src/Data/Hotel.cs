/*
 * Loads a hotel row joined with its group row and turns it into a Hotel carrying identity, type
 * and the group's cloud endpoint, user and password columns. GetById and GetByCode each open the
 * per-thread session inherited from DatabaseObject. They run the same column list filtered by a
 * different key and map each returned record to a Hotel. GetById hands the mapping to
 * GetHotelFromRec while GetByCode repeats it inline, so both must stay in step with the select
 * list. Both return null when no row matches or when any exception is raised, after logging it.
 */
namespace ExternalChannel.Data
{
    using System;
    using System.Data;

    using DataObjects;

    using ExternalChannelsCommon;

    public class Hotel : DatabaseObject
    {
        /// <summary>
        /// Same select list and tables as the lookup queries below but with no WHERE join
        /// condition; its column order is the order GetHotelFromRec reads by index.
        /// </summary>
        protected const string _selectHotel = "select htls.hote_id, htls.hote_code, htls.hote_name, " +
                " htls.hote_type, GRUP.NHCL_ENDP endpoint , GRUP.NHCL_USER cloudUser , GRUP.NHCL_PASS cloudPass, " +
                " grup.grup_code, grup.grup_pass   " +
                "FROM twnh_hote htls, " +
                "twnh_grup grup ";

        /// <summary>
        ///HoteId That identifies a hotel
        /// </summary>
        public Guid? HotelId { get; set; }

        /// <summary>
        ///Hotel Type 
        /// </summary>
        public EHotelType HotelType { get; set; }

        /// <summary>
        ///Cloud EndPoit from the Hotel Chain where the hotel is installed
        /// </summary>
        public string CloudEndPoint { get; set; }

        /// <summary>
        ///Cloud User from the Hotel Chain where the hotel is installed
        /// </summary>
        public string CloudUser { get; set; }

        /// <summary>
        ///Cloud Password from the Hotel Chain where the hotel is installed
        /// </summary>
        public string CloudPassword { get; set; }

        /// <summary>
        /// Filled from the group table's grup_code column (index 7) by the static lookups.
        /// </summary>
        public string WSAlmeVoGroupAdministratorUser { get; set; }

        /// <summary>
        /// Filled from the group table's grup_pass column (index 8) by the static lookups.
        /// </summary>
        public string WSAlmeVoGroupAdministratorPassword { get; set; }

        /// <summary>
        /// HotelCode That identifies a hotel
        /// </summary>
        public string HotelCode { get; set; }

        /// <summary>
        /// HotelName thsat identifies a hotel
        /// </summary>
        public string HotelName { get; set; }

        /// <summary>
        /// Leaves every property at its default, so HotelId stays null and HotelType is the enum's
        /// zero value.
        /// </summary>
        public Hotel()
        {
        }

        /// <summary>
        /// Assigns each argument unchanged; because hotelId is non-nullable, a Hotel built here
        /// always has HotelId set.
        /// </summary>
        public Hotel(Guid hotelId, string hotelCode, string hotelName, EHotelType hotelType, string cloudEndPoint,
                     string cloudUser, string cloudPassword, string wsAlmeVoGroupAdministratorUser, string wsAlmeVoGroupAdministratorPassword)
        {
            HotelId = hotelId;
            HotelCode = hotelCode;
            HotelName = hotelName;
            HotelType = hotelType;
            CloudEndPoint = cloudEndPoint;
            CloudUser = cloudUser;
            CloudPassword = cloudPassword;
            WSAlmeVoGroupAdministratorUser = wsAlmeVoGroupAdministratorUser;
            WSAlmeVoGroupAdministratorPassword = wsAlmeVoGroupAdministratorPassword;
        }

        #region Static Methods

        /// <summary>
        /// Return the Hotel's information by a given id.
        /// </summary>
        /// <param name="hotelId">Hotel Identification</param>
        /// <returns>hotel information</returns>
        public static Hotel GetById(Guid hotelId)
        {
            // Stays null when the query yields no row, so callers get null for an unknown id.
            Hotel htl = null;

            // Joins each hotel to its group through grup_id and filters on the id stored as raw
            // bytes; the select list must keep the order GetHotelFromRec reads.
            const string query = "select htls.hote_id, htls.hote_code, htls.hote_name, " +
                " htls.hote_type, GRUP.NHCL_ENDP endpoint , GRUP.NHCL_USER cloudUser , GRUP.NHCL_PASS cloudPass, " +
                " grup.grup_code, grup.grup_pass   " +
                "FROM twnh_hote htls, " +
                "twnh_grup grup  " +
                "WHERE grup.grup_id = htls.grup_id " +
                "and htls.hote_id = :hote_id";

            // The object DoOpen returns is disposed when this block ends, after all records have
            // been read.
            using (Session.DoOpen())
            {
                try
                {
                    // The id is bound as the Guid's byte array, the same layout GetHotelFromRec
                    // turns back into a Guid with new Guid(byte[]).
                    foreach (IDataRecord iDataRecord in Session.BrowseData(query, ParameterCollection.Set("hote_id", hotelId.ToByteArray())))
                    {
                        // If several rows come back, each overwrites htl, so the last one read is
                        // returned.
                        htl = GetHotelFromRec(iDataRecord); 
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and swallowed, and the method returns null, the same
                    // result as a missing hotel.
                    CommonTraceLog.GeneralLog.TraceError(ex);
                    htl = null;
                }
            }
            return htl;
        }

        /// <summary>
        /// Maps one record by column position: 0 id bytes, 1 code, 2 name, 3 type, 4 to 6 group
        /// endpoint, user and password, 7 and 8 group code and pass. Columns 1 to 3 are read with
        /// no DBNull check, so a null there throws, while 4 to 8 become null. The type is the first
        /// character of column 3 taken as its char code and cast, so a stored "A" gives
        /// (EHotelType)65, and an empty string throws on [0].
        /// </summary>
        public static Hotel GetHotelFromRec(IDataRecord reader)
        {
            return new Hotel(new Guid((byte[])reader.GetValue(0)), reader.GetString(1), reader.GetString(2),
                              (EHotelType)(int)reader.GetString(3)[0], 
                              reader.GetValue(4) == DBNull.Value ? null : reader.GetString(4),
                              reader.GetValue(5) == DBNull.Value ? null : reader.GetString(5),
                              reader.GetValue(6) == DBNull.Value ? null : reader.GetString(6),
                              reader.GetValue(7) == DBNull.Value ? null : reader.GetString(7),
                              reader.GetValue(8) == DBNull.Value ? null : reader.GetString(8));
        }

        /// <summary>
        ///Return the Hotel's information by a specific Hotel Code.
        /// </summary>
        /// <param name="hotelCode">Given Hotel Code</param>
        /// <returns>hoetl info</returns>
        public static Hotel GetByCode(string hotelCode)
        {
            // Stays null unless a row matches the code.
            Hotel htl = null;

            // Same join and columns as GetById, filtered on the hotel code instead of the id.
            const string query = "select htls.hote_id, htls.hote_code, htls.hote_name, " +
                " htls.hote_type, GRUP.NHCL_ENDP endpoint , GRUP.NHCL_USER cloudUser , GRUP.NHCL_PASS cloudPass, " +
                " grup.grup_code, grup.grup_pass   " +
                "FROM twnh_hote htls, " +
                "twnh_grup grup  " +
                "WHERE grup.grup_id = htls.grup_id " +
                "and htls.hote_code = :hote_code";

            using (Session.DoOpen())
            {
                try
                {
                    // If several hotels share the code, the last row read is the one returned.
                    foreach (IDataRecord iDataRecord in Session.BrowseData(query, ParameterCollection.Set("hote_code", hotelCode)))
                    {
                        // Same positional mapping as GetHotelFromRec, repeated inline; a change to
                        // either mapping has to be made to the other.
                        htl = new Hotel(new Guid((byte[])iDataRecord.GetValue(0)), iDataRecord.GetString(1), iDataRecord.GetString(2),
                                        (EHotelType) (int) iDataRecord.GetString(3)[0],
                                        iDataRecord.GetValue(4) == DBNull.Value ? null : iDataRecord.GetString(4),
                                        iDataRecord.GetValue(5) == DBNull.Value ? null : iDataRecord.GetString(5),
                                        iDataRecord.GetValue(6) == DBNull.Value ? null : iDataRecord.GetString(6),
                                        iDataRecord.GetValue(7) == DBNull.Value ? null : iDataRecord.GetString(7),
                                        iDataRecord.GetValue(8) == DBNull.Value ? null : iDataRecord.GetString(8));
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and swallowed, returning null as for an unknown code.
                    CommonTraceLog.GeneralLog.TraceError(ex);
                    htl = null;
                }
            }

            return htl;
        }

        #endregion Static Methods
    }
}
