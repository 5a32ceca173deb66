/*
 * Reads payment rows for reservations. ResePayment carries one row of twnh_erep.
 * CWNHReservationPayments has two lookups. The first joins twnh_erep to twnh_eres and matches the
 * reservation code text. The second reads twnh_erep1 rows into LogReservationPayment objects,
 * filtered by reservation id or by general reservation id. Both lookups convert binary columns
 * into Guids, log any failure and rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DataObjects;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    /// <summary>
    /// A plain holder for one payment row, whose properties can be changed after construction.
    /// </summary>
    public class ResePayment
    {
        public Guid HotelChannelReservationPaymentCode { get; set; }

        
        public Guid HotelChannelReservationCode { get; set; }


        public int MovimentCode { get; set; }

        public DateTime MovimentDate { get; set; }

        public string CurrencyCode { get; set; }

        public decimal PaymentValue { get; set; }

        public string PaymentReferent { get; set; }
           
        /// <summary>
        /// Each argument is assigned unchanged to the property of the same meaning, with no
        /// validation.
        /// </summary>
        public ResePayment(Guid hotelChannelReservationPaymentCode, Guid hotelChannelReservationCode, int movimentCode, DateTime movimentDate, string currencyCode, decimal paymentValue, string paymentReferent)
        {
            HotelChannelReservationPaymentCode = hotelChannelReservationPaymentCode;
            HotelChannelReservationCode = hotelChannelReservationCode;
            MovimentCode = movimentCode;
            MovimentDate = movimentDate;
            CurrencyCode = currencyCode;
            PaymentValue = paymentValue;
            PaymentReferent = paymentReferent;
        }
    }

    internal class ReservationPayments
    {
        public List<ResePayment> Payments  { get; set; }
    
        private ReservationPayments(string reseCode)
        {
      
        }

    }

    /// <summary>
    /// Summary description for CWNHReservationPayments
    /// </summary>
    public class CWNHReservationPayments : DatabaseObject
    {
        public CWNHReservationPayments()
        {
             
        }

        /// <summary>
        /// Returns the payments of every eres row whose rese_cdnh equals the given code, or an
        /// empty list when none match.
        /// </summary>
        public List<ResePayment> GetReservationPayments(string NHReseCode)
        {
            List<ResePayment> reservationPayments = new List<ResePayment>();

            using (Session.DoOpen())
            {
                try
                {
                    // An inner join through ERES_ID, so a payment row appears only when its
                    // reservation row has the matching code.
                    const string strSql = "select P.EREP_ID, P.ERES_ID, P.MOVI_CODI, P.MOVI_DARE, P.UNMO_CODI, P.MOVI_VDEB, P.MOVI_NUDO from twnh_erep p, twnh_eres r where P.ERES_ID = R.ERES_ID and r.rese_cdnh = :rese_cdnh ";
                    var records = Session.BrowseData(strSql, ParameterCollection.Set("rese_cdnh", NHReseCode));

                    foreach (IDataRecord record in records)
                    {
                        // Only UNMO_CODI is checked for DBNull. The id, code, date, amount and
                        // reference columns are read directly with typed getters, so they must
                        // hold values.
                        reservationPayments.Add(new ResePayment(new Guid((byte[]) record.GetValue(0)), // erep_id
                                                                new Guid((byte[]) record.GetValue(1)), // eres_id
                                                                record.GetInt32(2), // movi_code
                                                                record.GetDateTime(3), // movi_dare
                                                                record.GetValue(4) == DBNull.Value ? null : record.GetString(4), // unmo_code
                                                                record.GetDecimal(5), // movi_vdeb
                                                                record.GetString(6))); //movi_nudo
                       
                    }
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading reservation payments: ", ex);
                    reservationPayments = null;
                    throw ex;
                }
            }
            return reservationPayments;
        }

        /// <summary>
        /// When only logReservationCode is given, it returns rows with that eres_id. When only
        /// logGeneralReservationCode is given, it returns rows with that erch_id whose eres_id is
        /// null. When both are null, the query has no WHERE clause and par stays null, so every row
        /// of twnh_erep1 is read.
        /// </summary>
        public List<LogReservationPayment> GetReservationPayments(Guid? logGeneralReservationCode, Guid? logReservationCode)
        {
            List<LogReservationPayment> logResPayments = new List<LogReservationPayment>();

            using (Session.DoOpen())
            {
                try
                {
                    string strSql = "SELECT erep_id,  erch_id,  eres_id,  pms_ident, " +
                                                    "   echn_ident,  paym_refe,  echn_ptyp, " +
                                                    "  echn_ecmo,           newh_unmo,  newh_fore, " +
                                                    "   newh_secc,  paym_valu, " +
                                                    "   newh_ityp,  newh_otyp, newh_tico " +
                                                    " FROM twnh_erep1 ";


                    ParameterCollection par = null;

                    if (logReservationCode != null)
                    {
                        strSql = strSql + " WHERE eres_id = :eres_id ";
                        par = ParameterCollection.Set("eres_id", logReservationCode.Value.ToByteArray());
                    }

                    if (logGeneralReservationCode != null)
                    {
                        strSql = strSql + " WHERE erch_id = :erch_id and eres_id is null";
                        par = ParameterCollection.Set("erch_id", logGeneralReservationCode.Value.ToByteArray());
                    }

                    var records = Session.BrowseData(strSql, par);

                    foreach (IDataRecord record in records)
                    {
                        // erep_id, erch_id and pms_ident are converted to Guids without a DBNull
                        // check, while eres_id becomes null when the column is DBNull.
                        logResPayments.Add(new LogReservationPayment(new Guid((byte[])record.GetValue(0)),// erep_id
                                                            new Guid((byte[])record.GetValue(1)), // erch_id
                                                            record.GetValue(2) == DBNull.Value ? (Guid?)null : new Guid((byte[])record.GetValue(2)), // eres_id
                                                         new Guid((byte[])record.GetValue(3)),  // pms_ident
                                                         record.GetValue(4) == DBNull.Value ? null : record.GetString(4), // echn_ident
                                                         record.GetValue(5) == DBNull.Value ? null : record.GetString(5)  // paym_refe
                                                         ,record.GetValue(6) == DBNull.Value ? null : record.GetString(6) // echn_ptyp
                                                         ,record.GetValue(7) == DBNull.Value ? null : record.GetString(7) // echn_ecmo
                                                         ,record.GetValue(8) == DBNull.Value ? null : record.GetString(8) // newh_unmo
                                                         ,record.GetValue(9) == DBNull.Value ? null : record.GetString(9)  // newh_fore
                                                         ,record.GetValue(10) == DBNull.Value ? null : record.GetString(10) // newh_secc
                                                         ,record.GetDecimal(11) // paym_valu
                                                        ,(EBookingChannelPaymentsIntegrationType)((int)record.GetDecimal(12))// newh_ityp
                                                        ,(EPMSPaymentOperationType)((int)record.GetDecimal(13)) //newh_otyp
                                                        ,record.GetValue(14) == DBNull.Value ? (EAccountType?)null : (EAccountType)record.GetString(14)[0]));  // newh_tico
                    }
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading reservation payments: ", ex);
                    logResPayments = null;
                    throw ex;
                }
            }
            return logResPayments;
        }
    }
}
