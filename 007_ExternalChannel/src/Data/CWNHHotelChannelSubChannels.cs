using System;
using System.Collections.Generic;
using System.Data;
using CommonTraceLog;
using DataObjects;
using ExternalChannel.Data;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Database access for channel origins and for sub-channel settings of a hotel-channel
    /// relation.
    /// </summary>
    public class CWNHHotelChannelSubChannels : DatabaseObject
    {
        #region Methods

        /// <summary>
        /// Upserts all origins in one transaction; returns false after logging and rolling back if
        /// any row fails, so either all rows are written or none. An empty list commits nothing and
        /// returns true.
        /// </summary>
        public bool SaveChannelOrigins(List<ChannelOrigin> channelOrigins)
        {
            bool saved = false;

            using (Session.DoOpen())
            {
                try
                {
                    // A row matching on channel type and origin code keeps its key and only gets
                    // its id and name updated.
                    string query = @"MERGE INTO   twnh_cori using dual
     ON   (ECHN_CODE = :ECHN_CODE and CORI_CODE = :CORI_CODE)
  WHEN MATCHED THEN
     UPDATE SET
        CORI_ID = :CORI_ID,
        CORI_NAME = :CORI_NAME
  WHEN NOT MATCHED THEN
     INSERT
              (CORI_PK,
                         CORI_CODE,
                         ECHN_CODE,
                         CORI_NAME,
                         CORI_ID                        
                        )
         VALUES   (:CORI_PK,
                  :CORI_CODE,
                  :ECHN_CODE,
                  :CORI_NAME,
                  :CORI_ID                     
                 )
";

                    Session.BeginTransaction();

                    foreach (var channelOrigin in channelOrigins)
                    {
                        // Mutates the caller's object, so after a failed save the Ids stay
                        // assigned while nothing was stored.
                        if (!channelOrigin.Id.HasValue) channelOrigin.Id = Guid.NewGuid();

                        ParameterCollection pars = ParameterCollection.Set("CORI_PK", channelOrigin.Id.Value.ToByteArray())
                             .Add("CORI_CODE", channelOrigin.ChannelOriginCode)
                             .Add("ECHN_CODE", (decimal)(int)channelOrigin.ChannelType)
                             .Add("CORI_NAME", channelOrigin.ChannelOriginName)
                             .Add("CORI_ID", channelOrigin.ChannelOriginId);

                        Session.ExecuteCommand(query, pars);
                    }

                    Session.Commit();

                    saved = true;
                }
                catch (Exception exc)
                {
                    GeneralLog.TraceError("Exception while save twnh_cori: ", exc);
                    Session.Rollback();
                }
            }

            return saved;
        }

        /// <summary>
        /// Returns the most specific row for the origin, or null when none matches; errors are
        /// logged and rethrown.
        /// </summary>
        public HotelChannelSubChannel GetSubChannel(Guid hotelChannelRelationCode, string secundaryCode, string originCode)
        {
            HotelChannelSubChannel hotelChannelSubChannel = null;


            using (Session.DoOpen())
            {
                try
                {
                    string query = "SELECT echs_ID, echs_code, echs_name, null htls_enti, echs_cori, " +
                                                                       " echs_schn" +
                                                                       ",";

                    // Ranks rows: with a secondary code, the row for that code gets imp 2 and the
                    // general origin row 1, so "order by imp desc" puts the specific one first.
                    // Without a code every row ranks 1.
                    if (!string.IsNullOrEmpty(secundaryCode))
                        query += " DECODE ( echs_schn, :schn_code, 2, 1) imp, ";
                    else
                        query += " 1 imp, ";

                    query += @" echs.echs_tax, echs.echs_ftax, null htls_enna, echs.echs_intf, echs.echs_tise, echs.echs_tina, echs.echs_geml, 
 echs_offs, echs_fixp, echs_fhof, echs_foof, echs_chrp, echs_chof, echs_coof, echs_invp, echs_ihof, echs_ioof, 
 echs_ttax, echs_rosv 
 FROM twnh_echs echs 
 WHERE echh_ID = :echh_ID ";

                    // The general row is the one with a null echs_schn; it is the fallback when no
                    // row exists for the secondary code.
                    string whereData = " AND ((echs_cori = :cori_code and echs_schn is null)";

                    if (!string.IsNullOrEmpty(secundaryCode))
                        whereData += " or (echs_schn = :schn_code and echs_cori= :cori_code)";

                    whereData += ")";

                    query += whereData;

                    query += " order by imp desc";

                    ParameterCollection pars = ParameterCollection.Set("echh_ID", hotelChannelRelationCode.ToByteArray())
                    .Add("cori_code", originCode);

                    // The bind is added only when the query text uses :schn_code, keeping names
                    // and placeholders in step.
                    if (!string.IsNullOrEmpty(secundaryCode))
                        pars.Add("schn_code", secundaryCode);

                    foreach (IDataRecord record in Session.BrowseData(query, pars))
                    {

                        // Column indexes follow the select list order, including the two null
                        // placeholder columns at 3 and 9; adding or moving a column shifts every
                        // index below.
                        Guid hotelChannelSubChannelCode = new Guid((byte[])record.GetValue(0));
                        Guid hotelChannelRelationCodeData = hotelChannelRelationCode;
                        string originCodeData = record.GetValue(4) == DBNull.Value ? null : record.GetString(4);
                        string subChannelCode = record.GetValue(5) == DBNull.Value ? null : record.GetString(5);
                        string code = record.GetString(1);
                        string name = record.GetString(2);
                        EHotelChannelTaxesType taxes = (EHotelChannelTaxesType)(int)record.GetDecimal(7);
                        EHotelChannelTaxesType fixedTaxes = (EHotelChannelTaxesType)(int)record.GetDecimal(8);
                        // Takes only the first character, so the enum values are character codes;
                        // an empty string throws here.
                        EInvoiceInstruction invoiceInstruction = (EInvoiceInstruction)record.GetString(10)[0];
                        string reservationDefaultAttentionCode = record.GetValue(11) == DBNull.Value ? null : record.GetString(11);
                        string reservationDefaultAttentionName = record.GetValue(12) == DBNull.Value ? null : record.GetString(12);
                        EBookingGuestEmailIntegrationType emailIntegrationType = (EBookingGuestEmailIntegrationType)(int)record.GetDecimal(13);

                        bool? ospa, checkp, checkphb, checkphboffs;
                        // Any stored value other than "1" reads as false; only a null column gives
                        // null.
                        if (record.GetValue(14) != DBNull.Value) ospa = record.GetString(14) == "1" ? true : false; else ospa = null;
                        EFixPriceType? frpt, fphwos, fpoffswos;
                        if (record.GetValue(15) != DBNull.Value) frpt = (EFixPriceType)(int)record.GetDecimal(15); else frpt = null;
                        if (record.GetValue(16) != DBNull.Value) fphwos = (EFixPriceType)(int)record.GetDecimal(16); else fphwos = null;
                        if (record.GetValue(17) != DBNull.Value) fpoffswos = (EFixPriceType)(int)record.GetDecimal(17); else fpoffswos = null;
                        if (record.GetValue(18) != DBNull.Value) checkp = record.GetString(18) == "1" ? true : false; else checkp = null;
                        if (record.GetValue(19) != DBNull.Value) checkphb = record.GetString(19) == "1" ? true : false; else checkphb = null;
                        if (record.GetValue(20) != DBNull.Value) checkphboffs = record.GetString(20) == "1" ? true : false; else checkphboffs = null;
                        EPMSInvalidCheckPriceAction? ncpa, ncpahwos, ncpaoffswos;
                        if (record.GetValue(21) != DBNull.Value) ncpa = (EPMSInvalidCheckPriceAction)(int)record.GetDecimal(21); else ncpa = null;
                        if (record.GetValue(22) != DBNull.Value) ncpahwos = (EPMSInvalidCheckPriceAction)(int)record.GetDecimal(22); else ncpahwos = null;
                        if (record.GetValue(23) != DBNull.Value) ncpaoffswos = (EPMSInvalidCheckPriceAction)(int)record.GetDecimal(23); else ncpaoffswos = null;
                        EHotelChannelTaxesType? htlRevTax, htlRevOthServ;
                        // Read without a null check, so these two columns must hold a value; the
                        // later HasValue fallback to Default never applies.
                        htlRevTax = (EHotelChannelTaxesType)(int)record.GetDecimal(24);
                        htlRevOthServ = (EHotelChannelTaxesType)(int)record.GetDecimal(25);

                        hotelChannelSubChannel = new HotelChannelSubChannel(hotelChannelSubChannelCode, hotelChannelRelationCodeData, originCodeData, subChannelCode, code, name, taxes, fixedTaxes, invoiceInstruction, reservationDefaultAttentionCode, reservationDefaultAttentionName, emailIntegrationType, ospa, frpt, fphwos, fpoffswos, checkp, checkphb, checkphboffs, ncpa, ncpahwos, ncpaoffswos, htlRevTax.HasValue ? htlRevTax.Value : EHotelChannelTaxesType.ChannelSubchannelDefinition, htlRevOthServ.HasValue ? htlRevOthServ.Value : EHotelChannelTaxesType.ChannelSubchannelDefinition);


                        // Supplements are loaded only for the chosen row, using its own id.
                        string querySupplements = @"select NEWH_SSSP from TWNH_SCSP where ECHS_ID = :ECHS_ID";
                        hotelChannelSubChannel.ReservationSupplements = new List<string>();
                        foreach (IDataRecord recordS in Session.BrowseData(querySupplements, ParameterCollection.Set("ECHS_ID", hotelChannelSubChannelCode.ToByteArray())))
                        {
                            hotelChannelSubChannel.ReservationSupplements.Add(recordS.GetString(0));
                        }

                        // Only the first row in imp order is used.
                        break; // More specific select was found
                    }
                }
                catch (Exception exc)
                {
                    GeneralLog.TraceError("Exception while reading channel SubChannels: ", exc);
                    // "throw exc" restarts the stack trace at this point.
                    throw exc;
                }
            }

            return hotelChannelSubChannel;
        }

        #endregion
    }
}
