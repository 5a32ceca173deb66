/*
 * Registers, in one static method, how each object type of the web business layer lines up with a
 * named table or view. ObjectDefinition.Def<T> takes that name, AddKey pairs the key column with a
 * property selector, and each chained Add pairs a further column with a property, sometimes with a
 * converter object as third argument. Related types are tied together with RefToMany, either
 * chained onto a definition or through a later Def<T>(null) call. Several definitions point at one
 * another only through shared column names, such as ECHH_ID, HOTE_ID, ACAD_ID or GRUP_ID. The
 * class keeps no fields, so all BuildMapping leaves behind is what these ObjectDefinition calls
 * record.
 */
using System;
using BririRo.Mapping;
using WebBusiness.Objects;
using ExternalChannelsCommon;

namespace WebBusiness.Data
{
    /// <summary>
    /// Static holder for the single registration method; it has no fields of its own, so calling
    /// BuildMapping a second time repeats the same Def calls with the same names rather than
    /// changing any state kept here.
    /// </summary>
    public static class GlobalMapping
    {
        /// <summary>
        /// Runs the definitions top to bottom in one pass with no branches. The two
        /// Def&lt;WNHotel&gt;(null) calls and the Def&lt;User&gt;(null) call come after the named
        /// Def calls of both the owner and the child type. ExportToChannel and PMSRequestElement
        /// reuse the name V_EXPORTREQUESTS already given to PMSRequest. Moving blocks around
        /// therefore changes the order in which those repeated types and names reach
        /// ObjectDefinition.
        /// </summary>
        public static void BuildMapping()
        {
            // Maps Parameters to TWNH_PARA with PARA_CODI as key; the other columns feed paging,
            // date format, service alert and old-reservation cleanup settings. RESE_DELT fills
            // DeleteReservationsFromThePastDays here and again in HotelChannel, with the same
            // column name and the same property name. GRUP_ID carries the column name of Group's
            // key.
            ObjectDefinition.Def<Parameters>("TWNH_PARA")
                         .AddKey("PARA_CODI", x => x.Id)                         
                         .Add("PARA_VERS", x => x.Version)                         
                         .Add("UPDT_WSNH", x => x.UpdateWSAlmeVo)
                         .Add("BOOK_REBP", x => x.ViewBookingsRecordsByPage)
                         .Add("BOOK_PAGS", x => x.ViewBookingsPages)
                         .Add("BOOK_FRMT", x => x.ViewBookingsDateFormat)                         
                         .Add("BOOK_FFRM", x => x.ViewBookingsFullDateFormat)
                         .Add("SERV_REBP", x => x.ViewServicesRecordsByPage)
                         .Add("SERV_PAGS", x => x.ViewServicesPages)
                         .Add("SERV_FRMT", x => x.ViewServicesIntervalFormat)
                         .Add("SERV_ALRT", x => x.ViewServicesIntervalToAlert)
                         .Add("RESE_DELT", x => x.DeleteReservationsFromThePastDays)                         
                         .Add("DELT_ROWC", x => x.RecordsToRetrieveInDeleteOldReservations)
                         .Add("GRUP_ID", x => x.GroupId);

            // UserHotel rows, keyed by ACAD_ID, carry both a hotel and an administrator: HOTE_ID
            // is Hotel's key column name and ADMN_ID is WSUser's. Permission later stores ACAD_ID
            // as UserHotelId, so permissions point at these rows and not at hotels directly.
            ObjectDefinition.Def<UserHotel>("TWNH_ACAD")
                         .AddKey("ACAD_ID", x => x.Id)
                         .Add("HOTE_ID", x => x.HotelId)
                         .Add("ADMN_ID", x => x.UserId);

            // WNHUserHotel uses the same key column name, ACAD_ID, as UserHotel but its own table,
            // TWNH_ACWN, for the deferred payment, deposit and loyalty settings. LoyaltyEntity and
            // VerifyLoyaltyUsers also appear on WNHotel under HOTE_ENTFID and HOTE_AGFID, so the
            // same property names exist at hotel and at user-hotel level.
            ObjectDefinition.Def<WNHUserHotel>("TWNH_ACWN")
                         .AddKey("ACAD_ID", x => x.Id)
                         .Add("ACAD_PAGO", x => x.DeferPayment)
                         .Add("ACAD_DEPO", x => x.AgencyDeposits)
                         .Add("ACAD_ENTFID", x => x.LoyaltyEntity)
                         .Add("ACAD_AGFID", x => x.VerifyLoyaltyUsers);
            
            // WSUser is keyed by ADMN_ID, the column UserHotel maps to UserId. ADMN_STAT goes to
            // Active and ADMN_TYPE to AdminType with no converter, and GRUP_ID names the user's
            // group by Group's key column.
            ObjectDefinition.Def<WSUser>("TWNH_ADMN")
                         .AddKey("ADMN_ID", x => x.Id)
                         .Add("ADMN_CODE", x => x.Code)
                         .Add("ADMN_PASS", x => x.Password)
                         .Add("ADMN_NAME", x => x.Name)
                         .Add("ADMN_STAT", x => x.Active)
                         .Add("ADMN_TYPE", x => x.AdminType)
                         .Add("ADMN_EMAIL", x => x.EMail)
                         .Add("GRUP_ID", x => x.GroupId);
                       
            // Hotel holds the base hotel record keyed by HOTE_ID, the column many later
            // definitions map to HotelId. Two columns pass converters: HOTE_TYPE a new
            // MyEConvert<EHotelType> and HOTE_WDTY the shared NumEnumConvert.Instance; every other
            // column here maps straight to its property. GRUP_ID links a hotel to the Group key
            // column.
            ObjectDefinition.Def<Hotel>("TWNH_HOTE")
                        .AddKey("HOTE_ID", x => x.Id)
                        .Add("HOTE_CODE", x => x.HotelCode)
                        .Add("HOTE_NAME", x => x.HotelName)
                        .Add("GRUP_ID", x => x.GroupId)
                        .Add("HOTE_STAT", x => x.Active)
                        .Add("HOTE_ADRS", x => x.Address)
                        .Add("HOTE_CONT", x => x.Contact)
                        .Add("HOTE_PHONE", x => x.ContactPhone)
                        .Add("HOTE_FAX", x => x.ContactFax)
                        .Add("HOTE_EMAIL", x => x.ContactEmail)
                        .Add("HOTE_URL", x => x.Url)
                        .Add("DOCU_LANG", x => x.DocumentLanguage)
                        .Add("HOTE_SHRT", x => x.HotelShortName)
                        .Add("HOTE_TYPE", x => x.HotelType, new MyEConvert<EHotelType>())
                        .Add("HOTE_WDTY", x => x.HotelWindowsDatabaseType, NumEnumConvert.Instance);

            // WNHotel is a second table, TWNH_HOWN, keyed by the same HOTE_ID column name as
            // Hotel, carrying booking limits (rooms, adults, children, child age), header settings
            // and the actions on payment and deposit errors. Its Currencies and Conditions lists
            // are not set in this chain; they are attached by the Def<WNHotel>(null) calls placed
            // after HotelCurrency and HotelTextInfo.
            ObjectDefinition.Def<WNHotel>("TWNH_HOWN")
                        .AddKey("HOTE_ID", x => x.Id)
                        .Add("HOTE_CHED", x => x.MaxAgeChilds)
                        .Add("HOTE_SHHE", x => x.ShowHeader)
                        .Add("HOTE_PAYERR", x => x.ActionOnPaymentError)
                        .Add("HOTE_DEPERR", x => x.ActionOnDepositError)
                        .Add("HOTE_RESTODAY", x => x.AllowReservationsForToday)
                        .Add("HOTE_HNAME", x => x.HeaderName)
                        .Add("HOTE_MAXRO", x => x.MaxRooms)
                        .Add("HOTE_MAXAD", x => x.MaxAdults)
                        .Add("HOTE_MAXCH", x => x.MaxChilds)
                        .Add("HOTE_ENTFID", x => x.LoyaltyEntity)
                        .Add("HOTE_AGFID", x => x.VerifyLoyaltyUsers)
                        .Add("HOTE_TIPV", x => x.AvailCardsPattern)
                        .Add("ORIGIN_ID", x => x.OriginId);

            // Each HotelCurrency row has its own CURRENCY_ID key and points back to a hotel
            // through HOTE_ID, the column WNHotel uses as key. FORE_CODI and UNMO_CODI go to
            // AlmeVoPayment and AlmeVoCurrency, beside CURRENCY_CODE in Currency.
            ObjectDefinition.Def<HotelCurrency>("TWNH_CURRENCY")
                        .AddKey("CURRENCY_ID", x => x.Id)
                        .Add("HOTE_ID", x => x.HotelId)
                        .Add("CURRENCY_CODE", x => x.Currency)
                        .Add("FORE_CODI", x => x.AlmeVoPayment)
                        .Add("UNMO_CODI", x => x.AlmeVoCurrency);
            // Calls Def<WNHotel> with null in place of a name and adds a RefToMany to Currencies
            // without key column names, unlike EntityFilter and AgencyFilter below, which pass
            // their key column explicitly. It sits after both the WNHotel and HotelCurrency
            // definitions, and HotelCurrency's HOTE_ID column has the same name as WNHotel's key.
            ObjectDefinition.Def<WNHotel>(null).RefToMany<HotelCurrency>(x => x.Currencies);

            // HotelTextInfo stores text for a hotel per language: IDIO_ISO into Language,
            // HCOND_TEXT into Text and HCOND_FILE into File. Each row is keyed by HCOND_ID and
            // tied to a hotel by HOTE_ID.
            ObjectDefinition.Def<HotelTextInfo>("TWNH_HCOND")
                        .AddKey("HCOND_ID", x => x.Id)
                        .Add("HOTE_ID", x => x.HotelId)
                        .Add("IDIO_ISO", x => x.Language)
                        .Add("HCOND_TEXT", x => x.Text)
                        .Add("HCOND_FILE", x => x.File);
            // Same pattern as the Currencies link: a null-named Def<WNHotel> adds the Conditions
            // list of HotelTextInfo, with no key columns passed, after HotelTextInfo has been
            // defined.
            ObjectDefinition.Def<WNHotel>(null).RefToMany<HotelTextInfo>(x => x.Conditions);                    

            // Group is keyed by GRUP_ID, the column that Parameters, WSUser, Hotel and User all
            // map to GroupId. Besides its own code, name and password it carries a cloud endpoint,
            // user and password in the NHCL_ columns.
            ObjectDefinition.Def<Group>("TWNH_GRUP")
                        .AddKey("GRUP_ID", x => x.Id)
                        .Add("GRUP_CODE", x => x.Code)
                        .Add("GRUP_NAME", x => x.Name)
                        .Add("GRUP_PASS", x => x.Password)
                        .Add("NHCL_ENDP", x => x.CloudEndPoint)
                        .Add("NHCL_USER", x => x.CloudUser)
                        .Add("NHCL_PASS", x => x.CloudPassword);

            // CloudUrl stands apart from the rest: it maps a code to a URL with its own cloud user
            // and password, and has no column named after a Group, Hotel or HotelChannel key.
            ObjectDefinition.Def<CloudUrl>("TWNH_CURL")
                        .AddKey("CURL_ID", x => x.Id)
                        .Add("CURL_CODE", x => x.Code)
                        .Add("CURL_CURL", x => x.Url)
                        .Add("CLOUD_USER", x => x.CloudUser)
                        .Add("CLOUD_PASS", x => x.CloudPassword);

            // User, keyed by USER_ID, is a different type and table from WSUser, with Admin and
            // PowerUser flags from USER_ADMN and USER_POWER. Its Permissions list is attached
            // later by Def<User>(null), after Permission has been defined.
            ObjectDefinition.Def<User>("TWNH_USER")
                        .AddKey("USER_ID", x => x.Id)
                        .Add("USER_CODE", x => x.Code)
                        .Add("USER_PASS", x => x.Password)
                        .Add("USER_NAME", x => x.Name)
                        .Add("USER_STAT", x => x.Active)
                        .Add("USER_ADMN", x => x.Admin)
                        .Add("USER_POWER", x => x.PowerUser)
                        .Add("GRUP_ID", x => x.GroupId);

            // EntityFilterData holds one value and name of an entity filter, keyed by EFIL_ID. No
            // column in this chain is named ECEF_ID, the name EntityFilter passes to RefToMany
            // when it lists these rows as FilterValues.
            ObjectDefinition.Def<EntityFilterData>("TWNH_EFIL")
                        .AddKey("EFIL_ID", x => x.Id)
                        .Add("EFIL_VALU", x => x.EntityFilterValue)
                        .Add("EFIL_VANA", x => x.EntityFilterName);

            // Mirror of EntityFilterData for agencies, keyed by AFIL_ID and holding a value and a
            // name; AgencyFilter names ECAF_ID when it links to these rows.
            ObjectDefinition.Def<AgencyFilterData>("TWNH_AFIL")
                        .AddKey("AFIL_ID", x => x.Id)
                        .Add("AFIL_VALU", x => x.AgencyFilterValue)
                        .Add("AFIL_VANA", x => x.AgencyFilterName);

            // EntityFilter belongs to a hotel channel through ECHH_ID and passes ECEF_TYPE through
            // NumEnumConvert.Instance. The RefToMany chained here, unlike the null-named ones
            // above, gives the column list new[] { "ECEF_ID" }, its own key column name, to reach
            // FilterValues.
            ObjectDefinition.Def<EntityFilter>("TWNH_ECEF")
                        .AddKey("ECEF_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("ECEF_TYPE", x => x.EntityFilterType, NumEnumConvert.Instance)
                        .RefToMany<EntityFilterData>(x => x.FilterValues, new[] { "ECEF_ID" });

            // Built the same way as EntityFilter: ECAF_ID is both its key and the column handed to
            // RefToMany for FilterValues, and ECAF_TYPE is read through NumEnumConvert.Instance.
            ObjectDefinition.Def<AgencyFilter>("TWNH_ECAF")
                        .AddKey("ECAF_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("ECAF_TYPE", x => x.AgencyFilterType, NumEnumConvert.Instance)                        
                        .RefToMany<AgencyFilterData>(x => x.FilterValues, new[] { "ECAF_ID" });

            // HotelChannel is the channel configuration of one hotel, keyed by ECHH_ID, the column
            // most relation, filter and supplement definitions below map to HotelChannelId.
            // ECHN_CODE goes through NumEnumConvert.Instance into ChannelType; ChannelType itself
            // keys on that column as Code. Most columns naming a mode, type or action use
            // NumEnumConvert.Instance, while PAYM_TICO takes a new MyEConvert<EAccountType> and
            // ECHH_FIXP a new MyEIntConvert<EFixPriceType>. Flags, codes, counts and timeouts map
            // directly. Many column names (AVAI_MDAY, PRES_TOUT, COMM_RETR, EXPO_ASYN, GSUM_TOUT)
            // recur in ChannelConfigurationDefault under other property names.
            ObjectDefinition.Def<HotelChannel>("TWNH_ECHH")
                        .AddKey("ECHH_ID", x => x.Id)
                        .Add("HOTE_ID", x => x.HotelId)
                        .Add("ECHN_CODE", x => x.ChannelType, NumEnumConvert.Instance)
                        .Add("ECHN_PASS", x => x.ChannelHotelPassword)
                        .Add("ECHN_USER", x => x.ChannelHotelUser)
                        .Add("ECHN_HTLS", x => x.ChannelHotelCode)
                        .Add("HTLS_MAIL", x => x.EmailConfirmation)
                        .Add("HTLS_ACTI", x => x.Active)
                        .Add("HTLS_RESE", x => x.ReservationPull)
                        .Add("DATE_FRMT", x => x.DateFormat)
                        .Add("EXPO_DAYS", x => x.ExportDaysCount)
                        .Add("IMPO_DAYS", x => x.DaysToReservationImport)
                        .Add("EXPO_COPY", x => x.MakePMSCopyWhenExport)
                        .Add("ENTI_EXRE", x => x.ExportRestrictions)
                        .Add("CHHO_NAME", x => x.ChannelHotelName)
                        .Add("ENTI_PRIC", x => x.ExportPrices)
                        .Add("HTLS_CEXP", x => x.ExportClassifiers)
                        .Add("LANG_CODE", x => x.CommunicationLanguage)
                        .Add("EXPO_AVAIL", x => x.ExportAvailability, NumEnumConvert.Instance)
                        .Add("CHAI_CODE", x => x.ChannelHotelChainCode)
                        .Add("CHAI_NAME", x => x.ChannelHotelChainName)
                        .Add("ECHH_SEME", x => x.MarketSegmentCode)
                        .Add("ECHH_SENA", x => x.MarketSegmentName)
                        .Add("ECSY_ECMS", x => x.UseMarketSegment, NumEnumConvert.Instance)
                        .Add("ECHH_ORME", x => x.MarketOriginCode)
                        .Add("ECHH_ORNA", x => x.MarketOriginName)
                        .Add("ECSY_ECOR", x => x.UseMarketOrigin, NumEnumConvert.Instance)
                        .Add("ERTP_ACTN", x => x.ActionWhenChannelReservationTotalPriceError, NumEnumConvert.Instance)
                        .Add("EREN_ACTN", x => x.ActionWhenInvalidEntity, NumEnumConvert.Instance)
                        .Add("ERRP_ACTN", x => x.ActionWhenChannelReservationPriceError, NumEnumConvert.Instance)
                        .Add("ECHH_AITX", x => x.ActionWhenInvalidTaxInformed, NumEnumConvert.Instance)
                        .Add("ECHH_ANPR", x => x.ActionWhenNoPricesInformed, NumEnumConvert.Instance)
                        .Add("ECHH_UTAX", x => x.UseReservationTaxInformation, NumEnumConvert.Instance)
                        .Add("ECHH_UFTX", x => x.UseReservationFixedTaxInformation, NumEnumConvert.Instance)
                        .Add("ECHH_DESC", x => x.HotelChannelDescription)
                        .Add("ECHH_CLOUD", x => x.BookingChannelId)
                        .Add("ECHH_PARE", x => x.BookingChannelParentId)
                        .Add("ECHH_UNIC", x => x.HotelChannelRelationShortID)
                        .Add("ECHH_ENPT", x => x.ExternalEndPoint)
                        .Add("ECHH_ENTW", x => x.ExternalTwoWayEndPoint)
                        .Add("ECHH_NREX", x => x.ReviewExpress)
                        .Add("ECHH_REEX", x => x.ReviewExpressType, NumEnumConvert.Instance)
                        .Add("ECHH_VOUCH", x => x.BookingVoucherType, NumEnumConvert.Instance)
                        .Add("ECHH_ATTM", x => x.AttentionMappingType, NumEnumConvert.Instance)
                        .Add("ECHH_TAX", x => x.ReservationTaxes, NumEnumConvert.Instance)
                        .Add("ECHH_FTAX", x => x.ReservationFixedTaxes, NumEnumConvert.Instance)
                        .Add("ECHH_UTTX", x => x.UseReservationTuristicTaxInformation, NumEnumConvert.Instance)
                        .Add("ECHH_TTAX", x => x.ReservationTuristicTaxes, NumEnumConvert.Instance)
                        .Add("ECHH_OFFS", x => x.DefaultPriceWhenOffShore)
                        .Add("ECHH_CAEP", x => x.ChangeAvailabilityExportPrice)
                        .Add("ECHH_CAER", x => x.ChangeAvailabilityExportRestrictions)
                        .Add("ECHH_CPEA", x => x.ChangePricesExportAvailabilty)
                        .Add("ECHH_CPER", x => x.ChangePricesExportRestrictions)
                        .Add("ECHH_CREP", x => x.ChangeRestrictionsExportPrices)
                        .Add("ECHH_CREA", x => x.ChangeRestrictionsExportAvailability)
                        .Add("ECHH_TWVR", x => x.TwoWayVersion, NumEnumConvert.Instance)
                        .Add("ECHH_TWMV", x => x.TwoWayMessageVersion, NumEnumConvert.Instance)
                        .Add("ECHH_SYTY", x => x.SyncType, NumEnumConvert.Instance)
                        .Add("CLAF_LEVL", x => x.ClassifierLevel, NumEnumConvert.Instance)
                        .Add("ECHH_FETY", x => x.AvailabilityExportType, NumEnumConvert.Instance)
                        .Add("ECHH_PRTY", x => x.ParityRateChannelType, NumEnumConvert.Instance)
                        .Add("ECHH_DACT", x => x.ActivationDate)
                        .Add("ECHH_TRAG", x => x.TravelAgencyIntegrationType , NumEnumConvert.Instance)
                        .Add("ECHH_RECO", x => x.RepresentativeCorporationIntegrationType, NumEnumConvert.Instance)
                        .Add("ECHH_COMP", x => x.CompanyIntegrationType, NumEnumConvert.Instance)
                        .Add("ECHH_GRUP", x => x.GroupIntegrationType, NumEnumConvert.Instance)
                        .Add("PUSH_SYNC", x => x.ReservationSyncPush)
                        .Add("PUSH_ASYN", x => x.ReservationAsyncPush)                        
                        .Add("ECHH_PAYM", x => x.PaymentsIntegrationType, NumEnumConvert.Instance)
                        .Add("PAYM_SECC", x => x.DefaultPMSPaymentSectionCode)
                        .Add("PAYM_SENA", x => x.DefaultPMSPaymentSectionName)
                        .Add("PAYM_FORE", x => x.DefaultPMSPaymentCode)
                        .Add("PAYM_FONA", x => x.DefaultPMSPaymentName)
                        .Add("PAYM_TICO", x => x.DefaultPMSPaymentAccountType, new MyEConvert<EAccountType>())
                        .Add("PAYM_ANNU", x => x.DefaultPMSPaymentAnnulCodeStr)
                        .Add("PAYM_ANNA", x => x.DefaultPMSPaymentAnnulName)
                        .Add("RESE_GROUP", x => x.MultipleReservationAsGroup)
                        .Add("FILL_GUES", x => x.FillReservationGuests)                        
                        .Add("RESE_CONF", x => x.ReservationConfirmationState, NumEnumConvert.Instance)
                        .Add("ECEX_PRTY", x => x.ExpediaExportPriceType, NumEnumConvert.Instance)
                        .Add("ECEX_LSTY", x => x.ExpediaExportLOSType, NumEnumConvert.Instance)
                        .Add("ECHH_ROFE", x => x.BookingOfferIntegrationType, NumEnumConvert.Instance)
                        .Add("ECHH_MDNW", x => x.ActionWhenModifyWithoutInsert, NumEnumConvert.Instance)
                        .Add("ECHH_GDOC", x => x.GuestDocumentIntegrationType, NumEnumConvert.Instance)
                        .Add("ECHH_CCIT", x => x.CreditCardIntegrationType, NumEnumConvert.Instance)
                        .Add("ECHH_FIXP", x => x.FixReservationPriceType, new MyEIntConvert<EFixPriceType>())
                        .Add("ECHH_GEML", x => x.EmailIntegrationType, NumEnumConvert.Instance)
                        .Add("ECHH_AIDV", x => x.ActionWhenPMSDataValidationError, NumEnumConvert.Instance)
                        .Add("ECHH_TIDO", x => x.DefaultGuestDocumentType)
                        .Add("ECHH_NUDO", x => x.DefaultGuestDocumentNumber)
                        .Add("ECHH_SALE", x => x.IncludeSalesStatesOnAvailability)
                        .Add("ECHH_DUSE", x => x.IncludeDayUseOnAvailability)
                        .Add("ECHH_CCDF", x => x.CreditCardMapingDefaultIfNoExist)
                        .Add("ECHH_MPDF", x => x.RoomRateMapingDefaultIfNoExist)
                        .Add("ECHH_MPGR", x => x.RoomRateMapingGeneralIfNoExist)
                        .Add("ECHH_TISE", x => x.ReservationDefaultAttentionCode)
                        .Add("ECHH_TINA", x => x.ReservationDefaultAttentionName)
                        .Add("AVAI_MBLQ", x => x.MaxAvailElementCount)
                        .Add("PRIC_MBLQ", x => x.MaxPriceElementCount)
                        .Add("AVAI_MDAY", x => x.AvailabilityMaxPeriodDaysCount)
                        .Add("PRIC_MDAY", x => x.PriceMaxPeriodDaysCount)
                        .Add("AVAI_TOUT", x => x.AvailabilityTimeOut)
                        .Add("PRIC_TOUT", x => x.PriceTimeOut)
                        .Add("CLAS_TOUT", x => x.ClassifiersTimeOut)
                        .Add("MAPG_TOUT", x => x.MappingTimeOut)
                        .Add("PRES_TOUT", x => x.PullReservationsTimeOut)                        
                        .Add("PRES_COUT", x => x.PullRetrieveReservationsCount)
                        .Add("RESC_TOUT", x => x.TimeOutConfirmationReservations)
                        .Add("ASKC_TOUT", x => x.AskExternalClassifiersTimeOut)                        
                        .Add("MAPC_TOUT", x => x.ConfirmMappingsTimeout)
                        .Add("ECHH_PRAD", x => x.FillAdultPrice)
                        .Add("ECHH_PRCH", x => x.FillChildPrice)
                        .Add("EXPO_ASYN", x => x.ExportExternalAsyncQuantity)
                        .Add("COMM_RETR", x => x.ExportCommunicationRetry)                        
                        .Add("ECHH_SEMM", x => x.SegmentMappingType, NumEnumConvert.Instance)
                        .Add("ECHH_ORMM", x => x.OriginMappingType, NumEnumConvert.Instance)
                        .Add("ECHH_ADDS", x => x.UseAdditionals, NumEnumConvert.Instance)
                        .Add("ECHH_ROSV", x => x.ReservationOtherServices, NumEnumConvert.Instance)
                        .Add("ECHH_UOSV", x => x.UseReservationOtherServicesInformation, NumEnumConvert.Instance)
                        .Add("ECHH_REFE", x => x.BookingPMSReferenceType, NumEnumConvert.Instance)
                        .Add("ECHH_UDCM", x => x.UsePaymentInformationInComments, NumEnumConvert.Instance)
                        .Add("ECHH_ROCC", x => x.UseOccupancyBreakdown, NumEnumConvert.Instance)
                        .Add("ECHH_OCFR", x => x.UseOccupancyBreakdownZeroAsPaxFree)
                        .Add("APEN_SURL", x => x.EntityApiUrl)
                        .Add("APEN_USER", x => x.EntityApiUser)
                        .Add("APEN_PASS", x => x.EntityApiPassword)
                        .Add("APEN_HTLS", x => x.EntityApiHotelCode)
                        .Add("APEN_UMAP", x => x.UseRoomRateMappings, NumEnumConvert.Instance)
                        .Add("ECHN_USRP", x => x.APIProfileCommunicationUser)
                        .Add("ECHN_PASP", x => x.APIProfileCommunicationPassword)
                        .Add("ECHN_HTLP", x => x.APIProfileChannelHotelCode)
                        .Add("ECHN_CHAP", x => x.APIProfileChannelHotelChainCode)
                        .Add("ECHH_UCCM", x => x.UseCancelReasonInformationInComments, NumEnumConvert.Instance)
                        .Add("ECHH_SPAY", x => x.SpecificPaymentMappingType, NumEnumConvert.Instance)
                        .Add("SYNC_TOUT", x => x.PlanningSynchronizationTimeOut)
                        .Add("REST_MBLQ", x => x.RestrictionsMaxElementCount)
                        .Add("REST_MDAY", x => x.RestrictionsMaxPeriodDaysCount)
                        .Add("REST_TOUT", x => x.RestrictionsTimeOut)
                        .Add("GSUM_TOUT", x => x.TimeoutGetReservationsSummary)
                        .Add("GSER_TOUT", x => x.TimeoutGetServices)                        
                        .Add("ECHH_GPRI", x => x.GroupReferenceIntegration, NumEnumConvert.Instance)                        
                        .Add("ECHN_CKEY", x => x.CallerID)                        
                        .Add("RESE_DELT", x => x.DeleteReservationsFromThePastDays)
                        .Add("ECHH_PAYR", x => x.PaymentReference, NumEnumConvert.Instance);

            // Supplements are kept at three levels, each in its own table: this one per hotel
            // channel through ECHH_ID, SubChannelReservationSupplement per subchannel through
            // ECHS_ID, and RoomRateReservationSupplement per room type through ECRTP_ID. All three
            // map NEWH_SSSP to ServiceSupplementCode.
            ObjectDefinition.Def<ChannelReservationSupplement>("TWNH_ECSP")
                        .AddKey("ECSP_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)                        
                        .Add("NEWH_SSSP", x => x.ServiceSupplementCode);

            // A fixed tax row names a hotel channel, a subchannel and a room type at once, using
            // the key column names of HotelChannel, Subchannel and RoomType, and stores the tax
            // from NEWH_FTAX in SpecificFixedTax.
            ObjectDefinition.Def<ReservationSpecificFixedTax>("TWNH_ECFT")
                        .AddKey("ECFT_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("ECHS_ID", x => x.SubChannelId)
                        .Add("ECRTP_ID", x => x.RoomTypeId)
                        .Add("NEWH_FTAX", x => x.SpecificFixedTax);

            // Same three-id shape as ReservationSpecificFixedTax (ECHH_ID, ECHS_ID, ECRTP_ID),
            // with NEWH_OSRV mapped to SpecificService.
            ObjectDefinition.Def<ReservationSpecificOtherService>("TWNH_ECRS")
                        .AddKey("ECRS_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("ECHS_ID", x => x.SubChannelId)
                        .Add("ECRTP_ID", x => x.RoomTypeId)
                        .Add("NEWH_OSRV", x => x.SpecificService);

            // Subchannel-level supplement: ECHS_ID is Subchannel's key column name, and this
            // definition has no ECHH_ID column of its own.
            ObjectDefinition.Def<SubChannelReservationSupplement>("TWNH_SCSP")
                        .AddKey("SCSP_ID", x => x.Id)
                        .Add("ECHS_ID", x => x.SubChannelId)
                        .Add("NEWH_SSSP", x => x.ServiceSupplementCode);

            // Room-type-level supplement, tied only through ECRTP_ID, RoomType's key column name.
            ObjectDefinition.Def<RoomRateReservationSupplement>("TWNH_MPSP")
                        .AddKey("MPSP_ID", x => x.Id)
                        .Add("ECRTP_ID", x => x.RoomTypeId)
                        .Add("NEWH_SSSP", x => x.ServiceSupplementCode);

            // Extra URLs per hotel channel: ECUR_TYPE is read through a new
            // MyEIntConvert<EUrlType> into UrlType, beside ECUR_URL in Url, so one channel can
            // have several rows told apart by type.
            ObjectDefinition.Def<ChannelSpecificUrl>("TWNH_ECUR")
                        .AddKey("ECUR_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)                        
                        .Add("ECUR_TYPE", x => x.UrlType, new MyEIntConvert<EUrlType>())
                        .Add("ECUR_URL", x => x.Url);                

            // Keyed by ECHH_ID itself, with no id column of its own, so its Id takes the same
            // column name as HotelChannel's key. Its EXPO_DAYS goes to LogExportDays, while
            // HotelChannel maps a column of that name to ExportDaysCount.
            ObjectDefinition.Def<ChannelLogsConfiguration>("TWNH_ECLG")
                        .AddKey("ECHH_ID", x => x.Id)
                        .Add("EXPO_DAYS", x => x.LogExportDays);

            // Pairs a channel payment code, name and currency with a PMS payment section and code
            // for one hotel channel. NEWH_TICO uses a new MyEConvert<EAccountType>, as PAYM_TICO
            // does on HotelChannel, and PAYM_TYPE goes through NumEnumConvert.Instance into
            // PaymentsIntegrationType, the property name HotelChannel fills from ECHH_PAYM.
            ObjectDefinition.Def<PaymentRelation>("TWNH_ECPA")
                        .AddKey("ECPA_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("ECHN_ECPA", x => x.ChannelPaymentCode)
                        .Add("ECHN_PANA", x => x.ChannelPaymentName)
                        .Add("ECHN_ECMO", x => x.ChannelCurrency)
                        .Add("ECHN_PADD", x => x.ChannelPaymentAdditionalInformation)
                        .Add("NEWH_TICO", x => x.PMSPaymentAccountType, new MyEConvert<EAccountType>())
                        .Add("ECHN_MONA", x => x.ChannelCurrencyName)
                        .Add("PAYM_TYPE", x => x.PaymentsIntegrationType, NumEnumConvert.Instance)
                        .Add("NEWH_SECC", x => x.PMSPaymentSectionCode)
                        .Add("NEWH_SENA", x => x.PMSPaymentSectionName)
                        .Add("NEWH_FORE", x => x.PMSPaymentCode)
                        .Add("NEWH_FONA", x => x.PMSPaymentName);

            // RoomType pairs a channel room type and rate (ECHN_ columns) with PMS entity, agency,
            // operator, rate, room type, allotment and package codes (NEWH_ columns) for a hotel
            // channel and a subchannel via ECHS_ID. ECRTP_ID, its key, is the column the fixed
            // tax, other service and room-rate supplement definitions refer to. ECHN_RPTY takes a
            // new MyEIntConvert<ERatePriceType>; the five RESE_ tax, service and supplement
            // columns use NumEnumConvert.Instance; occupancy limits map directly.
            ObjectDefinition.Def<RoomType>("TWNH_ECRTP")
                        .AddKey("ECRTP_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("ECHS_ID", x => x.SubChannelId)
                        .Add("ECHN_ECRT", x => x.ChannelRoomType)
                        .Add("NEWH_ENTI", x => x.PMSEntityCode)
                        .Add("NEWH_ENNA", x => x.PMSEntityName)
                        .Add("NEWH_AGEN", x => x.PMSAgencyCode)
                        .Add("NEWH_AGNA", x => x.PMSAgencyName)
                        .Add("NEWH_DIVI", x => x.PMSVirtualAvailabilityProjectionCode)
                        .Add("NEWH_DINA", x => x.PMSVirtualAvailabilityProjectionName)
                        .Add("NEWH_OPER", x => x.PMSOperatorCode)
                        .Add("NEWH_OPNA", x => x.PMSOperatorName)
                        .Add("NEWH_RATE", x => x.PMSPriceRateCode)
                        .Add("NEWH_RANA", x => x.PMSPriceRateName)
                        .Add("NEWH_ROTY", x => x.PMSRoomTypeCode)
                        .Add("NEWH_RONA", x => x.PMSRoomTypeName)
                        .Add("NEWH_MOPE", x => x.PMSRatePlanCode)
                        .Add("NEWH_ALLO", x => x.PMSAllotmentCode)
                        .Add("NEWH_ALNA", x => x.PMSAllotmentName)
                        .Add("NEWH_PACK", x => x.PMSPackageCode)
                        .Add("NEWH_PKNA", x => x.PMSPackageName)
                        .Add("ECHN_ECRP", x => x.ChannelRate)
                        .Add("ECHN_RPNA", x => x.ChannelRateName)
                        .Add("ECHN_RTNA", x => x.ChannelRoomTypeName)
                        .Add("ECRTP_RESE", x => x.ImportReservations)
                        .Add("ECRTP_EXRE", x => x.ExportRestrictions)
                        .Add("ECRTP_PRIC", x => x.ExportPrices)
                        .Add("ECRTP_AVAIL", x => x.ExportAvailability)
                        .Add("ECHN_ECMP", x => x.ChannelMealPlanCode)
                        .Add("ECHN_MPNA", x => x.ChannelMealPlanName)
                        .Add("ECHN_RPTY", x => x.ChannelRatePriceType, new MyEIntConvert<ERatePriceType>())
                        .Add("ECRTP_DEFA", x => x.IsDefault)
                        .Add("ECHN_EXTA", x => x.ExtraAdults)
                        .Add("ECHN_EXTC", x => x.ExtraChilds)
                        .Add("ECHN_MINA", x => x.MinAdults)
                        .Add("ECHN_MAXA", x => x.MaxAdults)
                        .Add("ECHN_MINC", x => x.MinChilds)
                        .Add("ECHN_MAXC", x => x.MaxChilds)
                        .Add("ECHN_RURL", x => x.ChannelRoomUrl)
                        .Add("ECHN_AOCU", x => x.ChannelAdultOccupancy)
                        .Add("ECHN_COCU", x => x.ChannelChildOccupancy)
                        .Add("NEWH_UNMO", x => x.PMSCurrencyCode)
                        .Add("RESE_TAX", x => x.ReservationTaxes, NumEnumConvert.Instance)
                        .Add("RESE_FTAX", x => x.ReservationFixedTaxes, NumEnumConvert.Instance)
                        .Add("RESE_TTAX", x => x.ReservationTuristicTaxes, NumEnumConvert.Instance)
                        .Add("RESE_OSRV", x => x.ReservationOtherServices, NumEnumConvert.Instance)
                        .Add("RESE_SUPL", x => x.ReservationSupplement, NumEnumConvert.Instance);

            // CurrencyRelation pairs a channel currency with a PMS currency and payment method for
            // a hotel channel. NEWH_FORE and NEWH_FONA here go to PMSPaymentMethod and
            // PMSPaymentMethodName, while PaymentRelation binds the same column names to
            // PMSPaymentCode and PMSPaymentName.
            ObjectDefinition.Def<CurrencyRelation>("TWNH_ECMO")
                        .AddKey("ECMO_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("NEWH_UNMO", x => x.PMSCurrencyCode)
                        .Add("ECHN_ECMO", x => x.ChannelCurrency)
                        .Add("NEWH_FORE", x => x.PMSPaymentMethod)
                        .Add("NEWH_FONA", x => x.PMSPaymentMethodName);

            // From here down to MarketSegmentRelation the relation types share one shape: their
            // own key, ECHH_ID into HotelChannelId, NEWH_ columns for the PMS code and name, and
            // ECHN_ columns for the channel code and name. This one applies it to document types.
            ObjectDefinition.Def<DocumentTypeRelation>("TWNH_ECDO")
                        .AddKey("ECDO_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("NEWH_DOCT", x => x.PMSDocumentTypeCode)
                        .Add("NEWH_DONA", x => x.PMSDocumentTypeName)
                        .Add("ECHN_DOCT", x => x.ChannelDocumentTypeCode)
                        .Add("ECHN_DONA", x => x.ChannelDocumentTypeName);

            // Credit card relation in the same shape, plus extra channel information in ECHN_ECAD
            // and an ECCC_DEFA flag in IsDefault. Its ECHN_ECNA column lives in its own table,
            // apart from the ECHN_ECNA columns of the two market relations.
            ObjectDefinition.Def<CreditCardRelation>("TWNH_ECCC")
                        .AddKey("ECCC_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("NEWH_CRED", x => x.PMSCreditCardCode)
                        .Add("NEWH_CRNA", x => x.PMSCreditCardName)
                        .Add("ECHN_ECNA", x => x.ChannelCreditCardName)
                        .Add("ECHN_ECCC", x => x.ChannelCreditCardCode)
                        .Add("ECHN_ECAD", x => x.ChannelCreditCardAdditionalInformation)
                        .Add("ECCC_DEFA", x => x.IsDefault);

            // Guarantee relation in the same shape, with no columns beyond the key, ECHH_ID and
            // the two code and name pairs.
            ObjectDefinition.Def<GuaranteeRelation>("TWNH_ECGA")
                        .AddKey("ECGA_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("NEWH_GUAR", x => x.PMSGuaranteeCode)
                        .Add("NEWH_GUNA", x => x.PMSGuaranteeName)
                        .Add("ECHN_ECGA", x => x.ChannelGuaranteeCode)
                        .Add("ECHN_GANA", x => x.ChannelGuaranteeName);

            // Cancel reason relation in the same two-pair shape; NEWH_TICA and NEWH_TINA give the
            // PMS side, ECHN_ECCR and ECHN_CRNA the channel side.
            ObjectDefinition.Def<CancelReasonRelation>("TWNH_ECCR")
                        .AddKey("ECCR_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("NEWH_TICA", x => x.PMSCancelReasonCode)
                        .Add("NEWH_TINA", x => x.PMSCancelReasonName)
                        .Add("ECHN_ECCR", x => x.ChannelCancelReasonCode)
                        .Add("ECHN_CRNA", x => x.ChannelCancelReasonName);

            // Special request relation in the same two-pair shape, with NEWH_ECSR and NEWH_SRNA
            // for the PMS side and ECHN_ECSR and ECHN_SRNA for the channel side.
            ObjectDefinition.Def<SpecialRequestRelation>("TWNH_ECSR")
                        .AddKey("ECSR_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("NEWH_ECSR", x => x.PMSSpecialRequestCode)
                        .Add("NEWH_SRNA", x => x.PMSSpecialRequestName)
                        .Add("ECHN_SRNA", x => x.ChannelSpecialRequestName)
                        .Add("ECHN_ECSR", x => x.ChannelSpecialRequestCode);

            // Market origin relation; its column names NEWH_ECNA and ECHN_ECNA also occur in
            // MarketSegmentRelation, bound there to segment properties and here to origin
            // properties, each in its own table.
            ObjectDefinition.Def<MarketOriginRelation>("TWNH_ECOR")
                        .AddKey("ECOR_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("NEWH_ECOR", x => x.PMSMarketOriginCode)
                        .Add("NEWH_ECNA", x => x.PMSMarketOriginName)
                        .Add("ECHN_ECOR", x => x.ChannelOriginCode)
                        .Add("ECHN_ECNA", x => x.ChannelOriginName);

            // Attention relation; the channel side goes into generic ChannelElementCode and
            // ChannelElementName properties, the same property names PricePaxTypeRelation uses.
            ObjectDefinition.Def<AttentionRelation>("TWNH_ECAT")
                        .AddKey("ECAT_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("NEWH_ECAT", x => x.PMSAttentionCode)
                        .Add("NEWH_ATNA", x => x.PMSAttentionName)
                        .Add("ECHN_ECAT", x => x.ChannelElementCode)
                        .Add("ECHN_ATNA", x => x.ChannelElementName);

            // Price pax type relation: besides the code and name pairs it carries an age band,
            // ECHN_AINI into ChannelInitialAge and ECHN_AFIN into ChannelEndAge, and a PMSPaxType
            // read through a new MyEIntConvert<EPMSPaxType>.
            ObjectDefinition.Def<PricePaxTypeRelation>("TWNH_ECPP")
                        .AddKey("ECPP_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("NEWH_TPPE", x => x.PMSPricePaxTypeCode)
                        .Add("NEWH_TPNA", x => x.PMSPricePaxTypeName)
                        .Add("ECHN_PTYP", x => x.ChannelElementCode)
                        .Add("ECHN_PTNA", x => x.ChannelElementName)
                        .Add("ECHN_AINI", x => x.ChannelInitialAge)
                        .Add("ECHN_AFIN", x => x.ChannelEndAge)
                        .Add("ECPP_TYPE", x => x.PMSPaxType, new MyEIntConvert<EPMSPaxType>());

            // Market segment relation, same shape as MarketOriginRelation, with segment codes in
            // NEWH_ECMS and ECHN_ECMS.
            ObjectDefinition.Def<MarketSegmentRelation>("TWNH_ECMS")
                        .AddKey("ECMS_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("NEWH_ECMS", x => x.PMSMarketSegmentCode)
                        .Add("NEWH_ECNA", x => x.PMSMarketSegmentName)
                        .Add("ECHN_ECMS", x => x.ChannelSegmentCode)
                        .Add("ECHN_ECNA", x => x.ChannelSegmentName);

            // ChannelOrigin is keyed by CORI_PK while CORI_ID goes to a separate ChannelOriginId
            // property, so key and id are two columns. ECHN_CODE ties each origin to a channel
            // type through NumEnumConvert.Instance, as HotelChannel does.
            ObjectDefinition.Def<ChannelOrigin>("TWNH_CORI")
                        .AddKey("CORI_PK", x => x.Id)
                        .Add("CORI_CODE", x => x.ChannelOriginCode)
                        .Add("ECHN_CODE", x => x.ChannelType, NumEnumConvert.Instance)
                        .Add("CORI_NAME", x => x.ChannelOriginName)
                        .Add("CORI_ID", x => x.ChannelOriginId);

            // ChannelSubOrigin maps CORI_PK, ChannelOrigin's key column, into ChannelOriginId,
            // whereas on ChannelOrigin itself ChannelOriginId comes from CORI_ID. Its own key is
            // SCHN_PK, with SCHN_ID in ChannelSubOriginId and SCHN_NAME in ChanenlSubOriginName.
            ObjectDefinition.Def<ChannelSubOrigin>("TWNH_SCHN")
                        .AddKey("SCHN_PK", x => x.Id)
                        .Add("CORI_PK", x => x.ChannelOriginId)
                        .Add("SCHN_CODE", x => x.ChannelSubOriginCode)
                        .Add("SCHN_ID", x => x.ChannelSubOriginId)
                        .Add("SCHN_NAME", x => x.ChanenlSubOriginName);

            // Subchannel, keyed by ECHS_ID, refers to origin and sub-origin by code (ECHS_CORI,
            // ECHS_SCHN), not by the CORI_PK or SCHN_PK keys. It carries its own tax, other
            // service, attention and email settings, and splits price fix, price check and
            // invalid-price action into a plain value plus hotel and offshore variants, each
            // passing its own new MyEIntConvert instance. ECHS_OFFS takes a new
            // MyEConvert<EDefaultPriceWhenOffShore>.
            ObjectDefinition.Def<Subchannel>("TWNH_ECHS")
                        .AddKey("ECHS_ID", x => x.Id)                        
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("ECHS_CORI", x => x.ChannelOriginCode)
                        .Add("ECHS_SCHN", x => x.ChannelSubOriginCode)
                        .Add("ECHS_CODE", x => x.SubchannelCode)
                        .Add("ECHS_NAME", x => x.SubchannelName)
                        .Add("ECHS_TAX", x => x.ReservationTaxes, NumEnumConvert.Instance)
                        .Add("ECHS_FTAX", x => x.ReservationFixedTaxes, NumEnumConvert.Instance)
                        .Add("ECHS_TTAX", x => x.ReservationTuristicTaxes, NumEnumConvert.Instance)
                        .Add("ECHS_ROSV", x => x.ReservationOtherServices, NumEnumConvert.Instance)
                        .Add("ECHS_INTF", x => x.InvoiceInstruction)
                        .Add("ECHS_TISE", x => x.ReservationDefaultAttentionCode)
                        .Add("ECHS_TINA", x => x.ReservationDefaultAttentionName)
                        .Add("ECHS_GEML", x => x.EmailIntegrationType, NumEnumConvert.Instance)
                        .Add("ECHS_OFFS", x => x.DefaultPriceWhenOffShore, new MyEConvert<EDefaultPriceWhenOffShore>())
                        .Add("ECHS_FIXP", x => x.FixReservationPriceType, new MyEIntConvert<EFixPriceType>())
                        .Add("ECHS_FHOF", x => x.FixPriceHotelWhenOffShore, new MyEIntConvert<EFixPriceType>())
                        .Add("ECHS_FOOF", x => x.FixPriceOffShoreWhenOffShore, new MyEIntConvert<EFixPriceType>())
                        .Add("ECHS_CHRP", x => x.CheckReservationPrice)
                        .Add("ECHS_CHOF", x => x.CheckReservationPriceHotelWhenOffShore)
                        .Add("ECHS_COOF", x => x.CheckReservationPriceOffShoreWhenOffShore)
                        .Add("ECHS_INVP", x => x.InvalidCheckPriceAction, new MyEIntConvert<EPMSInvalidCheckPriceAction>())
                        .Add("ECHS_IHOF", x => x.InvalidCheckPriceActionHotelWhenOffShore, new MyEIntConvert<EPMSInvalidCheckPriceAction>())
                        .Add("ECHS_IOOF", x => x.InvalidCheckPriceActionOffShoreWhenOffShore, new MyEIntConvert<EPMSInvalidCheckPriceAction>());
                       

            // ServiceRelation pairs a channel service with a PMS section, service and rate plan
            // for a hotel channel. NEWH_TICO goes straight into PMSAccountTypeDB with no
            // converter, while PaymentRelation reads the same column name through
            // MyEConvert<EAccountType>; DIST_MOPE fills PMSDistributeAsRatePlanCode beside
            // NEWH_MOPE.
            ObjectDefinition.Def<ServiceRelation>("TWNH_ECSV")
                        .AddKey("ECSV_ID", x => x.Id)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("NEWH_ECSE", x => x.PMSSectionCode)
                        .Add("NEWH_SENA", x => x.PMSSectionName)
                        .Add("NEWH_ECSV", x => x.PMSServiceCode)
                        .Add("NEWH_SVNA", x => x.PMSServiceName)
                        .Add("NEWH_TICO", x => x.PMSAccountTypeDB)
                        .Add("NEWH_MOPE", x => x.PMSRatePlanCode)
                        .Add("NEWH_DIAR", x => x.PMSDaily)
                        .Add("ECHN_ECSV", x => x.ChannelServiceCode)
                        .Add("ECHN_SVNA", x => x.ChannelServiceName)
                        .Add("DIST_MOPE", x => x.PMSDistributeAsRatePlanCode);
            
            // Permission links a User (USER_ID into SysUserId) to a UserHotel row (ACAD_ID into
            // UserHotelId), so each permission names one user and one administrator-hotel pairing.
            ObjectDefinition.Def<Permission>("TWNH_PERM")
                        .AddKey("PERM_ID", x => x.Id)
                        .Add("USER_ID", x => x.SysUserId)
                        .Add("ACAD_ID", x => x.UserHotelId);

            // Attaches Permissions to User with a null-named Def after Permission is defined; as
            // with WNHotel's lists, no key columns are passed, and Permission's USER_ID has the
            // same name as User's key.
            ObjectDefinition.Def<User>(null).RefToMany<Permission>(x => x.Permissions);
            
            // A classifier export request per hotel, with three date columns (EPMS_CALL into
            // DatePMSRequest, CEXP_DING into DateStartProcessing, CEXP_DONE into DateProcesed) and
            // a State read through NumEnumConvert.Instance.
            ObjectDefinition.Def<ExportClassifierRequest>("TWNH_CEXP")
                        .AddKey("CEXP_ID", x => x.Id)
                        .Add("HOTE_ID", x => x.HotelId)
                        .Add("EPMS_CALL", x => x.DatePMSRequest)
                        .Add("CEXP_DING", x => x.DateStartProcessing)
                        .Add("CEXP_DONE", x => x.DateProcesed)
                        .Add("CEXP_STAT", x => x.State, NumEnumConvert.Instance);

           // ExportClassifierDetail rows name their request through CEXP_ID, the request's key
           // column, and a hotel channel through ECHH_ID. No RefToMany is declared between request
           // and detail, so these definitions do not list the details on the request.
           ObjectDefinition.Def<ExportClassifierDetail>("TWNH_CEXD")
                        .AddKey("CEXD_ID", x => x.Id)
                        .Add("CEXP_ID", x => x.ExportClassifierRequestId)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("CEXD_TYPE", x => x.ClassifierType, NumEnumConvert.Instance)
                        .Add("DATE_UPDA", x => x.DateUpdate)
                        .Add("CEXD_STAT", x => x.State, NumEnumConvert.Instance);

           // OperationLog records a user, an operation type (OTYP_ID, OperationType's key column),
           // a DATE_UPDA date, the affected element and a description.
           ObjectDefinition.Def<OperationLog>("TWNH_OLOG")
                        .AddKey("OLOG_ID", x => x.Id)
                        .Add("USER_ID", x => x.UserId)
                        .Add("OTYP_ID", x => x.OperationTypeId)
                        .Add("DATE_UPDA", x => x.DateUpdate)
                        .Add("OLOG_ELID", x => x.Element)
                        .Add("OLOG_DESC", x => x.Description);

           // Lookup of operation codes and descriptions, keyed by OTYP_ID, which OperationLog
           // stores as OperationTypeId.
           ObjectDefinition.Def<OperationType>("TWNH_OTYP")
                        .AddKey("OTYP_ID", x => x.Id)
                        .Add("OTYP_CODE", x => x.OperationCode)
                        .Add("OTYP_DESC", x => x.Description);


           // Booking reads V_BOOKINGS, keyed by ERCH_ID, and gathers group, hotel and channel
           // names next to the booking's integration state, guest and error fields. DATEFROM goes
           // into DateUpdate, and STATE, RESE_TYPE and ERES_ERRC pass through
           // NumEnumConvert.Instance, whereas BookingElement maps ERES_ERRC directly.
           ObjectDefinition.Def<Booking>("V_BOOKINGS")
                        .AddKey("ERCH_ID", x => x.BookingId)
                        .Add("GRUP_NAME", x => x.GroupName)
                        .Add("GRUP_ID", x => x.GroupId)
                        .Add("ECHN_CODE", x => x.ChannelType, NumEnumConvert.Instance)
                        .Add("ECHH_DESC", x => x.HotelChannelDescription)
                        .Add("ECHH_ID", x => x.HotelChannelId)
                        .Add("HOTE_ID", x => x.HotelId)
                        .Add("HOTE_CODE", x => x.HotelCode)
                        .Add("HOTE_NAME", x => x.HotelName)
                        .Add("DATEFROM", x => x.DateUpdate)
                        .Add("RESE_CIDS", x => x.ChannelReseCode)
                        .Add("RESE_CDNH", x => x.ChannelResePMSCode)
                        .Add("STATE", x => x.IntegrationState, NumEnumConvert.Instance)
                        .Add("RESE_TYPE", x => x.ReservationType, NumEnumConvert.Instance)
                        .Add("ERES_ERRC", x => x.ReservationErrorCode, NumEnumConvert.Instance)
                        .Add("ERES_ERRO", x => x.ReservationErrorDescription)
                        .Add("ERES_ERRD", x => x.ReservationErrorDetail)
                        .Add("ERES_NOME", x => x.GuestName)
                        .Add("ERES_APEL", x => x.GuestSurname)
                        .Add("ERES_CHKI", x => x.CheckIn)
                        .Add("ERES_CHKO", x => x.CheckOut);

            // PMSRequest reads V_EXPORTREQUESTS with ECHH_ID as its key, while the request id
            // EXRQ_ID and line id EXHH_ID are ordinary columns. The remaining columns carry the
            // request date, source, type, interval bounds, line state and processing dates, sync
            // id, package and display names.
            ObjectDefinition.Def<PMSRequest>("V_EXPORTREQUESTS")
                        .AddKey("ECHH_ID", x => x.HotelChannelId)
                        .Add("EXRQ_ID", x => x.RequestId)
                        .Add("EXRQ_CALLFROM", x => x.RequestDate)
                        .Add("EXRQ_ORIG", x => x.ExportSource)
                        .Add("EXHH_TYPE", x => x.RequestType)
                        .Add("EXRQ_FROM", x => x.IntervalFrom)
                        .Add("EXRQ_TO", x => x.IntervalTo)
                        .Add("EXHH_ID", x => x.RequestLineId)
                        .Add("EXHH_STAT", x => x.RequestState)
                        .Add("EXHH_DING", x => x.RequestOnGoing)
                        .Add("EXHH_DONE", x => x.RequestDone)
                        .Add("EXSY_ID", x => x.SyncId)                        
                        .Add("PMS_PACK", x => x.PMSPackage)
                        .Add("GRUP_NAME", x => x.GroupName)
                        .Add("ECHN_CODE", x => x.ChannelType, NumEnumConvert.Instance)
                        .Add("ECHH_DESC", x => x.HotelChannelDescription)
                        .Add("HOTE_NAME", x => x.HotelName);

            // ExportToChannel has PMSRequest's members and reads the same view.
            ObjectDefinition.Def<ExportToChannel>("V_EXPORTREQUESTS")
                        .AddKey("ECHH_ID", x => x.HotelChannelId)
                        .Add("EXRQ_ID", x => x.RequestId)
                        .Add("EXRQ_CALLFROM", x => x.RequestDate)
                        .Add("EXRQ_ORIG", x => x.ExportSource)
                        .Add("EXHH_TYPE", x => x.RequestType)
                        .Add("EXRQ_FROM", x => x.IntervalFrom)
                        .Add("EXRQ_TO", x => x.IntervalTo)
                        .Add("EXHH_ID", x => x.RequestLineId)
                        .Add("EXHH_STAT", x => x.RequestState)
                        .Add("EXHH_DING", x => x.RequestOnGoing)
                        .Add("EXHH_DONE", x => x.RequestDone)
                        .Add("EXSY_ID", x => x.SyncId)
                        .Add("PMS_PACK", x => x.PMSPackage)
                        .Add("GRUP_NAME", x => x.GroupName)
                        .Add("ECHN_CODE", x => x.ChannelType, NumEnumConvert.Instance)
                        .Add("ECHH_DESC", x => x.HotelChannelDescription)
                        .Add("HOTE_NAME", x => x.HotelName);

            // ServiceActivity reads V_ACTIVITYSERVICES keyed by SERV_ID, with each OPER_ column in
            // its own Operation property (mapping, pull reservation, async reservation,
            // notification check, data export, and OPER_TADV). TIMELAST fills
            // PassTimeSinceLastCallQuery and SERV_TYPE passes through NumEnumConvert.Instance.
            ObjectDefinition.Def<ServiceActivity>("V_ACTIVITYSERVICES")
                        .AddKey("SERV_ID", x => x.ServiceID)
                        .Add("SERV_NAME", x => x.ServiceName)
                        .Add("SERV_IDEN", x => x.ServiceIdentifier)
                        .Add("SERV_TIME", x => x.ConfiguredTime)
                        .Add("SERV_INFO", x => x.ServiceInformation)
                        .Add("OPER_MAPP", x => x.OperationMapping)
                        .Add("OPER_RESE", x => x.OperationPullReservation)
                        .Add("OPER_ASRE", x => x.OperationAsyncReservation)
                        .Add("OPER_CNOT", x => x.OperationCheckNotification)
                        .Add("OPER_EXPO", x => x.OperationExportData)
                        .Add("OPER_TADV", x => x.OperationTripAdvisor)
                        .Add("SERV_CALL", x => x.LastServiceCall)
                        .Add("ECHH_LMOD", x => x.ServiceLastModified)
                        .Add("SERV_VERS", x => x.ServiceVersion)
                        .Add("CURR_DATE", x => x.CurrentDate)
                        .Add("SERV_TYPE", x => x.ServiceType, NumEnumConvert.Instance)
                        .Add("TIMELAST", x => x.PassTimeSinceLastCallQuery);

            
            // ServiceHotelActivity reuses the SERV_ columns of ServiceActivity at hotel-channel
            // level: V_BROWSEHOTESERVICEOPER is keyed by HOTESERVICEOPER_ID and adds group, hotel
            // and channel fields, with one OPER column read into Operation through
            // NumEnumConvert.Instance in place of the separate OPER_ columns.
            ObjectDefinition.Def<ServiceHotelActivity>("V_BROWSEHOTESERVICEOPER")
                        .AddKey("HOTESERVICEOPER_ID", x => x.ServiceHotelActivityID)
                        .Add("GRUP_NAME", x => x.GroupName)
                        .Add("GRUP_ID", x => x.GroupId)
                        .Add("GRUP_CODE", x => x.GroupCode)
                        .Add("HOTE_ID", x => x.HotelId)
                        .Add("HOTE_CODE", x => x.HotelCode)
                        .Add("HOTE_NAME", x => x.HotelName)                        
                        .Add("ECHH_DESC", x => x.ChannelDescription)
                        .Add("OPER", x => x.Operation, NumEnumConvert.Instance)
                        .Add("SERV_ID", x => x.ServiceID)
                        .Add("SERV_NAME", x => x.ServiceName)
                        .Add("SERV_IDEN", x => x.ServiceIdentifier)
                        .Add("SERV_TIME", x => x.ConfiguredTime)
                        .Add("SERV_INFO", x => x.ServiceInformation)
                        .Add("SERV_CALL", x => x.LastServiceCall)
                        .Add("ECHH_LMOD", x => x.ServiceLastModified)
                        .Add("SERV_VERS", x => x.ServiceVersion)
                        .Add("CURR_DATE", x => x.CurrentDate)
                        .Add("SERV_TYPE", x => x.ServiceType, NumEnumConvert.Instance)
                        .Add("TIMELAST", x => x.PassTimeSinceLastCallQuery)
                        .Add("ECHH_ID", x => x.ChannelId);

            // BookingElement rows, keyed by ERES_ID, hang under a booking through ERCH_ID,
            // Booking's key column. They hold per-element price, guest, dates and integration
            // error; RESE_TYPE, ERES_URTM and ERES_UCCM pass through NumEnumConvert.Instance, and
            // ERES_APEL goes to GuestLastName while Booking puts it in GuestSurname.
            ObjectDefinition.Def<BookingElement>("TWNH_ERES")
                        .AddKey("ERES_ID", x => x.BookingElementId)
                        .Add("ERCH_ID", x => x.BookingId)
                        .Add("DATE_UPDA", x => x.DateUpdate)
                        .Add("RESE_CIDS", x => x.ChannelReseCode)
                        .Add("RESE_TYPE", x => x.ChannelReseType, NumEnumConvert.Instance)
                        .Add("ERES_CHKI", x => x.CheckIn)
                        .Add("ERES_CHKO", x => x.CheckOut)
                        .Add("ERES_VALU", x => x.ResePriceValue)
                        .Add("ERES_NOME", x => x.GuestName)
                        .Add("ERES_APEL", x => x.GuestLastName)
                        .Add("ERES_ERRC", x => x.BookingIntegrationErrorNumber)
                        .Add("ERES_ERRO", x => x.BookingIntegrationError)
                        .Add("ERES_ERRD", x => x.BookingIntegrationErrorDetail)
                        .Add("RESE_CDNH", x => x.BookingPMSIdentifier)
                        .Add("ERES_URTM", x => x.RoomRateMappingUsed, NumEnumConvert.Instance)
                        .Add("ERES_UCCM", x => x.CreditCardMappingUsed, NumEnumConvert.Instance);

            // PMSRequestElement is a third type over V_EXPORTREQUESTS and chains only Add calls,
            // starting with EXHH_ID in RequestLineId, the line column PMSRequest also maps. The
            // PMS_ columns give the PMS codes and names of the export line; PMS_OPER goes to
            // PMSContract and PMS_MOPE to PMSPension.
            ObjectDefinition.Def<PMSRequestElement>("V_EXPORTREQUESTS")                        
                        .Add("EXHH_ID", x => x.RequestLineId)
                        .Add("EXRQ_PMSI", x => x.Identifier)
                        .Add("PMS_ENTI", x => x.PMSEntity)
                        .Add("PMS_ENNA", x => x.PMSEntityName)
                        .Add("PMS_OPER", x => x.PMSContract)
                        .Add("PMS_OPNA", x => x.PMSContractName)
                        .Add("PMS_RATE", x => x.PMSRate)
                        .Add("PMS_RANA", x => x.PMSRateName)
                        .Add("PMS_PACK", x => x.PMSPackage)
                        .Add("PMS_PKNA", x => x.PMSPackageName)
                        .Add("PMS_ALLO", x => x.PMSAllotment)
                        .Add("PMS_ALNA", x => x.PMSAllotmentName)
                        .Add("PMS_DIVI", x => x.PMSVirtualAvailabilityProjection)
                        .Add("PMS_DINA", x => x.PMSVirtualAvailabilityProjectionName)
                        .Add("PMS_ROOM", x => x.PMSRoomType)
                        .Add("PMS_RONA", x => x.PMSRoomTypeName)
                        .Add("PMS_MOPE", x => x.PMSPension);

            // ChannelType is keyed by ECHN_CODE mapped straight into Code without a converter,
            // while HotelChannel, ChannelOrigin, Booking and others read that column name through
            // NumEnumConvert.Instance. ECHN_RESE, ECHN_EXPO and ECHN_CEXP fill Reservations,
            // ExportData and ExportClassifiers.
            ObjectDefinition.Def<ChannelType>("TWNH_ECHN")
                        .AddKey("ECHN_CODE", x => x.Code)
                        .Add("ECHN_NAME", x => x.Name)
                        .Add("ECHN_RESE", x => x.Reservations)
                        .Add("ECHN_EXPO", x => x.ExportData)
                        .Add("ECHN_CEXP", x => x.ExportClassifiers);

            // ChannelConfigurationDefault holds one set of URLs, actions, timeouts and block sizes
            // per row, each naming a channel type through ECHN_CODE. Many column names match
            // HotelChannel's but go to different properties here, for example EXPO_ASYN into
            // ThreadExternalAsyncQuantity against ExportExternalAsyncQuantity, and ECHN_USER into
            // FixUserComunication against ChannelHotelUser. DURL_ columns fill URLs, DACT_
            // actions, RPLY_ reply URLs and _TOUT timeouts; the DCMS_ columns fill the begin and
            // end deposit strings and the price and authorization positions for deposit comments.
            ObjectDefinition.Def<ChannelConfigurationDefault>("TWNH_CHCF")
                        .AddKey("CHCF_ID", x => x.Id)
                        .Add("ECHN_CODE", x => x.ChannelType, NumEnumConvert.Instance)
                        .Add("DURL_RESE", x => x.UrlGetReservations)
                        .Add("DURL_CANC", x => x.UrlCancelationsConfirmation)
                        .Add("DURL_RESC", x => x.UrlReservationsConfirmation)
                        .Add("DURL_MODC", x => x.UrlModifyConfirmation)
                        .Add("DACT_CANC", x => x.ActionCancelationsConfirmation)
                        .Add("DACT_RESC", x => x.ActionReservationsConfirmation)
                        .Add("DACT_MODC", x => x.ActionModifyConfirmation)
                        .Add("PRES_TOUT", x => x.TimeOutPullReservations)
                        .Add("CRES_TOUT", x => x.TimeOutConfirmationReservations)
                        .Add("PRES_COUT", x => x.PullRetrieveReservationsCount)
                        .Add("DURL_AVAIL", x => x.UrlExportAvailability)
                        .Add("DACT_AVAIL", x => x.ActionExportAvailability)
                        .Add("RPLY_AVAIL", x => x.UrlAvailabilityReply)
                        .Add("AVAI_TOUT", x => x.TimeOutExportAvailability)
                        .Add("AVAI_MDAY", x => x.AvailabilityPeriodDaysCount)
                        .Add("AVAI_MBLQ", x => x.AvailabilityMessageElementCount)
                        .Add("DURL_REST", x => x.UrlExportRestrictions)
                        .Add("DACT_REST", x => x.ActionExportRestrictions)
                        .Add("RPLY_REST", x => x.UrlRestrictionsReply)
                        .Add("REST_TOUT", x => x.TimeOutExportRestrictions)
                        .Add("REST_MDAY", x => x.RestrictionsPeriodDaysCount)
                        .Add("REST_MBLQ", x => x.RestrictionsMessageElementCount)
                        .Add("DURL_PRIC", x => x.UrlExportPrices)
                        .Add("DACT_PRIC", x => x.ActionExportPrices)
                        .Add("RPLY_PRIC", x => x.UrlPricesReply)
                        .Add("PRIC_TOUT", x => x.TimeOutExportPrices)
                        .Add("PRIC_MDAY", x => x.PricesPeriodDaysCount)
                        .Add("PRIC_MBLQ", x => x.PricesMessageElementCount)
                        .Add("COMM_RETR", x => x.MaxCommunicationRetry)
                        .Add("EXPO_ASYN", x => x.ThreadExternalAsyncQuantity)
                        .Add("DCMS_TINI", x => x.BeginDepositStrOnDepositComments)
                        .Add("DCMS_TFIN", x => x.EndDepositStrOnDepositComments)
                        .Add("DCMS_PRIP", x => x.PricePositionOnDepositComments)
                        .Add("DCMS_AUTP", x => x.AuthorizationPositionOnDepositComments)
                        .Add("DURL_CPRO", x => x.UrlCreateProfile)
                        .Add("CPRO_TOUT", x => x.TimeOutCreateProfile)
                        .Add("DURL_UPRO", x => x.UrlUpdateProfile)
                        .Add("UPRO_TOUT", x => x.TimeOutUpdateProfile)
                        .Add("DURL_FPRO", x => x.UrlFindProfile)
                        .Add("FPRO_TOUT", x => x.TimeOutFindProfile)
                        .Add("DURL_GCLA", x => x.UrlGetClassifiers)
                        .Add("GCLA_TOUT", x => x.TimeOutGetClassifiers)
                        .Add("ECHN_USER", x => x.FixUserComunication)
                        .Add("ECHN_PASS", x => x.FixPasswordComunication)
                        .Add("DURL_SYNC", x => x.UrlAvailProPlanningSynchronization)
                        .Add("SYNC_TOUT", x => x.TimeoutAvailProPlanningSynchronization)
                        .Add("DURL_CLAS", x => x.UrlSendClassifiers)
                        .Add("CLAS_TOUT", x => x.TimeoutSendClassifiers)
                        .Add("DURL_MAPG", x => x.UrlAskMappings)
                        .Add("MAPG_TOUT", x => x.TimeoutAskMappings)
                        .Add("DURL_MAPC", x => x.UrlConfirmMappings)
                        .Add("MAPC_TOUT", x => x.TimeoutConfirmMappings)
                        .Add("PULL_NOTT", x => x.DelaySecSendEmailWhenPullFail)
                        .Add("DURL_GCHO", x => x.UrlGetClassifiersHotels)         
                        .Add("ECHN_CKEY", x => x.CallerID)
                        .Add("DURL_GCMO", x => x.UrlGetCurrencies)  
                        .Add("DURL_GCCC", x => x.UrlGetCreditCards)  
                        .Add("DURL_GSUM", x => x.UrlGetReservationsSummary)
                        .Add("GSUM_TOUT", x => x.TimeoutGetReservationsSummary)
                        .Add("DACT_CLAS", x => x.ActionSendClassifiers)
                        .Add("DACT_MAPC", x => x.ActionConfirmMappings)
                        .Add("DACT_MAPG", x => x.ActionAskMappings)
                        .Add("DURL_GSER", x => x.UrlGetServices)  
                        .Add("DURL_GMOD", x => x.UrlGetReservationsModified)  
                        .Add("GSER_TOUT", x => x.TimeoutGetServices);
        }
    }
}
