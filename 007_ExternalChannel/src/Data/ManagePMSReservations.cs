/*
 * Purges aged external-channel reservations. It reads the global retention settings, selects
 * reservations (with any joined payment rows) whose update and check-out dates are both past a
 * cutoff, copies them into an archive table, and then deletes them. Separately, it checks which
 * log ids are still referenced and deletes log rows. None of the methods call one another: data
 * moves between them only through the PMSOldReservations lists they return or take, so a batch
 * must be backed up before DeleteOldReservations removes its source rows. Each method opens its
 * own Session scope and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommonTraceLog;
using DataObjects;
using GalreNex;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Session, which every method uses and this class doesn't declare, comes from the
    /// DatabaseObject base; the two nested classes are the data shapes passed in and out of these
    /// methods.
    /// </summary>
    public class ManagePMSReservations : DatabaseObject
    {
        #region Methods

        /// <summary>
        /// One row of the joined select in GetPMSReservationsOlderThan: reservation columns from
        /// TWNH_ERES, optional payment columns from TWNH_EREP1, and the retention days.
        /// BackupOldReservations reads the same shape back as its INSERT parameters. Database NULLs
        /// arrive as String.Empty for text, -1 for integers and null for dates and nullable Guids,
        /// and are written back in that form.
        /// </summary>
        public class PMSOldReservations
        {
            public Guid ReservationID { get; set; }
            public Guid ExternalChannelHotelID { get; set; }
            public string ExternalChannelReservationCode { get; set; }
            public string ExternalChannelRoomReservationCode { get; set; }
            public int ReservationType { get; set; }
            public DateTime? UpdateDate { get; set; }
            public int ReservationState { get; set; }
            public string NHRoomTypeCode { get; set; }
            public string NHRatePlanCode { get; set; }
            public string NHCurrencyCode { get; set; }
            public string NHCreditCardCode { get; set; }
            public string NHCountryCodeCode { get; set; }
            public string IDSHotelCode { get; set; }
            public string IDSRoomTypeCode { get; set; }
            public string IDSRatePlanCode { get; set; }
            public string IDSCurrencyCode { get; set; }
            public string IDSCreditCardCode { get; set; }
            public string IDSCountryCodeCode { get; set; }
            public string ReservationCodeInAlmeVo { get; set; }
            public string ReservationGroupCodeInAlmeVo { get; set; }
            public DateTime? CheckIn { get; set; }
            public DateTime? CheckOut { get; set; }
            public int AdultsNumber { get; set; }
            public int ChildsNumber { get; set; }
            public int ReservationPriceValue { get; set; }
            public string GuestName { get; set; }
            public string GuestLastName { get; set; }
            public string Telephone { get; set; }
            public string Comments { get; set; }
            public string Email { get; set; }
            public string Endereço { get; set; }
            public string Company { get; set; }
            public string CreditCardNumber { get; set; }
            public string CreditCardName { get; set; }
            public string CreditCardCVC { get; set; }
            public string CreditCardDCIssueNumber { get; set; }
            public string Error { get; set; }
            public int OPER_NHCD { get; set; }
            public int RATE_NHCD { get; set; }
            public int ENTI_NHCD { get; set; }
            public string ResultadoDeNotificaciónDeReservasAlCanalExterno { get; set; }
            public DateTime? CreditCardExpirationDate { get; set; }
            public DateTime? CreditCardDCStartDate { get; set; }
            public int CodigoDeError { get; set; }
            public string IndicaSiSeEnvioNotificacionDeLaOperacionAlCanalExterno { get; set; }
            public int ResultadoDeLaNotificacionAlCanalExterno { get; set; }
            public string ManuallyOperation { get; set; }
            public string PMSReservationID { get; set; }
            /// <summary>
            /// Read without a DBNull check, so this column must never be NULL in a selected row; it
            /// is also the key GetReservationsByExternalChannelReservationLogId fills in.
            /// </summary>
            public Guid ExternalChannelReservationLogPrimaryKey { get; set; }
            public string IntegrationErrorDetails { get; set; }
            public int RoomTypeMapping1 { get; set; }
            public int RoomTypeMapping2 { get; set; }
            /// <summary>
            /// Nullable because the payment join is a LEFT JOIN: a reservation with no matching
            /// TWNH_EREP1 row gets null here and in the next two Guids, and empty or -1 values in
            /// the other payment fields.
            /// </summary>
            public Guid? ExternalChannelPaymentLogPrimaryKey { get; set; }
            public Guid? ExternalChannelReservationDetailLogRelation { get; set; }
            public Guid? IndentificadorDelPagoGeneradoPorLaIntegracion { get; set; }
            public string IndentificadorDelPagoEnElExterno { get; set; }
            public string ReferenciaDelPagoEnElExterno { get; set; }
            public string FormaDePagoEnElExterno { get; set; }
            public string ChannelCurrencyCode { get; set; }
            public string PMSCurrencyCode { get; set; }
            public string PMSPaymentTypeCode { get; set; }
            public string PMSSectionCode { get; set; }
            public int PaymentValue { get; set; }
            public int PMSPaymentIntegrationType { get; set; }
            public int PMSPaymentOperationType { get; set; }
            public string AlmeVoPaymnentAccountType { get; set; }

            /// <summary>
            /// Per-hotel day count from echh.RESE_DELT, or -1 when the hotel has none; when set,
            /// the query's cutoff used it instead of the global value.
            /// </summary>
            public int HotelChannelDeleteReservationsFromThePastDays { get; set; }

            /// <summary>
            /// Not read from the database: every row of a batch gets the
            /// deleteReservationsFromThePastDays argument that was passed to the query.
            /// </summary>
            public int HotelChannelDeleteReservationsFromThePastDaysDefault { get; set; }
        }

        /// <summary>
        /// Global purge settings read from TWNH_PARA: the default age in days and the cap on how
        /// many distinct reservations one query returns.
        /// </summary>
        public class PMSOldReservationsSettings
        {
            public int DeleteReservationsFromThePastDays { get; set; }
            public int RecordsToRetrieveInDeleteOldReservations { get; set; }
        }

        /// <summary>
        /// Returns the settings from TWNH_PARA. Errors are logged and swallowed, never thrown, so
        /// callers always get an object. With no rows, or when the first read fails, both values
        /// stay at the int default of 0. If the first column reads but the second throws (for
        /// example on a NULL), only DeleteReservationsFromThePastDays is set.
        /// </summary>
        public PMSOldReservationsSettings GetDaysToDeleteOldReservationSettings()
        {
            var pmsOldReservationsSettings = new PMSOldReservationsSettings();

            try
            {
                var sql = "SELECT RESE_DELT, DELT_ROWC FROM TWNH_PARA";

                using (Session.DoOpen())
                {
                    // Every row overwrites the same object, so with several parameter rows the
                    // last one read wins.
                    foreach (var readerPara in Session.BrowseData(sql))
                    {
                        pmsOldReservationsSettings.DeleteReservationsFromThePastDays = readerPara.GetInt32(0);
                        pmsOldReservationsSettings.RecordsToRetrieveInDeleteOldReservations = readerPara.GetInt32(1);
                    }
                }
            }
            catch (Exception e)
            {
                GeneralLog.TraceError(e);
            }

            return pmsOldReservationsSettings;
        }

        /// <summary>
        /// Returns reservations eligible for purging. The cutoff is SYSDATE minus the hotel's
        /// RESE_DELT days, or minus deleteReservationsFromThePastDays when that is NULL. A row
        /// qualifies when both DATE_UPDA and ERES_CHKO are at or before the cutoff, and no row for
        /// the same hotel and channel code has both dates after it. For example, with 30 days and
        /// no hotel value, a row updated 40 days ago with check-out 35 days ago is returned. It is
        /// skipped if that code also has a row updated 10 days ago with a future check-out.
        /// </summary>
        public List<PMSOldReservations> GetPMSReservationsOlderThan(int deleteReservationsFromThePastDays, int recordsToRetrieveInDeleteOldReservations)
        {
            using (Session.DoOpen())
            {
                var pmsOldReservationsList = new List<PMSOldReservations>();
                // The select runs inside a transaction that is rolled back if reading or mapping
                // throws; on success the method returns without committing or rolling back.
                Session.BeginTransaction();

                try
                {
                    // Both numeric arguments are concatenated into the SQL text as decimal
                    // integers. The inner subquery refers to the outer echh, so each candidate row
                    // is compared against its own hotel's cutoff. The '%' concatenation turns
                    // hotel id and channel code into one value for the NOT IN. DENSE_RANK over
                    // ERES_ID gives every joined row of one reservation the same rank, so the
                    // final limit counts reservations, not rows. With a limit of 2, reservation A
                    // with three payment rows and B with one give four rows.
                    var sql = @"SELECT * FROM (SELECT eres.ERES_ID,
       eres.ECHH_ID,
       eres.RESE_CIDS,
       eres.RESE_RCID,
       eres.RESE_TYPE,
       eres.DATE_UPDA,
       eres.RESE_STAT,
       eres.ROTY_NHCD,
       eres.RTPL_NHCD,
       eres.CURR_NHCD,
       eres.CRED_NHCD,
       eres.COUN_NHCD,
       eres.HTLS_IDSC,
       eres.ROTY_IDSC,
       eres.RTPL_IDSC,
       eres.CURR_IDSC,
       eres.CRED_IDSC,
       eres.COUN_IDSC,
       eres.RESE_CDNH,
       eres.RESE_GCNH,
       eres.ERES_CHKI,
       eres.ERES_CHKO,
       eres.ERES_ADUL,
       eres.ERES_CHIL,
       eres.ERES_VALU,
       eres.ERES_NOME,
       eres.ERES_APEL,
       eres.ERES_TELE,
       eres.ERES_COMM,
       eres.ERES_MAIL,
       eres.ERES_ADDR,
       eres.ERES_COMP,
       eres.ERES_CCNU,
       eres.ERES_CCNA,
       eres.ERES_CCCV,
       eres.ERES_CCIS,
       eres.ERES_ERRO,
       eres.OPER_NHCD,
       eres.RATE_NHCD,
       eres.ENTI_NHCD,
       eres.ECHN_NOTI,
       eres.ERES_CCEX,
       eres.ERES_CCSD,
       eres.ERES_ERRC,
       eres.ECHN_NOTS,
       eres.ECHN_NOTC,
       eres.ERES_MNLY,
       eres.RESE_IDNH,
       eres.ERCH_ID,
       eres.ERES_ERRD,
       eres.ERES_URTM,
       eres.ERES_UCCM,
       erep1.EREP_ID,  
	   erep1.ERES_ID EREP_ERES_ID,
	   erep1.PMS_IDENT, 
	   erep1.ECHN_IDENT,
	   erep1.PAYM_REFE,       
       erep1.ECHN_PTYP,
	   erep1.ECHN_ECMO, 
	   erep1.NEWH_UNMO,
	   erep1.NEWH_FORE,
	   erep1.NEWH_SECC,                      
       erep1.PAYM_VALU,
	   erep1.NEWH_ITYP,
	   erep1.NEWH_OTYP,
       erep1.NEWH_TICO,
       echh.RESE_DELT,
       DENSE_RANK() OVER (ORDER BY eres.ERES_ID) RESE_RANK
FROM TWNH_ERES eres
JOIN TWNH_ECHH echh ON eres.ECHH_ID = echh.ECHH_ID
LEFT JOIN TWNH_EREP1 erep1 ON eres.ERCH_ID = erep1.ERCH_ID
WHERE eres.DATE_UPDA <=
    (CASE WHEN echh.RESE_DELT IS NULL THEN
        (SELECT (SYSDATE - " + deleteReservationsFromThePastDays.ToString() + ") FROM DUAL)" +
        " ELSE (SELECT (SYSDATE - echh.RESE_DELT) FROM DUAL)" +
    " END)" +
@"    AND eres.ERES_CHKO <=
    (CASE WHEN echh.RESE_DELT IS NULL THEN
        (SELECT (SYSDATE - " + deleteReservationsFromThePastDays.ToString() + ") FROM DUAL)" +
        " ELSE (SELECT (SYSDATE - echh.RESE_DELT) FROM DUAL)" +
    " END)" +
@"    AND eres.ECHH_ID || '%' || eres.RESE_CIDS
    NOT IN (
    SELECT ECHH_ID || '%' || RESE_CIDS from (
    SELECT DISTINCT ECHH_ID, RESE_CIDS FROM TWNH_ERES eres1
    WHERE eres1.DATE_UPDA >
    (CASE WHEN echh.RESE_DELT IS NULL THEN
        (SELECT (SYSDATE - " + deleteReservationsFromThePastDays.ToString() + ") FROM DUAL)" +
        " ELSE (SELECT (SYSDATE - echh.RESE_DELT) FROM DUAL)" +
    " END)" +
@"    AND eres1.ERES_CHKO >
   (CASE WHEN echh.RESE_DELT IS NULL THEN
        (SELECT (SYSDATE - " + deleteReservationsFromThePastDays.ToString() + ") FROM DUAL)" +
        " ELSE (SELECT (SYSDATE - echh.RESE_DELT) FROM DUAL)" +
    " END)" +
@") )
) WHERE RESE_RANK <= " + recordsToRetrieveInDeleteOldReservations.ToString();

                    // Columns are mapped by ordinal in the select's order, 0 through 66; RESE_RANK
                    // at 67 is not read. Adding, removing or reordering a selected column means
                    // renumbering every GetValue below. Ordinals 0, 1 and 48 are cast straight to
                    // byte[] for the Guid constructor. A NULL there makes the cast throw, which
                    // triggers the rollback below. A reservation with several payment rows is
                    // added once per row, so the list can hold the same ReservationID more than
                    // once.
                    foreach (var reader in Session.BrowseData(sql))
                    {
                        var pmsOldReservations = new PMSOldReservations
                        {
                            ReservationID = new Guid((byte[])reader.GetValue(0)),
                            ExternalChannelHotelID = new Guid((byte[])reader.GetValue(1)),
                            ExternalChannelReservationCode = reader.GetValue(2) == DBNull.Value ? String.Empty : reader.GetString(2),
                            ExternalChannelRoomReservationCode = reader.GetValue(3) == DBNull.Value ? String.Empty : reader.GetString(3),
                            ReservationType = reader.GetValue(4) == DBNull.Value ? -1 : reader.GetInt32(4),
                            UpdateDate = reader.GetValue(5) == DBNull.Value ? default(DateTime?) : reader.GetDateTime(5),
                            ReservationState = reader.GetValue(6) == DBNull.Value ? -1 : reader.GetInt32(6),
                            NHRoomTypeCode = reader.GetValue(7) == DBNull.Value ? String.Empty : reader.GetString(7),
                            NHRatePlanCode = reader.GetValue(8) == DBNull.Value ? String.Empty : reader.GetString(8),
                            NHCurrencyCode = reader.GetValue(9) == DBNull.Value ? String.Empty : reader.GetString(9),
                            NHCreditCardCode = reader.GetValue(10) == DBNull.Value ? String.Empty : reader.GetString(10),
                            NHCountryCodeCode = reader.GetValue(11) == DBNull.Value ? String.Empty : reader.GetString(11),
                            IDSHotelCode = reader.GetValue(12) == DBNull.Value ? String.Empty : reader.GetString(12),
                            IDSRoomTypeCode = reader.GetValue(13) == DBNull.Value ? String.Empty : reader.GetString(13),
                            IDSRatePlanCode = reader.GetValue(14) == DBNull.Value ? String.Empty : reader.GetString(14),
                            IDSCurrencyCode = reader.GetValue(15) == DBNull.Value ? String.Empty : reader.GetString(15),
                            IDSCreditCardCode = reader.GetValue(16) == DBNull.Value ? String.Empty : reader.GetString(16),
                            IDSCountryCodeCode = reader.GetValue(17) == DBNull.Value ? String.Empty : reader.GetString(17),
                            ReservationCodeInAlmeVo = reader.GetValue(18) == DBNull.Value ? String.Empty : reader.GetString(18),
                            ReservationGroupCodeInAlmeVo = reader.GetValue(19) == DBNull.Value ? String.Empty : reader.GetString(19),
                            CheckIn = reader.GetValue(20) == DBNull.Value ? default(DateTime?) : reader.GetDateTime(20),
                            CheckOut = reader.GetValue(21) == DBNull.Value ? default(DateTime?) : reader.GetDateTime(21),
                            AdultsNumber = reader.GetValue(22) == DBNull.Value ? -1 : reader.GetInt32(22),
                            ChildsNumber = reader.GetValue(23) == DBNull.Value ? -1 : reader.GetInt32(23),
                            ReservationPriceValue = reader.GetValue(24) == DBNull.Value ? -1 : reader.GetInt32(24),
                            GuestName = reader.GetValue(25) == DBNull.Value ? String.Empty : reader.GetString(25),
                            GuestLastName = reader.GetValue(26) == DBNull.Value ? String.Empty : reader.GetString(26),
                            Telephone = reader.GetValue(27) == DBNull.Value ? String.Empty : reader.GetString(27),
                            Comments = reader.GetValue(28) == DBNull.Value ? String.Empty : reader.GetString(28),
                            Email = reader.GetValue(29) == DBNull.Value ? String.Empty : reader.GetString(29),
                            Endereço = reader.GetValue(30) == DBNull.Value ? String.Empty : reader.GetString(30),
                            Company = reader.GetValue(31) == DBNull.Value ? String.Empty : reader.GetString(31),
                            CreditCardNumber = reader.GetValue(32) == DBNull.Value ? String.Empty : reader.GetString(32),
                            CreditCardName = reader.GetValue(33) == DBNull.Value ? String.Empty : reader.GetString(33),
                            CreditCardCVC = reader.GetValue(34) == DBNull.Value ? String.Empty : reader.GetString(34),
                            CreditCardDCIssueNumber = reader.GetValue(35) == DBNull.Value ? String.Empty : reader.GetString(35),
                            Error = reader.GetValue(36) == DBNull.Value ? String.Empty : reader.GetString(36),
                            OPER_NHCD = reader.GetValue(37) == DBNull.Value ? -1 : reader.GetInt32(37),
                            RATE_NHCD = reader.GetValue(38) == DBNull.Value ? -1 : reader.GetInt32(38),
                            ENTI_NHCD = reader.GetValue(39) == DBNull.Value ? -1 : reader.GetInt32(39),
                            ResultadoDeNotificaciónDeReservasAlCanalExterno = reader.GetValue(40) == DBNull.Value ? String.Empty : reader.GetString(40),
                            CreditCardExpirationDate = reader.GetValue(41) == DBNull.Value ? default(DateTime?) : reader.GetDateTime(41),
                            CreditCardDCStartDate = reader.GetValue(42) == DBNull.Value ? default(DateTime?) : reader.GetDateTime(42),
                            CodigoDeError = reader.GetValue(43) == DBNull.Value ? -1 : reader.GetInt32(43),
                            IndicaSiSeEnvioNotificacionDeLaOperacionAlCanalExterno = reader.GetValue(44) == DBNull.Value ? String.Empty : reader.GetString(44),
                            ResultadoDeLaNotificacionAlCanalExterno = reader.GetValue(45) == DBNull.Value ? -1 : reader.GetInt32(45),
                            ManuallyOperation = reader.GetValue(46) == DBNull.Value ? String.Empty : reader.GetString(46),
                            PMSReservationID = reader.GetValue(47) == DBNull.Value ? String.Empty : reader.GetString(47),
                            ExternalChannelReservationLogPrimaryKey = new Guid((byte[])reader.GetValue(48)),
                            IntegrationErrorDetails = reader.GetValue(49) == DBNull.Value ? String.Empty : reader.GetString(49),
                            RoomTypeMapping1 = reader.GetValue(50) == DBNull.Value ? -1 : reader.GetInt32(50),
                            RoomTypeMapping2 = reader.GetValue(51) == DBNull.Value ? -1 : reader.GetInt32(51),
                            ExternalChannelPaymentLogPrimaryKey = reader.GetValue(52) != DBNull.Value ? new Guid((byte[]) reader.GetValue(52)) : (Guid?) null,
                            ExternalChannelReservationDetailLogRelation = reader.GetValue(53) != DBNull.Value ? new Guid((byte[]) reader.GetValue(53)) : (Guid?) null,
                            IndentificadorDelPagoGeneradoPorLaIntegracion = reader.GetValue(54) != DBNull.Value ? new Guid((byte[]) reader.GetValue(54)) : (Guid?) null,
                            IndentificadorDelPagoEnElExterno = reader.GetValue(55) == DBNull.Value ? String.Empty : reader.GetString(55),
                            ReferenciaDelPagoEnElExterno = reader.GetValue(56) == DBNull.Value ? String.Empty : reader.GetString(56),
                            FormaDePagoEnElExterno = reader.GetValue(57) == DBNull.Value ? String.Empty : reader.GetString(57),
                            ChannelCurrencyCode = reader.GetValue(58) == DBNull.Value ? String.Empty : reader.GetString(58),
                            PMSCurrencyCode = reader.GetValue(59) == DBNull.Value ? String.Empty : reader.GetString(59),
                            PMSPaymentTypeCode = reader.GetValue(60) == DBNull.Value ? String.Empty : reader.GetString(60),
                            PMSSectionCode = reader.GetValue(61) == DBNull.Value ? String.Empty : reader.GetString(61),
                            PaymentValue = reader.GetValue(62) == DBNull.Value ? -1 : reader.GetInt32(62),
                            PMSPaymentIntegrationType = reader.GetValue(63) == DBNull.Value ? -1 : reader.GetInt32(63),
                            PMSPaymentOperationType = reader.GetValue(64) == DBNull.Value ? -1 : reader.GetInt32(64),
                            AlmeVoPaymnentAccountType = reader.GetValue(65) == DBNull.Value ? String.Empty : reader.GetString(65),
                            HotelChannelDeleteReservationsFromThePastDays = reader.GetValue(66) == DBNull.Value ? -1 : reader.GetInt32(66),
                            HotelChannelDeleteReservationsFromThePastDaysDefault = deleteReservationsFromThePastDays
                        };

                        pmsOldReservationsList.Add(pmsOldReservations);
                    }
                }
                catch (Exception exc)
                {
                    // Undoes the open transaction before the exception leaves the method.
                    Session.Rollback();
                    throw exc;
                }

                return pmsOldReservationsList;
            }
        }
        /// <summary>
        /// Copies each list entry into TWNH_LERES as a new row. All inserts share one transaction,
        /// so one failure rolls back the whole batch, and an empty list commits nothing. A
        /// ReservationID appearing several times, once per payment row, is archived once per entry,
        /// each with its own payment columns.
        /// </summary>
        public void BackupOldReservations(List<PMSOldReservations> reservationsList)
        {
            try
            {
                // The outer try also covers failures in DoOpen and BeginTransaction, which the
                // inner catch never sees.
                using (Session.DoOpen())
                {
                    Session.BeginTransaction();

                    try
                    {
                        foreach (var reservation in reservationsList)
                        {
							var sql = "INSERT INTO TWNH_LERES ( " + "LERES_ID, " + "ERES_ID, " + "ECHH_ID, " + "RESE_CIDS, " + "RESE_RCID, " + "RESE_TYPE, " + "DATE_UPDA, " + "RESE_STAT, " + "ROTY_NHCD, " + "RTPL_NHCD, " + "CURR_NHCD, " + "CRED_NHCD, " + "COUN_NHCD, " + "HTLS_IDSC, " + "ROTY_IDSC, " + "RTPL_IDSC, " + "CURR_IDSC, " + "CRED_IDSC, " + "COUN_IDSC, " + "RESE_CDNH, " + "RESE_GCNH, " + "ERES_CHKI, " + "ERES_CHKO, " + "ERES_ADUL, " + "ERES_CHIL, " + "ERES_VALU, " + "ERES_NOME, " + "ERES_APEL, " + "ERES_TELE, " + "ERES_COMM, " + "ERES_MAIL, " + "ERES_ADDR, " + "ERES_COMP, " + "ERES_CCNU, " + "ERES_CCNA, " + "ERES_CCCV, " + "ERES_CCIS, " + "ERES_ERRO, " + "OPER_NHCD, " + "RATE_NHCD, " + "ENTI_NHCD, " + "ECHN_NOTI, " + "ERES_CCEX, " + "ERES_CCSD, " + "ERES_ERRC, " + "ECHN_NOTS, " + "ECHN_NOTC, " + "ERES_MNLY, " + "RESE_IDNH, " + "ERCH_ID, " + "ERES_ERRD, " + "ERES_URTM, " + "ERES_UCCM, " + "EREP_ID, " + "EREP_ERES_ID, " + "PMS_IDENT, " + "ECHN_IDENT, " + "PAYM_REFE, " + "ECHN_PTYP, " + "ECHN_ECMO, " + "NEWH_UNMO, " + "NEWH_FORE, " + "NEWH_SECC, " + "PAYM_VALU, " + "NEWH_ITYP, " + "NEWH_OTYP, " + "NEWH_TICO" + ") VALUES (" + ":LERES_ID, " + ":ERES_ID, " + ":ECHH_ID, " + ":RESE_CIDS, " + ":RESE_RCID, " + ":RESE_TYPE, " + ":DATE_UPDA, " + ":RESE_STAT, " + ":ROTY_NHCD, " + ":RTPL_NHCD, " + ":CURR_NHCD, " + ":CRED_NHCD, " + ":COUN_NHCD, " + ":HTLS_IDSC, " + ":ROTY_IDSC, " + ":RTPL_IDSC, " + ":CURR_IDSC, " + ":CRED_IDSC, " + ":COUN_IDSC, " + ":RESE_CDNH, " + ":RESE_GCNH, " + ":ERES_CHKI, " + ":ERES_CHKO, " + ":ERES_ADUL, " + ":ERES_CHIL, " + ":ERES_VALU, " + ":ERES_NOME, " + ":ERES_APEL, " + ":ERES_TELE, " + ":ERES_COMM, " + ":ERES_MAIL, " + ":ERES_ADDR, " + ":ERES_COMP, " + ":ERES_CCNU, " + ":ERES_CCNA, " + ":ERES_CCCV, " + ":ERES_CCIS, " + ":ERES_ERRO, " + ":OPER_NHCD, " + ":RATE_NHCD, " + ":ENTI_NHCD, " + ":ECHN_NOTI, " + ":ERES_CCEX, " + ":ERES_CCSD, " + ":ERES_ERRC, " + ":ECHN_NOTS, " + ":ECHN_NOTC, " + ":ERES_MNLY, " + ":RESE_IDNH, " + ":ERCH_ID, " + ":ERES_ERRD, " + ":ERES_URTM, " + ":ERES_UCCM, " + ":EREP_ID, " + ":EREP_ERES_ID, " + ":PMS_IDENT, " + ":ECHN_IDENT, " + ":PAYM_REFE, " + ":ECHN_PTYP, " + ":ECHN_ECMO, " + ":NEWH_UNMO, " + ":NEWH_FORE, " + ":NEWH_SECC, " + ":PAYM_VALU, " + ":NEWH_ITYP, " + ":NEWH_OTYP, " + ":NEWH_TICO" + ")";
                            // Each archive row gets a fresh LERES_ID from Guid.NewGuid, so
                            // archiving the same reservation twice never collides on that key.
                            // Guids go in as ToByteArray output, the same byte order new
                            // Guid(byte[]) read them with, so values round-trip unchanged. For
                            // missing payment Guids the parameter value is null.
                            Session.ExecuteCommand(sql, ParameterCollection.Set("LERES_ID", Guid.NewGuid().ToByteArray())
                                .Add("ERES_ID", reservation.ReservationID.ToByteArray())
                                .Add("ECHH_ID", reservation.ExternalChannelHotelID.ToByteArray())
                                .Add("RESE_CIDS", reservation.ExternalChannelReservationCode)
                                .Add("RESE_RCID", reservation.ExternalChannelRoomReservationCode)
                                .Add("RESE_TYPE", reservation.ReservationType)
                                .Add("DATE_UPDA", reservation.UpdateDate)
                                .Add("RESE_STAT", reservation.ReservationState)
                                .Add("ROTY_NHCD", reservation.NHRoomTypeCode)
                                .Add("RTPL_NHCD", reservation.NHRatePlanCode)
                                .Add("CURR_NHCD", reservation.NHCurrencyCode)
                                .Add("CRED_NHCD", reservation.NHCreditCardCode)
                                .Add("COUN_NHCD", reservation.NHCountryCodeCode)
                                .Add("HTLS_IDSC", reservation.IDSHotelCode)
                                .Add("ROTY_IDSC", reservation.IDSRoomTypeCode)
                                .Add("RTPL_IDSC", reservation.IDSRatePlanCode)
                                .Add("CURR_IDSC", reservation.IDSCurrencyCode)
                                .Add("CRED_IDSC", reservation.IDSCreditCardCode)
                                .Add("COUN_IDSC", reservation.IDSCountryCodeCode)
                                .Add("RESE_CDNH", reservation.ReservationCodeInAlmeVo)
                                .Add("RESE_GCNH", reservation.ReservationGroupCodeInAlmeVo)
                                .Add("ERES_CHKI", reservation.CheckIn)
                                .Add("ERES_CHKO", reservation.CheckOut)
                                .Add("ERES_ADUL", reservation.AdultsNumber)
                                .Add("ERES_CHIL", reservation.ChildsNumber)
                                .Add("ERES_VALU", reservation.ReservationPriceValue)
                                .Add("ERES_NOME", reservation.GuestName)
                                .Add("ERES_APEL", reservation.GuestLastName)
                                .Add("ERES_TELE", reservation.Telephone)
                                .Add("ERES_COMM", reservation.Comments)
                                .Add("ERES_MAIL", reservation.Email)
                                .Add("ERES_ADDR", reservation.Endereço)
                                .Add("ERES_COMP", reservation.Company)
                                .Add("ERES_CCNU", reservation.CreditCardNumber)
                                .Add("ERES_CCNA", reservation.CreditCardName)
                                .Add("ERES_CCCV", reservation.CreditCardCVC)
                                .Add("ERES_CCIS", reservation.CreditCardDCIssueNumber)
                                .Add("ERES_ERRO", reservation.Error)
                                .Add("OPER_NHCD", reservation.OPER_NHCD)
                                .Add("RATE_NHCD", reservation.RATE_NHCD)
                                .Add("ENTI_NHCD", reservation.ENTI_NHCD)
                                .Add("ECHN_NOTI", reservation.ResultadoDeNotificaciónDeReservasAlCanalExterno)
                                .Add("ERES_CCEX", reservation.CreditCardExpirationDate)
                                .Add("ERES_CCSD", reservation.CreditCardDCStartDate)
                                .Add("ERES_ERRC", reservation.CodigoDeError)
                                .Add("ECHN_NOTS", reservation.IndicaSiSeEnvioNotificacionDeLaOperacionAlCanalExterno)
                                .Add("ECHN_NOTC", reservation.ResultadoDeLaNotificacionAlCanalExterno)
                                .Add("ERES_MNLY", reservation.ManuallyOperation)
                                .Add("RESE_IDNH", reservation.PMSReservationID)
                                .Add("ERCH_ID", reservation.ExternalChannelReservationLogPrimaryKey.ToByteArray())
                                .Add("ERES_ERRD", reservation.IntegrationErrorDetails)
                                .Add("ERES_URTM", reservation.RoomTypeMapping1)
                                .Add("ERES_UCCM", reservation.RoomTypeMapping2)
                                .Add("EREP_ID", reservation.ExternalChannelPaymentLogPrimaryKey.HasValue ? reservation.ExternalChannelPaymentLogPrimaryKey.Value.ToByteArray() : null)
                                .Add("EREP_ERES_ID", reservation.ExternalChannelReservationDetailLogRelation.HasValue ? reservation.ExternalChannelReservationDetailLogRelation.Value.ToByteArray() : null)
                                .Add("PMS_IDENT", reservation.IndentificadorDelPagoGeneradoPorLaIntegracion.HasValue ? reservation.IndentificadorDelPagoGeneradoPorLaIntegracion.Value.ToByteArray() : null)
                                .Add("ECHN_IDENT", reservation.IndentificadorDelPagoEnElExterno)
                                .Add("PAYM_REFE", reservation.ReferenciaDelPagoEnElExterno)
                                .Add("ECHN_PTYP", reservation.FormaDePagoEnElExterno)
                                .Add("ECHN_ECMO", reservation.ChannelCurrencyCode)
                                .Add("NEWH_UNMO", reservation.PMSCurrencyCode)
                                .Add("NEWH_FORE", reservation.PMSPaymentTypeCode)
                                .Add("NEWH_SECC", reservation.PMSSectionCode)
                                .Add("PAYM_VALU", reservation.PaymentValue)
                                .Add("NEWH_ITYP", reservation.PMSPaymentIntegrationType)
                                .Add("NEWH_OTYP", reservation.PMSPaymentOperationType)
                                .Add("NEWH_TICO", reservation.AlmeVoPaymnentAccountType));
                        }

                        // Committed only after every insert has succeeded.
                        Session.Commit();
                    }
                    catch (Exception)
                    {
                        // Rolls back the partial batch and rethrows; the outer catch then calls
                        // Rollback again before rethrowing.
                        Session.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception exc)
            {
                Session.Rollback();
                throw exc;
            }
        }

        /// <summary>
        /// Deletes the TWNH_ERES rows whose ERES_ID matches any entry's ReservationID, in one
        /// statement and one transaction. Payment and log rows are not touched here; TWNH_ERCH rows
        /// go through DeleteExternalChannelReservationLog. Repeated ids in the list only repeat
        /// values inside the IN list.
        /// </summary>
        public void DeleteOldReservations(List<PMSOldReservations> pmsOldReservations)
        {
            using (Session.DoOpen())
            {
                Session.BeginTransaction();

                try
                {
                    // Each id becomes a quoted ToHex literal, joined with commas. An empty list
                    // leaves the IN parentheses empty, which SQL rejects, so the statement throws
                    // and is rolled back below.
                    var oldReservationIds = string.Join(",", pmsOldReservations.Select(x => "'" + x.ReservationID.ToHex() + "'"));
                    var sql =
                        @"DELETE FROM TWNH_ERES WHERE ERES_ID IN (" + oldReservationIds + ")";

                    // The statement runs even if it matches nothing; the commit follows either
                    // way.
                    Session.ExecuteCommand(sql);

                    Session.Commit();
                }
                catch (Exception)
                {
                    Session.Rollback();
                    throw;
                }
            }
        }

        public List<PMSOldReservations> GetReservationsByExternalChannelReservationLogId(List<Guid> externalChannelReservationLogIdsList)
        {
            using (Session.DoOpen())
            {
                var reservationsList = new List<PMSOldReservations>();
                // As in GetPMSReservationsOlderThan, the read-only transaction is rolled back on
                // failure and left uncommitted on success.
                Session.BeginTransaction();

                try
                {
                    // Same quoted-hex IN list as DeleteOldReservations; an empty input list leaves
                    // the IN with no values and the query throws.
                    var externalChannelReservationLogIds = string.Join(",", externalChannelReservationLogIdsList.Select(x => "'" + x.ToHex() + "'"));
                    var sql =
                        @"SELECT ERCH_ID FROM TWNH_ERES WHERE ERCH_ID IN (" + externalChannelReservationLogIds + ")";

                    foreach (var reader in Session.BrowseData(sql))
                    {
                        var reservation = new PMSOldReservations
                        {
                            ExternalChannelReservationLogPrimaryKey = new Guid((byte[])reader.GetValue(0))
                        };

                        reservationsList.Add(reservation);
                    }
                }
                catch (Exception)
                {
                    Session.Rollback();
                    throw;
                }

                return reservationsList;
            }
        }

        /// <summary>
        /// Deletes the given TWNH_ERCH log rows in one statement and commits. Ids with no row are
        /// ignored by the DELETE. The method does not check whether TWNH_ERES rows still reference
        /// these ids; GetReservationsByExternalChannelReservationLogId reports that.
        /// </summary>
        public void DeleteExternalChannelReservationLog(List<Guid> externalChannelReservationLogIdsList)
        {
            using (Session.DoOpen())
            {
                Session.BeginTransaction();

                try
                {
                    // Builds the IN list the same way as the other deletes, with the same failure
                    // on an empty list.
                    var externalChannelReservationLogIds = string.Join(",", externalChannelReservationLogIdsList.Select(x => "'" + x.ToHex() + "'"));
                    var sql =
                        @"DELETE FROM TWNH_ERCH WHERE ERCH_ID IN (" + externalChannelReservationLogIds + ")";
                    
                    Session.ExecuteCommand(sql);

                    Session.Commit();
                }
                catch (Exception)
                {
                    // Rolls back and rethrows, leaving no partial delete committed.
                    Session.Rollback();
                    throw;
                }
            }
        }

        #endregion
    }
}
