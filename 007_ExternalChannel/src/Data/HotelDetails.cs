/*
 * Maps hotel rows from the twnh_hote table, joined to their twnh_grup group, to and from
 * HotelDetails objects that add address, contact, location and status fields to the base Hotel.
 * The shared select text fixes the column order, and GetHotelDetailsFromRec reads each row by that
 * position, so the two must change together. GetByCode and GetByType append their own WHERE clause
 * with the group join and build one object per row. Save sends an update when HotelId is set and
 * otherwise an insert under a new Guid. Each method opens its own session and logs exceptions
 * through GeneralLog instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonTraceLog;
using System.Data;
using DataObjects;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Extends Hotel with descriptive and location fields, and holds the queries and the save logic
    /// for those rows.
    /// </summary>
    public class HotelDetails : Hotel
    {
        /// <summary>
        /// Reader ordinals 0 to 23 follow this list exactly: 19 to 21 are the group cloud columns,
        /// and 22 and 23 are grup_code and grup_pass. The join condition is left to each caller's
        /// WHERE clause, so without it the two tables would cross-join.
        /// </summary>
        private const string _selectHotel = "select hote.hote_id, hote.hote_code, hote.hote_name, hote.hote_type, hote.hote_stat, hote.hote_adrs, " +
                                            " hote.hote_cont, hote.hote_phone, hote.hote_fax, hote.hote_email, hote.hote_url, hote.docu_lang, hote.hote_shrt, hote.hote_city, hote.hote_copo, hote.hote_naci, hote.hote_lati, hote.hote_long, hote.grup_id, " +
                                            " GRUP.NHCL_ENDP endpoint , GRUP.NHCL_USER cloudUser , GRUP.NHCL_PASS cloudPass, " +
                                            " grup.grup_code, grup.grup_pass  " +
                                            " FROM twnh_hote hote, twnh_grup grup ";

        public HotelDetails()
        {
        }

        public HotelDetails(Guid hotelId, string hotelCode, string hotelName, ExternalChannelsCommon.EHotelType hotelType
                        , string cloudEndPoint, string cloudUser, string cloudPassword, string wsAlmeVoUser, string wsAlmeVoPassword)
            : base(hotelId, hotelCode, hotelName, hotelType, cloudEndPoint, cloudUser, cloudPassword, wsAlmeVoUser, wsAlmeVoPassword)
        { }

        /// <summary>
        /// Used by GetHotelDetailsFromRec; identity, type and the group connection values go to the
        /// base Hotel, and the rest is stored on this class.
        /// </summary>
        public HotelDetails(Guid hotelId, string hotelCode, string hotelName, bool active, string address, string contactPerson, string phone, string fax, string email, string url
                , string documentLanguage, ExternalChannelsCommon.EHotelType hotelType, Guid groupId, string shortName, string city
                , string country, string postalCode, decimal? latitud, decimal? longitud, string cloudEndPoint, string cloudUser, string cloudPassword, string wsAlmeVoUser, string wsAlmeVoPassword)
            : base(hotelId, hotelCode, hotelName, hotelType, cloudEndPoint, cloudUser, cloudPassword, wsAlmeVoUser, wsAlmeVoPassword)
        {
            this.Active = active;
            this.Address = address;
            this.ContactPerson = contactPerson;
            this.Phone = phone;
            this.Fax = fax;
            this.Email = email;
            this.Url = url;
            this.DocumentLanguage = documentLanguage;
            this.GroupId = groupId;
            this.ShortName = shortName;
            this.City = city;
            this.Country = country;
            this.PostalCode = postalCode;
            this.Latitud = latitud;
            this.Longitud = longitud;
        }

        public bool Active { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string PostalCode { get; set; }
        /// <summary>
        /// Latitud and Longitud stay null when the database column is null, rather than becoming
        /// zero.
        /// </summary>
        public decimal? Latitud { get; set; }
        public decimal? Longitud { get; set; }

        public string Address { get; set; }
        public string ContactPerson { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string Url { get; set; }
        public string DocumentLanguage { get; set; }
        public Guid GroupId { get; set; }

        public string ShortName { get; set; }
        /// <summary>
        /// Reads a single row by ordinal. Code, name, type, status and both ids have no null check
        /// and throw on a null column, while every other text column maps DBNull to null.
        /// </summary>
        public static HotelDetails GetHotelDetailsFromRec(IDataRecord reader)
        {
            // Ids are stored as raw bytes; the Guid constructor needs exactly 16 bytes and throws
            // otherwise. This pairs with the ToByteArray calls used in the queries and in Save.
            Guid hotelId = new Guid((byte[])reader.GetValue(0));
            string code = reader.GetString(1);
            string name = reader.GetString(2);
            // Only a status of exactly "1", as Save writes it, counts as active; any other value
            // reads as inactive. GetString throws if the column is null.
            bool active = (reader.GetString(4) == "1" ? true : false);
            string address = reader.GetValue(5) == DBNull.Value ? null : reader.GetString(5);
            string constactPerson = reader.GetValue(6) == DBNull.Value ? null : reader.GetString(6);
            string phone = reader.GetValue(7) == DBNull.Value ? null : reader.GetString(7);
            string fax = reader.GetValue(8) == DBNull.Value ? null : reader.GetString(8);
            string email = reader.GetValue(9) == DBNull.Value ? null : reader.GetString(9);
            string url = reader.GetValue(10) == DBNull.Value ? null : reader.GetString(10);
            string docLang = reader.GetValue(11) == DBNull.Value ? null : reader.GetString(11);
            // The type is one character whose code is cast to the enum. For example, "H" gives the
            // value 72, and Save writes 72 back as "H".
            char type = reader.GetString(3)[0];
            Guid groupId = new Guid((byte[])reader.GetValue(18));
            string shortName = reader.GetValue(12) == DBNull.Value ? null : reader.GetString(12);
            string city = reader.GetValue(13) == DBNull.Value ? null : reader.GetString(13);
            // Country reads ordinal 15 (hote_naci) and postal code reads 14 (hote_copo), matching
            // the select order rather than the order of these assignments.
            string country = reader.GetValue(15) == DBNull.Value ? null : reader.GetString(15);
            string postalCode = reader.GetValue(14) == DBNull.Value ? null : reader.GetString(14);
            decimal? lati = null;
            if (reader.GetValue(16) != DBNull.Value) lati = reader.GetDecimal(16);
            decimal? longi = null;
            if (reader.GetValue(17) != DBNull.Value) longi = reader.GetDecimal(17);
            string endpoint = reader.GetValue(19) == DBNull.Value ? null : reader.GetString(19);
            string user = reader.GetValue(20) == DBNull.Value ? null : reader.GetString(20);
            string password = reader.GetValue(21) == DBNull.Value ? null : reader.GetString(21);
            // The base values named wsAlmeVo are filled from the group's grup_code and grup_pass
            // columns, ordinals 22 and 23.
            string wsHotelUser = reader.GetValue(22) == DBNull.Value ? null : reader.GetString(22);
            string wsHotelPassword = reader.GetValue(23) == DBNull.Value ? null : reader.GetString(23);
            return new HotelDetails(hotelId, code, name, active, address, constactPerson, phone, fax, email, url, docLang, (ExternalChannelsCommon.EHotelType)type, groupId,
                shortName, city, country, postalCode, lati, longi, endpoint, user, password, wsHotelUser, wsHotelPassword);
        }

        /// <summary>
        /// Looks up a single hotel by code within one group. It returns null when no row matches or
        /// when the query fails.
        /// </summary>
        public static HotelDetails GetByCode(string hotelCode, Guid groupId)
        {
            HotelDetails hotel = null;
            using (DatabaseObject.Session.DoOpen())
            {
                try
                {
                    string selectHotel = _selectHotel + " WHERE grup.grup_id = hote.grup_id " +
                                                        " and hote.hote_code = :hote_code and hote.grup_id = :grup_id ";
                    // If several rows match, each one overwrites hotel, so the last row read is
                    // returned.
                    foreach (IDataRecord row in DatabaseObject.Session.BrowseData(selectHotel, ParameterCollection.Set("grup_id", groupId.ToByteArray()).Add("hote_code", hotelCode)))
                    {
                        hotel = GetHotelDetailsFromRec(row);
                    }
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError(ex);
                    // Any exception, including one thrown by a partly read row, is only logged,
                    // and the caller sees the same null as "not found".
                    hotel = null;
                }
            }
            return hotel;
        }

        /// <summary>
        /// Returns every hotel of the given type across all groups, each with its group's columns
        /// attached.
        /// </summary>
        public static List<HotelDetails> GetByType(ExternalChannelsCommon.EHotelType hotelType)
        {
            List<HotelDetails> hotelList = new List<HotelDetails>();
            using (DatabaseObject.Session.DoOpen())
            {
                try
                {
                    string selectHotel = _selectHotel + " WHERE grup.grup_id = hote.grup_id and " +
                                                        " hote.hote_type = :hote_type ";
                    // The enum is encoded as a one-character string, the same way Save writes
                    // hote_type, so equal values compare equal.
                    foreach (IDataRecord row in DatabaseObject.Session.BrowseData(selectHotel, ParameterCollection.Set("hote_type", ((char)(int)hotelType).ToString())))
                    {
                        hotelList.Add(GetHotelDetailsFromRec(row));
                    }
                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError(ex);
                    // A failed query returns null, while a query with no matches returns an empty
                    // list, so callers must handle both cases.
                    hotelList = null;
                }
            }
            return hotelList;
        }

        /// <summary>
        /// Persists this object and reports success through its return value. On failure, error
        /// holds the exception message; on success it stays empty.
        /// </summary>
        public bool Save(out string error)
        {
            error = string.Empty;
            using (DatabaseObject.Session.DoOpen())
            {
                string selectHotel = "update twnh_hote " +
                    " set hote_name = :hote_name, hote_adrs = :hote_adrs, hote_cont = :hote_cont, hote_phone = :hote_phone, " +
                     "     hote_fax = :hote_fax, hote_email = :hote_email, hote_url = :hote_url, docu_lang = :docu_lang, " +
                     "     hote_type = :hote_type, hote_stat = :hote_stat, hote_shrt = :hote_shrt, hote_city = :hote_city, " +
                     "     hote_copo = :hote_copo, hote_naci = :hote_naci, hote_lati = :hote_lati, hote_long = :hote_long " +
                    " where hote_id = :hote_id";
                string insHotel = "insert into twnh_hote (hote_id, grup_id, hote_code, hote_name, hote_adrs, hote_cont, " +
                    "   hote_phone, hote_fax, hote_email, hote_url, " +
                    "   docu_lang, hote_type, hote_stat, hote_shrt, hote_city, hote_copo, hote_naci, hote_lati, hote_long) " +
                     " values (:hote_id, :grup_id, :hote_code, :hote_name, :hote_adrs, :hote_cont, " +
                    "   :hote_phone, :hote_fax, :hote_email, :hote_url, " +
                    "   :docu_lang, :hote_type, :hote_stat, :hote_shrt, :hote_city, :hote_copo, :hote_naci, :hote_lati, :hote_long) ";
                try
                {
                    // Both statements share these parameters. On update, hote_code and grup_id are
                    // not included, so a hotel's code and group never change once it has been
                    // inserted.
                    ParameterCollection parameters = ParameterCollection.Set("hote_name", HotelName)
                                .Add("hote_adrs", Address)
                                .Add("hote_cont", ContactPerson)
                                .Add("hote_phone", Phone)
                                .Add("hote_fax", Fax)
                                .Add("hote_email", Email)
                                .Add("hote_url", Url)
                                .Add("docu_lang", DocumentLanguage)
                                .Add("hote_type", ((char)(int)HotelType).ToString())
                                .Add("hote_stat", (Active ? "1" : "0"))
                                .Add("hote_shrt", ShortName)
                                .Add("hote_city", City)
                                .Add("hote_naci", Country)
                                .Add("hote_copo", PostalCode)
                                .Add("hote_lati", Latitud)
                                .Add("hote_long", Longitud);
                    // A set HotelId means the row is assumed to exist. A hotel built without an id
                    // takes the insert path.
                    if (this.HotelId.HasValue)
                    {
                        parameters.Add("hote_id", this.HotelId.Value.ToByteArray());
                        DatabaseObject.Session.ExecuteCommand(selectHotel, parameters);
                    }
                    else
                    {
                        // The id is generated here rather than by the database, so it is known
                        // before the insert runs.
                        Guid hotelId = System.Guid.NewGuid();
                        parameters.Add("hote_id", hotelId.ToByteArray()).
                            Add("grup_id", this.GroupId.ToByteArray()).
                            Add("hote_code", this.HotelCode);
                        DatabaseObject.Session.ExecuteCommand(insHotel, parameters);
                        // HotelId is assigned only after the insert succeeds, so a failed insert
                        // leaves it unset and a later Save tries the insert again with a fresh
                        // Guid.
                        this.HotelId = hotelId;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is caught, and its message becomes the error text returned to
                    // the caller.
                    error = ex.Message;
                    GeneralLog.TraceError(ex);
                }
                // Success is judged only by whether error is still empty after the command runs.
                return string.IsNullOrEmpty(error);
            }
        }
    }
}
