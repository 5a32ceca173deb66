/*
 * Writes and reads the log of reservations received from external channels, kept in twnh_erch (one
 * row per channel reservation), twnh_eres (one row per reservation item) and twnh_erep1
 * (payments). Callers pass the whole list together with a KeyValuePair whose Key is the first
 * position and whose Value is the item count of one reservation's range. The range methods walk
 * listRese[Key] through listRese[Key + Value - 1] and treat listRese[Key] as the head.
 * CheckOldIndividualReservation compares a range with earlier log rows and leaves error codes,
 * warnings, PMS codes and old group entries on the items. InsertIndividualLog reads that state,
 * writes the range in one transaction and stores each new row id in LogReservationCode.
 * UpdateExportNHRCToIdsResult then finds the rows by that id.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DataObjects;
using CommonTraceLog;
using GalreNex;
using ExternalChannelsCommon;

#endregion

namespace ExternalChannel.Data
{
    /// <summary>
    /// Data-access class for the reservation log tables. Each method that queries runs its work on
    /// the inherited Session and opens it with Session.DoOpen inside a using block.
    /// </summary>
    public class CEReservations : DatabaseObject
    {
        #region Constructor

        public CEReservations()
            : base()
        {
        }

        #endregion
        
        #region Insert

        /// <summary>
        /// Holds a column list and FROM clause without the leading SELECT keyword. Its column order
        /// is the one GetReservationFromRec reads by index, from 0 (coun_idsc) to 40 (echh_id), so
        /// any change here or in the GetReservations query must keep the two in step.
        /// </summary>
        protected const string _selectFromReservation
            = " coun_idsc, coun_nhcd, cred_idsc, cred_nhcd, curr_idsc, curr_nhcd, " +
              " date_upda, eres_addr, eres_adul, eres_apel, eres_cccv, eres_ccex, eres_ccis, eres_ccna, eres_ccnu, eres_ccsd, eres_chil, eres_chki, eres_chko, " +
              "eres_comm, eres_comp, eres_erro, eres_mail,eres_nome, eres_tele, eres_valu, htls_idsc, rese_cdnh, " +
              " rese_cids, rese_gcnh, rese_rcid, rese_stat, rese_type, roty_idsc, " +
              " roty_nhcd, rtpl_idsc, rtpl_nhcd," +
              "eres_id, rese_idnh, erch_id, echh_id " +
              " FROM twnh_eres ";

        /// <summary>
        /// Logs one reservation range in a single transaction. It writes a twnh_erch row for the
        /// head item, a twnh_eres row for each item that has a channel code, and payment rows in
        /// twnh_erep1. It also updates the state of earlier rows listed in the items' old group
        /// entries. The manually flag is stored as eres_mnly, and each row takes the item's own
        /// DateUpdate.
        /// </summary>
        public void InsertIndividualLog(ref List<ChannelReservationInformation> listRese, KeyValuePair<int, int> index, DateTime dateTimeNow, bool manually)
        {
            // The outer catch covers failures of DoOpen, BeginTransaction or Rollback. Like the
            // inner catch it only logs, so the caller never learns that the insert failed.
            try
            {
                using (Session.DoOpen())
                {
                    // Every statement below shares this transaction, so the log for a range is
                    // written either entirely or not at all.
                    Session.BeginTransaction();
                    // Any exception in the statements is logged at verbose level and the whole
                    // transaction is rolled back; nothing is rethrown.
                    try
                    {
                        #region Sentencias

                        // twnh_erch Log Reservations Channel
                        #region Insert twnh_erch

                        string sentenceInsertErch
                            = "INSERT INTO twnh_erch (erch_id, echh_id, rese_cids, rese_type, date_upda, rese_stat) "
                            + "VALUES (:erch_id, :echh_id, :rese_cids, :rese_type, :date_upda, :rese_stat)";

                        #endregion

                        // twnh_eres Log Reservations Endpoint (PMS) (Individual Reservations)
                        #region Insert twnh_eres

                        string sentenceInsertEres
                            = "INSERT INTO twnh_eres (eres_id, erch_id, echh_id, rese_cids, rese_rcid, rese_type,"
                            + "date_upda, rese_stat, roty_nhcd, rtpl_nhcd, curr_nhcd,"
                            + "cred_nhcd, coun_nhcd, htls_idsc, roty_idsc, rtpl_idsc,"
                            + "curr_idsc, cred_idsc, coun_idsc, rese_cdnh, rese_gcnh,"
                            + "eres_chki, eres_chko, eres_adul, eres_chil, eres_valu,"
                            + "eres_nome, eres_apel, eres_tele, eres_comm, eres_mail,"
                            + "eres_addr, eres_comp, eres_ccnu, eres_ccna, eres_cccv,"
                            + "eres_ccex, eres_ccis, eres_ccsd, eres_erro, eres_errc,"
                            + "eres_mnly, rese_idnh, eres_errd, "
                            + "eres_urtm, eres_uccm"
                            + ") "
                            + " VALUES (:eres_id, :erch_id, :echh_id, :rese_cids, :rese_rcid, :rese_type,"
                            + ":date_upda, :rese_stat, :roty_nhcd, :rtpl_nhcd, :curr_nhcd,"
                            + ":cred_nhcd, :coun_nhcd, :htls_idsc, :roty_idsc, :rtpl_idsc,"
                            + ":curr_idsc, :cred_idsc, :coun_idsc, :rese_cdnh, :rese_gcnh,"
                            + ":eres_chki, :eres_chko, :eres_adul, :eres_chil, :eres_valu,"
                            + ":eres_nome, :eres_apel, :eres_tele, :eres_comm, :eres_mail,"
                            + ":eres_addr, :eres_comp, :eres_ccnu, :eres_ccna, :eres_cccv,"
                            + ":eres_ccex, :eres_ccis, :eres_ccsd, :eres_erro, :eres_errc,"
                            + ":eres_mnly, :rese_idnh, :eres_errd, "
                            + ":eres_urtm, :eres_uccm"
                            + ")";

                        #endregion

                        // twnh_erep1 Log Paymnets (PMS) (Individual Reservations)
                        #region Insert twnh_erep1 Con Referencia a Reserva

                        string sentenceInsertErep1
                            = "insert into twnh_erep1 (erep_id, erch_id, eres_id, pms_ident, " 
                            + " echn_ident, paym_refe, echn_ptyp, echn_ecmo, " 
                            + " newh_unmo, paym_valu, newh_ityp, " 
                            + "newh_otyp) " 
                            + " values " 
                            + " (:erep_id, :erch_id, :eres_id, :pms_ident, " 
                            + " :echn_ident, :paym_refe, :echn_ptyp, :echn_ecmo, " 
                            + " :newh_unmo, :paym_valu, :newh_ityp, " 
                            + ":newh_otyp) ";

                        #endregion

                        // twnh_erep1 Log Paymnets (PMS) (General Reservations)
                        #region Insert twnh_erep1 SIN Referencia a Reserva

                        string sentenceInsertErep1FromGeneral
                            = "insert into twnh_erep1 (erep_id, erch_id, pms_ident, "
                            + " echn_ident, paym_refe, echn_ptyp, echn_ecmo, "
                            + " newh_unmo, paym_valu, newh_ityp, "
                            + "newh_otyp) "
                            + " values "
                            + " (:erep_id, :erch_id, :pms_ident, "
                            + " :echn_ident, :paym_refe, :echn_ptyp, :echn_ecmo, "
                            + " :newh_unmo, :paym_valu, :newh_ityp, "
                            + ":newh_otyp) ";

                        #endregion

                        // twnh_eres Log Reservations Endpoint (PMS) (Cancelled from Group Reservations)
                        #region Update twnh_eres

                        string sentenceUpdateEresCancelGroup
                                = "update twnh_eres set rese_stat = :rese_stat where eres_id = :eres_id";

                        #endregion

                        #endregion
                        
                        #region Valores

                        // One erch id serves the whole range. A new eres id and a new erep id are
                        // drawn for each row inside the loops.
                        Guid logReservationChannelCode, logReservationCode, logReservationPaymentCode;

                        // The head item, first in the range, supplies the twnh_erch row. It also
                        // supplies the repeated-reservation warning that the loop below checks for
                        // every item.
                        ChannelReservationInformation crich = listRese[index.Key];
                        
                        // twnh_erch Log Reservation Channel
                        logReservationChannelCode = Guid.NewGuid();

                        // With no channel reservation code the twnh_erch row is skipped.
                        // logReservationChannelCode still goes into every eres and erep row
                        // written for the range.
                        if (!String.IsNullOrEmpty(crich.ChannelReseCode))
                        {
                            // The head is disabled when it carries any error or a
                            // NewReservationRepeated warning. && binds tighter than ||, so the
                            // Warnings null check guards only the Any call. The state is set on
                            // the object itself, so the caller sees it after the call.
                            if ((crich.ErrorCode != ChannelReservationInformation.EError.None) ||
                                 crich.Warnings != null && crich.Warnings.Any(x=>x.Key == ChannelReservationInformation.EError.NewReservationRepeated))
                            {
                                crich.ReseState = ChannelReservationInformation.EReseState.Disable;
                            }

                            #region Insert twnh_erch

                            // The erch row holds the head's channel code, reported type, update
                            // date and the state just decided. rese_type takes
                            // ChannelReseTypeInformedByChannel, not ChannelReseType, so a modify
                            // that InsertAsNew switched to New is still logged with the type the
                            // channel sent.
                            Session.ExecuteCommand(sentenceInsertErch,
                                   ParameterCollection
                                        .Set("erch_id", logReservationChannelCode.ToByteArray())
                                        .Add("echh_id", crich.WnhHotel.HotelChannelRelationCode.Value.ToByteArray())
                                        .Add("rese_cids", crich.ChannelReseCode)
                                        .Add("rese_type", (int)crich.ChannelReseTypeInformedByChannel)
                                        .Add("date_upda", crich.DateUpdate)
                                        .Add("rese_stat", (int)crich.ReseState)
                                   );

                            #endregion
                        }
                        // Walks positions index.Key to index.Key + index.Value - 1; for example,
                        // index (4, 3) visits 4, 5 and 6. The head at index.Key is visited again
                        // here and gets its own eres row.
                        for (int i = index.Key; i < (index.Key + index.Value); i++)
                        {
                            ChannelReservationInformation crii = listRese[i];
                            // The error test reads each item's own ErrorCode, but the warning test
                            // reads the head's Warnings (crich). A repeated warning on the head
                            // therefore disables every item in the range, and a warning found only
                            // on another item has no effect here.
                            if ((crii.ErrorCode != ChannelReservationInformation.EError.None) || crich.Warnings!=null && crich.Warnings.Any(x => x.Key == ChannelReservationInformation.EError.NewReservationRepeated))
                            {
                                crii.ReseState = ChannelReservationInformation.EReseState.Disable;
                            }
                            // Items without a channel reservation code get no eres row, no payment
                            // rows and no LogReservationCode from this call.
                            if (!String.IsNullOrEmpty(crii.ChannelReseCode))
                            {
                                #region InsertEres
                                // twnh_eres Log Reservation
                                logReservationCode = Guid.NewGuid();

                                // Optional strings are stored as null when empty; otherwise they
                                // pass through TrimLength with a limit of 255, or 4000 for
                                // comments and error detail. Guest fields come only from
                                // Customers[0]. Card fields are null when CreditCardInformation is
                                // null. eres_erro holds what GetErrorMsg returns for the error's
                                // integer written as text (an enum value of 5 becomes "5"), and
                                // eres_errc holds the number itself.
                                Session.ExecuteCommand(sentenceInsertEres,
                                    ParameterCollection
                                        .Set("eres_id", logReservationCode.ToByteArray())
                                        .Add("erch_id", logReservationChannelCode.ToByteArray())
                                        .Add("echh_id", crii.WnhHotel.HotelChannelRelationCode.Value.ToByteArray())
                                        .Add("rese_cids", crii.ChannelReseCode)
                                        .Add("rese_rcid", crii.ChannelRoomReseCode)
                                        .Add("rese_type", (int)crii.ChannelReseTypeInformedByChannel)
                                        .Add("date_upda", crii.DateUpdate)
                                        .Add("rese_stat", (int)crii.ReseState)
                                        .Add("roty_nhcd", !string.IsNullOrEmpty(crii.NhRoomTypeCode) ? crii.NhRoomTypeCode.TrimLength(255) : null)
                                        .Add("rtpl_nhcd", !string.IsNullOrEmpty(crii.NhRatePlanCode) ? crii.NhRatePlanCode.TrimLength(255) : null)
                                        .Add("curr_nhcd", !string.IsNullOrEmpty(crii.NhCurrencyCode) ? crii.NhCurrencyCode.TrimLength(255) : null)
                                        .Add("cred_nhcd", (crii.CreditCardInformation != null && !string.IsNullOrEmpty(crii.CreditCardInformation.NhCreditCardCode)) ? crii.CreditCardInformation.NhCreditCardCode.TrimLength(255) : null)
                                        .Add("coun_nhcd", !string.IsNullOrEmpty(crii.NhCountryCode) ? crii.NhCountryCode.TrimLength(255) : null)
                                        .Add("htls_idsc", !String.IsNullOrEmpty(crii.ChannelHotelCode) ? crii.ChannelHotelCode.TrimLength(255) : null)
                                        .Add("roty_idsc", !String.IsNullOrEmpty(crii.ChannelRoomTypeCode) ? crii.ChannelRoomTypeCode.TrimLength(255) : null)
                                        .Add("rtpl_idsc", !String.IsNullOrEmpty(crii.ChannelRatePlanCode) ? crii.ChannelRatePlanCode.TrimLength(255) : null)
                                        .Add("curr_idsc", !String.IsNullOrEmpty(crii.ChannelCurrencyCode) ? crii.ChannelCurrencyCode.TrimLength(255) : null)
                                        .Add("cred_idsc", (crii.CreditCardInformation != null && !String.IsNullOrEmpty(crii.CreditCardInformation.ChannelCreditCardCode)) ? crii.CreditCardInformation.ChannelCreditCardCode.TrimLength(255) : null)
                                        .Add("coun_idsc", !String.IsNullOrEmpty(crii.ChannelCountryCode) ? crii.ChannelCountryCode.TrimLength(255) : null)
                                        .Add("rese_cdnh", crii.NhReseCode)
                                        .Add("rese_gcnh", crii.NhGroupReseCode)
                                        .Add("eres_chki", crii.CheckIn)
                                        .Add("eres_chko", crii.CheckOut)
                                        .Add("eres_adul", crii.NumAdults)
                                        .Add("eres_chil", crii.NumChilds)
                                        .Add("eres_valu", crii.ResePriceValue)
                                        .Add("eres_nome", (crii.Customers != null && crii.Customers.Count > 0 && !string.IsNullOrEmpty(crii.Customers[0].GuestName)) ? crii.Customers[0].GuestName.TrimLength(255) : null)
                                        .Add("eres_apel", (crii.Customers != null && crii.Customers.Count > 0 && !string.IsNullOrEmpty(crii.Customers[0].GuestLastName)) ? crii.Customers[0].GuestLastName.TrimLength(255) : null)
                                        .Add("eres_tele", (crii.Customers != null && crii.Customers.Count > 0 && !string.IsNullOrEmpty(crii.Customers[0].Telephone)) ? crii.Customers[0].Telephone.TrimLength(255) : null)
                                        .Add("eres_comm", !string.IsNullOrEmpty(crii.Comments) ? crii.Comments.TrimLength(4000) : null)
                                        .Add("eres_mail", (crii.Customers != null && crii.Customers.Count > 0 && !string.IsNullOrEmpty(crii.Customers[0].Email)) ? crii.Customers[0].Email.TrimLength(255) : null)
                                        .Add("eres_addr", (crii.Customers != null && crii.Customers.Count > 0 && !string.IsNullOrEmpty(crii.Customers[0].Address)) ? crii.Customers[0].Address.TrimLength(255) : null)
                                        .Add("eres_comp", (crii.Customers != null && crii.Customers.Count > 0 && !string.IsNullOrEmpty(crii.Customers[0].Company)) ? crii.Customers[0].Company.TrimLength(255) : null)
                                        .Add("eres_ccnu", (crii.CreditCardInformation != null && !string.IsNullOrEmpty(crii.CreditCardInformation.CreditCardNumber)) ? crii.CreditCardInformation.CreditCardNumber.TrimLength(255) : null)
                                        .Add("eres_ccna", (crii.CreditCardInformation != null && !string.IsNullOrEmpty(crii.CreditCardInformation.CreditCardName)) ? crii.CreditCardInformation.CreditCardName.TrimLength(255) : null)
                                        .Add("eres_cccv", crii.CreditCardInformation != null ? crii.CreditCardInformation.CreditCardCvc : null)
                                        .Add("eres_ccex", crii.CreditCardInformation != null ? crii.CreditCardInformation.CreditCardExpirationDate : null)
                                        .Add("eres_ccis", (crii.CreditCardInformation != null && !string.IsNullOrEmpty(crii.CreditCardInformation.CreditCardDCIssueNumber)) ? crii.CreditCardInformation.CreditCardDCIssueNumber.TrimLength(255) : null)
                                        .Add("eres_ccsd", crii.CreditCardInformation != null ? crii.CreditCardInformation.CreditCardDCStartDate : null)
                                        .Add("eres_erro", ChannelReservationInformation.GetErrorMsg(((int)crii.ErrorCode).ToString()))
                                        .Add("eres_errc", (int)crii.ErrorCode)
                                        .Add("eres_mnly", manually ? "1" : "0")
                                        .Add("rese_idnh", crii.PMSReservationId)
                                        .Add("eres_errd", !string.IsNullOrEmpty(crii.ErrorMsg) ? crii.ErrorMsg.TrimLength(4000) : null)
                                        .Add("eres_urtm", (int)crii.RoomRateMappingUsed)
                                        .Add("eres_uccm", (int)crii.CreditCardMappingUsed)
                                    );
                                #endregion

                                // The new eres id is kept on the item, and
                                // UpdateExportNHRCToIdsResult later finds the row by this value.
                                // It stays set even if a later statement fails and the transaction
                                // rolls back.
                                crii.LogReservationCode = logReservationCode;

                                // twnh_erep1 Log Payments
                                if (crii.ErrorCode == ChannelReservationInformation.EError.None)
                                {
                                    // Payments are logged only for items without an error.
                                    // Payments tied to the item carry this item's eres id as well
                                    // as the range's erch id.
                                    if (crii.ReservationPayments != null)
                                    {
                                        foreach (ReservationPayment reservationPayment in crii.ReservationPayments)
                                        {
                                            // Each payment row gets its own id.
                                            logReservationPaymentCode = Guid.NewGuid();
                                            #region Insert twnh_erep1
                                            Session.ExecuteCommand(sentenceInsertErep1,
                                                ParameterCollection
                                                    .Set("erep_id", logReservationPaymentCode.ToByteArray())
                                                    .Add("erch_id", logReservationChannelCode.ToByteArray())
                                                    .Add("eres_id", logReservationCode.ToByteArray())
                                                    .Add("pms_ident", reservationPayment.IntegrationPaymentIdentifier.ToByteArray())
                                                    .Add("echn_ident", reservationPayment.ChannelPaymentIdentifier)
                                                    .Add("paym_refe", reservationPayment.ChannelPaymentReference)
                                                    .Add("echn_ptyp", reservationPayment.ChannelPaymentType)
                                                    .Add("echn_ecmo", reservationPayment.ChannelCurrency)
                                                    .Add("newh_unmo", reservationPayment.AlmeVoCurrency)
                                                    .Add("paym_valu", reservationPayment.PaymentValue)
                                                    .Add("newh_ityp", (int)reservationPayment.PMSPaymentIntegrationType)
                                                    .Add("newh_otyp", (int)reservationPayment.PMSPaymentOperationType));
                                                #endregion

                                        }
                                    }
                                    // twnh_erep1 Log Payments Fromm General Reservations When they came
                                    if (crii.GeneralReservationPayments != null)
                                    {
                                        // General payments use the statement without eres_id, so
                                        // they link to the range only through the erch id. They
                                        // are written once for each error-free item with a channel
                                        // code whose GeneralReservationPayments list is not null.
                                        foreach (ReservationPayment genPayment in crii.GeneralReservationPayments)
                                        {
                                            logReservationPaymentCode = Guid.NewGuid();
                                            #region Insert twnh_erep1
                                            Session.ExecuteCommand(sentenceInsertErep1FromGeneral,
                                                ParameterCollection
                                                    .Set("erep_id", logReservationPaymentCode.ToByteArray())
                                                    .Add("erch_id", logReservationChannelCode.ToByteArray())
                                                    .Add("pms_ident", genPayment.IntegrationPaymentIdentifier.ToByteArray())
                                                    .Add("echn_ident", genPayment.ChannelPaymentIdentifier)
                                                    .Add("paym_refe", genPayment.ChannelPaymentReference)
                                                    .Add("echn_ptyp", genPayment.ChannelPaymentType)
                                                    .Add("echn_ecmo", genPayment.ChannelCurrency)
                                                    .Add("newh_unmo", genPayment.AlmeVoCurrency)
                                                    .Add("paym_valu", genPayment.PaymentValue)
                                                    .Add("newh_ityp", (int)genPayment.PMSPaymentIntegrationType)
                                                    .Add("newh_otyp", (int)genPayment.PMSPaymentOperationType));
                                            #endregion

                                        }
                                    }
                                }

                                // Update Log Cancel Group Reservations
                                if ((crii.ErrorCode == ChannelReservationInformation.EError.None) 
                                    && crii.NhOldGroupListReservation != null
                                    && crii.NhOldGroupListReservation.Count > 0)
                                {
                                    // Each old reservation points at an earlier eres row through
                                    // its LogReservationCode, and that row's rese_stat is set to
                                    // 2. Only error-free items do this, and only when their
                                    // NhOldGroupListReservation has entries;
                                    // ParticularOldReservation fills that list only on the head
                                    // item.
                                    foreach (OldReservation subres in crii.NhOldGroupListReservation)
                                    {
                                        #region Update twnh_eres
                                            // The literal 2 is the same value ExistCancelation
                                            // compares with through rese_stat < 2, so rows updated
                                            // here drop out of that count.
                                            Session.ExecuteCommand(sentenceUpdateEresCancelGroup,
                                                ParameterCollection
                                                    .Set("rese_stat", 2)
                                                    .Add("eres_id", subres.LogReservationCode.ToByteArray()));
                                        #endregion
                                            }
                                }

                            }
                        }

                        #endregion

                        // Commit is reached only when every statement for the range succeeded.
                        Session.Commit();
                    }
                    catch (Exception e)
                    {
                        // Logged at verbose level only, while the outer catch uses TraceError.
                        CommonTraceLog.GeneralLog.TraceVerbose("Exception: " + e.ToString());
                        // Rollback also undoes rows already inserted for earlier items of the
                        // range. The item objects keep the ReseState and LogReservationCode values
                        // set before the failure.
                        Session.Rollback();
                    }
                }
            }
            catch (Exception e)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception: ", e);
            }
        }

        #endregion

        #region Find
        
        #region GetFirstReservation

        /// <summary>
        /// Returns the earliest New log row that has a PMS code (rese_cdnh not null) for the
        /// relation and channel code. Rows are ordered by date_upda and then rese_rcid, and the
        /// loop stops after the first record; the result is null when no row matches.
        /// </summary>
        protected LogReservation GetFirstReservation(Guid hotelChannelRelationCode, string channelReservationCode)
        {
            LogReservation lr = null;
            using (Session.DoOpen())
            {
                try
                {
                    string sentence =
                          "SELECT coun_idsc, coun_nhcd, cred_idsc, cred_nhcd, curr_idsc, curr_nhcd, "
                        + " date_upda, eres_addr, eres_adul, eres_apel, eres_cccv, eres_ccex, eres_ccis, eres_ccna, eres_ccnu, eres_ccsd, eres_chil, eres_chki, eres_chko, "
                        + " eres_comm, eres_comp, eres_erro, eres_mail, eres_nome, eres_tele, eres_valu, htls_idsc, rese_cdnh, rese_cids, rese_gcnh, rese_rcid, rese_stat, rese_type, roty_idsc, "
                        + " roty_nhcd, rtpl_idsc, rtpl_nhcd, "
                        + " eres_id, rese_idnh, erch_id "
                        + " FROM twnh_eres "
                        + " WHERE (echh_id = :echh_id) "
                        + " AND (rese_cids = :rese_cids)"
                        + " AND rese_type = :rese_type ";
                            // Only rows already inserted on the PMS qualify; ExistInsertOnPMS uses
                            // the same filter.
                            sentence += " AND rese_cdnh is not null ";

                    // Ascending order makes the first record the oldest update. Ties on date_upda
                    // are broken by the channel room reservation code rese_rcid.
                    sentence +="ORDER BY date_upda, rese_rcid";
                    
                    ParameterCollection pc = new ParameterCollection();
                    pc.Add("echh_id", hotelChannelRelationCode.ToByteArray());
                    pc.Add("rese_cids", channelReservationCode);
                    // Only New rows are searched, and the type is bound as its integer value.
                    pc.Add("rese_type", (int)EReseType.New);

                    // These locals are reset for each record before the nullable reads. Despite
                    // their names, dateUpdate holds column 11 (eres_ccex) and lasUpdate holds
                    // column 15 (eres_ccsd); both go into the credit-card expiry and start
                    // arguments of the constructor.
                    DateTime? dateUpdate = null;
                    DateTime? lasUpdate = null;
                    int? reseState = null;
                    foreach (IDataRecord reader in Session.BrowseData(sentence, pc))
                    {
                        dateUpdate = null;
                        if (reader.GetValue(11) != DBNull.Value)
                            dateUpdate = reader.GetDateTime(11);

                        lasUpdate = null;
                        if (reader.GetValue(15) != DBNull.Value)
                            lasUpdate = reader.GetDateTime(15);

                        reseState = null;
                        if (reader.GetValue(16) != DBNull.Value)
                            reseState = reader.GetInt32(16);

                        // Indexes follow this SELECT's order: 37 is eres_id, 38 is rese_idnh and
                        // 39 is erch_id, and 37 and 39 fill the first two constructor arguments.
                        // The SELECT has no echh_id, so the relation code comes from the argument
                        // rather than from column 40 as in GetReservationFromRec. Columns read
                        // without a DBNull check (date_upda, adults, check-in, check-out,
                        // eres_erro, eres_valu, htls_idsc, rese_cids, rese_rcid, rese_stat,
                        // rese_type, roty_idsc, rtpl_idsc) must hold values, or the read fails and
                        // the exception is rethrown.
                        lr = new LogReservation(
                              new Guid((byte[])reader.GetValue(37))                                               // logReservationChannelCode
                            , new Guid((byte[])reader.GetValue(39))                                               // logReservationCode
                            , hotelChannelRelationCode                                                          // hotelChannelRelationCode
                            , reader.GetValue(0) != DBNull.Value ? reader.GetString(0) : null                   // channel.country_code
                            , reader.GetValue(1) != DBNull.Value ? reader.GetString(1) : null                   // nh.country_code
                            , reader.GetValue(2) != DBNull.Value ? reader.GetString(2) : null                   // channel.credit_card_code
                            , reader.GetValue(3) != DBNull.Value ? reader.GetString(3) : null                   // nh.credit_card_code
                            , reader.GetValue(4) != DBNull.Value ? reader.GetString(4) : null                   // channel.currency_code
                            , reader.GetValue(5) != DBNull.Value ? reader.GetString(5) : null                   // nh.currency_code
                            , reader.GetDateTime(6)                                                             // date_update
                            , reader.GetValue(7) != DBNull.Value ? reader.GetString(7) : null                   // eres_addr (customer_address)
                            , reader.GetInt32(8)                                                                // adults
                            , reader.GetValue(9) != DBNull.Value ? reader.GetString(9) : null                   // eres_apel (pax1_lastname)
                            , reader.GetValue(10) != DBNull.Value ? reader.GetString(10) : null                 // eres_cccv (CVV / credit_card_verification_value)
                            , dateUpdate                                                                        // eres_ccex (credit_card_expiration_date)
                            , reader.GetValue(12) != DBNull.Value ? reader.GetString(12) : null                 // eres_ccis (credit_card_issue_number)
                            , reader.GetValue(13) != DBNull.Value ? reader.GetString(13) : null                 // eres_ccna (credit_card_holder_name)
                            , reader.GetValue(14) != DBNull.Value ? reader.GetString(14) : null                 // eres_ccnu (credit_card_number)
                            , lasUpdate                                                                         // eres_ccsd (credit_card_start_date)
                            , (reader.GetValue(16) == DBNull.Value ? null : (int?)reader.GetInt16(16))          // eres_chil (children)
                            , reader.GetDateTime(17)                                // eres_chki (checkin_date)
                            , reader.GetDateTime(18)                                // eres_chko (checkout_date)
                            , reader.GetValue(19) != DBNull.Value ? reader.GetString(19) : null                 // eres_comm (commission_rate)
                            , reader.GetValue(20) != DBNull.Value ? reader.GetString(20) : null                 // eres_comp (customer_company)
                            , reader.GetString(21)                                                              // eres_erro (error_description)
                            , reader.GetValue(22) != DBNull.Value ? reader.GetString(22) : null                 // eres_mail (customer_email)
                            , reader.GetValue(23) != DBNull.Value ? reader.GetString(23) : null                 // eres_nome (pax1_name)
                            , reader.GetValue(24) != DBNull.Value ? reader.GetString(24) : null                 // eres_tele (customer_phone)
                            , reader.GetDecimal(25)                                 // eres_valu (rate_amount)
                            , reader.GetString(26)                                  // htls_idsc (hotel.code)
                            , reader.GetValue(27) != DBNull.Value ? reader.GetString(27) : null                 // rese_cdnh (reservation.booking_id)
                            , reader.GetString(28)                                  // rese_cids (booking.booking_id)
                            , reader.GetValue(29) != DBNull.Value ? reader.GetString(29) : null                 // rese_gcnh (reservation.group_id)
                            , reader.GetString(30)                                  // rese_rcid (booking.room_booking_id)
                            , (ChannelReservationInformation.EReseState)reader.GetInt32(31)                     // rese_stat (booking.reservation_status_code)
                            , (EReseType)reader.GetInt32(32)                        // rese_type (tipo de operacion)
                            , reader.GetString(33)                                  // roty_idsc (room_type.code)
                            , reader.GetValue(34) != DBNull.Value ? reader.GetString(34) : null                 //roty_nhcd (reservation.room_type_code)
                            , reader.GetString(35)                                  //rtpl_idsc (room_rate.code)
                            , reader.GetValue(36) != DBNull.Value ? reader.GetString(36) : null                 //rtpl_nhcd (reservation.room_rate_code)
                            , reader.GetValue(38) != DBNull.Value ? reader.GetString(38) : null                   //rese_idnh (id reservation AlmeVo)
                            );
                        // Only the first row is turned into a LogReservation.
                        break;

                    }
                }
                catch (Exception e)
                {
                    lr = null;
                    // The exception goes back to the caller unlogged.
                    throw e;
                }
            }
            // Null when no row matched.
            return lr;
        }

        #endregion

        /// <summary>
        /// Builds a LogReservation from one record laid out like _selectFromReservation and the
        /// GetReservations query: 41 columns, from index 0 (coun_idsc) to 40 (echh_id). The record
        /// is only read and never advanced, so the caller controls iteration.
        /// </summary>
        public LogReservation GetReservationFromRec(IDataRecord reader)
        {
            #region Lecture fields

            // In that column order, index 37 is eres_id and index 39 is erch_id; they fill
            // logReservationChannelCode and logReservationCode respectively. Each byte array must
            // be 16 bytes long for the Guid constructor.
            Guid logReservationChannelCode = new Guid((byte[])reader.GetValue(37));
            Guid logReservationCode = new Guid((byte[])reader.GetValue(39));
            // Column 40, echh_id, exists only in the longer SELECT, so a record from
            // GetFirstReservation's query can't be mapped here.
            Guid hotelChannelRelationCode = new Guid((byte[])reader.GetValue(40));

            string channelCountryCode = reader.GetValue(0) != DBNull.Value ? reader.GetString(0) : null; // channel.country_code
            string nhCountryCode = reader.GetValue(1) != DBNull.Value ? reader.GetString(1) : null; // nh.country_code
            string channelCreditCardCode = reader.GetValue(2) != DBNull.Value ? reader.GetString(2) : null; // channel.credit_card_code
            string nhCreditCardCode = reader.GetValue(3) != DBNull.Value ? reader.GetString(3) : null; // nh.credit_card_code
            string channelCurrencyCode = reader.GetValue(4) != DBNull.Value ? reader.GetString(4) : null; // channel.currency_code
            string nhCurrencyCode = reader.GetValue(5) != DBNull.Value ? reader.GetString(5) : null; // nh.currency_code
            // date_upda and the other reads without a DBNull test require a non-null column.
            DateTime dateUpdate = reader.GetDateTime(6); // date_update
            string customerAddress = reader.GetValue(7) != DBNull.Value ? reader.GetString(7) : null; // eres_addr (customer_address)
            Int32 adults = reader.GetInt32(8); // adults
            string pax1Lastname = reader.GetValue(9) != DBNull.Value ? reader.GetString(9) : null; // eres_apel (pax1_lastname)
            string CVV = reader.GetValue(10) != DBNull.Value ? reader.GetString(10) : null; // eres_cccv (CVV / credit_card_verification_value)
            DateTime? creditCardExpirationDate = reader.GetValue(11) != DBNull.Value ? reader.GetDateTime(11) : (DateTime?)null; // eres_ccex (credit_card_expiration_date)
            string creditCardIssueNumber = reader.GetValue(12) != DBNull.Value ? reader.GetString(12) : null; // eres_ccis (credit_card_issue_number)
            string creditCardHolderName = reader.GetValue(13) != DBNull.Value ? reader.GetString(13) : null; // eres_ccna (credit_card_holder_name)
            string creditCardNumber = reader.GetValue(14) != DBNull.Value ? reader.GetString(14) : null; // eres_ccnu (credit_card_number)
            DateTime? creditCardStartDate = reader.GetValue(15) != DBNull.Value ? reader.GetDateTime(15) : (DateTime?)null; // eres_ccsd (credit_card_start_date)
            // children is read as a decimal and cast to int. The cast drops any fraction (2.0
            // gives 2) and throws OverflowException outside the int range.
            int? children = reader.GetValue(16) != DBNull.Value ? (int)reader.GetDecimal(16) : (int?)null; // eres_chil (children)
            DateTime checkInDate = reader.GetDateTime(17); // eres_chki (checkin_date)
            DateTime checkOutDate = reader.GetDateTime(18); // eres_chko (checkout_date)
            string commissionRate = reader.GetValue(19) != DBNull.Value ? reader.GetString(19) : null; // eres_comm (commission_rate)
            string customerCompany = reader.GetValue(20) != DBNull.Value ? reader.GetString(20) : null; // eres_comp (customer_company)
            string errorDescription = reader.GetString(21); // eres_erro (error_description)
            string customerEmail = reader.GetValue(22) != DBNull.Value ? reader.GetString(22) : null; // eres_mail (customer_email)
            string pax1Name = reader.GetValue(23) != DBNull.Value ? reader.GetString(23) : null; //eres_nome (pax1_name)
            string customerPhone = reader.GetValue(24) != DBNull.Value ? reader.GetString(24) : null; // eres_tele (customer_phone)
            decimal rateAmount = reader.GetDecimal(25); // eres_valu (rate_amount)
            string hotelCode = reader.GetString(26); // htls_idsc (hotel.code)
            string bookingId = reader.GetValue(27)!=DBNull.Value ? reader.GetString(27):null; // rese_cdnh (reservation.booking_id)
            string referenceNumber = reader.GetString(28); // rese_cids (booking.booking_id)
            string reservationGroupId = reader.GetValue(29) != DBNull.Value ? reader.GetString(29) : null; // rese_gcnh (reservation.group_id)
            string roomBookingId = reader.GetString(30); // rese_rcid (booking.room_booking_id)
            // Stored integers are cast straight to the enums, so an integer with no matching
            // member still converts without error.
            ChannelReservationInformation.EReseState reservationStatusCode = (ChannelReservationInformation.EReseState)reader.GetInt32(31); // rese_stat (booking.reservation_status_code)
            EReseType reservationTypeId = (EReseType)reader.GetInt32(32); // rese_type (tipo de operacion)
            string roomTypeCode = reader.GetString(33); // roty_idsc (room_type.code)
            string roomTypeID = reader.GetValue(34) != DBNull.Value ? reader.GetString(34) : null;//roty_nhcd (reservation.room_type_code)
            string roomRateCode = reader.GetString(35);//rtpl_idsc (room_rate.code)
            string roomRateID = reader.GetValue(36) != DBNull.Value ? reader.GetString(36) : null;//rtpl_nhcd (reservation.room_rate_code)
            string NHreservationID = reader.GetValue(38) != DBNull.Value ? reader.GetString(38) : null; //rese_idnh (id reservation AlmeVo)

            #endregion
            LogReservation logReservation;
            logReservation = new LogReservation(
                logReservationChannelCode
                , logReservationCode
                , hotelChannelRelationCode
                , channelCountryCode
                , nhCountryCode
                , channelCreditCardCode
                , nhCreditCardCode
                , channelCurrencyCode
                , nhCurrencyCode
                , dateUpdate
                , customerAddress
                , adults
                , pax1Lastname
                , CVV
                , creditCardExpirationDate
                , creditCardIssueNumber
                , creditCardHolderName
                , creditCardNumber
                , creditCardStartDate
                , children.HasValue ? (int?)children.Value : null
                , checkInDate
                , checkOutDate
                , commissionRate
                , customerCompany
                , errorDescription
                , customerEmail
                , pax1Name
                , customerPhone
                , rateAmount
                , hotelCode
                , bookingId
                , referenceNumber
                , reservationGroupId
                , roomBookingId
                , reservationStatusCode
                , reservationTypeId
                , roomTypeCode
                , roomTypeID
                , roomRateCode
                , roomRateID
                , NHreservationID
                );
            return logReservation;
        }

        /// <summary>
        /// Returns every log row for the relation and channel code whose type is in
        /// channelReservationTypes and whose rese_stat is below logReservationState, oldest first.
        /// A null or empty type list drops the type filter, so every type matches. When no row
        /// matches, the result is an empty list.
        /// </summary>
        protected List<LogReservation> GetReservations(Guid hotelChannelRelationCode, string channelReservationCode,
            List<EReseType> channelReservationTypes, ChannelReservationInformation.EReseState logReservationState)
        {

            List<LogReservation> lr = new List<LogReservation>();
            using (Session.DoOpen())
            {
                try
                {
                    // The column order here is the one GetReservationFromRec reads by index.
                    string sentence =
                          "select  coun_idsc, coun_nhcd, cred_idsc, cred_nhcd, curr_idsc, curr_nhcd, "
                        + " date_upda, eres_addr, eres_adul, eres_apel, eres_cccv, eres_ccex, eres_ccis, eres_ccna, eres_ccnu, eres_ccsd, eres_chil, eres_chki, eres_chko, "
                        + "eres_comm, eres_comp, eres_erro, eres_mail,eres_nome, eres_tele, eres_valu, htls_idsc, rese_cdnh, "
                        + " rese_cids, rese_gcnh, rese_rcid, rese_stat, rese_type, roty_idsc, "
                        + " roty_nhcd, rtpl_idsc, rtpl_nhcd,"
                        + "eres_id, rese_idnh, erch_id, echh_id "
                        + " FROM twnh_eres "
                        + " WHERE (echh_id = :echh_id) "
                        + " AND (rese_cids = :rese_cids) ";

                    // Builds one OR term per type with numbered parameters. For [New, Modified],
                    // pair starts at 1, the loop appends "rese_type = :rese_type1 OR " and stops
                    // at pair 2, and then "rese_type = :rese_type2) " closes the group.
                    if (channelReservationTypes != null && channelReservationTypes.Count > 0)
                    {
                        sentence += "AND ( ";
                        int pair = 1;
                        while (pair < channelReservationTypes.Count)
                        {
                            sentence += "rese_type = :rese_type" + pair + " OR ";
                            pair++;
                        }
                        // The last term is written after the loop so that no trailing OR is left
                        // before the closing parenthesis.
                        sentence += "rese_type = :rese_type" + pair + ") ";
                    }

                    // The comparison is strict, so rows whose state equals logReservationState are
                    // excluded, as are rows with higher values; passing Disable leaves disabled
                    // rows out.
                    sentence += " AND rese_stat < :rese_stat ";

                    sentence +="ORDER BY date_upda, rese_rcid";


                    ParameterCollection pc = new ParameterCollection();
                    pc.Add("echh_id", hotelChannelRelationCode.ToByteArray());
                    pc.Add("rese_cids", channelReservationCode);

                    // Parameter names must match the placeholders above. Numbering starts at 1 and
                    // follows the same list order, so rese_type1 binds the first type.
                    if (channelReservationTypes != null && channelReservationTypes.Count > 0)
                    {
                        int order = 1;
                        foreach (EReseType type in channelReservationTypes)
                        {
                            pc.Add("rese_type" + order, (int)type);
                            order++;
                        }
                    }

                    // Bound as the enum's integer value.
                    pc.Add("rese_stat", (int)logReservationState);


                    foreach (IDataRecord reader in Session.BrowseData(sentence, pc))
                    {
                        // Each record is mapped by GetReservationFromRec while the reader is
                        // positioned on it.
                        lr.Add(GetReservationFromRec(reader));
                    }
                }
                catch (Exception e)
                {
                    // On failure the partial list is cleared and the exception rethrown, so the
                    // caller receives either all rows or an exception.
                    lr.Clear();
                    throw e;
                }
            }
            return lr;
        }

        /// <summary>
        /// Tells whether a Cancelled row with rese_stat below 2 exists for the relation and channel
        /// code. Rows that InsertIndividualLog's group-cancel update set to 2 don't count.
        /// </summary>
        protected bool ExistCancelation(Guid hotelChannelRelationCode, string channelReservationCode)
        {
            bool exist = false;
            using (Session.DoOpen())
            {
                try
                {
                    string sentence =
                          "SELECT count(1) "
                        + " FROM twnh_eres "
                        + " WHERE echh_id = :echh_id "
                        + " AND rese_cids = :rese_cids"
                        + " AND rese_type = :rese_type"
                        + " AND rese_stat < :rese_stat";

                    // count(1) comes back boxed, and the unboxing cast to decimal succeeds only if
                    // the provider returns a decimal. Any other type raises InvalidCastException,
                    // which is rethrown.
                    decimal quantity = (decimal)Session.GetValue(sentence
                        , ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray()).Add("rese_cids", channelReservationCode).Add("rese_type", (int)EReseType.Cancelled).Add("rese_stat", 2));

                    exist = quantity > 0;
                }
                catch (Exception e)
                {
                    exist = false;
                    throw e;
                }
            }
            return exist;
        }

        /// <summary>
        /// Tells whether a New row with a PMS code (rese_cdnh not null) exists for the relation and
        /// channel code, whatever its rese_stat. Unlike GetReservations called with Disable, a
        /// disabled New row still counts here.
        /// </summary>
        protected bool ExistInsertOnPMS(Guid hotelChannelRelationCode, string channelReservationCode)
        {
            bool exist = false;
            using (Session.DoOpen())
            {
                try
                {
                    string sentence =
                          "SELECT count(1) "
                        + " FROM twnh_eres "
                        + " WHERE echh_id = :echh_id "
                        + " AND rese_cids = :rese_cids"
                        + " AND rese_type = :rese_type"
                        + " AND rese_cdnh is not null";

                    // Uses the same boxed-decimal cast as ExistCancelation.
                    decimal quantity = (decimal)Session.GetValue(sentence
                        , ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray()).Add("rese_cids", channelReservationCode).Add("rese_type", (int)EReseType.New));

                    exist = quantity > 0;
                }
                catch (Exception e)
                {
                    exist = false;
                    throw e;
                }
            }
            return exist;
        }

        /// <summary>
        /// Copies AlmeVoReservationCode from the log rows onto the range by position: item
        /// index.Key + k gets row k. It stops at the shorter of the two; for index (5, 3) and two
        /// rows, items 5 and 6 are set and item 7 keeps its NhReseCode. Being virtual, a derived
        /// class can replace this pairing.
        /// </summary>
        protected virtual void GetPMSReservationCode(ref List<ChannelReservationInformation> listRese, KeyValuePair<int, int> index, List<LogReservation> logReservationsList)
        {
            int itemCount = 0;
            for (int i = index.Key; i < (index.Key + index.Value); i++)
            {
                // Guards logReservationsList[itemCount] when there are fewer log rows than items.
                if (itemCount >= logReservationsList.Count)
                    break;

                ChannelReservationInformation crii = listRese[i];

                crii.NhReseCode = logReservationsList[itemCount].AlmeVoReservationCode;
                itemCount++;
            }
        }

        /// <summary>
        /// Compares a range with what the log already holds and marks the items. Decisions use only
        /// the head item. Results go to every item in the range through InsertError,
        /// InsertWarningAsRepeated, InsertAsNew and GetPMSReservationCode, or to the head through
        /// ParticularOldReservation. actionWhenModifyWithoutInsert decides what becomes of a
        /// Modified reservation with no history in the log.
        /// </summary>
        public virtual void CheckOldIndividualReservation(ref List<ChannelReservationInformation> listRese, KeyValuePair<int, int> index, ExternalChannelsCommon.EActionWhenModifyWithoutInsert actionWhenModifyWithoutInsert)
        {
            // The head item is taken before the try so that the catch can set its error code.
            ChannelReservationInformation crii = listRese[index.Key];

            try
            {
                // A range whose head already carries an error is left untouched.
                if (crii.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    List<EReseType> logReservationsTypes = new List<EReseType>();
                    logReservationsTypes.Add(EReseType.New);
                    logReservationsTypes.Add(EReseType.Modified);

                    // Finds the active New and Modified rows, meaning those with rese_stat below
                    // Disable, oldest first.
                    List<LogReservation> llr = GetReservations(crii.WnhHotel.HotelChannelRelationCode.Value, crii.ChannelReseCode, logReservationsTypes, ChannelReservationInformation.EReseState.Disable);

                    // equal compares the number of active rows with the number of items; for a New
                    // reservation of 3 items and 3 matching rows it is true.
                    var equal = llr.Count == index.Value;
                    var isNewReservation = crii.ChannelReseTypeInformedByChannel == ExternalChannelsCommon.EReseType.New;
                    var foundEqualReservation = llr.Any();
                    // A repeated New with the same item count is only warned about, not failed.
                    // Each item gets a NewReservationRepeated warning and the earlier PMS codes,
                    // and that warning on the head makes InsertIndividualLog store the items as
                    // disabled.
                    if ((equal && isNewReservation && foundEqualReservation))
                    {
                        InsertWarningAsRepeated(ref listRese,index, ChannelReservationInformation.EError.NewReservationRepeated);
                        GetPMSReservationCode(ref listRese,
                            index, llr);
                        // FirstOrDefault can't return null here because foundEqualReservation
                        // means at least one row exists.
                        CommonTraceLog.GeneralLog.TraceVerbose("[WARNING][" + equal + "][" + isNewReservation + "][" + foundEqualReservation + "] New not inserted! Repeated New or cancel reservation in TWNH_ERES with the date ["
                              + llr.FirstOrDefault().DateUpdate.ToString() + "].");
                    }

                    else if ((isNewReservation && foundEqualReservation))
                    {

                        // A repeated New whose item count differs from the logged rows is an error
                        // for the whole range. The earlier PMS codes are still copied as far as
                        // the rows go.
                        InsertError(ref listRese, index, ChannelReservationInformation.EError.NewReservationRepeated);
                        GetPMSReservationCode(ref listRese,
                            index, llr);
                        CommonTraceLog.GeneralLog.TraceVerbose("[ERROR][" + equal + "][" + isNewReservation + "][" +foundEqualReservation + "]  New not inserted! Repeated New or cancel reservation in TWNH_ERES with the date [" 
                            + llr.FirstOrDefault().DateUpdate.ToString() + "].");
                    }
                    else
                    {
                        // A New with no active rows falls through to here and needs nothing more.
                        // Modified and Cancelled run the same New plus Modified query with the
                        // Disable limit again.
                        if (crii.ChannelReseTypeInformedByChannel == EReseType.Modified
                            || crii.ChannelReseTypeInformedByChannel == EReseType.Cancelled)
                        {
                            logReservationsTypes.Clear();
                            logReservationsTypes.Add(EReseType.New);
                            logReservationsTypes.Add(EReseType.Modified);
                            llr = GetReservations(crii.WnhHotel.HotelChannelRelationCode.Value, crii.ChannelReseCode, logReservationsTypes, ChannelReservationInformation.EReseState.Disable);
                            // When there is no active New or Modified row, the outcome depends on
                            // what else the log holds.
                            if (llr.Count == 0)
                            {
                                // A second cancel of a reservation that already has an active
                                // Cancelled row fails with ReservationCanceled.
                                if (crii.ChannelReseTypeInformedByChannel == EReseType.Cancelled
                                    && ExistCancelation(crii.WnhHotel.HotelChannelRelationCode.Value, crii.ChannelReseCode))
                                {

                                    InsertError(ref listRese, index, ChannelReservationInformation.EError.ReservationCanceled);
                                    CommonTraceLog.GeneralLog.TraceVerbose("Can't cancel! Reservation is canceled.");
                                }
                                else if (crii.ChannelReseTypeInformedByChannel == EReseType.Modified
                                    && ExistInsertOnPMS(crii.WnhHotel.HotelChannelRelationCode.Value, crii.ChannelReseCode))
                                {
                                    // Reached by a Modified whose New was inserted on the PMS but
                                    // whose rows are all at or above Disable. The list passed is
                                    // empty, so ParticularOldReservation only resets the head's
                                    // old group list to empty.
                                    ParticularOldReservation(ref listRese, index, llr);
                                }
                                else
                                {
                                    // Remaining cases are a Cancelled without an active Cancelled
                                    // row, or a Modified with no New row holding a PMS code. Only
                                    // a Modified with InsertAsNew becomes a new reservation; every
                                    // other case fails with ReservationUnknown.
                                    if (crii.ChannelReseTypeInformedByChannel == EReseType.Modified && actionWhenModifyWithoutInsert == EActionWhenModifyWithoutInsert.InsertAsNew)
                                    {
                                        CommonTraceLog.GeneralLog.TraceVerbose("Didn't find any reference to reservation in TWNH_ERES. va a insertarla como nueva");
                                        InsertAsNew(ref listRese, index);
                                    } else
                                    {
                                        InsertError(ref listRese, index, ChannelReservationInformation.EError.ReservationUnknown);
                                        CommonTraceLog.GeneralLog.TraceVerbose("Can't modify or cancel! Didn't find any reference to reservation in TWNH_ERES.");
                                    }
                                }
                            }
                            else
                            {
                                // When active rows exist, the old reservations are gathered only
                                // if the first (oldest) row has a PMS code; otherwise the items
                                // are left as they are.
                                if (llr[0].AlmeVoReservationCode != null)
                                    ParticularOldReservation(ref listRese, index, llr);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception in the try sets InDB on the head and then on every item of the
                // range. It is logged and not rethrown.
                CommonTraceLog.GeneralLog.TraceError("Exception reading DB: ", e);
                crii.ErrorCode = ChannelReservationInformation.EError.InDB;
                InsertError(ref listRese, index, crii.ErrorCode);
            }
        }

        /// <summary>
        /// Rebuilds the head's NhOldGroupListReservation from the log rows of the first update date
        /// only, with one entry per PMSReservationKey. With rows dated T1, T1, T2 and keys A, A, B,
        /// a single entry for A is kept and the T2 row is ignored. The list is replaced even when
        /// no rows are given, so earlier entries are dropped.
        /// </summary>
        protected virtual void ParticularOldReservation(ref List<ChannelReservationInformation> listRese, KeyValuePair<int, int> index, List<LogReservation> logReservationsList)
        {
            Dictionary<string, OldReservation> dicpmsresekey = new Dictionary<string, OldReservation>();
            OldReservation oldReservation = null;

            listRese[index.Key].NhOldGroupListReservation = new List<OldReservation>();
            if (logReservationsList != null && logReservationsList.Count > 0)
            {
                // The rows arrive ordered by date_upda, so dt is the oldest update date in the
                // list.
                DateTime dt = logReservationsList[0].DateUpdate;

                foreach (var reservationItem in logReservationsList)
                {
                    // Rows from later updates are skipped, and the DateTime values must match
                    // exactly.
                    if (reservationItem.DateUpdate == dt)
                        if (!dicpmsresekey.ContainsKey(reservationItem.PMSReservationKey))
                        {
                            // Each entry keeps the general and item log ids, the PMS code and the
                            // PMS id. The item log id is what InsertIndividualLog uses to update
                            // the old row's state.
                            oldReservation = new OldReservation(reservationItem.LogGeneralReservationCode, reservationItem.LogReservationCode, reservationItem.AlmeVoReservationCode, reservationItem.PMSReservationId);
                            dicpmsresekey.Add(reservationItem.PMSReservationKey, oldReservation);
                            listRese[index.Key].NhOldGroupListReservation.Add(oldReservation);
                        }
                }
                // The group code comes from the first row; a null group code leaves
                // NhGroupOldReseCode as it was.
                if (logReservationsList[0].AlmevoGroupReservationCode != null)
                    listRese[index.Key].NhGroupOldReseCode = logReservationsList[0].AlmevoGroupReservationCode;
            }
        }

        /// <summary>
        /// Sets the same error code on every item in the range, replacing any earlier one.
        /// </summary>
        protected void InsertError(ref List<ChannelReservationInformation> listRese, KeyValuePair<int, int> index, ChannelReservationInformation.EError error)
        {
            for (int i = index.Key; i < (index.Key + index.Value); i++)
                listRese[i].ErrorCode = error;
        }
        /// <summary>
        /// Adds a NewReservationRepeated warning to each item in the range.
        /// </summary>
        protected void InsertWarningAsRepeated(ref List<ChannelReservationInformation> listRese, KeyValuePair<int, int> index, ChannelReservationInformation.EError error)
        {
            for (int i = index.Key; i < (index.Key + index.Value); i++)
                listRese[i].AddWarning(new IntegrationWarning(){Code=ChannelReservationInformation.EError.NewReservationRepeated});
                
        }

        /// <summary>
        /// Turns every item of the range into a New reservation. ChannelReseType becomes New, a
        /// note is added to the modify comments and a ProcessModifyAsNew warning is attached.
        /// ChannelReseTypeInformedByChannel is not touched, so the log still records the type the
        /// channel sent.
        /// </summary>
        protected void InsertAsNew(ref List<ChannelReservationInformation> listRese, KeyValuePair<int, int>index)
        {
            for (int i = index.Key; i < (index.Key + index.Value); i++)
            {
                listRese[i].ChannelReseType = EReseType.New;
                listRese[i].AddModifyAdjustComments("ATENTION: Channel operation 'Modify' without known reference.");
                listRese[i].AddWarning(new IntegrationWarning(){ Code = ChannelReservationInformation.EError.ProcessModifyAsNew});
            }
                
        }


        #endregion

        #region Update

        /// <summary>
        /// Updates the log row of every item, found by LogReservationCode, with dateTimeNow and the
        /// channel confirmation and notification values, all in one transaction. A null list does
        /// nothing, and an empty list commits an empty transaction. Failures inside the transaction
        /// are logged and rolled back, not rethrown; a failure in DoOpen or BeginTransaction
        /// reaches the caller.
        /// </summary>
        public void UpdateExportNHRCToIdsResult(List<ChannelReservationInformation> listRese, DateTime dateTimeNow)
        {

            if (listRese != null)
            {

                // twnh_eres Log Reservations (PMS)
                #region Update twnh_eres

                string sentenceUpdate
                    = "UPDATE twnh_eres SET date_upda = :date_upda, echn_nots = :echn_nots, echn_noti = :echn_noti, echn_notc = :echn_notc WHERE (eres_id = :eres_id)";

                #endregion

                using (Session.DoOpen())
                {
                    Session.BeginTransaction();
                    try
                    {
                        // Items are matched only by LogReservationCode, which InsertIndividualLog
                        // assigns. An UPDATE whose id matches no row changes nothing.
                        foreach (ChannelReservationInformation cri in listRese)
                        {
                            // A null ChannelConfirmationSend is stored as "1"; otherwise its
                            // integer value is stored as text. ChannelNotification is bound twice:
                            // as it is into echn_noti and as its integer into echn_notc.
                            Session.ExecuteCommand(sentenceUpdate, ParameterCollection
                                                                   .Set("date_upda", dateTimeNow)
                                                                   .Add("echn_nots", cri.ChannelConfirmationSend != null ? ((int)cri.ChannelConfirmationSend).ToString() : "1")
                                                                   .Add("echn_noti", cri.ChannelNotification)
                                                                   .Add("echn_notc", (int)cri.ChannelNotification)
                                                                   .Add("eres_id", cri.LogReservationCode.ToByteArray()));
                        }
                        

                        // Every row of the batch commits together.
                        Session.Commit();
                        
                    }
                    catch (Exception e)
                    {
                        // One failing row rolls back the updates for the whole list.
                        CommonTraceLog.GeneralLog.TraceError("Exception: ", e);
                        Session.Rollback();
                    }
                }
            }
        }

        #endregion
    }
}
