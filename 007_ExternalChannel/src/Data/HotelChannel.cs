/*
 * Loads and stores the settings that link one hotel to one external channel. The lookup methods
 * extend a shared SELECT over the hotel, channel-relation and group tables, and pass each row to
 * GetHotelChannelFromRec. That method reads the 162 columns by position, builds the object through
 * the long constructor, and then runs follow-up queries for subchannels, filters, URLs, supplement
 * and tax lists, and export log days. Save writes the object back with one MERGE keyed on echh_id
 * and rewrites its child lists. It then calls the ParticularSave hook and commits only if every
 * step succeeded. Date helpers derive export and import windows from DaysToExport,
 * DaysToReservationImport and an optional HotelTimeZone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ExternalChannelsCommon;
using DataObjects;
using GalreNex;

namespace ExternalChannel.Data
{
    /// <summary>
    /// One instance holds a single twnh_echh row together with the hotel and group data joined to
    /// it, plus the lists loaded from child tables. The static members read instances through
    /// Session and GetHotelChannelFromRec. Save and SaveBookingChannelId write them back.
    /// ParticularSave and Save are virtual, so a derived type can add its own writes inside the
    /// same transaction.
    /// </summary>
    public class HotelChannel : DatabaseObject
    {
        /// <summary>
        /// The column order here is a contract, because GetHotelChannelFromRec reads by index from
        /// 0 to 161. Inserting or reordering a column shifts every later index. New columns
        /// therefore belong at the end of the list, with a matching read added to the loader.
        /// Columns 7 and 25 are literal nulls that only hold positions. grup_code and grup_pass
        /// appear twice, at 58/59 and again at 135/136. The FROM list joins three tables with
        /// commas and has no predicates, so every user of this text must append join conditions or
        /// the rows multiply.
        /// </summary>
        protected const string _selectFromHotel = @"SELECT echh.echh_id, echh.echn_code, hote.hote_code, hote.hote_name, 
 echh.echn_user, echh.echn_pass, echh.echn_htls, 
 null htls_enti, 
 echh.htls_mail, echh.lang_code, echh.date_frmt, echh.htls_rese, 
 echh.htls_expo, echh.enti_exre, echh.expo_days, echh.expo_copy, 
 echh.chho_name, echh.expo_avail, echh.enti_pric, hote.hote_type,  
 GRUP.NHCL_ENDP endpoint, 
 GRUP.NHCL_USER cloudUser , GRUP.NHCL_PASS cloudPass, 
 hote.hote_id, echh.htls_acti, null htls_enna, echh.htls_cexp, echh.echh_enpt,  
 echh.chai_code, echh.chai_name, ecsy_ecms, ecsy_ecor, errp_actn, ertp_actn, echh_cloud, echh.echh_entw, 
 echh.echh_rate, echh.echh_rana, echh.echh_allo, echh.echh_alna, echh.echh_desc, echh.echh_unic, echh.echh_pare, 
 echh.echh_vouch, echh.echh_nrex, echh.echh_reex, echh.echh_tax, echh.echh_ftax, echh.echh_uben, echh.echh_offs, 
 echh.echh_agen, echh.echh_agna, ECHH_CAEP, ECHH_CAER, ECHH_CPEA, ECHH_CPER, ECHH_CREP, ECHH_CREA, 
 grup.grup_code, grup.grup_pass, echh_twvr, echh_twmv, echh_dact, echh_trag, echh_comp, 
 push_sync, push_asyn, echh_paym, paym_fore, paym_fona, paym_secc, paym_sena, paym_annu, paym_anna, rese_group, rese_conf, ecex_prty, ecex_lsty, echh_rofe, echh_ccdf, echh_mpdf, echh_mpgr, echh_mdnw, echh_duse, echh_grup, echh_tise, echh_tina, echh_attm, echh_syty, echh_orme, echh_orna, echh_seme, echh_sena, echh_semm, echh_adds, 
 echh_aitx, echh_anpr, echh_fety, echh_ormm, paym_tico,  
 avai_mblq, pric_mblq, avai_tout, pric_tout, clas_tout, mapg_tout, pres_tout, pres_cout, echh.echh_utax, echh.echh_uftx, echh_gdoc, echh_tido, echh_nudo, echh.echh_ccit, echh_reco, echh.echh_geml, echh.echh_aidv, echh.echh_fixp, echh.echh_prty, 
 echh.avai_mday, echh.pric_mday, echh.comm_retr, echh.expo_asyn, 
 impo_days, echh_sale, echh_uttx, echh_ttax, 
 echh_uosv, echh_rosv, echh_refe, echh_prad, 
 echh_prch, echh_udcm, resc_tout, echh_rocc, 
 grup.grup_code, grup.grup_pass, echh_ocfr, claf_levl, 
 echh.apen_surl, echh.apen_user, echh.apen_pass, echh.apen_htls, echh.eren_actn, echh.apen_umap, 
 echh.echn_usrp, echh.echn_pasp, echh.echn_htlp, echh.echn_chap, echh.echh_uccm, echh.ASKC_TOUT, 
 echh.echh_spay, echh.SYNC_TOUT, echh.MAPC_TOUT, echh.REST_MBLQ, echh.REST_MDAY, echh.REST_TOUT, 
 echh.ECHN_CKEY, echh.GSUM_TOUT, echh.echh_gpri, echh.ECHH_PAYR, FILL_GUES 
 FROM  twnh_hote hote, twnh_echh echh, 
 twnh_grup grup ";

        /// <summary>
        /// Joins the relation row to its hotel and the hotel to its group. It starts with WHERE, so
        /// any filter appended after it must begin with AND, as the lookup methods below do.
        /// </summary>
        private const string _selectWhereHotel = @" WHERE echh.hote_id = hote.hote_id AND grup.grup_id = hote.grup_id ";

        /// <summary>
        /// The plain join used by most lookups. Methods that need an extra table splice it between
        /// _selectFromHotel and _selectWhereHotel instead of using this constant.
        /// </summary>
        private const string _selectHotel = _selectFromHotel + _selectWhereHotel;

        /// <summary>
        /// Binds :grup_id, :htls_code and :echn_code. It also requires hote.HOTE_STAT = '1', but it
        /// does not filter on htls_acti. The Active variants append that condition themselves.
        /// </summary>
        private const string _strGetByHotelAdminExternalChannelCode = _selectFromHotel +
@" WHERE hote.GRUP_ID = :grup_id
    AND grup.grup_id = hote.grup_id
    AND hote.HOTE_STAT = '1'
    AND hote.HOTE_ID = ECHH.HOTE_ID
    AND hote.HOTE_CODE = :htls_code
    AND ECHH.ECHN_CODE = :echn_code ";

        /// <summary>
        /// Precondition: rec must come from a query whose select list matches _selectFromHotel
        /// column for column. The method runs more queries through Session for child data, so the
        /// session must already be open. Inside this class, each caller runs it within a
        /// Session.DoOpen() block. Nothing here catches exceptions. A bad cast, a short byte array
        /// or a duplicate dictionary key propagates to the caller, and each caller handles that in
        /// its own way.
        /// </summary>
        public static HotelChannel GetHotelChannelFromRec(IDataRecord rec)
        {
            // Column 0 must hold 16 raw bytes, because new Guid(byte[]) rejects any other length.
            // The result is declared nullable but always has a value. Later code depends on that
            // when it calls HotelChannelRelationCode.Value for the child queries.
            Guid? idRelation = new Guid((byte[])rec.GetValue(0));
            // The decimal channel code is cast straight to the enum. A value with no matching
            // member still converts, because C# enum casts do not check that the member exists.
            EChannelType echn_code = (EChannelType)rec.GetDecimal(1);
            // hote_id sits at index 23, after the group cloud columns. It is read early here only
            // so it can be passed in its constructor position.
            Guid hote_id = new Guid((byte[])rec.GetValue(23)); //def
            // hote_code and hote_name are read without a DBNull check, so the code expects both
            // hotel columns to be filled for any hotel joined here.
            string htls_code = rec.GetString(2);
            string htls_nameHotel = rec.GetString(3);
            // The usual text pattern: DBNull becomes null and anything else is passed through
            // unchanged. An empty string stays empty, not null.
            string echn_user = rec.GetValue(4) == DBNull.Value ? null : rec.GetString(4);
            string echn_pass = rec.GetValue(5) == DBNull.Value ? null : rec.GetString(5);
            string echn_htls = rec.GetValue(6) == DBNull.Value ? null : rec.GetString(6); //def
            // This reads column 16 (chho_name), not the null placeholder at 7. Through the
            // positional constructor call it becomes ChannelHotelName, and Save writes
            // ChannelHotelName back to chho_name.
            string htls_enti = rec.GetValue(16) == DBNull.Value ? null : rec.GetString(16);
            string echh_mail = rec.GetValue(8) == DBNull.Value ? null : rec.GetString(8); //def
            // A missing language code falls back to "EN". A stored empty string is kept as it is,
            // because only DBNull triggers the default.
            string lang_code = rec.GetValue(9) == DBNull.Value ? "EN" : rec.GetString(9); //def
            string date_frmt = rec.GetValue(10) == DBNull.Value ? null : rec.GetString(10); //def
            // The flag pattern used throughout. Only the exact text "1" gives true; DBNull, "0" or
            // any other text gives false. Save writes these flags back as "1" or "0", so a round
            // trip keeps them stable.
            bool htls_rese = (rec.GetValue(11) != DBNull.Value && rec.GetString(11) == "1") ? true : false; //def
            // Column 13 (enti_exre) becomes ExportRestrictions, and null is turned into an empty
            // string. The stored htls_expo flag at column 12 is not read. The export switch is
            // worked out again from availability, prices and this text, both by ExportAlmeVoData
            // and by Save.
            string htls_expo = rec.GetValue(13) == DBNull.Value ? string.Empty : rec.GetString(13);
            // A null expo_days stays null here. The constructor then replaces it with
            // GeneralConfiguration.DaysToExport, so the object always carries a concrete day
            // count.
            double? expo_days = (rec.GetValue(14) != DBNull.Value) ? rec.GetDouble(14) : (double?)null; //def
            bool expo_copy = (rec.GetValue(15) != DBNull.Value && System.Convert.ToString(rec.GetString(15)) == "1") ? true : false;
            // Enum columns use (int)GetDecimal. The decimal-to-int cast drops any fraction toward
            // zero, so 2 and 2.9 both give member 2. There is no DBNull check, so the code relies
            // on expo_avail always holding a number.
            var exportAvailability = (EExportAvailabilityType)((int)rec.GetDecimal(17));
            bool htls_expoPrices = (rec.GetValue(18) != DBNull.Value && rec.GetString(18) == "1") ? true : false; //def
            // The first character of hote_type is converted to the enum by its character code;
            // "A..." would give value 65. An empty string makes the indexer throw, and a DBNull
            // value is not checked, so the column must hold at least one character.
            var echn_type = (EHotelType)rec.GetString(19)[0]; //def
            string endpoint = rec.GetValue(20) == DBNull.Value ? null : rec.GetString(20); //def
            string cloudUser = rec.GetValue(21) == DBNull.Value ? null : rec.GetString(21); //def
            string cloudPass = rec.GetValue(22) == DBNull.Value ? null : rec.GetString(22); //def
            // Columns 135 and 136 repeat grup.grup_code and grup.grup_pass. These two values
            // therefore equal groupCode and groupPassword read at 58 and 59.
            string wsAlmeVoGroupAdministratorUser = rec.GetValue(135) == DBNull.Value ? null : rec.GetString(135); //def
            string wsAlmeVoGroupAdministratorPassword = rec.GetValue(136) == DBNull.Value ? null : rec.GetString(136); //def
            // htls_acti is the same flag that every Active lookup filters on with '1'. It is
            // loaded as a bool, and Save writes it back as "1" or "0".
            bool htls_acti = (rec.GetValue(24) != DBNull.Value && rec.GetString(24) == "1") ? true : false; //def
            bool htls_cexp = (rec.GetValue(26) != DBNull.Value && rec.GetString(26) == "1") ? true : false; //def
            string extenalEndPoint = rec.GetValue(27) == DBNull.Value ? null : rec.GetString(27); //def
            string channelHotelChainCode = rec.GetValue(28) == DBNull.Value ? null : rec.GetString(28); //def
            string channelHotelChainName = rec.GetValue(29) == DBNull.Value ? null : rec.GetString(29); //def
            // From here on, integer-coded enums are read with no DBNull check. The loader relies
            // on ecsy_ecms, ecsy_ecor, errp_actn, ertp_actn and similar columns always being
            // populated in twnh_echh.
            var useReservationMarketSegment = (EUseReservationOrigin)((int)rec.GetDecimal(30));
            var useReservationMarketOrigin = (EUseReservationOrigin)((int)rec.GetDecimal(31));
            var actionWhenReservationPriceError = (EActionWhenPriceError)((int)rec.GetDecimal(32));
            var actionWhenReservationTotalPriceError = (EActionWhenTotalPriceError)((int)rec.GetDecimal(33));
            // The nullable Guid pattern: DBNull gives null, and any other value must again be
            // exactly 16 bytes. Save turns null back into a null parameter and a value back into
            // ToByteArray(), so the round trip keeps the same bytes.
            Guid? bookingChannelId = rec.GetValue(34) != DBNull.Value ? new Guid((byte[])rec.GetValue(34)) : (Guid?)null;
            string externalTwoWayEndPoint = rec.GetValue(35) == DBNull.Value ? null : rec.GetString(35);
            string priceRate = rec.GetValue(36) == DBNull.Value ? null : rec.GetString(36);
            string priceRateName = rec.GetValue(37) == DBNull.Value ? null : rec.GetString(37);
            string allotment = rec.GetValue(38) == DBNull.Value ? null : rec.GetString(38);
            string allotmentName = rec.GetValue(39) == DBNull.Value ? null : rec.GetString(39);
            string hotelChannelDescription = rec.GetValue(40) == DBNull.Value ? null : rec.GetString(40);
            // echh_unic is read with GetString and no null check. Save always fills
            // HotelChannelRelationShortID before writing, so rows written through Save carry a
            // value here.
            string hotelChannelRelationShortID = rec.GetString(41);

            // The parent booking channel uses the same nullable Guid handling as column 34, and
            // Save writes it to echh_pare.
            Guid? parentBookingChannelId = rec.GetValue(42) != DBNull.Value ? new Guid((byte[])rec.GetValue(42)) : (Guid?)null; //def
            var vouType = (EBookingVoucherType)((int)rec.GetDecimal(43));
            bool reviewExpress = (rec.GetValue(44) != DBNull.Value && rec.GetString(44) == "1") ? true : false;
            var reviewExpressType = (EReviewExpressType)((int)rec.GetDecimal(45));

            //se recupera EHotelChannelTaxesType
            var taxes = (EHotelChannelTaxesType)rec.GetDecimal(46); //def
            // Unlike most enum reads, taxes and fixedTaxes cast the decimal to the enum directly,
            // without going through int. For whole numbers the result is the same.
            var fixedTaxes = (EHotelChannelTaxesType)rec.GetDecimal(47);
            string urlBookingEngine = rec.GetValue(48) == DBNull.Value ? null : rec.GetString(48);

            // Column 49 (echh_offs) becomes offShorePricesWhenApply through the positional
            // constructor call.
            bool eofrCommissionable = (rec.GetValue(49) != DBNull.Value && rec.GetString(49) == "1") ? true : false;

            string agencia_booking = rec.GetValue(50) == DBNull.Value ? null : rec.GetString(50);

            string agencia_booking_name = rec.GetValue(51) == DBNull.Value ? null : rec.GetString(51);
            // The six flags at 52–57 map in order to ChangeAvailabilityExportPrice,
            // ChangeAvailabilityExportRestrictions, ChangePricesExportAvailabilty,
            // ChangePricesExportRestrictions, ChangeRestrictionsExportPrices and
            // ChangeRestrictionsExportAvailability. They use the usual "1" rule.
            bool caep = (rec.GetValue(52) != DBNull.Value && rec.GetString(52) == "1") ? true : false; //def
            bool caer = (rec.GetValue(53) != DBNull.Value && rec.GetString(53) == "1") ? true : false; //def
            bool cpea = (rec.GetValue(54) != DBNull.Value && rec.GetString(54) == "1") ? true : false; //def
            bool cper = (rec.GetValue(55) != DBNull.Value && rec.GetString(55) == "1") ? true : false; //def
            bool crep = (rec.GetValue(56) != DBNull.Value && rec.GetString(56) == "1") ? true : false; //def
            bool crea = (rec.GetValue(57) != DBNull.Value && rec.GetString(57) == "1") ? true : false; //def
            // These are the group credentials read from twnh_grup through the hote.grup_id join,
            // not from the relation row. Save does not write them back.
            string groupCode = rec.GetValue(58) == DBNull.Value ? null : rec.GetString(58); //def
            string groupPassword = rec.GetValue(59) == DBNull.Value ? null : rec.GetString(59); //def
            var twoWayVersion = (ETwoWayVersion)((int)rec.GetDecimal(60)); //def
            var twoWayMessageVersion = (ETwoWayMessageVersion)((int)rec.GetDecimal(61));
            // DBNull gives null. Save binds ActivationDate to echh_dact as it is, so null is
            // written back as null.
            DateTime? activationDate = rec.GetValue(62) != DBNull.Value ? rec.GetDateTime(62) : (DateTime?)null;
            var travAgeIntegType = (EBookingTravelAgencyIntegrationType)((int)rec.GetDecimal(63));
            var compIntegType = (EBookingCompanyIntegrationType)((int)rec.GetDecimal(64));
            bool reservationSyncPush = (rec.GetValue(65) != DBNull.Value && rec.GetString(65) == "1") ? true : false;
            bool reservationAsyncPush = (rec.GetValue(66) != DBNull.Value && rec.GetString(66) == "1") ? true : false;
            var bookingChannelIntegType = (EBookingChannelPaymentsIntegrationType)((int)rec.GetDecimal(67));
            // The six default payment texts at 68–73 come in code/name pairs: regular, section and
            // annulment. Each becomes null when its column is DBNull.
            string paym_fore_paymentType = rec.GetValue(68) == DBNull.Value ? null : rec.GetString(68);
            string paym_fona_paymentType = rec.GetValue(69) == DBNull.Value ? null : rec.GetString(69);
            string paym_secc_paymentType = rec.GetValue(70) == DBNull.Value ? null : rec.GetString(70);
            string paym_sena_paymentType = rec.GetValue(71) == DBNull.Value ? null : rec.GetString(71);
            string paym_annu_paymentType = rec.GetValue(72) == DBNull.Value ? null : rec.GetString(72);
            string paym_anna_paymentType = rec.GetValue(73) == DBNull.Value ? null : rec.GetString(73);
            bool rese_group = (rec.GetValue(74) != DBNull.Value && rec.GetString(74) == "1") ? true : false;
            // The confirmation state and the export type enums at 75–78 follow the same int-cast
            // rule and must hold a number.
            var confirmState = (EConfirmationState)((int)rec.GetDecimal(75));
            var expPriceType = (EExpediaExportPriceType)((int)rec.GetDecimal(76));
            var expLOS = (EExpediaExportLOSType)((int)rec.GetDecimal(77));
            var bookingOffer = (EBookingOfferIntegrationType)((int)rec.GetDecimal(78));
            bool ccdf = (rec.GetValue(79) != DBNull.Value && rec.GetString(79) == "1") ? true : false;
            bool mpdf = (rec.GetValue(80) != DBNull.Value && rec.GetString(80) == "1") ? true : false;
            bool mpgr = (rec.GetValue(81) != DBNull.Value && rec.GetString(81) == "1") ? true : false;
            var actionWhenModifyWithoutInsert = (EActionWhenModifyWithoutInsert)((int)rec.GetDecimal(82));
            bool includeDayUseOnAvailability = (rec.GetValue(83) != DBNull.Value && rec.GetString(83) == "1") ? true : false;
            var groupIntegrationType = (EBookingGroupIntegrationType)((int)rec.GetDecimal(84));
            // The default attention code and name are passed later by parameter name as
            // reservationDefaultAttention values, together with the mapping type read next.
            string attentionCode = rec.GetValue(85) == DBNull.Value ? null : rec.GetString(85);
            string attentionName = rec.GetValue(86) == DBNull.Value ? null : rec.GetString(86);
            var attentionMappingType = (EAttentionMappingType)((int)rec.GetDecimal(87));
            var syncType = (ESynchronizationType)((int)rec.GetDecimal(88));
            string marketOriginCode = rec.GetValue(89) == DBNull.Value ? null : rec.GetString(89);
            string marketOriginName = rec.GetValue(90) == DBNull.Value ? null : rec.GetString(90);
            string marketSegmentCode = rec.GetValue(91) == DBNull.Value ? null : rec.GetString(91);
            string marketSegmentName = rec.GetValue(92) == DBNull.Value ? null : rec.GetString(92);
            var segmentMappingType = (ESegmentMappingType)((int)rec.GetDecimal(93));
            var useAdditionals = (EUseAdditionals)((int)rec.GetDecimal(94));
            var actionWhenInvalidTaxInformed = (EActionWhenInvalidTaxInformed)((int)rec.GetDecimal(95));
            var actionWhenNoPricesInformed = (EActionWhenNoPricesInformed)((int)rec.GetDecimal(96));
            var fastbookingExportType = (EFastbookingExportType)((int)rec.GetDecimal(97));
            var originMappingType = (EOriginMappingType)((int)rec.GetDecimal(98));
            // A nullable account type built from the first character of paym_tico. For example, a
            // stored "X" becomes (EAccountType)88. Save turns the enum back into
            // ((char)value).ToString(), so "X" is written again and the column round-trips as a
            // single character.
            EAccountType? defaultAccountType = rec.GetValue(99) != DBNull.Value ? (EAccountType?)rec.GetString(99)[0] : null; //def
            // The nullable count and timeout pattern. DBNull stays null, and a stored number is
            // cast through decimal to int, so 30.9 becomes 30. No fallback is applied to these in
            // the constructor, unlike expo_days and impo_days.
            int? maxAvailElementCount = rec.GetValue(100) != DBNull.Value ? (int?)rec.GetDecimal(100) : null; //def
            int? maxPriceElementCount = rec.GetValue(101) != DBNull.Value ? (int?)rec.GetDecimal(101) : null; //def
            int? availabilityTimeOut = rec.GetValue(102) != DBNull.Value ? (int?)rec.GetDecimal(102) : null; //def
            int? priceTimeout = rec.GetValue(103) != DBNull.Value ? (int?)rec.GetDecimal(103) : null; //def
            int? classifiersTimeOut = rec.GetValue(104) != DBNull.Value ? (int?)rec.GetDecimal(104) : null; //def
            int? mappingsTimeOut = rec.GetValue(105) != DBNull.Value ? (int?)rec.GetDecimal(105) : null; //def
            int? pullReservationsTimeOut = rec.GetValue(106) != DBNull.Value ? (int?)rec.GetDecimal(106) : null; //def
            // pres_cout is the last of the eight nullable integers read from 100–107. The
            // constructor receives them by name as the maximum element counts, timeouts and the
            // pull retrieve count.
            int? pullRetrieveReservationsCount = rec.GetValue(107) != DBNull.Value ? (int?)rec.GetDecimal(107) : null; //def
            var useReservationTaxInformation = (EUseReservationTaxInformation)((int)rec.GetDecimal(108));
            var useReservationFixedTaxInformation = (EUseReservationTaxInformation)((int)rec.GetDecimal(109));
            // This is guest document integration, followed by its default document type and number
            // as nullable text. The constructor receives them as defaultGuestDocumentType and
            // defaultGuestDocumentNumber.
            var guestDocumentIntegrationType = (EBookingGuestDocumentIntegrationType)((int)rec.GetDecimal(110));
            string documentType = rec.GetValue(111) == DBNull.Value ? null : rec.GetString(111);
            string documentNumber = rec.GetValue(112) == DBNull.Value ? null : rec.GetString(112);
            var creditCardIntegrationType = (EBookingCreditCardIntegrationType)((int)rec.GetDecimal(113));
            // Column 114 (echh_reco) uses the same enum type as the company integration at 64.
            // Save writes RepresentativeCorporationIntegrationType back to echh_reco.
            var representativeCorporationIntegrationType = (EBookingCompanyIntegrationType)((int)rec.GetDecimal(114));
            var emailIntegrationType = (EBookingGuestEmailIntegrationType)((int)rec.GetDecimal(115));
            var actionWhenPMSDataValidationError = (EActionWhenPMSDataValidationError)((int)rec.GetDecimal(116));
            // A nullable enum read straight from the decimal. DBNull leaves
            // FixReservationPriceType null, and Save binds that null back to echh_fixp.
            EFixPriceType? fixReservationPriceType = rec.GetValue(117) != DBNull.Value ? (EFixPriceType?)rec.GetDecimal(117) : null; //def

            var parityRateChannelType = (EParityRateChannelType)((int)rec.GetDecimal(118));
            int? availabilityMaxPeriodDaysCount = rec.GetValue(119) != DBNull.Value ? (int?)rec.GetDecimal(119) : null; //def
            int? priceMaxPeriodDaysCount = rec.GetValue(120) != DBNull.Value ? (int?)rec.GetDecimal(120) : null; //def
            int? exportCommunicationRetry = rec.GetValue(121) != DBNull.Value ? (int?)rec.GetDecimal(121) : null; //def
            int? exportExternalAsyncQuantity = rec.GetValue(122) != DBNull.Value ? (int?)rec.GetDecimal(122) : null; //def
            // A null impo_days stays null here, and the constructor replaces it with
            // GeneralConfiguration.DaysToReservationImport. GetDefaultDateToImport therefore
            // always has a day count to add.
            double? daysToReservationImport = rec.GetValue(123) != DBNull.Value ? (double?)rec.GetDouble(123) : null; //def
            bool includeSalesStatesOnAvailability = (rec.GetValue(124) != DBNull.Value && rec.GetString(124) == "1") ? true : false; //def


            // The tourist tax and other-services settings come in pairs: a use-information mode
            // and a taxes type. Save writes ReservationOtherServices together with the list in
            // TWNH_ECRS, and re-inserts that list only while the type is Specifics.
            var useReservationTuristicTaxInformation = (EUseReservationTaxInformation)((int)rec.GetDecimal(125));
            var reservationTuristicTaxes = (EHotelChannelTaxesType)rec.GetDecimal(126);
            var useReservationOtherServicesInformation = (EUseReservationTaxInformation)((int)rec.GetDecimal(127));
            var reservationOtherServices = (EHotelChannelTaxesType)rec.GetDecimal(128);
            var bookingPMSReferenceType = (EBookingPMSReferenceType)((int)rec.GetDecimal(129));
            // The fill prices stay decimal with no truncation, unlike the integer settings. DBNull
            // leaves them null.
            decimal? fillAdultPrice = rec.GetValue(130) != DBNull.Value ? (decimal?)rec.GetDecimal(130) : null; //def
            decimal? fillChildPrice = rec.GetValue(131) != DBNull.Value ? (decimal?)rec.GetDecimal(131) : null; //def
            var usePaymentInformationInComments = (EUsePaymentInformationInComments)((int)rec.GetDecimal(132));
            // The same nullable-int result as the other timeouts, written as a cast of a nullable
            // decimal. A stored 45.5 becomes 45.
            var timeOutConfirmationReservations = (int?)(rec.GetValue(133) != DBNull.Value ? rec.GetDecimal(133) : (decimal?)null);
            var useOccupancyBreakdown = (EUseOccupancyBreakdown)((int)rec.GetDecimal(134));
            // Here the "1" test is written as a plain boolean expression instead of a ternary,
            // with the same result.
            bool useOccupancyBreakdownZeroAsPaxFree = rec.GetValue(137) != DBNull.Value && rec.GetString(137) == "1";
            var classifierLevel = (EClassifierLevel)((int)rec.GetDecimal(138));

            // The entity API connection settings at 139–142 are nullable texts. They are followed
            // by the invalid-entity action and the room-rate mapping mode, which must both be
            // numeric.
            string entityApiUrl = rec.GetValue(139) == DBNull.Value ? null : rec.GetString(139);
            string entityApiUser = rec.GetValue(140) == DBNull.Value ? null : rec.GetString(140);
            string entityApiPassword = rec.GetValue(141) == DBNull.Value ? null : rec.GetString(141);
            string entityApiHotelCode = rec.GetValue(142) == DBNull.Value ? null : rec.GetString(142);
            var actionWhenInvalidEntity = (EActionWhenInvalidEntity)((int)rec.GetDecimal(143));
            var useRoomRateMappings = (EUseRoomRateMappings)((int)rec.GetDecimal(144));
            // The API profile credentials and codes at 145–148 are kept apart from the main
            // communication user, password and hotel code at 4–6. Save writes them to the
            // echn_usrp, echn_pasp, echn_htlp and echn_chap columns.
            string apiProfileCommunicationUser = rec.GetValue(145) == DBNull.Value ? null : rec.GetString(145);
            string apiProfileCommunicationPassword = rec.GetValue(146) == DBNull.Value ? null : rec.GetString(146);
            string apiProfileChannelHotelCode = rec.GetValue(147) == DBNull.Value ? null : rec.GetString(147);
            string apiProfileChannelHotelChainCode = rec.GetValue(148) == DBNull.Value ? null : rec.GetString(148);
            // The decimal is cast straight to the enum here too. Column 150 is then read with the
            // inverse test order, which gives the same null-or-int result.
            var useCancelReasonInformationInComments = (EUseCancelReasonInformationInComments)rec.GetDecimal(149);
            int? askExternalClassifiersTimeOut = rec.GetValue(150) == DBNull.Value ? null : (int?)rec.GetDecimal(150);
            var specificPaymentMappingType = (ESpecificPaymentMappingType)((int)rec.GetDecimal(151));

            // The remaining timeouts and restriction limits use the nullable-int pattern and
            // truncate any fraction.
            int? planningSyncronizationTimeout = rec.GetValue(152) != DBNull.Value ? (int?)rec.GetDecimal(152) : null;
            int? ConfirmMappingsTimeOut = rec.GetValue(153) != DBNull.Value ? (int?)rec.GetDecimal(153) : null;
            int? restrictionsMaxElementCount = rec.GetValue(154) != DBNull.Value ? (int?)rec.GetDecimal(154) : null;
            int? restrictionsMaxPeriodDaysCount = rec.GetValue(155) != DBNull.Value ? (int?)rec.GetDecimal(155) : null;
            int? restrictionsTimeOut = rec.GetValue(156) != DBNull.Value ? (int?)rec.GetDecimal(156) : null;
            // ECHN_CKEY becomes CallerId and stays null when the column is DBNull.
            string callerId = rec.GetValue(157) != DBNull.Value ? rec.GetString(157) : null;
            int? timeoutGetReservationsSummary = rec.GetValue(158) == DBNull.Value ? null : (int?)rec.GetDecimal(158);
            var groupReferenceIntegration = (EGroupReferenceIntegration)((int)rec.GetDecimal(159));
            var usePaymentReference = (EUsePaymentReference)((int)rec.GetDecimal(160));
            // FILL_GUES is the last column, index 161. A column added to _selectFromHotel after it
            // would need a read here at 162.
            bool fillReservationGuests = rec.GetValue(161) != DBNull.Value && rec.GetString(161) == "1";


            // The first 87 arguments are positional, so their order must match the constructor's
            // parameter list exactly. That is how htls_enti (column 16) lands in channelHotelName,
            // htls_expo (column 13) in exportRestrictions, and eofrCommissionable in
            // offShorePricesWhenApply. The remaining arguments are named. Adding a parameter
            // anywhere before the named block would silently shift the positional values.
            var e = new HotelChannel(idRelation, echn_code, hote_id, htls_code, htls_nameHotel, echn_user, echn_pass, echn_htls, htls_enti, echh_mail, lang_code, date_frmt, htls_rese, htls_expo, expo_days, expo_copy, exportAvailability, htls_expoPrices, echn_type, endpoint, cloudUser, cloudPass, wsAlmeVoGroupAdministratorUser, wsAlmeVoGroupAdministratorPassword,
                htls_acti, htls_cexp, extenalEndPoint, channelHotelChainCode, channelHotelChainName,
                useReservationMarketSegment, useReservationMarketOrigin,
                actionWhenReservationPriceError, actionWhenReservationTotalPriceError, bookingChannelId,
                externalTwoWayEndPoint,
                priceRate, priceRateName, allotment, allotmentName,
                hotelChannelDescription, hotelChannelRelationShortID, parentBookingChannelId,
                vouType, reviewExpress, reviewExpressType,
                taxes, fixedTaxes, urlBookingEngine, eofrCommissionable, agencia_booking,
                agencia_booking_name, caep, caer,
                cpea, cper, crep, crea, groupCode, groupPassword, twoWayVersion, twoWayMessageVersion, activationDate, travAgeIntegType, compIntegType, reservationSyncPush, reservationAsyncPush, bookingChannelIntegType, paym_fore_paymentType, paym_fona_paymentType, paym_secc_paymentType, paym_sena_paymentType, paym_annu_paymentType, paym_anna_paymentType,
                rese_group, confirmState, expPriceType, expLOS, bookingOffer,
                ccdf, mpdf, mpgr, actionWhenModifyWithoutInsert, includeDayUseOnAvailability, groupIntegrationType,
                reservationDefaultAttentionCode: attentionCode, reservationDefaultAttentionName: attentionName,
                attentionMappingType: attentionMappingType,
                syncType: syncType,
                marketOriginCode: marketOriginCode,
                marketOriginName: marketOriginName,
                marketSegmentCode: marketSegmentCode,
                marketSegmentName: marketSegmentName,
                segmentMappingType: segmentMappingType,
                useAdditionals: useAdditionals,
                actionWhenInvalidTaxInformed: actionWhenInvalidTaxInformed,
                actionWhenNoPricesInformed: actionWhenNoPricesInformed,
                fastbookingExportType: fastbookingExportType,
                originMappingType: originMappingType,
                defaultPMSPaymentAccountType: defaultAccountType, maxAvailElementCount: maxAvailElementCount, maxPriceElementCount: maxPriceElementCount,
                availabilityTimeOut: availabilityTimeOut, priceTimeOut: priceTimeout, classifiersTimeOut: classifiersTimeOut, mappingTimeOut: mappingsTimeOut,
                pullReservationsTimeOut: pullReservationsTimeOut, pullRetrieveReservationsCount: pullRetrieveReservationsCount,
                useReservationTaxInformation: useReservationTaxInformation, useReservationFixedTaxInformation: useReservationFixedTaxInformation,
                guestDocumentIntegrationType: guestDocumentIntegrationType, defaultGuestDocumentType: documentType, defaultGuestDocumentNumber: documentNumber, creditCardIntegrationType: creditCardIntegrationType, representativeCorporationIntegrationType: representativeCorporationIntegrationType,
                emailIntegrationType: emailIntegrationType, actionWhenPMSDataValidationError: actionWhenPMSDataValidationError, fixReservationPriceType: fixReservationPriceType,
                parityRateChannelType: parityRateChannelType, availabilityMaxPeriodDaysCount: availabilityMaxPeriodDaysCount, priceMaxPeriodDaysCount: priceMaxPeriodDaysCount,
                exportCommunicationRetry: exportCommunicationRetry, exportExternalAsyncQuantity: exportExternalAsyncQuantity, daysToReservationImport: daysToReservationImport,
                includeSalesStatesOnAvailability: includeSalesStatesOnAvailability, useReservationTuristicTaxInformation: useReservationTuristicTaxInformation,
                reservationTuristicTaxes: reservationTuristicTaxes, useReservationOtherServicesInformation: useReservationOtherServicesInformation,
                reservationOtherServices: reservationOtherServices, bookingPMSReferenceType: bookingPMSReferenceType, fillAdultPrice: fillAdultPrice,
                fillChildPrice: fillChildPrice, usePaymentInformationInComments: usePaymentInformationInComments, timeOutConfirmationReservations: timeOutConfirmationReservations,
                useOccupancyBreakdown: useOccupancyBreakdown, useOccupancyBreakdownZeroAsPaxFree: useOccupancyBreakdownZeroAsPaxFree, classifierLevel: classifierLevel,
                entityApiUrl: entityApiUrl, entityApiUser: entityApiUser, entityApiPassword: entityApiPassword, entityApiHotelCode: entityApiHotelCode,
                actionWhenInvalidEntity: actionWhenInvalidEntity, useRoomRateMappings: useRoomRateMappings,
                apiProfileCommunicationUser: apiProfileCommunicationUser, apiProfileCommunicationPassword: apiProfileCommunicationPassword,
                apiProfileChannelHotelCode: apiProfileChannelHotelCode, apiProfileChannelHotelChainCode: apiProfileChannelHotelChainCode,
                useCancelReasonInformationInComments: useCancelReasonInformationInComments,
                askExternalClassifiersTimeOut: askExternalClassifiersTimeOut, specificPaymentMappingType: specificPaymentMappingType,
                planningSynchronizationTimeout: planningSyncronizationTimeout, confirmMappingsTimeout: ConfirmMappingsTimeOut,
                restrictionsMaxElementCount: restrictionsMaxElementCount, restrictionsMaxPeriodDaysCount: restrictionsMaxPeriodDaysCount, restrictionsTimeOut: restrictionsTimeOut,
                callerId: callerId, timeoutGetReservationsSummary: timeoutGetReservationsSummary,
                groupReferenceIntegration: groupReferenceIntegration, usePaymentReference: usePaymentReference, fillReservationGuests: fillReservationGuests);


            // Loads the subchannels of this relation from twnh_echs. Columns are read by position
            // as well. Indices 3 and 8 are literal null placeholders, and 23 and 24 hold the
            // tourist tax and other-services types.
            string q1 = @" SELECT echs_id, echs_code, echs_name, null htls_enti, echs_cori, 
   echs_schn, echs.echs_tax, echs.echs_ftax, 
 null htls_enna, echs.echs_intf, echs.echs_tise, echs.echs_tina, echs.echs_geml, 
 echs_offs, echs_fixp, echs_fhof, echs_foof, echs_chrp, echs_chof, echs_coof, echs_invp, echs_ihof, echs_ioof,  
 echs_ttax, echs_rosv 
 FROM twnh_echs echs 
 WHERE echh_id = :echh_id";

            // These queries run while the calling lookup may still be enumerating its own rows
            // through the same Session. The code relies on that session accepting nested reads.
            // The relation id is bound as raw bytes, which matches how echh_id is read at column
            // 0.
            foreach (IDataRecord recSub in Session.BrowseData(q1, ParameterCollection.Set("echh_id", e.HotelChannelRelationCode.Value.ToByteArray())))
            {
                Guid idSubChannel = new Guid((byte[])recSub.GetValue(0));
                // Columns 1 and 2 are read as required strings, and 4 and 5 may be null. Column 9
                // gives its first character as an invoice instruction, so it must be non-empty.
                // Columns 13 and 17–19 are tri-state: DBNull gives null, "1" gives true, and any
                // other text gives false. Columns 14–16 and 20–22 are nullable enums, and 6, 7,
                // 12, 23 and 24 must hold numbers.
                HotelChannelSubChannel subrsv = new HotelChannelSubChannel(idSubChannel, e.HotelChannelRelationCode.Value,
                    recSub.GetValue(4) == DBNull.Value ? null : recSub.GetString(4), recSub.GetValue(5) == DBNull.Value ? null : recSub.GetString(5),
                    recSub.GetString(1), recSub.GetString(2), (EHotelChannelTaxesType)((int)recSub.GetDecimal(6)),
                    (EHotelChannelTaxesType)((int)recSub.GetDecimal(7)),
                    (EInvoiceInstruction)recSub.GetString(9)[0],
                    recSub.GetValue(10) == DBNull.Value ? null : recSub.GetString(10), recSub.GetValue(11) == DBNull.Value ? null : recSub.GetString(11),
                    (EBookingGuestEmailIntegrationType)recSub.GetDecimal(12),
                    recSub.GetValue(13) != DBNull.Value ? (recSub.GetString(13) == "1" ? true : false) : (bool?)null,
                    recSub.GetValue(14) != DBNull.Value ? (EFixPriceType?)recSub.GetDecimal(14) : (EFixPriceType?)null,
                    recSub.GetValue(15) != DBNull.Value ? (EFixPriceType?)recSub.GetDecimal(15) : (EFixPriceType?)null,
                    recSub.GetValue(16) != DBNull.Value ? (EFixPriceType?)recSub.GetDecimal(16) : (EFixPriceType?)null,
                    recSub.GetValue(17) != DBNull.Value ? (recSub.GetString(17) == "1" ? true : false) : (bool?)null,
                    recSub.GetValue(18) != DBNull.Value ? (recSub.GetString(18) == "1" ? true : false) : (bool?)null,
                    recSub.GetValue(19) != DBNull.Value ? (recSub.GetString(19) == "1" ? true : false) : (bool?)null,
                    recSub.GetValue(20) != DBNull.Value ? (EPMSInvalidCheckPriceAction?)recSub.GetDecimal(20) : (EPMSInvalidCheckPriceAction?)null,
                    recSub.GetValue(21) != DBNull.Value ? (EPMSInvalidCheckPriceAction?)recSub.GetDecimal(21) : (EPMSInvalidCheckPriceAction?)null,
                    recSub.GetValue(22) != DBNull.Value ? (EPMSInvalidCheckPriceAction?)recSub.GetDecimal(22) : (EPMSInvalidCheckPriceAction?)null,
                    (EHotelChannelTaxesType)(recSub.GetDecimal(23)), (EHotelChannelTaxesType)(recSub.GetDecimal(24)));

                // The subchannel is added to the relation before its own lists are filled. Because
                // the list holds the same instance, the entries added below are visible through
                // e.SubChannels.
                e.SubChannels.Add(subrsv);

                string q2 = @"select NEWH_SSSP from TWNH_SCSP where ECHS_ID = :ECHS_ID";
                // A fresh list for each subchannel, so supplements loaded for one subchannel never
                // appear on another.
                subrsv.ReservationSupplements = new List<string>();

                // TWNH_SCSP links supplement codes to a subchannel through ECHS_ID. Each NEWH_SSSP
                // value is added in the order the database returns them.
                foreach (IDataRecord recSubChannelRelWithReservationSupplement in Session.BrowseData(q2, ParameterCollection.Set("ECHS_ID", idSubChannel.ToByteArray())))
                {
                    subrsv.ReservationSupplements.Add(recSubChannelRelWithReservationSupplement.GetString(0));                    

                }

                string q3 = @"select NEWH_FTAX from TWNH_ECFT where ECHS_ID = :ECHS_ID";
                e.SpecificFixedTaxes = new List<string>();

                foreach (IDataRecord recSubChannelRelWithFixedTaxes in Session.BrowseData(q3, ParameterCollection.Set("ECHS_ID", idSubChannel.ToByteArray())))
                {
                    // The fixed-tax codes found for this subchannel in TWNH_ECFT are added to the
                    // subchannel's own SpecificFixedTaxes.
                    subrsv.SpecificFixedTaxes.Add(recSubChannelRelWithFixedTaxes.GetString(0));
                }

                string q4 = @"select NEWH_OSRV from TWNH_ECRS where ECHS_ID = :ECHS_ID";
                e.SpecificReservationOtherServices = new List<string>();

                foreach (IDataRecord recSubChannelRelWithOtherServices in Session.BrowseData(q4, ParameterCollection.Set("ECHS_ID", idSubChannel.ToByteArray())))
                {
                    // The other-service codes from TWNH_ECRS for this subchannel go to the
                    // subchannel's SpecificReservationOtherServices.
                    subrsv.SpecificReservationOtherServices.Add(recSubChannelRelWithOtherServices.GetString(0));
                }
            }
            // Entity filters are grouped by filter type, and the values of each type come from
            // twnh_efil. Each type may appear only once. A second twnh_ecef row with the same
            // ecef_type makes Dictionary.Add throw, and the exception leaves this method.
            var entityFilters = new Dictionary<EEntityFilterType, List<string>>();
            string q11 = @" select ecef_id, ecef_type from twnh_ecef ecef where ecef.echh_id = :echh_id ";
            string q21 = @" select efil_valu from  twnh_efil efil where efil.ecef_id = :ecef_id ";
            List<string> efilterValues = null;

            foreach (IDataRecord recEfilter in Session.BrowseData(q11, ParameterCollection.Set("echh_id", e.HotelChannelRelationCode.Value.ToByteArray())))
            {
                Guid id_ecef = new Guid((byte[])recEfilter.GetValue(0));
                
                // A new value list is created for each filter and placed in the dictionary before
                // it is filled. The dictionary entry and efilterValues are the same reference, so
                // the inner loop fills the stored list.
                efilterValues = new List<string>();
                entityFilters.Add((EEntityFilterType)((int)recEfilter.GetDecimal(1)), efilterValues);

                // Values are looked up by the ecef_id of the current filter row. A filter with no
                // efil rows still appears in the dictionary with an empty list.
                foreach (IDataRecord efil in Session.BrowseData(q21, ParameterCollection.Set("ecef_id", id_ecef.ToByteArray())))
                    efilterValues.Add(efil.GetString(0));

            }

            // When no filter rows exist, EntityFilters keeps its default null instead of an empty
            // dictionary. Readers must treat null as "no entity filters".
            if (entityFilters.Any())
                e.EntityFilters = entityFilters;

            // Agency filters repeat the entity-filter layout with twnh_ecaf and twnh_afil. They
            // follow the same duplicate-type rule and leave the property null when there are no
            // rows.
            var agencyFilters = new Dictionary<EAgencyFilterType, List<string>>();
            string q12 = @" select ecaf_id, ecaf_type from twnh_ecaf ecaf where ecaf.echh_id = :echh_id ";
            string q22 = @" select afil_valu from  twnh_afil afil where afil.ecaf_id = :ecaf_id ";

            List<string> afilterValues = null;
            foreach (IDataRecord recAfilter in Session.BrowseData(q12, ParameterCollection.Set("echh_id", e.HotelChannelRelationCode.Value.ToByteArray())))
            {
                Guid id_ecaf = new Guid((byte[])recAfilter.GetValue(0));

                afilterValues = new List<string>();
                agencyFilters.Add((EAgencyFilterType)((int)recAfilter.GetDecimal(1)), afilterValues);

                foreach (IDataRecord afil in Session.BrowseData(q22, ParameterCollection.Set("ecaf_id", id_ecaf.ToByteArray())))
                    afilterValues.Add(afil.GetString(0));

            }
            // AgencyFilters is assigned only when at least one agency filter type was found;
            // otherwise it stays null.
            if (agencyFilters.Any())
                e.AgencyFilters = agencyFilters;

            // Holds one URL per EUrlType from TWNH_ECUR. Two rows with the same type would make
            // Dictionary.Add throw, the same as with the filters.
            var urlCollection = new Dictionary<EUrlType, string>();
            string q13 = @"select ECUR_TYPE, ECUR_URL from TWNH_ECUR where ECHH_ID = :ECHH_ID";

            foreach (IDataRecord recUrl in Session.BrowseData(q13, ParameterCollection.Set("echh_id", e.HotelChannelRelationCode.Value.ToByteArray())))
            {
                
                urlCollection.Add((EUrlType)((int)recUrl.GetDecimal(0)), recUrl.GetString(1));
            }
            // SpecificUrls stays null unless at least one URL row exists.
            if (urlCollection.Any())
                e.SpecificUrls = urlCollection;


            // Supplements stored directly on the relation, keyed by ECHH_ID, as opposed to the
            // per-subchannel TWNH_SCSP rows. The list is replaced, so it contains exactly the rows
            // found.
            string q14 = @"select NEWH_SSSP from TWNH_ECSP where ECHH_ID = :ECHH_ID";
            e.ReservationSupplements = new List<string>();

            foreach (IDataRecord recChannelRelWithReservationSupplement in Session.BrowseData(q14, ParameterCollection.Set("echh_id", e.HotelChannelRelationCode.Value.ToByteArray())))
            {
                e.ReservationSupplements.Add(recChannelRelWithReservationSupplement.GetString(0));

            }

            string q15 = @"select NEWH_FTAX from TWNH_ECFT where ECHH_ID = :ECHH_ID";
            // Relation-level fixed-tax codes are loaded whatever FixedTaxes holds. Save writes
            // them back only when FixedTaxes is Specifics.
            e.SpecificFixedTaxes = new List<string>();

            foreach (IDataRecord recChannelRelWithFixedTaxes in Session.BrowseData(q15, ParameterCollection.Set("echh_id", e.HotelChannelRelationCode.Value.ToByteArray())))
            {
                e.SpecificFixedTaxes.Add(recChannelRelWithFixedTaxes.GetString(0));
            }

            string q16 = @"select NEWH_OSRV from TWNH_ECRS where ECHH_ID = :ECHH_ID";
            // Relation-level other-service codes, replaced with exactly the TWNH_ECRS rows for
            // this ECHH_ID.
            e.SpecificReservationOtherServices = new List<string>();

            foreach (IDataRecord recChannelRelWithOtherServices in Session.BrowseData(q16, ParameterCollection.Set("echh_id", e.HotelChannelRelationCode.Value.ToByteArray())))
            {
                e.SpecificReservationOtherServices.Add(recChannelRelWithOtherServices.GetString(0));
            }


            // Reads expo_days from TWNH_ECLG into LogExportDays. With several rows the last one
            // read wins. With no rows the property stays null, and a DBNull value also gives null.
            string q17 = "select expo_days from TWNH_ECLG where ECHH_ID = :ECHH_ID";

            foreach (IDataRecord recChannelLog in Session.BrowseData(q17, ParameterCollection.Set("echh_id", e.HotelChannelRelationCode.Value.ToByteArray())))
            {
                e.LogExportDays = recChannelLog.GetValue(0) != DBNull.Value ? (int?)recChannelLog.GetDecimal(0) : null;
            }

            // The object returned holds the row values and every child collection filled above.
            // The filter and URL dictionaries are null when empty; the lists are empty.
            return e;
        }


        /// <summary>
        /// Returns every relation whose htls_acti is '1', whatever its service assignment. On any
        /// exception the list is cleared and the error is logged, so a failure and "no active
        /// channels" both give an empty list.
        /// </summary>
        public static List<HotelChannel> GetActiveHotels()
        {

            string q1 = _selectHotel + " AND (echh.htls_acti = '1')";

            List<HotelChannel> hotelChannels = new List<HotelChannel>();
            using (Session.DoOpen())
            {
                try
                {
                    foreach (IDataRecord rec in Session.BrowseData(q1))
                    {
                        hotelChannels.Add(GetHotelChannelFromRec(rec));
                    }
                }
                catch (Exception ex)
                {
                    // Clear drops rows already loaded before the failing one, so callers never get
                    // a partial list.
                    hotelChannels.Clear();
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }
            }


            return hotelChannels;
        }

        /// <summary>
        /// Selects active relations assigned to one reservation service through twnh_svhh. A
        /// non-empty id binds :serv_id and keeps only relations linked to that service. A null or
        /// empty id keeps relations whose outer-joined SERV_ID is null, meaning those with no svhh
        /// row or a null SERV_ID. Errors give an empty list, as in GetActiveHotels.
        /// </summary>
        public static List<HotelChannel> GetActiveHotelsByReservationServiceIdentifier(string serviceIdentifier)
        {
            // ",twnh_svhh svhh" is spliced between the FROM list and the WHERE clause. That works
            // because _selectFromHotel ends with its table list. The (+) marker makes svhh the
            // optional side of the join.
            string q1 = _selectFromHotel + " ,twnh_svhh svhh " + _selectWhereHotel + "  AND echh.echh_id = svhh.echh_id(+)  AND (echh.htls_acti = :acti)";
            // The active flag is bound as a parameter here instead of the literal '1' used
            // elsewhere, with the same effect.
            ParameterCollection parameters = ParameterCollection.Set("acti", "1");
            // Example: "S1" adds "and svhh.SERV_ID = :serv_id" bound to "S1", while "" adds
            // "SERV_ID IS NULL" and binds nothing more.
            if (!string.IsNullOrEmpty(serviceIdentifier))
            {
                q1 += " and svhh.SERV_ID = :serv_id";
                parameters.Add("serv_id", serviceIdentifier);
            }
            else
                q1 += " and SVHH.SERV_ID IS NULL";
            List<HotelChannel> hotelChannels = new List<HotelChannel>();
            using (Session.DoOpen())
            {
                try
                {
                    foreach (IDataRecord rec in Session.BrowseData(q1, parameters))
                    {
                        hotelChannels.Add(GetHotelChannelFromRec(rec));
                    }
                }
                catch (Exception ex)
                {
                    hotelChannels.Clear();
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }
            }


            return hotelChannels;
        }

        /// <summary>
        /// The same selection as the reservation variant, but service assignment comes from
        /// twnh_svhhex. A relation can therefore belong to different reservation and export
        /// services.
        /// </summary>
        public static List<HotelChannel> GetActiveHotelsByExportServiceIdentifier(string serviceIdentifier)
        {
            // Outer-joins twnh_svhhex on echh_id so that relations without an export service row
            // still appear for the IS NULL branch.
            string q1 = _selectFromHotel + " ,twnh_svhhex svhhex " + _selectWhereHotel + "  AND echh.echh_id = svhhex.echh_id(+)  AND (echh.htls_acti = :acti)";
            ParameterCollection parameters = ParameterCollection.Set("acti", "1");
            if (!string.IsNullOrEmpty(serviceIdentifier))
            {
                q1 += " and svhhex.SERV_ID = :serv_id";
                parameters.Add("serv_id", serviceIdentifier);
            }
            else
                q1 += " and svhhex.SERV_ID IS NULL";
            List<HotelChannel> hotelChannels = new List<HotelChannel>();
            using (Session.DoOpen())
            {
                try
                {
                    foreach (IDataRecord rec in Session.BrowseData(q1, parameters))
                    {
                        hotelChannels.Add(GetHotelChannelFromRec(rec));
                    }
                }
                catch (Exception ex)
                {
                    hotelChannels.Clear();
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }
            }


            return hotelChannels;
        }

        /// <summary>
        /// Classifier services are assigned per hotel. twnh_svho joins on hote_id, so every active
        /// channel relation of a hotel follows the service of that hotel.
        /// </summary>
        public static List<HotelChannel> GetActiveHotelsByClassifiersServiceIdentifier(string serviceIdentifier)
        {
            // Because the join is on hote_id, two relations of one hotel both match or both fail
            // the SERV_ID test.
            string q1 = _selectFromHotel + " ,twnh_svho svho " + _selectWhereHotel + "  AND echh.hote_id = svho.hote_id(+)  AND (echh.htls_acti = :acti)";
            ParameterCollection parameters = ParameterCollection.Set("acti", "1");
            if (!string.IsNullOrEmpty(serviceIdentifier))
            {
                q1 += " and svho.SERV_ID = :serv_id";
                parameters.Add("serv_id", serviceIdentifier);
            }
            else
                q1 += " and svho.SERV_ID IS NULL";
            List<HotelChannel> hotelChannels = new List<HotelChannel>();
            using (Session.DoOpen())
            {
                try
                {
                    foreach (IDataRecord rec in Session.BrowseData(q1, parameters))
                    {
                        hotelChannels.Add(GetHotelChannelFromRec(rec));
                    }
                }
                catch (Exception ex)
                {
                    hotelChannels.Clear();
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }
            }


            return hotelChannels;
        }

        /// <summary>
        /// Returns the active relations of one hotel code, one per channel row found. Errors are
        /// logged and give an empty list.
        /// </summary>
        public static List<HotelChannel> GetActiveHotelsByHotelCode(string hotelCode)
        {
            const string q1 = _selectHotel + " AND (echh.htls_acti = '1') AND (hote.hote_code = :hote_code)";

            List<HotelChannel> hotelChannels = new List<HotelChannel>();
            using (Session.DoOpen())
            {
                try
                {
                    foreach (IDataRecord rec in Session.BrowseData(q1, ParameterCollection.Set("hote_code", hotelCode)))
                    {
                        hotelChannels.Add(GetHotelChannelFromRec(rec));
                    }
                }
                catch (Exception ex)
                {
                    hotelChannels.Clear();
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }
            }


            return hotelChannels;
        }

        /// <summary>
        /// Returns the relation for one hotel code and channel type, or null. If several rows
        /// match, the last one read wins. If none match, or any exception occurs, the result is
        /// null and the error is logged. The active flag is not checked.
        /// </summary>
        public static HotelChannel GetHotelData(string hotelCode, EChannelType channelType)
        {
            HotelChannel e = null;
            using (Session.DoOpen())
            {
                try
                {
                    string q1 = _selectHotel + @" and echh.echn_code = :echn_code 
 and HOTE.HOTE_CODE = :hote_code ";
                    // The channel type is bound as its int value, which matches the decimal
                    // echn_code column compared in the query.
                    foreach (IDataRecord rec in Session.BrowseData(q1, ParameterCollection.Set("echn_code", (int)channelType).Add("hote_code", hotelCode)))
                    {
                        e = GetHotelChannelFromRec(rec);
                    }
                }
                catch (Exception ex)
                {
                    e = null;
                    CommonTraceLog.GeneralLog.TraceError(ex);
                }
                return e;
            }
        }

        /// <summary>
        /// Finds the active relation a channel identifies by its own hotel code, optionally
        /// narrowed by user and password. The Specified flags decide whether each filter is added,
        /// independent of the values. Passing true with a null value binds null, and an SQL
        /// equality with NULL matches no row, so the result is null. Unlike the other lookups, a
        /// failure is logged and then rethrown wrapped in DatabaseException.
        /// </summary>
        public static HotelChannel GetHotelDataByChannelData(bool channelUserSpecified, string channelUser, bool channelPasswordSpecified, string channelPassword, string channelHotelCode, EChannelType channelType)
        {
            HotelChannel e = null;
            using (Session.DoOpen())
            {
                try
                {
                    // echn_htls is the hotel code on the channel side, stored as ChannelHotelCode,
                    // and htls_acti = '1' limits the search to active relations.
                    string q1 = _selectHotel + @" and echh.echn_code = :echn_code  and echn_htls = :echn_htls and htls_acti = '1' ";
                    var paramColl = ParameterCollection.Set("echn_code", (int)channelType).Add("echn_htls", channelHotelCode);

                    if (channelUserSpecified)
                    {
                        q1 += " and echn_user = :echn_user ";
                        paramColl.Add("echn_user", channelUser);
                    }

                    if (channelPasswordSpecified)
                    {
                        q1 += " and echn_pass = :echn_pass ";
                        paramColl.Add("echn_pass", channelPassword);
                    }

                    // If more than one row survives the filters, the last one read is returned.
                    foreach (IDataRecord rec in Session.BrowseData(q1, paramColl))
                    {
                        e = GetHotelChannelFromRec(rec);
                    }
                }
                catch (Exception ex)
                {
                    e = null;
                    CommonTraceLog.GeneralLog.TraceError(ex);
                    throw new ExternalChannel.CHNExceptions.DatabaseException(ex.Message, ex);
                }
                return e;
            }
        }

        /// <summary>
        /// Looks up a relation by its Guid key, active or not. There is no try/catch, so database
        /// and mapping errors reach the caller. The result is null when no row matches.
        /// </summary>
        public static HotelChannel GetByHotelChannelCode(Guid hotelChannelRelationCode)
        {
            HotelChannel e = null;
            using (Session.DoOpen())
            {
                string q1 = _selectHotel + @" AND echh.echh_id = :echh_id";
                foreach (IDataRecord rec in Session.BrowseData(q1, ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray())))
                {
                    e = GetHotelChannelFromRec(rec);
                }
            }
            return e;
        }

        /// <summary>
        /// Looks up by the short text id that Save generates when none is set. Active and inactive
        /// relations both match, and exceptions propagate.
        /// </summary>
        public static HotelChannel GetByHotelChannelRelationShortID(string hotelChannelRelationShortID)
        {
            HotelChannel e = null;
            using (Session.DoOpen())
            {
                string q1 = _selectHotel + @" AND echh.echh_unic = :echh_unic";
                foreach (IDataRecord rec in Session.BrowseData(q1, ParameterCollection.Set("echh_unic", hotelChannelRelationShortID)))
                {
                    e = GetHotelChannelFromRec(rec);
                }
            }
            return e;
        }

        /// <summary>
        /// Finds the relation linked to a booking channel Guid stored in echh_cloud. The loop stops
        /// after the first row. The query has no ORDER BY, so if several relations share the id,
        /// the database decides which one is returned.
        /// </summary>
        public static HotelChannel GetByBookingChannelId(Guid bookingChannelId)
        {
            HotelChannel e = null;
            using (Session.DoOpen())
            {
                string q1 = _selectHotel + @" AND echh.echh_cloud = :echh_cloud";
                foreach (IDataRecord rec in Session.BrowseData(q1, ParameterCollection.Set("echh_cloud", bookingChannelId.ToByteArray())))
                {
                    e = GetHotelChannelFromRec(rec);
                    break;
                }
            }

            return e;
        }

        /// <summary>
        /// A shared runner for the admin lookups. str must declare :grup_id, :htls_code and
        /// :echn_code, which are bound from the group Guid bytes, the hotel code and the channel
        /// type as an int. Only the first row is used. Errors are logged and give null.
        /// </summary>
        public static HotelChannel GetByHotelAdminExternalChannelCode(string str, Guid groupId, string hotelCode, EChannelType extenalChannelCode)
        {
            HotelChannel e = null;
            using (Session.DoOpen())
            {
                try
                {
                    foreach (IDataRecord rec in Session.BrowseData(str,
                        ParameterCollection.Set("grup_id", groupId.ToByteArray()).Add("htls_code", hotelCode).Add("echn_code", (int)extenalChannelCode)))
                    {
                        e = GetHotelChannelFromRec(rec);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError(ex);
                    e = null;
                }
            }
            return e;
        }

        /// <summary>
        /// Uses the admin query with htls_acti = '1' appended. Both parts are constants, so the
        /// concatenation is done at compile time.
        /// </summary>
        public static HotelChannel GetByHotelAdminExternalChannelCodeActive(Guid groupId, string hotelCode, EChannelType extenalChannelCode)
        {
            const string str = _strGetByHotelAdminExternalChannelCode + @"    AND echh.htls_acti = '1' ";
            return GetByHotelAdminExternalChannelCode(str, groupId, hotelCode, extenalChannelCode);
        }

        /// <summary>
        /// The same admin lookup without the active filter, so inactive relations of active hotels
        /// are returned too.
        /// </summary>
        public static HotelChannel GetByHotelAdminExternalChannelCode(Guid groupId, string hotelCode, EChannelType extenalChannelCode)
        {
            const string str = _strGetByHotelAdminExternalChannelCode;

            return GetByHotelAdminExternalChannelCode(str, groupId, hotelCode, extenalChannelCode);
        }

        /// <summary>
        /// Joins TWNH_ECHN and compares its echn_name with the bound :echn_code value, still
        /// restricted to active relations of active hotels. The three parameters passed are the
        /// same as for the code-based lookup.
        /// </summary>
        public static HotelChannel GetByHotelAdminExternalChannelNameActive(Guid groupId, string hotelCode, EChannelType extenalChannelCode)
        {
            const string str = _selectFromHotel +
@", TWNH_ECHN echn " +
@" WHERE hote.GRUP_ID = :grup_id
    AND grup.grup_id = hote.grup_id
    AND hote.HOTE_STAT = '1'
    AND hote.HOTE_ID = ECHH.HOTE_ID
    AND hote.HOTE_CODE = :htls_code
    AND ECHH.ECHN_CODE = echn.echn_code
    AND echn.echn_name = :echn_code
    AND echh.htls_acti = '1' ";
            return GetByHotelAdminExternalChannelCode(str, groupId, hotelCode, extenalChannelCode);
        }

        /// <summary>
        /// Leaves every member at its field initializer. In particular DaysToExport and
        /// DaysToReservationImport stay 0, because the GeneralConfiguration fallbacks are applied
        /// only in the full constructor. The export and import helpers then give a single-day
        /// window. HotelChannelRelationCode stays null until Save assigns one.
        /// </summary>
        public HotelChannel()
        {
        }

        /// <summary>
        /// Copies every argument into its property. The only derived values are the two day counts,
        /// which fall back to GeneralConfiguration. Parameter and property names do not always
        /// match: actionWhenReservationPriceError goes to ActionWhenPriceReservationError and
        /// fastbookingExportType to AvailabilityExportType. The child lists, dictionaries and
        /// LogExportDays are not set here; GetHotelChannelFromRec fills them after construction.
        /// </summary>
        public HotelChannel(Guid? hotelChannelRelationCode, EChannelType channelType, Guid hotelId, string hotelCode, string hotelName,
            string communicationUser, string communicationPassword, string channelHotelCode, string channelHotelName, string hotelMails,
            string languageCode, string dateFormat, bool reservationPull, string exportRestrictions, double? daysToExport,
            bool makeCopyOnExport, EExportAvailabilityType exportAvailability, bool exportPrices, EHotelType hotelType,
            string cloudEndPoint, string cloudUser, string cloudPassword,
            string wsAlmeVoGroupAdministratorUser, string wsAlmeVoGroupAdministratorPassword,
            bool active, bool exportClassifiers, string externalEndPoint, string channelHotelChainCode, string channelHotelChainName,
            EUseReservationOrigin useReservationMarketSegment, EUseReservationOrigin useReservationMarketOrigin,
            EActionWhenPriceError actionWhenReservationPriceError, EActionWhenTotalPriceError actionWhenReservationTotalPriceError,
            Guid? bookingChannelId, string externalTwoWayEndPoint, string priceRate, string priceRateName, string allotment, string allotmentName,
            string hotelChannelDescription, string hotelChannelRelationShortID, Guid? bookingChannelParentId,
            EBookingVoucherType bookingVoucherType, bool reviewExpress, EReviewExpressType reviewExpressType,
            EHotelChannelTaxesType taxes, EHotelChannelTaxesType fixedTaxes, string urlBookingEngine, bool offShorePricesWhenApply,
            string agency, string agencyName,
            bool changeAvailabilityExportPrice, bool changeAvailabilityExportRestrictions, bool changePricesExportAvailabilty,
            bool changePricesExportRestrictions, bool changeRestrictionsExportPrices, bool changeRestrictionsExportAvailability,
            string groupCode, string groupPassword, ETwoWayVersion twoWayVersion, ETwoWayMessageVersion twoWayMessageVersion, DateTime? activationDate,
            EBookingTravelAgencyIntegrationType travelAgencyIntegrationType, EBookingCompanyIntegrationType companyIntegrationType,
            bool reservationSyncPush, bool reservationAsyncPush, EBookingChannelPaymentsIntegrationType paymentsIntegrationType,
            string defaultPMSPaymentCode, string defaultPMSPaymentName, string defaultPMSPaymentSectionCode, string defaultPMSPaymentSectionName,
            string defaultPMSPaymentAnnulCode, string defaultPMSPaymentAnnulName,
            bool multipleReservationAsGroup, EConfirmationState reservationConfirmationState, EExpediaExportPriceType exportPriceType,
            EExpediaExportLOSType exportLOSType, EBookingOfferIntegrationType bookingOfferIntegrationType,
            bool creditCardMapingDefaultIfNoExist, bool roomRateMapingDefaultIfNoExist, bool roomRateMapingGeneralIfNoExist,
            EActionWhenModifyWithoutInsert actionWhenModifyWithoutInsert, bool includeDayUseOnAvailability, EBookingGroupIntegrationType groupIntegrationType,
            string reservationDefaultAttentionCode, string reservationDefaultAttentionName, EAttentionMappingType attentionMappingType,
            ESynchronizationType syncType, string marketOriginCode, string marketOriginName, string marketSegmentCode, string marketSegmentName,
            ESegmentMappingType segmentMappingType, EUseAdditionals useAdditionals, EActionWhenInvalidTaxInformed actionWhenInvalidTaxInformed,
            EActionWhenNoPricesInformed actionWhenNoPricesInformed, EFastbookingExportType fastbookingExportType, EOriginMappingType originMappingType,
            EAccountType? defaultPMSPaymentAccountType, int? maxAvailElementCount, int? maxPriceElementCount, int? availabilityTimeOut,
            int? priceTimeOut, int? classifiersTimeOut, int? mappingTimeOut, int? pullReservationsTimeOut, int? pullRetrieveReservationsCount,
            EUseReservationTaxInformation useReservationTaxInformation, EUseReservationTaxInformation useReservationFixedTaxInformation,
            EBookingGuestDocumentIntegrationType guestDocumentIntegrationType, string defaultGuestDocumentType, string defaultGuestDocumentNumber,
            EBookingCreditCardIntegrationType creditCardIntegrationType, EBookingCompanyIntegrationType representativeCorporationIntegrationType,
            EBookingGuestEmailIntegrationType emailIntegrationType, EActionWhenPMSDataValidationError actionWhenPMSDataValidationError,
            EFixPriceType? fixReservationPriceType, EParityRateChannelType parityRateChannelType,
            int? availabilityMaxPeriodDaysCount, int? priceMaxPeriodDaysCount, int? exportCommunicationRetry, int? exportExternalAsyncQuantity,
            double? daysToReservationImport, bool includeSalesStatesOnAvailability,
            EUseReservationTaxInformation useReservationTuristicTaxInformation, EHotelChannelTaxesType reservationTuristicTaxes,
            EUseReservationTaxInformation useReservationOtherServicesInformation, EHotelChannelTaxesType reservationOtherServices,
            EBookingPMSReferenceType bookingPMSReferenceType, decimal? fillAdultPrice, decimal? fillChildPrice,
            EUsePaymentInformationInComments usePaymentInformationInComments, int? timeOutConfirmationReservations,
            EUseOccupancyBreakdown useOccupancyBreakdown, bool useOccupancyBreakdownZeroAsPaxFree, EClassifierLevel classifierLevel,
            string entityApiUrl, string entityApiUser, string entityApiPassword, string entityApiHotelCode,
            EActionWhenInvalidEntity actionWhenInvalidEntity, EUseRoomRateMappings useRoomRateMappings,
            string apiProfileCommunicationUser, string apiProfileCommunicationPassword, string apiProfileChannelHotelCode, string apiProfileChannelHotelChainCode,
            EUseCancelReasonInformationInComments useCancelReasonInformationInComments, int? askExternalClassifiersTimeOut,
            ESpecificPaymentMappingType specificPaymentMappingType, int? planningSynchronizationTimeout, int? confirmMappingsTimeout,
            int? restrictionsMaxElementCount, int? restrictionsMaxPeriodDaysCount, int? restrictionsTimeOut, string callerId,
            int? timeoutGetReservationsSummary, EGroupReferenceIntegration groupReferenceIntegration, EUsePaymentReference usePaymentReference,
            bool fillReservationGuests)
        {
            this.HotelChannelRelationCode = hotelChannelRelationCode;
            this.ChannelType = channelType;
            this.HotelId = hotelId;
            this.HotelCode = hotelCode;
            this.HotelName = hotelName;
            this.CommunicationUser = communicationUser;
            this.CommunicationPassword = communicationPassword;
            this.ChannelHotelCode = channelHotelCode;
            this.ChannelHotelName = channelHotelName;
            this.HotelMails = hotelMails;
            // LanguageCode takes the languageCode passed in.
            this.LanguageCode = languageCode;
            this.DateFormat = dateFormat;
            this.ReservationPull = reservationPull;
            this.ExportRestrictions = exportRestrictions;
            // Example: with expo_days null and GeneralConfiguration.DaysToExport at 30, the object
            // gets 30, while a stored 14 stays 14. Save then writes the resolved number, so after
            // one save the fallback is stored in expo_days.
            this.DaysToExport = daysToExport ?? GeneralConfiguration.DaysToExport;
            this.MakeCopyOnExport = makeCopyOnExport;
            this.ExportAvailability = exportAvailability;
            this.ExportPrices = exportPrices;
            this.HotelType = hotelType;
            this.CloudEndPoint = cloudEndPoint;
            this.CloudUser = cloudUser;
            this.CloudPassword = cloudPassword;
            this.WSAlmeVoGroupAdministratorUser = wsAlmeVoGroupAdministratorUser;
            this.WSAlmeVoGroupAdministratorPassword = wsAlmeVoGroupAdministratorPassword;
            this.Active = active;
            this.ExportClassifiers = exportClassifiers;
            this.ExternalEndPoint = externalEndPoint;
            this.ChannelHotelChainCode = channelHotelChainCode;
            this.ChannelHotelChainName = channelHotelChainName;
            this.UseReservationMarketSegment = useReservationMarketSegment;
            this.UseReservationMarketOrigin = useReservationMarketOrigin;
            this.ActionWhenPriceReservationError = actionWhenReservationPriceError;
            this.ActionWhenReservationTotalPriceError = actionWhenReservationTotalPriceError;
            this.BookingChannelId = bookingChannelId;
            this.ExternalTwoWayEndPoint = externalTwoWayEndPoint;
            this.PriceRate = priceRate;
            this.PriceRateName = priceRateName;
            this.Allotment = allotment;
            this.AllotmentName = allotmentName;
            this.HotelChannelDescription = hotelChannelDescription;
            this.HotelChannelRelationShortID = hotelChannelRelationShortID;
            this.BookingChannelParentId = bookingChannelParentId;
            this.BookingVoucherType = bookingVoucherType;
            this.ReviewExpress = reviewExpress;
            this.ReviewExpressType = reviewExpressType;
            this.Taxes = taxes;
            this.FixedTaxes = fixedTaxes;
            this.UrlBookingEngine = urlBookingEngine;
            this.OffShorePricesWhenApply = offShorePricesWhenApply;
            this.Agency = agency;
            this.AgencyName = agencyName;
            this.ChangeAvailabilityExportPrice = changeAvailabilityExportPrice;
            this.ChangeAvailabilityExportRestrictions = changeAvailabilityExportRestrictions;
            this.ChangePricesExportAvailabilty = changePricesExportAvailabilty;
            this.ChangePricesExportRestrictions = changePricesExportRestrictions;
            this.ChangeRestrictionsExportPrices = changeRestrictionsExportPrices;
            this.ChangeRestrictionsExportAvailability = changeRestrictionsExportAvailability;
            this.GroupCode = groupCode;
            this.GroupPassword = groupPassword;
            this.TwoWayVersion = twoWayVersion;
            this.TwoWayMessageVersion = twoWayMessageVersion;
            this.ActivationDate = activationDate;
            this.TravelAgencyIntegrationType = travelAgencyIntegrationType;
            this.CompanyIntegrationType = companyIntegrationType;
            this.ReservationSyncPush = reservationSyncPush;
            this.ReservationAsyncPush = reservationAsyncPush;
            this.PaymentsIntegrationType = paymentsIntegrationType;
            this.DefaultPMSPaymentCode = defaultPMSPaymentCode;
            this.DefaultPMSPaymentName = defaultPMSPaymentName;
            this.DefaultPMSPaymentSectionCode = defaultPMSPaymentSectionCode;
            this.DefaultPMSPaymentSectionName = defaultPMSPaymentSectionName;
            this.DefaultPMSPaymentAnnulCode = defaultPMSPaymentAnnulCode;
            this.DefaultPMSPaymentAnnulName = defaultPMSPaymentAnnulName;
            this.MultipleReservationAsGroup = multipleReservationAsGroup;
            this.ReservationConfirmationState = reservationConfirmationState;
            this.ExportPriceType = exportPriceType;
            this.ExportLOSType = exportLOSType;
            this.BookingOfferIntegrationType = bookingOfferIntegrationType;
            this.CreditCardMapingDefaultIfNoExist = creditCardMapingDefaultIfNoExist;
            this.RoomRateMapingDefaultIfNoExist = roomRateMapingDefaultIfNoExist;
            this.RoomRateMapingGeneralIfNoExist = roomRateMapingGeneralIfNoExist;
            this.ActionWhenModifyWithoutInsert = actionWhenModifyWithoutInsert;
            this.IncludeDayUseOnAvailability = includeDayUseOnAvailability;
            this.GroupIntegrationType = groupIntegrationType;
            this.ReservationDefaultAttentionCode = reservationDefaultAttentionCode;
            this.ReservationDefaultAttentionName = reservationDefaultAttentionName;
            this.AttentionMappingType = attentionMappingType;
            this.SyncType = syncType;
            this.MarketOriginCode = marketOriginCode;
            this.MarketOriginName = marketOriginName;
            this.MarketSegmentCode = marketSegmentCode;
            this.MarketSegmentName = marketSegmentName;
            this.SegmentMappingType = segmentMappingType;
            this.UseAdditionals = useAdditionals;
            this.ActionWhenInvalidTaxInformed = actionWhenInvalidTaxInformed;
            this.ActionWhenNoPricesInformed = actionWhenNoPricesInformed;
            this.AvailabilityExportType = fastbookingExportType;
            this.OriginMappingType = originMappingType;
            this.DefaultPMSPaymentAccountType = defaultPMSPaymentAccountType;
            this.MaxAvailElementCount = maxAvailElementCount;
            this.MaxPriceElementCount = maxPriceElementCount;
            this.AvailabilityTimeOut = availabilityTimeOut;
            this.PriceTimeOut = priceTimeOut;
            this.ClassifiersTimeOut = classifiersTimeOut;
            this.MappingsTimeOut = mappingTimeOut;
            this.PullReservationsTimeOut = pullReservationsTimeOut;
            this.PullRetrieveReservationsCount = pullRetrieveReservationsCount;
            this.UseReservationTaxInformation = useReservationTaxInformation;
            this.UseReservationFixedTaxInformation = useReservationFixedTaxInformation;
            this.GuestDocumentIntegrationType = guestDocumentIntegrationType;
            this.DefaultGuestDocumentType = defaultGuestDocumentType;
            this.DefaultGuestDocumentNumber = defaultGuestDocumentNumber;
            this.CreditCardIntegrationType = creditCardIntegrationType;
            this.RepresentativeCorporationIntegrationType = representativeCorporationIntegrationType;
            this.EmailIntegrationType = emailIntegrationType;
            this.ActionWhenPMSDataValidationError = actionWhenPMSDataValidationError;
            this.FixReservationPriceType = fixReservationPriceType;
            this.ParityRateChannelType = parityRateChannelType;
            this.AvailabilityMaxPeriodDaysCount = availabilityMaxPeriodDaysCount;
            this.PriceMaxPeriodDaysCount = priceMaxPeriodDaysCount;
            this.ExportCommunicationRetry = exportCommunicationRetry;
            this.ExportExternalAsyncQuantity = exportExternalAsyncQuantity;
            // The same fallback for the import window. A null impo_days takes
            // GeneralConfiguration.DaysToReservationImport, and Save writes the resolved value to
            // impo_days.
            this.DaysToReservationImport = daysToReservationImport ?? GeneralConfiguration.DaysToReservationImport;
            this.IncludeSalesStatesOnAvailability = includeSalesStatesOnAvailability;
            this.UseReservationTuristicTaxInformation = useReservationTuristicTaxInformation;
            this.ReservationTuristicTaxes = reservationTuristicTaxes;
            this.UseReservationOtherServicesInformation = useReservationOtherServicesInformation;
            this.ReservationOtherServices = reservationOtherServices;
            this.BookingPMSReferenceType = bookingPMSReferenceType;
            this.FillAdultPrice = fillAdultPrice;
            this.FillChildPrice = fillChildPrice;
            this.UsePaymentInformationInComments = usePaymentInformationInComments;
            this.TimeOutConfirmationReservations = timeOutConfirmationReservations;
            this.UseOccupancyBreakdown = useOccupancyBreakdown;
            this.UseOccupancyBreakdownZeroAsPaxFree = useOccupancyBreakdownZeroAsPaxFree;
            this.ClassifierLevel = classifierLevel;
            this.EntityApiUrl = entityApiUrl;
            this.EntityApiUser = entityApiUser;
            this.EntityApiPassword = entityApiPassword;
            this.EntityApiHotelCode = entityApiHotelCode;
            this.ActionWhenInvalidEntity = actionWhenInvalidEntity;
            this.UseRoomRateMappings = useRoomRateMappings;
            this.APIProfileCommunicationUser = apiProfileCommunicationUser;
            this.APIProfileCommunicationPassword = apiProfileCommunicationPassword;
            this.APIProfileChannelHotelCode = apiProfileChannelHotelCode;
            this.APIProfileChannelHotelChainCode = apiProfileChannelHotelChainCode;
            this.UseCancelReasonInformationInComments = useCancelReasonInformationInComments;
            this.AskExternalClassifiersTimeOut = askExternalClassifiersTimeOut;
            this.SpecificPaymentMappingType = specificPaymentMappingType;
            this.PlanningSynchronizationTimeOut = planningSynchronizationTimeout;
            this.ConfirmMappingsTimeout = confirmMappingsTimeout;
            this.RestrictionsMaxElementCount = restrictionsMaxElementCount;
            this.RestrictionsMaxPeriodDaysCount = restrictionsMaxPeriodDaysCount;
            this.RestrictionsTimeOut = restrictionsTimeOut;
            this.CallerId = callerId;
            this.TimeoutGetReservationsSummary = timeoutGetReservationsSummary;
            this.GroupReferenceIntegration = groupReferenceIntegration;
            this.UsePaymentReference = usePaymentReference;
            this.FillReservationGuests = fillReservationGuests;
        }

        /// <summary>
        /// Starts as an empty list so that callers can add subchannels at once. Save does not write
        /// subchannels; only the loader fills this list.
        /// </summary>
        private List<HotelChannelSubChannel> _subChannels = new List<HotelChannelSubChannel>();
        public List<HotelChannelSubChannel> SubChannels { get { return _subChannels; } set { _subChannels = value; } }

        /// <summary>
        /// Save deletes the relation's TWNH_ECSP rows and re-inserts this list. Setting it to null
        /// or emptying it therefore removes all stored supplements on the next save.
        /// </summary>
        private List<string> _reservationSupplements = new List<string>();
        public List<string> ReservationSupplements { get { return _reservationSupplements; } set { _reservationSupplements = value; } }

        /// <summary>
        /// The backing list of SpecificFixedTaxes. It starts empty and is written only while
        /// FixedTaxes is Specifics.
        /// </summary>
        private List<string> _specificFixedTaxes = new List<string>();

        /// <summary>
        /// Read-only data from TWNH_ECLG for this class. Save does not write it back.
        /// </summary>
        public int? LogExportDays { get; set; }

        /// <summary>
        /// The URL, entity-filter and agency-filter dictionaries default to null, and the loader
        /// replaces them only when rows exist. Code reading them must check for null.
        /// </summary>
        private Dictionary<EUrlType, string> _specificUrls = null;
        public Dictionary<EUrlType, string> SpecificUrls { get { return _specificUrls; } set { _specificUrls = value; } }

        private Dictionary<EEntityFilterType, List<string>> _entityFilters = null;
        public Dictionary<EEntityFilterType, List<string>> EntityFilters { get { return _entityFilters; } set { _entityFilters = value; } }

        private Dictionary<EAgencyFilterType, List<string>> _agencyFilters = null;
        public Dictionary<EAgencyFilterType, List<string>> AgencyFilters { get { return _agencyFilters; } set { _agencyFilters = value; } }

        public decimal? FillAdultPrice { get; set; }
        public decimal? FillChildPrice { get; set; }

        public DateTime? ActivationDate { get; set; }

        public bool Active { get; set; }

        public EChannelType ChannelType { get; set; }

        public EHotelType HotelType { get; set; }

        public string CloudEndPoint { get; set; }

        public string CloudUser { get; set; }

        public string CloudPassword { get; set; }

        public string WSAlmeVoGroupAdministratorUser { get; set; }

        public string WSAlmeVoGroupAdministratorPassword { get; set; }

        public string EntityApiUrl { get; set; }

        public string EntityApiUser { get; set; }

        public string EntityApiPassword { get; set; }

        public string EntityApiHotelCode { get; set; }

        public string CallerId { get; set; }

        public Guid HotelId { get; set; }

        public string HotelCode { get; set; }

        public string HotelName { get; set; }

        public string ChannelHotelName { get; set; }

        public string DateFormat { get; set; }

        public string CommunicationUser { get; set; }

        public string CommunicationPassword { get; set; }

        public string ChannelHotelCode { get; set; }

        public string APIProfileCommunicationUser { get; set; }

        public string APIProfileCommunicationPassword { get; set; }

        public string APIProfileChannelHotelCode { get; set; }

        public string APIProfileChannelHotelChainCode { get; set; }

        public string HotelMails { get; set; }

        /// <summary>
        /// Null on a new object; Save assigns a fresh Guid before binding. SaveBookingChannelId
        /// needs it to be set.
        /// </summary>
        public Guid? HotelChannelRelationCode { get; set; }

        /// <summary>
        /// Generated by Save when empty. Lookups by echh_unic match on this value.
        /// </summary>
        public string HotelChannelRelationShortID { get; set; }

        public string HotelChannelDescription { get; set; }

        public Guid? BookingChannelId { get; set; }

        public Guid? BookingChannelParentId { get; set; }

        public EBookingVoucherType BookingVoucherType { get; set; }

        /// <summary>
        /// Field initializers such as this one show only through the parameterless constructor. The
        /// full constructor overwrites every such property with the loaded or supplied value.
        /// </summary>
        public EBookingPMSReferenceType _bookingPMSReferenceType = EBookingPMSReferenceType.None;
        public EBookingPMSReferenceType BookingPMSReferenceType
        {
            get
            {
                return _bookingPMSReferenceType;
            }
            set
            {
                _bookingPMSReferenceType = value;
            }
        }

        public EBookingOfferIntegrationType BookingOfferIntegrationType { get; set; }

        public EBookingTravelAgencyIntegrationType TravelAgencyIntegrationType { get; set; }

        public EBookingCompanyIntegrationType CompanyIntegrationType { get; set; }

        public EBookingCompanyIntegrationType RepresentativeCorporationIntegrationType { get; set; }

        public EBookingGuestDocumentIntegrationType _guestDocumentIntegrationType = EBookingGuestDocumentIntegrationType.None;
        public EBookingGuestDocumentIntegrationType GuestDocumentIntegrationType
        {
            get
            {
                return _guestDocumentIntegrationType;
            }
            set
            {
                _guestDocumentIntegrationType = value;
            }
        }

        public EBookingCreditCardIntegrationType _creditCardIntegrationType = EBookingCreditCardIntegrationType.None;
        public EBookingCreditCardIntegrationType CreditCardIntegrationType
        {
            get
            {
                return _creditCardIntegrationType;
            }
            set
            {
                _creditCardIntegrationType = value;
            }
        }

        public EBookingGuestEmailIntegrationType _emailIntegrationType = EBookingGuestEmailIntegrationType.None;
        public EBookingGuestEmailIntegrationType EmailIntegrationType
        {
            get
            {
                return _emailIntegrationType;
            }
            set
            {
                _emailIntegrationType = value;
            }
        }

        /// <summary>
        /// The default is NotifyError when built without arguments. The loader replaces it with the
        /// echh_aidv value.
        /// </summary>
        public EActionWhenPMSDataValidationError _actionWhenPMSDataValidationError = EActionWhenPMSDataValidationError.NotifyError;
        public EActionWhenPMSDataValidationError ActionWhenPMSDataValidationError
        {
            get
            {
                return _actionWhenPMSDataValidationError;
            }
            set
            {
                _actionWhenPMSDataValidationError = value;
            }
        }

        public EFixPriceType? FixReservationPriceType { get; set; }

        public string DefaultGuestDocumentType { get; set; }

        public string DefaultGuestDocumentNumber { get; set; }

        public EUsePaymentInformationInComments _usePaymentInformationInComments = EUsePaymentInformationInComments.AsComments;
        public EUsePaymentInformationInComments UsePaymentInformationInComments
        {
            get
            {
                return _usePaymentInformationInComments;
            }
            set
            {
                _usePaymentInformationInComments = value;
            }
        }

        public EUseOccupancyBreakdown _useOccupancyBreakdown = EUseOccupancyBreakdown.None;
        public EUseOccupancyBreakdown UseOccupancyBreakdown
        {
            get
            {
                return _useOccupancyBreakdown;
            }
            set
            {
                _useOccupancyBreakdown = value;
            }
        }

        public bool _useOccupancyBreakdownZeroAsPaxFree = false;
        public bool UseOccupancyBreakdownZeroAsPaxFree
        {
            get
            {
                return _useOccupancyBreakdownZeroAsPaxFree;
            }
            set
            {
                _useOccupancyBreakdownZeroAsPaxFree = value;
            }
        }

        /// <summary>
        /// The default payment reference mode when nothing is loaded. Save writes it to ECHH_PAYR
        /// as an int.
        /// </summary>
        public EUsePaymentReference _usePaymentReference = EUsePaymentReference.AsChannelPaymentReference;
        public EUsePaymentReference UsePaymentReference
        {
            get
            {
                return _usePaymentReference;
            }
            set
            {
                _usePaymentReference = value;
            }
        }

        public EUseCancelReasonInformationInComments _useCancelReasonInformationInComments = EUseCancelReasonInformationInComments.AsComments;
        public EUseCancelReasonInformationInComments UseCancelReasonInformationInComments
        {
            get
            {
                return _useCancelReasonInformationInComments;
            }
            set
            {
                _useCancelReasonInformationInComments = value;
            }
        }

        public EBookingGroupIntegrationType GroupIntegrationType { get; set; }

        public EBookingChannelPaymentsIntegrationType PaymentsIntegrationType { get; set; }

        public string DefaultPMSPaymentCode { get; set; }

        public string DefaultPMSPaymentName { get; set; }

        public string DefaultPMSPaymentSectionCode { get; set; }

        public string DefaultPMSPaymentSectionName { get; set; }

        public string DefaultPMSPaymentAnnulCode { get; set; }

        public string DefaultPMSPaymentAnnulName { get; set; }

        public EAccountType? DefaultPMSPaymentAccountType { get; set; }

        public int? ExportExternalAsyncQuantity { get; set; }

        public int? ExportCommunicationRetry { get; set; }

        public int? AvailabilityTimeOut { get; set; }

        public int? AvailabilityMaxPeriodDaysCount { get; set; }

        public int? MaxAvailElementCount { get; set; }

        public int? RestrictionsTimeOut { get; set; }

        public int? RestrictionsMaxPeriodDaysCount { get; set; }

        public int? RestrictionsMaxElementCount { get; set; }

        public int? PriceTimeOut { get; set; }

        public int? PriceMaxPeriodDaysCount { get; set; }

        public int? MaxPriceElementCount { get; set; }

        public int? ClassifiersTimeOut { get; set; }

        public int? AskExternalClassifiersTimeOut { get; set; }

        public int? MappingsTimeOut { get; set; }

        public int? ConfirmMappingsTimeout { get; set; }

        public int? PlanningSynchronizationTimeOut { get; set; }

        public int? PullReservationsTimeOut { get; set; }

        public int? PullRetrieveReservationsCount { get; set; }

        public int? TimeOutConfirmationReservations { get; set; }

        public int? TimeoutGetReservationsSummary { get; set; }
        public bool MultipleReservationAsGroup { get; set; }

        public EConfirmationState ReservationConfirmationState { get; set; }

        public bool FillReservationGuests { get; set; } 
        public bool ReviewExpress { get; set; }
        public EReviewExpressType ReviewExpressType { get; set; }

        /// <summary>
        /// Taxes default to TaxesIncluded while FixedTaxes default to TaxesNotIncluded. Both are
        /// overwritten by the loader from echh_tax and echh_ftax.
        /// </summary>
        private EHotelChannelTaxesType _taxes = EHotelChannelTaxesType.TaxesIncluded;
        public EHotelChannelTaxesType Taxes { get { return _taxes; } set { _taxes = value; } }

        private EHotelChannelTaxesType _fixedtaxes = EHotelChannelTaxesType.TaxesNotIncluded;
        public EHotelChannelTaxesType FixedTaxes { get { return _fixedtaxes; } set { _fixedtaxes = value; } }
        /// <summary>
        /// Save inserts these codes into TWNH_ECFT only when FixedTaxes is Specifics and the list
        /// is non-empty.
        /// </summary>
        public List<string> SpecificFixedTaxes { get { return _specificFixedTaxes; } set { _specificFixedTaxes = value; } }


        public string LanguageCode { get; set; }

        public string PriceRate { get; set; }

        public string PriceRateName { get; set; }

        public string Allotment { get; set; }

        public string AllotmentName { get; set; }

        public bool ReservationPull { get; set; }

        public bool ReservationSyncPush { get; set; }

        public bool ReservationAsyncPush { get; set; }

        public bool ExportClassifiers { get; set; }

        public string ExternalEndPoint { get; set; }

        public string ExternalTwoWayEndPoint { get; set; }

        public bool OffShorePricesWhenApply { get; set; }

        public string Agency { get; set; }

        public string AgencyName { get; set; }

        public bool ChangeAvailabilityExportPrice { get; set; }

        public bool ChangeAvailabilityExportRestrictions { get; set; }

        public bool ChangePricesExportAvailabilty { get; set; }

        public bool ChangePricesExportRestrictions { get; set; }

        public bool ChangeRestrictionsExportPrices { get; set; }

        public bool ChangeRestrictionsExportAvailability { get; set; }

        public string GroupCode { get; set; }

        public string GroupPassword { get; set; }

        public ETwoWayVersion TwoWayVersion { get; set; }

        public ETwoWayMessageVersion TwoWayMessageVersion { get; set; }

        /// <summary>
        /// Neither the loader nor the constructor assigns this, so it stays null until a caller
        /// sets it. While it is null or empty, the date helpers return plain local dates without
        /// any conversion.
        /// </summary>
        public string HotelTimeZone { get; set; }

        /// <summary>
        /// Export is on when availability differs from None, prices are exported,
        /// or any restrictions text is present. Save stores the same test in htls_expo.
        /// </summary>
        public bool ExportAlmeVoData
        {
            get
            {
                return ExportAvailability != EExportAvailabilityType.None || ExportPrices || !string.IsNullOrEmpty(ExportRestrictions);
            }
        }

        /// <summary>
        /// Starts the export window at midnight of dateTimeNow, or of the local current date when
        /// null. With a time zone set, the value goes through ConvertTimeBySystemTimeZoneId and
        /// then ToUtcDateTime. An unknown zone id makes the conversion throw.
        /// </summary>
        public DateTime GetDefaultDateFromExport(DateTime? dateTimeNow)
        {
            DateTime dateFrom;

            // .Date keeps the Kind of the input. The zone conversion treats Local and Unspecified
            // values as local time, so passing a UTC value changes the result.
            if (!dateTimeNow.HasValue)
                dateFrom = DateTime.Now.Date;
            else
                dateFrom = dateTimeNow.Value.Date;

            if (!string.IsNullOrEmpty(this.HotelTimeZone))
            {
                dateFrom = System.TimeZoneInfo.ConvertTimeBySystemTimeZoneId(dateFrom, this.HotelTimeZone).ToUtcDateTime();
            }

            return dateFrom;
        }

        /// <summary>
        /// Ends the export window DaysToExport days after the start date. The count is a double, so
        /// fractional days give a time of day. With DaysToExport 1.5 and no time zone, a start at
        /// midnight ends at 12:00 the day after next day's midnight, that is 36 hours later.
        /// </summary>
        public DateTime GetDefaultDateToExport(DateTime? dateTimeNow)
        {
            DateTime dateTo;

            if (!dateTimeNow.HasValue)
                dateTo = DateTime.Now.Date;
            else
                dateTo = dateTimeNow.Value.Date;

            // Example: dateTimeNow on day D at 15:42 with DaysToExport 30 gives D+30 at 00:00,
            // before any time-zone step.
            dateTo = dateTo.Date.AddDays(this.DaysToExport);

            if (!string.IsNullOrEmpty(this.HotelTimeZone))
            {
                dateTo = System.TimeZoneInfo.ConvertTimeBySystemTimeZoneId(dateTo, this.HotelTimeZone).ToUtcDateTime();
            }

            return dateTo;
        }

        /// <summary>
        /// Half the margin added at the end of the export limit window, in days.
        /// </summary>
        const double datePeriodExportDelta = 1d;

        /// <summary>
        /// The lower limit is the default start itself, with no margin before it.
        /// </summary>
        public DateTime GetLimitDateFromExport(DateTime? dateTimeNow)
        {
            return GetDefaultDateFromExport(dateTimeNow);
        }

        /// <summary>
        /// Adds 2 × datePeriodExportDelta, that is two days, to the default end, after truncating
        /// it to midnight. Example: DaysToExport 30 from day D with no time zone gives D+32 at
        /// 00:00. With a time zone, the converted end loses its time of day before the two days are
        /// added.
        /// </summary>
        public DateTime GetLimitDateToExport(DateTime? dateTimeNow)
        {
            return GetDefaultDateToExport(dateTimeNow).Date.AddDays(2 * datePeriodExportDelta);
        }

        /// <summary>
        /// Computed in the same way as the export start: the midnight of the given or current date,
        /// converted only when HotelTimeZone is set.
        /// </summary>
        public DateTime GetDefaultDateFromImport(DateTime? dateTimeNow)
        {
            DateTime dateFrom;

            if (!dateTimeNow.HasValue)
                dateFrom = DateTime.Now.Date;
            else
                dateFrom = dateTimeNow.Value.Date;

            if (!string.IsNullOrEmpty(this.HotelTimeZone))
            {
                dateFrom = System.TimeZoneInfo.ConvertTimeBySystemTimeZoneId(dateFrom, this.HotelTimeZone).ToUtcDateTime();
            }

            return dateFrom;
        }

        /// <summary>
        /// Ends the import window DaysToReservationImport days after today's midnight. For example,
        /// 7 days from day D gives D+7 at 00:00, then the optional zone conversion.
        /// </summary>
        public DateTime GetDefaultDateToImport(DateTime? dateTimeNow)
        {
            DateTime dateTo;

            if (!dateTimeNow.HasValue)
                dateTo = DateTime.Now.Date;
            else
                dateTo = dateTimeNow.Value.Date;

            // DaysToReservationImport is a double, so a stored 0.5 would end the window at noon of
            // the start day.
            dateTo = dateTo.Date.AddDays(this.DaysToReservationImport);

            if (!string.IsNullOrEmpty(this.HotelTimeZone))
            {
                dateTo = System.TimeZoneInfo.ConvertTimeBySystemTimeZoneId(dateTo, this.HotelTimeZone).ToUtcDateTime();
            }

            return dateTo;
        }


        /// <summary>
        /// Holds the enti_exre text. Any non-empty value turns export on in ExportAlmeVoData and in
        /// the htls_expo flag written by Save.
        /// </summary>
        public string ExportRestrictions { get; set; }

        public double DaysToExport { get; set; }

        public double DaysToReservationImport { get; set; }

        private bool _makeCopyOnExport = false;
        public bool MakeCopyOnExport { get { return _makeCopyOnExport; } set { _makeCopyOnExport = value; } }

        public EExportAvailabilityType ExportAvailability { get; set; }

        /// <summary>
        /// Defaults to true for objects built without arguments. On its own that makes
        /// ExportAlmeVoData true until it is cleared.
        /// </summary>
        private bool _exportPrices = true;
        public bool ExportPrices { get { return _exportPrices; } set { _exportPrices = value; } }

        public string ChannelHotelChainCode { get; set; }

        public string ChannelHotelChainName { get; set; }

        /// <summary>
        /// The origin and segment usage modes default to UseDefault. They are saved as ints in
        /// ecsy_ecor and ecsy_ecms.
        /// </summary>
        protected EUseReservationOrigin _useReservationMarketSegment = EUseReservationOrigin.UseDefault;
        public EUseReservationOrigin UseReservationMarketSegment { get { return _useReservationMarketSegment; } set { _useReservationMarketSegment = value; } }

        protected EUseReservationOrigin _useReservationMarketOrigin = EUseReservationOrigin.UseDefault;
        public EUseReservationOrigin UseReservationMarketOrigin { get { return _useReservationMarketOrigin; } set { _useReservationMarketOrigin = value; } }

        public EActionWhenPriceError _actionWhenPriceReservationError = EActionWhenPriceError.NotifyError;
        public EActionWhenPriceError ActionWhenPriceReservationError { get { return _actionWhenPriceReservationError; } set { _actionWhenPriceReservationError = value; } }

        public EActionWhenInvalidTaxInformed _actionWhenInvalidTaxInformed = EActionWhenInvalidTaxInformed.NotifyError;
        public EActionWhenInvalidTaxInformed ActionWhenInvalidTaxInformed { get { return _actionWhenInvalidTaxInformed; } set { _actionWhenInvalidTaxInformed = value; } }
        public EActionWhenNoPricesInformed _actionWhenNoPricesInformed = EActionWhenNoPricesInformed.NotifyError;
        public EActionWhenNoPricesInformed ActionWhenNoPricesInformed { get { return _actionWhenNoPricesInformed; } set { _actionWhenNoPricesInformed = value; } }

        public EActionWhenTotalPriceError _actionWhenReservationTotalPriceError = EActionWhenTotalPriceError.NotifyError;
        public EActionWhenTotalPriceError ActionWhenReservationTotalPriceError { get { return _actionWhenReservationTotalPriceError; } set { _actionWhenReservationTotalPriceError = value; } }

        protected EAttentionMappingType _attentionMappingType = EAttentionMappingType.None;
        public EAttentionMappingType AttentionMappingType { get { return _attentionMappingType; } set { _attentionMappingType = value; } }

        protected EUseAdditionals _useAdditionals = EUseAdditionals.None;
        public EUseAdditionals UseAdditionals { get { return _useAdditionals; } set { _useAdditionals = value; } }

        protected EUseReservationTaxInformation _useReservationTaxInformation = EUseReservationTaxInformation.UseDefinedDefinitions;
        public EUseReservationTaxInformation UseReservationTaxInformation { get { return _useReservationTaxInformation; } set { _useReservationTaxInformation = value; } }

        protected EUseReservationTaxInformation _useReservationFixedTaxInformation = EUseReservationTaxInformation.UseDefinedDefinitions;
        public EUseReservationTaxInformation UseReservationFixedTaxInformation { get { return _useReservationFixedTaxInformation; } set { _useReservationFixedTaxInformation = value; } }

        protected ESpecificPaymentMappingType _specificPaymentMappingType = ESpecificPaymentMappingType.None;
        public ESpecificPaymentMappingType SpecificPaymentMappingType { get { return _specificPaymentMappingType; } set { _specificPaymentMappingType = value; } }

        protected EGroupReferenceIntegration _groupReferenceIntegration = EGroupReferenceIntegration.AsComment;
        public EGroupReferenceIntegration GroupReferenceIntegration { get { return _groupReferenceIntegration; } set { _groupReferenceIntegration = value; } }

        protected EUseReservationTaxInformation _useReservationTuristicTaxInformation = EUseReservationTaxInformation.UseInformed;
        public EUseReservationTaxInformation UseReservationTuristicTaxInformation { get { return _useReservationTuristicTaxInformation; } set { _useReservationTuristicTaxInformation = value; } }
        private EHotelChannelTaxesType _reservationTuristicTaxes = EHotelChannelTaxesType.TaxesNotIncluded;
        public EHotelChannelTaxesType ReservationTuristicTaxes { get { return _reservationTuristicTaxes; } set { _reservationTuristicTaxes = value; } }

        protected EUseReservationTaxInformation _useReservationOtherServicesInformation = EUseReservationTaxInformation.UseInformed;
        public EUseReservationTaxInformation UseReservationOtherServicesInformation { get { return _useReservationOtherServicesInformation; } set { _useReservationOtherServicesInformation = value; } }
        private EHotelChannelTaxesType _reservationOtherServicesInformation = EHotelChannelTaxesType.TaxesNotIncluded;
        public EHotelChannelTaxesType ReservationOtherServices { get { return _reservationOtherServicesInformation; } set { _reservationOtherServicesInformation = value; } }

        public EActionWhenInvalidEntity _actionWhenInvalidEntity = EActionWhenInvalidEntity.NotifyError;
        public EActionWhenInvalidEntity ActionWhenInvalidEntity { get { return _actionWhenInvalidEntity; } set { _actionWhenInvalidEntity = value; } }

        public EUseRoomRateMappings _useRoomRateMappings = EUseRoomRateMappings.AsDefined;
        public EUseRoomRateMappings UseRoomRateMappings { get { return _useRoomRateMappings; } set { _useRoomRateMappings = value; } }

        private List<string> _specificReservationOtherServices = new List<string>();
        public List<string> SpecificReservationOtherServices { get { return _specificReservationOtherServices; } set { _specificReservationOtherServices = value; } }


        public string MarketOriginCode { get; set; }

        public string MarketOriginName { get; set; }

        public string MarketSegmentCode { get; set; }

        public string MarketSegmentName { get; set; }

        protected ESegmentMappingType _segmentMappingType = ESegmentMappingType.None;
        public ESegmentMappingType SegmentMappingType { get { return _segmentMappingType; } set { _segmentMappingType = value; } }

        protected EOriginMappingType _originMappingType = EOriginMappingType.None;
        public EOriginMappingType OriginMappingType { get { return _originMappingType; } set { _originMappingType = value; } }

        /// <summary>
        /// This and the following export-related defaults apply only to objects built with the
        /// parameterless constructor, as the loader and full constructor overwrite them.
        /// </summary>
        public EExpediaExportPriceType _exportPriceType = EExpediaExportPriceType.Occupancy;
        public EExpediaExportPriceType ExportPriceType { get { return _exportPriceType; } set { _exportPriceType = value; } }

        public EFastbookingExportType _availabilityExportType = EFastbookingExportType.RoomRateBasedAllotment;
        public EFastbookingExportType AvailabilityExportType { get { return _availabilityExportType; } set { _availabilityExportType = value; } }
        
        public EExpediaExportLOSType _exportLOSType = EExpediaExportLOSType.Arrival;
        public EExpediaExportLOSType ExportLOSType { get { return _exportLOSType; } set { _exportLOSType = value; } }

        public EParityRateChannelType _parityRateChannelType = EParityRateChannelType.TwoWayDistribution;
        public EParityRateChannelType ParityRateChannelType { get { return _parityRateChannelType; } set { _parityRateChannelType = value; } }

        public ESynchronizationType _syncType = ESynchronizationType.SyncAtomic;
        public ESynchronizationType SyncType { get { return _syncType; } set { _syncType = value; } }

        public EClassifierLevel _classifierLevel = EClassifierLevel.Chain;
        public EClassifierLevel ClassifierLevel { get { return _classifierLevel; } set { _classifierLevel = value; } }

        public EActionWhenModifyWithoutInsert _actionWhenModifyWithoutInsert = EActionWhenModifyWithoutInsert.NotifyError;
        public EActionWhenModifyWithoutInsert ActionWhenModifyWithoutInsert { get { return _actionWhenModifyWithoutInsert; } set { _actionWhenModifyWithoutInsert = value; } }


        public bool CreditCardMapingDefaultIfNoExist { get; set; }

        public bool RoomRateMapingDefaultIfNoExist { get; set; }

        public bool RoomRateMapingGeneralIfNoExist { get; set; }

        public bool IncludeDayUseOnAvailability { get; set; }

        public bool IncludeSalesStatesOnAvailability { get; set; }

        public string UrlBookingEngine { get; set; }

        public string ReservationDefaultAttentionCode { get; set; }

        public string ReservationDefaultAttentionName { get; set; }

        /// <summary>
        /// The extension point called by Save inside its open transaction, after all base writes
        /// and before commit. An override that returns false with a message causes that message to
        /// be thrown, the transaction to roll back, and Save to return false with the message in
        /// error.
        /// </summary>
        public virtual bool ParticularSave(out string error)
        {
            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Writes the relation and its supplement, fixed-tax and other-service lists in one
        /// transaction. It returns true when error stays empty. Any exception is logged, rolled
        /// back and returned as error, not thrown. Id fields assigned on this object before the
        /// failure stay assigned after the rollback.
        /// </summary>
        public virtual bool Save(out string error)
        {
            error = string.Empty;
            using (Session.DoOpen())
            {
                // The transaction opened here covers the MERGE, the three child-table rewrites and
                // ParticularSave, so a failure in any of them leaves the database as it was.
                Session.BeginTransaction();
                try
                {
                    // A single MERGE against DUAL updates the row whose echh_id matches and
                    // inserts it otherwise. Only the insert branch sets echh_lmod, to SYSDATE;
                    // updates leave it unchanged. Each placeholder must have a same-named entry in
                    // prms below. A column added to the update branch usually also needs adding to
                    // both the insert column list and the VALUES list.
                    string q1 = @"MERGE INTO   twnh_echh 
   USING   DUAL 
     ON   (echh_id = :echh_id)
 WHEN MATCHED THEN 
    UPDATE SET 
       echn_code = :echn_code,
       hote_id = :hote_id,
       echn_user = :echn_user,
       echn_pass = :echn_pass,
       echn_htls = :echn_htls,
       htls_mail = :htls_mail,
       htls_acti = :htls_acti,
       htls_rese = :htls_rese,
       htls_expo = :htls_expo,
       lang_code = :lang_code,
       date_frmt = :date_frmt,
       expo_days = :expo_days,
       expo_copy = :expo_copy,
       enti_exre = :enti_exre,
       chho_name = :chho_name,
       expo_avail = :expo_avail,
       enti_pric = :enti_pric,
       htls_cexp = :htls_cexp,
       chai_code = :chai_code,
       chai_name = :chai_name,
       ecsy_ecms = :ecsy_ecms,
       ecsy_ecor = :ecsy_ecor,
       echh_cloud = :echh_cloud,
       echh_rate = :echh_rate,
       echh_rana = :echh_rana,
       echh_allo = :echh_allo,
       echh_alna = :echh_alna,
       echh_desc = :echh_desc,
       echh_unic = :echh_unic,
       echh_pare = :echh_pare,  
       echh_vouch = :echh_vouch,
       echh_nrex = :echh_nrex,
       echh_reex = :echh_reex,
       echh_tax = :echh_tax,  
       echh_ftax = :echh_ftax, 
       echh_uben = :echh_uben, 
       echh_agen = :echh_agen, 
       echh_agna = :echh_agna, 
       echh_caep = :echh_caep,
       echh_caer = :echh_caer,
       echh_cpea = :echh_cpea,
       echh_cper = :echh_cper,
       echh_crep = :echh_crep,
       echh_crea = :echh_crea,
       echh_twvr = :echh_twvr,
       echh_twmv = :echh_twmv,
       echh_dact = :echh_dact,
       echh_trag = :echh_trag,
       echh_comp = :echh_comp, 
       echh_reco = :echh_reco,
       errp_actn = :errp_actn,
      ertp_actn = :ertp_actn,
	  push_sync = :push_sync,
       push_asyn = :push_asyn,
       echh_paym = :echh_paym,
       paym_fore = :paym_fore,
       paym_fona = :paym_fona,
       paym_secc = :paym_secc,
       paym_sena = :paym_sena,
       paym_annu = :paym_annu,
       paym_anna = :paym_anna,
       paym_tico = :paym_tico,
       rese_group = :rese_group,
       rese_conf = :rese_conf,
       echh_rofe = :echh_rofe, 
        ECEX_PRTY = :ECEX_PRTY,
       ecex_lsty = :ecex_lsty,
       echh_ccdf = :echh_ccdf,
       echh_mpdf = :echh_mpdf,
       echh_mpgr = :echh_mpgr,
       echh_mdnw = :echh_mdnw,
       echh_duse = :echh_duse,
       echh_grup = :echh_grup,
       echh_tise = :echh_tise,
       echh_tina = :echh_tina,
       echh_attm = :echh_attm,
       echh_syty = :echh_syty, 
        echh_orme = :echh_orme, 
        echh_orna = :echh_orna, 
        echh_seme = :echh_seme, 
        echh_sena = :echh_sena, 
        echh_semm = :echh_semm,  
         echh_adds = :echh_adds,  
         echh_aitx = :echh_aitx,  
         echh_anpr = :echh_anpr,   
          echh_fety = :echh_fety,    
           echh_ormm = :echh_ormm,    
           echh_utax = :echh_utax,
       echh_uftx = :echh_uftx,
       ECHH_GDOC = :ECHH_GDOC,
       echh_tido = :echh_tido,
       echh_nudo = :echh_nudo,
       echh_ccit = :echh_ccit,
       echh_geml = :echh_geml,
       echh_aidv = :echh_aidv,
       echh_fixp = :echh_fixp,
       echh_prty = :echh_prty,
       avai_mday = :avai_mday,
       pric_mday = :pric_mday,
       comm_retr = :comm_retr,
       expo_asyn = :expo_asyn,
       impo_days = :impo_days,
       echh_sale = :echh_sale,
       echh_uosv = :echh_uosv,
       echh_rosv = :echh_rosv,
       echh_uttx = :echh_uttx,
       echh_ttax = :echh_ttax,
       echh_refe = :echh_refe,
       echh_prad = :echh_prad,
       echh_prch = :echh_prch,
       echh_udcm = :echh_udcm,
       resc_tout = :resc_tout,
       echh_rocc = :echh_rocc,
       echh_ocfr = :echh_ocfr,
       claf_levl = :claf_levl,
       apen_surl = :apen_surl,
       apen_user = :apen_user,
       apen_pass = :apen_pass,
       apen_htls = :apen_htls,
       eren_actn = :eren_actn,
       apen_umap = :apen_umap,
       echn_usrp = :echn_usrp, echn_pasp = :echn_pasp, echn_htlp = :echn_htlp, echn_chap = :echn_chap,
       echh_uccm = :echh_uccm,
       ASKC_TOUT = :ASKC_TOUT,
       echh_spay = :echh_spay,
       SYNC_TOUT = :SYNC_TOUT,
       MAPC_TOUT = :MAPC_TOUT,
       REST_MBLQ = :REST_MBLQ,
       REST_MDAY = :REST_MDAY,
       REST_TOUT = :REST_TOUT,
       ECHN_CKEY = :ECHN_CKEY,
       GSUM_TOUT = :GSUM_TOUT,
        echh_gpri = :echh_gpri,
        ECHH_PAYR = :ECHH_PAYR, 
        FILL_GUES = :FILL_GUES
    WHEN NOT MATCHED THEN 
    INSERT 
             (echh_id, 
                        echn_code, 
                        hote_id, 
                        echn_user, 
                        echn_pass, 
                        echn_htls, 
                        htls_mail, 
                        htls_acti, 
                        htls_rese, 
                        htls_expo, 
                        lang_code, 
                        date_frmt, 
                        echh_lmod, 
                        expo_days, 
                        expo_copy, 
                        enti_exre, 
                        chho_name, 
                        expo_avail, 
                        enti_pric, 
                        htls_cexp, 
                        chai_code, 
                        chai_name, 
                        ecsy_ecms, 
                        ecsy_ecor, 
                        echh_cloud, 
                        echh_rate, 
                        echh_rana, 
                        echh_allo, 
                        echh_alna, 
                        echh_desc, 
                        echh_unic, 
                        echh_pare, 
                        echh_vouch, 
                        echh_nrex, 
                        echh_reex, 
                        echh_tax,   
                        echh_ftax,
                        echh_uben,
                        echh_agen, 
                         echh_agna,
                        echh_caep,
                        echh_caer,
                        echh_cpea,
                        echh_cper,
                        echh_crep,
                        echh_crea,
                        echh_twvr,
                        echh_twmv,
                        echh_dact,
                        echh_trag,
                        echh_comp,
                        echh_reco,
                        errp_actn, 
                        ertp_actn, 
                        push_sync, 
                        push_asyn, 
                        echh_paym, 
                         paym_fore, 
                         paym_fona, 
                         paym_secc, 
                         paym_sena, 
                         paym_annu, 
                         paym_anna,  
                         paym_tico, 
                         rese_group, 
                         rese_conf, 
                         echh_rofe, 
                          ECEX_PRTY, 
                          ecex_lsty, 
                         echh_ccdf,
                        echh_mpdf,
                        echh_mpgr,
                        echh_mdnw,
                        echh_duse,
                        echh_grup, 
                         echh_tise, 
                         echh_tina, 
                         echh_attm, 
                         echh_syty, 
                         echh_orme, 
                        echh_orna,
                        echh_seme,
                        echh_sena,
                        echh_semm,
                         echh_adds, 
                          echh_aitx, 
                          echh_anpr, 
                           echh_fety, 
                           echh_ormm, 
                            echh_utax, 
                            echh_uftx,
                      ECHH_GDOC,
                      echh_tido,
                       echh_nudo,
                       echh_ccit,
                       echh_geml,
                       echh_aidv,
                       echh_fixp,
                       echh_prty,
                       avai_mday,
                       pric_mday,
                       comm_retr,
                       expo_asyn,
                       impo_days,
                       echh_sale, 
                        echh_uosv, 
                        echh_rosv,
                        echh_uttx, 
                        echh_ttax, 
                         echh_refe,
		  echh_prad,
      echh_prch,
      echh_udcm,
      resc_tout,
      echh_rocc,
      echh_ocfr,
      claf_levl,
      apen_surl,
      apen_user,
      apen_pass,
      apen_htls,
      eren_actn,
      apen_umap,
      echn_usrp, echn_pasp, echn_htlp, echn_chap,
      echh_uccm,
      ASKC_TOUT,
      echh_spay,
      SYNC_TOUT,
      MAPC_TOUT, REST_MBLQ, REST_MDAY, REST_TOUT,
      ECHN_CKEY,
      GSUM_TOUT,
      echh_gpri,
       ECHH_PAYR , FILL_GUES
                                )
        VALUES 
 (:echh_id, 
                 :echn_code, 
                 :hote_id, 
                 :echn_user, 
                 :echn_pass, 
                 :echn_htls, 
                 :htls_mail, 
                 :htls_acti, 
                 :htls_rese, 
                 :htls_expo, 
                 :lang_code, 
                 :date_frmt, 
                 SYSDATE, 
                 :expo_days, 
                 :expo_copy, 
                 :enti_exre, 
                 :chho_name, 
                 :expo_avail, 
                 :enti_pric, 
                 :htls_cexp, 
                 :chai_code, 
                 :chai_name, 
                 :ecsy_ecms, 
                 :ecsy_ecor, 
                 :echh_cloud, 
                 :echh_rate, 
                 :echh_rana, 
                 :echh_allo, 
                 :echh_alna, 
                 :echh_desc, 
                 :echh_unic, 
                 :echh_pare,
                :echh_vouch,
                 :echh_nrex,
                 :echh_reex,
                :echh_tax,  
                  :echh_ftax,
                 :echh_uben,
                  :echh_agen,
                  :echh_agna,
                 :echh_caep,
                 :echh_caer,
                 :echh_cpea,
                 :echh_cper,
                 :echh_crep,
                 :echh_crea,
                 :echh_twvr,
                 :echh_twmv,
                 :echh_dact,
                 :echh_trag,
                 :echh_comp,
                 :echh_reco,
                 :errp_actn, 
                 :ertp_actn, 
                 :push_sync, 
                 :push_asyn, 
                 :echh_paym, 
                  :paym_fore, 
                  :paym_fona, 
                  :paym_secc, 
                  :paym_sena, 
                  :paym_annu, 
                  :paym_anna,  
                   :paym_tico,
                :rese_group, 
                  :rese_conf,  
                   :echh_rofe,  
                    :ECEX_PRTY,  
                    :ecex_lsty, 
                 :echh_ccdf,
                 :echh_mpdf,
                 :echh_mpgr,
                 :echh_mdnw,
                 :echh_duse,
                 :echh_grup, 
                     :echh_tise, 
                 :echh_tina, 
                 :echh_attm,  
                   :echh_syty,  
                    :echh_orme, 
                  :echh_orna,
                 :echh_seme,
                 :echh_sena,
                 :echh_semm,
                  :echh_adds,  
                   :echh_aitx,  
                    :echh_anpr,   
                     :echh_fety,   
                      :echh_ormm,   
                       :echh_utax,   
                       :echh_uftx, 
                  :ECHH_GDOC, 
                  :echh_tido, 
                 :echh_nudo, 
                 :echh_ccit, 
                 :echh_geml, 
                 :echh_aidv, 
                 :echh_fixp, 
                 :echh_prty, 
                    :avai_mday, 
                 :pric_mday, 
                 :comm_retr, 
                 :expo_asyn, 
                 :impo_days,
                :echh_sale, 
                   :echh_uosv, 
                  :echh_rosv, 
                  :echh_uttx, 
                  :echh_ttax,  
                   :echh_refe,
		  :echh_prad, 
      :echh_prch,
      :echh_udcm,
      :resc_tout,
      :echh_rocc,
      :echh_ocfr,
      :claf_levl,
      :apen_surl,
      :apen_user,
      :apen_pass,
      :apen_htls,
      :eren_actn,
      :apen_umap,
      :echn_usrp, :echn_pasp, :echn_htlp, :echn_chap, 
     :echh_uccm, :ASKC_TOUT, :echh_spay, 
      :SYNC_TOUT, :MAPC_TOUT,
 :REST_MBLQ, :REST_MDAY, :REST_TOUT,
      :ECHN_CKEY, :GSUM_TOUT,
      :echh_gpri, :ECHH_PAYR , :FILL_GUES
                                ) ";

                    DataObjects.ParameterCollection prms;

                    // A new relation gets its Guid here, before the parameters are bound and
                    // before the child-table writes that use it.
                    if (!this.HotelChannelRelationCode.HasValue)
                        this.HotelChannelRelationCode = Guid.NewGuid();

                    // Generates the short id from the current time as yyyyMMddHHmmssffffff (20
                    // digits) followed by the first 10 characters of HotelId.ToHex(), which gives
                    // 30 characters. HotelId.ToHex() must yield at least ten characters, or
                    // Substring throws and the save rolls back.
                    if (string.IsNullOrEmpty(this.HotelChannelRelationShortID))
                    {
                        var hotel = HotelId.ToHex();
                        this.HotelChannelRelationShortID = string.Concat(DateTime.Now.ToString("yyyyMMddHHmmssffffff"), hotel.Substring(0, 10));
                    }

                    // Flags are bound as "1" or "0" so that the loader's "1" test reads them back
                    // unchanged. htls_expo is recomputed with the same rule as ExportAlmeVoData.
                    // Nullable Guids become null or their 16 bytes, and enums mostly go in as
                    // ints. Every name here must match a placeholder in the MERGE text.
                    prms = ParameterCollection.Set("echh_id", (byte[])this.HotelChannelRelationCode.Value.ToByteArray())
                        .Add("echn_code", (decimal)this.ChannelType)
                        .Add("hote_id", (byte[])this.HotelId.ToByteArray())
                        .Add("echn_user", this.CommunicationUser)
                        .Add("echn_pass", this.CommunicationPassword)
                        .Add("echn_htls", this.ChannelHotelCode)
                        .Add("htls_mail", this.HotelMails)
                        .Add("htls_acti", this.Active ? "1" : "0")
                        .Add("htls_rese", this.ReservationPull ? "1" : "0")
                        .Add("htls_expo", (this.ExportAvailability != EExportAvailabilityType.None || this.ExportPrices || !string.IsNullOrEmpty(this.ExportRestrictions)) ? "1" : "0")
                        .Add("lang_code", this.LanguageCode)
                        .Add("date_frmt", this.DateFormat)
                        .Add("expo_days", this.DaysToExport)
                        .Add("expo_copy", "0")
                        .Add("enti_exre", !string.IsNullOrEmpty(this.ExportRestrictions) ? this.ExportRestrictions : string.Empty)
                        .Add("chho_name", this.ChannelHotelName)
                        .Add("expo_avail", (int)this.ExportAvailability)
                        .Add("enti_pric", this.ExportPrices ? "1" : "0")
                        .Add("htls_cexp", this.ExportClassifiers ? "1" : "0")
                        .Add("chai_code", this.ChannelHotelChainCode)
                        .Add("chai_name", this.ChannelHotelChainName)
                        .Add("ecsy_ecms", (int)this.UseReservationMarketSegment)
                        .Add("ecsy_ecor", (int)this.UseReservationMarketOrigin)
                        .Add("echh_cloud", !this.BookingChannelId.HasValue ? null : this.BookingChannelId.Value.ToByteArray())
                        .Add("echh_rate", this.PriceRate)
                        .Add("echh_rana", this.PriceRateName)
                        .Add("echh_allo", this.Allotment)
                        .Add("echh_alna", this.AllotmentName)
                        .Add("echh_desc", this.HotelChannelDescription)
                        .Add("echh_unic", this.HotelChannelRelationShortID)
                        .Add("echh_pare", !this.BookingChannelParentId.HasValue ? null : this.BookingChannelParentId.Value.ToByteArray())
                        .Add("echh_vouch", (int)this.BookingVoucherType)
                        .Add("echh_nrex", this.ReviewExpress ? "1" : "0")
                        .Add("echh_reex", (int)this.ReviewExpressType)
                        .Add("echh_tax", (int)this.Taxes)
                        .Add("echh_ftax", (int)this.FixedTaxes)
                        .Add("echh_uben", this.UrlBookingEngine)
                        .Add("echh_agen", this.Agency)
                        .Add("echh_agna", this.AgencyName)
                        .Add("echh_caep", this.ChangeAvailabilityExportPrice)
                        .Add("echh_caer", this.ChangeAvailabilityExportRestrictions)
                        .Add("echh_cpea", this.ChangePricesExportAvailabilty)
                        .Add("echh_cper", this.ChangePricesExportRestrictions)
                        .Add("echh_crep", this.ChangeRestrictionsExportPrices)
                        .Add("echh_crea", this.ChangeRestrictionsExportAvailability)
                        .Add("echh_twvr", (int)this.TwoWayVersion)
                        .Add("echh_twmv", (int)this.TwoWayMessageVersion)
                        .Add("echh_dact", this.ActivationDate)
                        .Add("echh_trag", (int)this.TravelAgencyIntegrationType)
                        .Add("echh_comp", (int)this.CompanyIntegrationType)
                        .Add("echh_reco", (int)this.RepresentativeCorporationIntegrationType)
                        .Add("errp_actn", (int)this.ActionWhenPriceReservationError)
                        .Add("ertp_actn", (int)this.ActionWhenReservationTotalPriceError)
                        .Add("push_sync", this.ReservationSyncPush ? "1" : "0")
                        .Add("push_asyn", this.ReservationAsyncPush ? "1" : "0")
                        .Add("echh_paym", (int)this.PaymentsIntegrationType)
                        .Add("paym_fore", this.DefaultPMSPaymentCode)
                        .Add("paym_fona", this.DefaultPMSPaymentName)
                        .Add("paym_secc", this.DefaultPMSPaymentSectionCode)
                        .Add("paym_sena", this.DefaultPMSPaymentSectionName)
                        .Add("paym_annu", this.DefaultPMSPaymentAnnulCode)
                        .Add("paym_anna", this.DefaultPMSPaymentAnnulName)
                        .Add("paym_tico", this.DefaultPMSPaymentAccountType.HasValue ? ((char)this.DefaultPMSPaymentAccountType.Value).ToString() : null)
                        .Add("rese_group", this.MultipleReservationAsGroup ? "1" : "0")
                        .Add("rese_conf", (int)this.ReservationConfirmationState)
                        .Add("echh_rofe", (int)this.BookingOfferIntegrationType)
                        .Add("ECEX_PRTY", (int)this.ExportPriceType)
                        .Add("ecex_lsty", (int)this.ExportLOSType)
                        .Add("echh_ccdf", this.CreditCardMapingDefaultIfNoExist ? "1" : "0")
                        .Add("echh_mpdf", this.RoomRateMapingDefaultIfNoExist ? "1" : "0")
                        .Add("echh_mpgr", this.RoomRateMapingGeneralIfNoExist ? "1" : "0")
                        .Add("echh_mdnw", (int)this.ActionWhenModifyWithoutInsert)
                        .Add("echh_duse", this.IncludeDayUseOnAvailability ? "1" : "0")
                        .Add("echh_grup", (int)this.GroupIntegrationType)
                        .Add("echh_tise", this.ReservationDefaultAttentionCode)
                        .Add("echh_tina", this.ReservationDefaultAttentionName)
                        .Add("echh_attm", (int)this.AttentionMappingType)
                        .Add("echh_syty", (int)this.SyncType)
                        .Add("echh_orme", this.MarketOriginCode)
                        .Add("echh_orna", this.MarketOriginName)
                        .Add("echh_seme", this.MarketSegmentCode)
                        .Add("echh_sena", this.MarketSegmentName)
                        .Add("echh_semm", (int)this.SegmentMappingType)
                        .Add("echh_adds", (int)this.UseAdditionals)
                        .Add("echh_aitx", (int)this.ActionWhenInvalidTaxInformed)
                        .Add("echh_anpr", (int)this.ActionWhenNoPricesInformed)
                        .Add("echh_fety", (int)this.AvailabilityExportType)
                        .Add("echh_ormm", (int)this.OriginMappingType)
                        .Add("echh_utax", (int)this.UseReservationTaxInformation)
                        .Add("echh_uftx", (int)this.UseReservationFixedTaxInformation)
                        .Add("ECHH_GDOC", (int)this.GuestDocumentIntegrationType)
                        .Add("echh_tido", this.DefaultGuestDocumentType)
                        .Add("echh_nudo", this.DefaultGuestDocumentNumber)
                        .Add("echh_ccit", this.CreditCardIntegrationType)
                        .Add("echh_geml", this.EmailIntegrationType)
                        .Add("echh_aidv", this.ActionWhenPMSDataValidationError)
                        .Add("echh_fixp", this.FixReservationPriceType)
                        .Add("echh_prty", this.ParityRateChannelType)
                        .Add("avai_mday", this.AvailabilityMaxPeriodDaysCount)
                        .Add("pric_mday", this.PriceMaxPeriodDaysCount)
                        .Add("comm_retr", this.ExportCommunicationRetry)
                        .Add("expo_asyn", this.ExportExternalAsyncQuantity)
                        .Add("impo_days", DaysToReservationImport)
                        .Add("echh_sale", this.IncludeSalesStatesOnAvailability)
                        .Add("echh_uosv", (int)this.UseReservationOtherServicesInformation)
                        .Add("echh_rosv", (int)this.ReservationOtherServices)


                        .Add("echh_uttx", (int)this.UseReservationTuristicTaxInformation)
                        .Add("echh_ttax", (int)this.ReservationTuristicTaxes)

                        .Add("echh_refe", (int)this.BookingPMSReferenceType)
                        .Add("echh_prad", this.FillAdultPrice)
                        .Add("echh_prch", this.FillChildPrice)
                        .Add("echh_udcm", (int)this.UsePaymentInformationInComments)
                        .Add("resc_tout", this.TimeOutConfirmationReservations)
                        .Add("echh_rocc", (int)this.UseOccupancyBreakdown)
                        .Add("echh_ocfr", this.UseOccupancyBreakdownZeroAsPaxFree ? "1" : "0")
                        .Add("claf_levl", (int)this.ClassifierLevel)
                        .Add("apen_surl", this.EntityApiUrl)
                        .Add("apen_user", this.EntityApiUser)
                        .Add("apen_pass", this.EntityApiPassword)
                        .Add("apen_htls", this.EntityApiHotelCode)
                        .Add("eren_actn", (int)this.ActionWhenInvalidEntity)
            .Add("apen_umap", (int)this.UseRoomRateMappings)
            .Add("echn_usrp", this.APIProfileCommunicationUser)
            .Add("echn_pasp", this.APIProfileCommunicationPassword)
            .Add("echn_htlp", this.APIProfileChannelHotelCode)
            .Add("echn_chap", this.APIProfileChannelHotelChainCode)
            .Add("echh_uccm", (int)this.UseCancelReasonInformationInComments)
            .Add("ASKC_TOUT", this.AskExternalClassifiersTimeOut)
            .Add("echh_spay", (int)this.SpecificPaymentMappingType)
            .Add("SYNC_TOUT", this.PlanningSynchronizationTimeOut)
            .Add("MAPC_TOUT", this.ConfirmMappingsTimeout)
            .Add("REST_MBLQ", this.RestrictionsMaxElementCount)
            .Add("REST_MDAY", this.RestrictionsMaxPeriodDaysCount)
            .Add("REST_TOUT", this.RestrictionsTimeOut)
            .Add("ECHN_CKEY", this.CallerId)
            .Add("GSUM_TOUT", this.TimeoutGetReservationsSummary)
            .Add("echh_gpri", (int)this.GroupReferenceIntegration)
            .Add("ECHH_PAYR", (int)this.UsePaymentReference)
            .Add("FILL_GUES", this.FillReservationGuests ? "1" : "0");  

                    // Logs only the SQL text; parameter values, including passwords, are not part
                    // of this trace.
                    CommonTraceLog.GeneralLog.TraceInfo("Execute command: {0}", new object[] { q1 });

                    // After this command the twnh_echh row exists under HotelChannelRelationCode,
                    // which the child-table writes below depend on.
                    Session.ExecuteCommand(q1, prms);




                    // Supplements are replaced as a whole: every existing TWNH_ECSP row for the
                    // relation is removed before the current list is inserted.
                    string q11 = @"delete from  TWNH_ECSP WHERE ECHH_ID = :ECHH_ID";

                    Session.ExecuteCommand(q11, ParameterCollection.Set("ECHH_ID", this.HotelChannelRelationCode.Value.ToByteArray()));
                    // With a null or empty ReservationSupplements, the delete above still runs, so
                    // the relation ends up with no supplements.
                    if (this.ReservationSupplements != null && this.ReservationSupplements.Any())
                    {
                        // Each row gets its own key from sys_guid(). Duplicate codes in the list
                        // produce duplicate rows.
                        string q12 = @"insert into TWNH_ECSP (ECSP_ID, ECHH_ID, NEWH_SSSP) values (sys_guid(), :ECHH_ID, :NEWH_SSSP)";
                        foreach (string recEntryRelWithReservatioSupplement in this.ReservationSupplements)
                        {
                            Session.ExecuteCommand(q12, ParameterCollection.Set("ECHH_ID", this.HotelChannelRelationCode.Value.ToByteArray()).Add("NEWH_SSSP", recEntryRelWithReservatioSupplement));
                        }
                    }

                    // The fixed-tax rows are always deleted. They are written back only when
                    // FixedTaxes is Specifics, so switching away from specific taxes drops
                    // the stored list even if SpecificFixedTaxes still holds items.
                    string q13 = @"delete from  TWNH_ECFT WHERE ECHH_ID = :ECHH_ID";

                    Session.ExecuteCommand(q13, ParameterCollection.Set("ECHH_ID", this.HotelChannelRelationCode.Value.ToByteArray()));
                    if (this.FixedTaxes == EHotelChannelTaxesType.Specifics && this.SpecificFixedTaxes != null && this.SpecificFixedTaxes.Any())
                    {
                        string q14 = @"insert into TWNH_ECFT (ECFT_ID, ECHH_ID, NEWH_FTAX) values (sys_guid(), :ECHH_ID, :NEWH_FTAX)";
                        foreach (string txfix in this.SpecificFixedTaxes)
                        {
                            Session.ExecuteCommand(q14, ParameterCollection.Set("ECHH_ID", this.HotelChannelRelationCode.Value.ToByteArray()).Add("NEWH_FTAX", txfix));
                        }
                    }

                    // Other services follow the same rule as fixed taxes. The rows are cleared
                    // every time and re-inserted only while ReservationOtherServices is
                    // Specifics.
                    string q15 = @"delete from  TWNH_ECRS WHERE ECHH_ID = :ECHH_ID";

                    Session.ExecuteCommand(q15, ParameterCollection.Set("ECHH_ID", this.HotelChannelRelationCode.Value.ToByteArray()));
                    if (this.ReservationOtherServices == EHotelChannelTaxesType.Specifics && this.SpecificReservationOtherServices != null && this.SpecificReservationOtherServices.Any())
                    {
                        // Inserts one TWNH_ECRS row per other-service code with a
                        // database-generated key, just as for fixed taxes.
                        string q16 = @"insert into TWNH_ECRS (ECFT_ID, ECHH_ID, NEWH_OSRV) values (sys_guid(), :ECHH_ID, :NEWH_OSRV)";
                        foreach (string onrServ in this.SpecificReservationOtherServices)
                        {
                            Session.ExecuteCommand(q16, ParameterCollection.Set("ECHH_ID", this.HotelChannelRelationCode.Value.ToByteArray()).Add("NEWH_OSRV", onrServ));
                        }
                    }

                    // ParticularSave runs last inside the transaction, so an override sees the
                    // base row and child rows already written but not yet committed.
                    var rtn = ParticularSave(out error);
                    if (!rtn)
                        throw new Exception(error);
                    // The commit is reached only when the MERGE, all deletes and inserts, and
                    // ParticularSave completed without throwing.
                    Session.Commit();
                }
                catch (Exception ex)
                {
                    // The exception message becomes the output error; an exception thrown from
                    // ParticularSave's false result carries its own error text. The rollback then
                    // undoes every write of this call.
                    error = ex.Message;
                    CommonTraceLog.GeneralLog.TraceError(ex);
                    Session.Rollback();
                }
            }

            // True only when no exception set a message. A successful run leaves error as
            // string.Empty.
            return string.IsNullOrEmpty(error);
        }

        /// <summary>
        /// Updates only echh_cloud for an existing relation, with no transaction and without
        /// touching the other columns. HotelChannelRelationCode must be set, because .Value on a
        /// null Guid? throws. A null BookingChannelId clears the stored link.
        /// </summary>
        public virtual bool SaveBookingChannelId(out string error)
        {
            error = string.Empty;
            using (Session.DoOpen())
            {
                try
                {
                    string q1 = @"update twnh_echh set   echh_cloud = :echh_cloud 
 where echh_id = :echh_id ";
                    // echh_cloud receives null or the 16 Guid bytes, the same encoding the loader
                    // turns back into BookingChannelId at column 34.
                    ParameterCollection prms = ParameterCollection.Set("echh_cloud", !this.BookingChannelId.HasValue ? null : this.BookingChannelId.Value.ToByteArray())
                        .Add("echh_id", this.HotelChannelRelationCode.Value.ToByteArray());
                    Session.ExecuteCommand(q1, prms);
                }
                catch (Exception ex)
                {
                    // The error is recorded and the exception is thrown again. Failures reach the
                    // caller as exceptions, and any normal return yields true.
                    error = ex.Message;
                    throw ex;
                }
            }

            return string.IsNullOrEmpty(error);
        }
    }

}
