/*
 * Loads and saves hotel-channel configuration. Queries return HotelChannel rows by hotel, channel
 * type or group, and each kind of related setting (filters, currencies, payments, origins, URLs
 * and so on) has its own child collection, created on first use. Most per-hotel-channel Get
 * methods load rows into the matching cached collection and return them as an array, or null when
 * nothing matched; the entity filter, agency filter, document type and currency getters fill a
 * fresh local collection instead. Saving a HotelChannel runs the base save and then deletes four
 * sets of child rows keyed by the channel's Id.
 */
using System;
using System.Collections.Generic;
using BririRo;
using GalreNex;
using System.Linq;
using System.Data;
using ExternalChannelsCommon;

namespace WebBusiness.Objects
{
    public class HotelChannelCollection : MainCollection<HotelChannel>
    {
        public HotelChannelCollection(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Each field backs the property of the same kind below and stays null until that property
        /// is first read; the property then stores a new empty collection from the matching New
        /// method and returns that same instance on every later read.
        /// </summary>
        private EntityFilterCollection _entityFilters;
        private AgencyFilterCollection _agencyFilters;
        private DocumentTypeRelationCollection _documentTypes;
        private CurrencyRelationCollection _currencies;
        private CreditCardRelationCollection _creditCards;
        private AttentionRelationCollection _attentions;
        private PricePaxTypeRelationCollection _pricePaxTypes;
        private MarketOriginRelationCollection _marketOrigins;
        private MarketSegmentRelationCollection _marketSegments;
        private ChannelOriginRelationCollection _channelOrigins;
        private ChannelSubOriginCollection _channelSubOrigins;
        private SpecialRequestRelationCollection _specialRequests;
        private GuaranteeRelationCollection _guaranties;
        private CancelReasonRelationCollection _cancelReasons;
        private ServiceRelationCollection _services;
        private PaymentRelationCollection _payments;
        private SubchannelCollection _subchannels;
        ChannelReservationSupplementCollection _channelReservationSupplements;
        ChannelReservationSpecificFixedTaxCollection _channelReservationSpecificFixedTaxes;
        ChannelReservationSpecificOtherServiceCollection _channelReservationSpecificOtherServices;
        ChannelLogsConfigurationCollection _channelspecificLogsConfigurations;
        ChannelSpecificUrlCollection _channelspecificUrls;

        #region metodos de save
        /// <summary>
        /// The base save comes first, and the four DELETE statements that follow are all bound to
        /// obj.Id. Nothing in this method writes those child rows back, so after a save they are
        /// empty for this channel unless other code inserts them again.
        /// </summary>
        public override void SaveObject(HotelChannel obj)
        {
            base.SaveObject(obj);

            //borro los servicios
            string sql = @"delete from  TWNH_ECSP
	                WHERE ECHH_ID = :ECHH_ID
	                ";
            // The id is passed as the named parameter ECHH_ID, matching :ECHH_ID in the SQL,
            // rather than being written into the statement text.
            ParameterCollection parameters = ParameterCollection.Set("ECHH_ID", obj.Id);
            Context.Session.ExecuteCommand(sql, parameters);

            //borro las formas de pago
            string sql2 = @"delete from  TWNH_ECFT
	                WHERE ECHH_ID = :ECHH_ID
	                ";
            Context.Session.ExecuteCommand(sql2, ParameterCollection.Set("ECHH_ID", obj.Id));

            //borro los tipos de tarjeta
            string sql3 = @"delete from  TWNH_ECRS
	                WHERE ECHH_ID = :ECHH_ID
	                ";
            Context.Session.ExecuteCommand(sql3, ParameterCollection.Set("ECHH_ID", obj.Id));

            //borro las divisas
            string sql4 = @"delete from  TWNH_ECUR
	                WHERE ECHH_ID = :ECHH_ID
	                ";
            ParameterCollection parameters4 = ParameterCollection.Set("ECHH_ID", obj.Id);
            Context.Session.ExecuteCommand(sql4, parameters4);
        }
        #endregion

        /// <summary>
        /// Retorna los channels available de un grupo
        /// </summary>
        /// <param name="groupId">Codigo del grupo</param>
        /// <returns>Array de los channels available del grupo</returns>
        public EChannelType[] GetAvailableChannels(Guid groupId)
        {
            List<EChannelType> lstChannels = new List<EChannelType>();

            // DISTINCT leaves one row per channel code even when several hotels of the group share
            // it; the join limits the channels to hotels whose grup_id matches.
            string strQuery = "select distinct echh.echn_code from  twnh_hote hote, twnh_echh echh \n" +
                              "where echh.hote_id = hote.hote_id and \n" +
                              "hote.grup_id = :grup_id ";

            ParameterCollection parameters = ParameterCollection.Set("grup_id", groupId);
            foreach (IDataRecord record in Session.BrowseData(strQuery, parameters))
            {
                // The code column is read as decimal, narrowed to int and cast to the enum; for
                // example 3.0 becomes 3 and then the EChannelType with value 3, and an int with no
                // named enum member still converts without error.
                lstChannels.Add((EChannelType)(int)record.GetDecimal(0));
            }
            // Unlike the Load methods below, a group with no channels gives an empty array, not
            // null.
            return lstChannels.ToArray();
        }

        /// <summary>
        /// Retorna los HotelChannel segun el id del hotel
        /// </summary>
        /// <param name="hotelId">Codigo del hotel</param>
        /// <returns>Array de HotelChannel</returns>
        public HotelChannel[] LoadFromHotel(Guid hotelId)
        {
            List<HotelChannel> lstHotelChannels = new List<HotelChannel>();

            // Selects every TWNH_ECHH row of the hotel and maps each one through Session.Browse
            // into a HotelChannel.
            string strQuery = "SELECT * \n" +
                                "FROM TWNH_ECHH WHERE HOTE_ID = :HOTE_ID ";
            ParameterCollection parameters = ParameterCollection.Set("HOTE_ID", hotelId);
            IEnumerable<HotelChannel> colHotelChannels = Session.Browse<HotelChannel>(strQuery, parameters);
            foreach (HotelChannel hotelChannel in colHotelChannels)
            {
                lstHotelChannels.Add(hotelChannel);
            }
            // Callers get null rather than an empty array when the hotel has no channels;
            // LoadFromType and LoadFromGroup follow the same rule.
            return lstHotelChannels.Count > 0 ? lstHotelChannels.ToArray() : null;
        }

        /// <summary>
        /// Retorna los HotelChannel segun el tipo de canal
        /// </summary>
        /// <param name="channelType">Tipo del canal</param>
        /// <returns>Array de HotelChannel</returns>
        public HotelChannel[] LoadFromType(EChannelType channelType)
        {
            List<HotelChannel> lstHotelChannels = new List<HotelChannel>();

            string strQuery = "SELECT * \n" +
                                "FROM TWNH_ECHH ECHH\n" +
                                "WHERE ECHN_CODE = :ECHN_CODE";
            // The enum is bound as its int value because the channel code column is numeric, as
            // the GetDecimal read in GetAvailableChannels shows.
            ParameterCollection parameters = ParameterCollection.Set("ECHN_CODE", (int)channelType);
            IEnumerable<HotelChannel> colHotelChannels = Session.Browse<HotelChannel>(strQuery, parameters);
            foreach (HotelChannel hotelChannel in colHotelChannels)
            {
                lstHotelChannels.Add(hotelChannel);
            }
            return lstHotelChannels.Count > 0 ? lstHotelChannels.ToArray() : null;
        }

        /// <summary>
        /// Retorna HotelChannels por el ID del Grupo
        /// </summary>
        /// <param name="groupId">Id del grupo</param>
        /// <param name="channelType">Tipo del canal (opcional)</param>
        /// <returns>Array de HotelChannel</returns>
        public HotelChannel[] LoadFromGroup(Guid groupId, EChannelType? channelType)
        {
            List<HotelChannel> lstHotelChannels = new List<HotelChannel>();

            // The join keeps only channels of hotels in the given group; with a null channelType
            // every channel type is returned, otherwise only that code.
            string strQuery = "SELECT * \n" +
                                "FROM TWNH_ECHH ECHH, TWNH_HOTE HOTE\n" +
                                "WHERE ECHH.HOTE_ID = HOTE.HOTE_ID AND \n" +
                                "HOTE.GRUP_ID = :GRUP_ID ";

            // The extra condition and its parameter are added under the same HasValue test;
            // changing one without the other leaves the SQL and the bound parameters out of step.
            if (channelType.HasValue)
                strQuery += "\n AND ECHN_CODE = :ECHN_CODE";

            ParameterCollection parameters = ParameterCollection.Set("GRUP_ID", groupId);

            if (channelType.HasValue)
                parameters.Add("ECHN_CODE", (int)channelType.Value);

            IEnumerable<HotelChannel> colHotelChannels = Session.Browse<HotelChannel>(strQuery, parameters);
            foreach (HotelChannel hotelChannel in colHotelChannels)
            {
                lstHotelChannels.Add(hotelChannel);
            }
            return lstHotelChannels.Count > 0 ? lstHotelChannels.ToArray() : null;
        }

        /// <summary>
        /// Loads into a new collection on each call, so the cached EntityFilters property is
        /// neither filled nor changed; no matching rows gives null.
        /// </summary>
        public EntityFilter[] GetEntityFilters(Guid hotelChannelId)
        {
            EntityFilterCollection EntityFilterCollection = new EntityFilterCollection(Session);
            EntityFilterCollection.LoadFromHotelChannel(hotelChannelId);
            return EntityFilterCollection.Count > 0 ? EntityFilterCollection.ToArray() : null;
        }

        /// <summary>
        /// Created empty on first read and reused afterwards; nothing in this class loads it, so it
        /// holds only what callers add or load into it.
        /// </summary>
        public EntityFilterCollection EntityFilters
        {
            get
            {
                return _entityFilters ?? (_entityFilters = NewEntityFiltersCollection());
            }
        }

        /// <summary>
        /// Returns a new, unloaded collection on every call, bound to this collection's Session;
        /// the property calls it only once to create its cached instance.
        /// </summary>
        public EntityFilterCollection NewEntityFiltersCollection()
        {
            return new EntityFilterCollection(Session);
        }

        /// <summary>
        /// Same pattern as GetEntityFilters: a throwaway collection is loaded and returned as an
        /// array, leaving AgencyFilters unchanged.
        /// </summary>
        public AgencyFilter[] GetAgencyFilters(Guid hotelChannelId)
        {
            AgencyFilterCollection AgencyFilterCollection = new AgencyFilterCollection(Session);
            AgencyFilterCollection.LoadFromHotelChannel(hotelChannelId);
            return AgencyFilterCollection.Count > 0 ? AgencyFilterCollection.ToArray() : null;
        }

        public AgencyFilterCollection AgencyFilters
        {
            get
            {
                return _agencyFilters ?? (_agencyFilters = NewAgencyFiltersCollection());
            }
        }

        public AgencyFilterCollection NewAgencyFiltersCollection()
        {
            return new AgencyFilterCollection(Session);
        }

        /// <summary>
        /// Created on first read like the other child collections; GetDocumentTypes does not fill
        /// it.
        /// </summary>
        public DocumentTypeRelationCollection DocumentTypes
        {
            get
            {
                return _documentTypes ?? (_documentTypes = NewDocumentTypesCollection());
            }
        }

        /// <summary>
        /// Loads a local collection for the hotel channel; null when no document type relation
        /// matches.
        /// </summary>
        public DocumentTypeRelation[] GetDocumentTypes(Guid hotelChannelId)
        {
            DocumentTypeRelationCollection DocumentTypeRelationCollection = new DocumentTypeRelationCollection(Session);
            DocumentTypeRelationCollection.LoadFromHotelChannel(hotelChannelId);
            return DocumentTypeRelationCollection.Count > 0 ? DocumentTypeRelationCollection.ToArray() : null;
        }

        public DocumentTypeRelationCollection NewDocumentTypesCollection()
        {
            return new DocumentTypeRelationCollection(Session);
        }

        /// <summary>
        /// Loaded into a local collection, so the Currencies property is not filled; null when the
        /// hotel channel has no currency relations.
        /// </summary>
        public CurrencyRelation[] GetCurrencies(Guid hotelChannelId)
        {
            CurrencyRelationCollection CurrencyRelationCollection = new CurrencyRelationCollection(Session);
            CurrencyRelationCollection.LoadFromHotelChannel(hotelChannelId);
            return CurrencyRelationCollection.Count > 0 ? CurrencyRelationCollection.ToArray() : null;
        }

        public CurrencyRelationCollection Currencies
        {
            get
            {
                return _currencies ?? (_currencies = NewCurrenciesCollection());
            }
        }

        public CurrencyRelationCollection NewCurrenciesCollection()
        {
            return new CurrencyRelationCollection(Session);
        }

        /// <summary>
        /// Loads into the shared CreditCards collection, so after the call that property exposes
        /// the same loaded items that are returned as an array.
        /// </summary>
        public CreditCardRelation[] GetCreditCards(Guid hotelChannelId)
        {
            CreditCardRelationCollection CreditCardRelationCollection = new CreditCardRelationCollection(Context);
            CreditCards.LoadFromHotelChannel(hotelChannelId);
            return CreditCards.Count > 0 ? CreditCards.ToArray() : null;
        }

        public CreditCardRelationCollection CreditCards
        {
            get
            {
                return _creditCards ?? (_creditCards = NewCreditCardsCollection());
            }
        }

        /// <summary>
        /// The credit card and subchannel collections are built from the Context, while the other
        /// child collections here are built from the Session.
        /// </summary>
        public CreditCardRelationCollection NewCreditCardsCollection()
        {
            return new CreditCardRelationCollection(Context);
        }


        /// <summary>
        /// Reads and loads through the Attentions property, which creates the collection on first
        /// use; repeated calls work on that one instance.
        /// </summary>
        public AttentionRelation[] GetAttentions(Guid hotelChannelId)
        {
            Attentions.LoadFromHotelChannel(hotelChannelId);
            return Attentions.Count > 0 ? Attentions.ToArray() : null;
        }

        public AttentionRelationCollection Attentions
        {
            get
            {
                return _attentions ?? (_attentions = NewAttentionsCollection());
            }
        }

        public AttentionRelationCollection NewAttentionsCollection()
        {
            return new AttentionRelationCollection(Session);
        }


        #region Ajust PaxType
        /// <summary>
        /// Loads into the cached PricePaxTypes collection and returns its items, or null when the
        /// hotel channel has none.
        /// </summary>
        public PricePaxTypeRelation[] GetPricePaxTypes(Guid hotelChannelId)
        {
            PricePaxTypes.LoadFromHotelChannel(hotelChannelId);
            return PricePaxTypes.Count > 0 ? PricePaxTypes.ToArray() : null;
        }

        public PricePaxTypeRelationCollection PricePaxTypes
        {
            get
            {
                return _pricePaxTypes ?? (_pricePaxTypes = NewPricePaxTypesCollection());
            }
        }

        public PricePaxTypeRelationCollection NewPricePaxTypesCollection()
        {
            return new PricePaxTypeRelationCollection(Session);
        }
        #endregion

        /// <summary>
        /// Loads into the cached MarketOrigins collection, which filters MarketOriginRelation rows
        /// by HotelChannelId; an empty result gives null.
        /// </summary>
        public MarketOriginRelation[] GetMarketOrigins(Guid hotelChannelId)
        {
            MarketOrigins.LoadFromHotelChannel(hotelChannelId);
            return MarketOrigins.Count > 0 ? MarketOrigins.ToArray() : null;
        }

        public MarketOriginRelationCollection MarketOrigins
        {
            get
            {
                return _marketOrigins ?? (_marketOrigins = NewMarketOriginsCollection());
            }
        }

        public MarketOriginRelationCollection NewMarketOriginsCollection()
        {
            return new MarketOriginRelationCollection(Session);
        }

        /// <summary>
        /// Same flow as GetMarketOrigins, through the cached MarketSegments collection.
        /// </summary>
        public MarketSegmentRelation[] GetMarketSegments(Guid hotelChannelId)
        {
            MarketSegments.LoadFromHotelChannel(hotelChannelId);
            return MarketSegments.Count > 0 ? MarketSegments.ToArray() : null;
        }

        public MarketSegmentRelationCollection MarketSegments
        {
            get
            {
                return _marketSegments ?? (_marketSegments = NewMarketSegmentsCollection());
            }
        }

        public MarketSegmentRelationCollection NewMarketSegmentsCollection()
        {
            return new MarketSegmentRelationCollection(Session);
        }

        /// <summary>
        /// Filters by channel type, not by hotel channel: ChannelOriginRelationCollection loads
        /// every ChannelOrigin whose ChannelType equals the argument.
        /// </summary>
        public ChannelOrigin[] GetChannelOrigins(EChannelType channelType)
        {
            ChannelOrigins.LoadFromChannelType(channelType);
            return ChannelOrigins.Count > 0 ? ChannelOrigins.ToArray() : null;
        }

        public ChannelOriginRelationCollection ChannelOrigins
        {
            get
            {
                return _channelOrigins ?? (_channelOrigins = NewChannelOriginsCollection());
            }
        }

        public ChannelOriginRelationCollection NewChannelOriginsCollection()
        {
            return new ChannelOriginRelationCollection(Session);
        }

        /// <summary>
        /// LoadFromChannelType clears the cached collection first, so each call returns only the
        /// sub-origins of this channel type, each with its parent ChannelOrigin attached when the
        /// parent Guid is set.
        /// </summary>
        public ChannelSubOrigin[] GetChannelSubOrigins(EChannelType channelType)
        {
            ChannelSubOrigins.LoadFromChannelType(channelType);
            return ChannelSubOrigins.Count > 0 ? ChannelSubOrigins.ToArray() : null;
        }

        public ChannelSubOriginCollection ChannelSubOrigins
        {
            get
            {
                return _channelSubOrigins ?? (_channelSubOrigins = NewChannelSubOriginsCollection());
            }
        }

        public ChannelSubOriginCollection NewChannelSubOriginsCollection()
        {
            return new ChannelSubOriginCollection(Session);
        }

        /// <summary>
        /// The rows are loaded into and read back from the cached SpecialRequests collection; null
        /// when none match.
        /// </summary>
        public SpecialRequestRelation[] GetSpecialRequests(Guid hotelChannelId)
        {
            SpecialRequestRelationCollection SpecialRequestRelationCollection = new SpecialRequestRelationCollection(Session);
            SpecialRequests.LoadFromHotelChannel(hotelChannelId);
            return SpecialRequests.Count > 0 ? SpecialRequests.ToArray() : null;
        }

        public SpecialRequestRelationCollection SpecialRequests
        {
            get
            {
                return _specialRequests ?? (_specialRequests = NewSpecialRequestsCollection());
            }
        }

        public SpecialRequestRelationCollection NewSpecialRequestsCollection()
        {
            return new SpecialRequestRelationCollection(Session);
        }


        /// <summary>
        /// The rows are loaded into and read back from the cached Guaranties collection; null when
        /// none match.
        /// </summary>
        public GuaranteeRelation[] GetGuaranties(Guid hotelChannelId)
        {
            GuaranteeRelationCollection GuaranteeRelationCollection = new GuaranteeRelationCollection(Session);
            Guaranties.LoadFromHotelChannel(hotelChannelId);
            return Guaranties.Count > 0 ? Guaranties.ToArray() : null;
        }

        public GuaranteeRelationCollection Guaranties
        {
            get
            {
                return _guaranties ?? (_guaranties = NewGuarantiesCollection());
            }
        }

        public GuaranteeRelationCollection NewGuarantiesCollection()
        {
            return new GuaranteeRelationCollection(Session);
        }

        /// <summary>
        /// The rows are loaded into and read back from the cached CancelReasons collection; null
        /// when none match.
        /// </summary>
        public CancelReasonRelation[] GetCancelReasons(Guid hotelChannelId)
        {
            CancelReasonRelationCollection CancelReasonRelationCollection = new CancelReasonRelationCollection(Session);
            CancelReasons.LoadFromHotelChannel(hotelChannelId);
            return CancelReasons.Count > 0 ? CancelReasons.ToArray() : null;
        }

        public CancelReasonRelationCollection CancelReasons
        {
            get
            {
                return _cancelReasons ?? (_cancelReasons = NewCancelReasonsCollection());
            }
        }

        public CancelReasonRelationCollection NewCancelReasonsCollection()
        {
            return new CancelReasonRelationCollection(Session);
        }

        /// <summary>
        /// The rows are loaded into and read back from the cached Services collection; null when
        /// none match.
        /// </summary>
        public ServiceRelation[] GetServices(Guid hotelChannelId)
        {
            ServiceRelationCollection ServiceRelationCollection = new ServiceRelationCollection(Session);
            Services.LoadFromHotelChannel(hotelChannelId);
            return Services.Count > 0 ? Services.ToArray() : null;
        }

        public ServiceRelationCollection Services
        {
            get
            {
                return _services ?? (_services = NewServicesCollection());
            }
        }

        public ServiceRelationCollection NewServicesCollection()
        {
            return new ServiceRelationCollection(Session);
        }


        public PaymentRelation[] GetPayments(Guid hotelChannelId)
        {
            PaymentRelationCollection PaymentRelationCollection = new PaymentRelationCollection(Session);
            Payments.LoadFromHotelChannel(hotelChannelId);
            // Any() from System.Linq plays the role of the Count check used by the other getters:
            // an empty Payments collection gives null.
            return Payments.Any() ? Payments.ToArray() : null;
        }

        public PaymentRelationCollection Payments
        {
            get
            {
                return _payments ?? (_payments = NewPaymentsCollection());
            }
        }

        public PaymentRelationCollection NewPaymentsCollection()
        {
            return new PaymentRelationCollection(Session);
        }

        /// <summary>
        /// Loads through the Context-built Subchannels collection and returns null when the hotel
        /// channel has no subchannels.
        /// </summary>
        public Subchannel[] GetSubchannels(Guid hotelChannelId)
        {
            SubchannelCollection SubchannelCollection = new SubchannelCollection(Context);
            Subchannels.LoadFromHotelChannel(hotelChannelId);
            return Subchannels.Count > 0 ? Subchannels.ToArray() : null;
        }
        public SubchannelCollection Subchannels { get { return _subchannels ?? (_subchannels = NewSubchannelsCollection()); } }

        public SubchannelCollection NewSubchannelsCollection() { return new SubchannelCollection(Context); }

        /// <summary>
        /// The rows are loaded into and read back from the cached ChannelReservationSupplements
        /// collection; null when none match.
        /// </summary>
        public ChannelReservationSupplement[] GetChannelReservationSupplements(Guid hotelChannelId)
        {
            ChannelReservationSupplementCollection ChannelReservationSupplementCollection = new ChannelReservationSupplementCollection(Session);
            ChannelReservationSupplements.LoadFromHotelChannel(hotelChannelId);
            return ChannelReservationSupplements.Count > 0 ? ChannelReservationSupplements.ToArray() : null;
        }

        public ChannelReservationSupplementCollection ChannelReservationSupplements
        {
            get
            {
                return _channelReservationSupplements ?? (_channelReservationSupplements = NewChannelReservationSupplementCollection());
            }
        }

        public ChannelReservationSupplementCollection NewChannelReservationSupplementCollection()
        {
            return new ChannelReservationSupplementCollection(Session);
        }

        /// <summary>
        /// Loads through LoadFromChannel rather than LoadFromHotelChannel, still keyed by the hotel
        /// channel id, into the cached fixed-tax collection.
        /// </summary>
        public ReservationSpecificFixedTax[] GetChannelReservationSpecificFixedTaxes(Guid hotelChannelId)
        {
            ChannelReservationSpecificFixedTaxCollection ChannelReservationSpecificFixedTaxCollection = new ChannelReservationSpecificFixedTaxCollection(Session);
            ChannelReservationSpecificFixedTaxes.LoadFromChannel(hotelChannelId);
            return ChannelReservationSpecificFixedTaxes.Count > 0 ? ChannelReservationSpecificFixedTaxes.ToArray() : null;
        }

        public ChannelReservationSpecificFixedTaxCollection ChannelReservationSpecificFixedTaxes
        {
            get
            {
                return _channelReservationSpecificFixedTaxes ?? (_channelReservationSpecificFixedTaxes = NewChannelReservationSpecificFixedTaxCollection());
            }
        }
        public ChannelReservationSpecificFixedTaxCollection NewChannelReservationSpecificFixedTaxCollection()
        {
            return new ChannelReservationSpecificFixedTaxCollection(Session);
        }

        /// <summary>
        /// Same flow as the fixed-tax getter, using LoadFromChannel on the cached other-services
        /// collection.
        /// </summary>
        public ReservationSpecificOtherService[] GetChannelReservationSpecificOtherServices(Guid hotelChannelId)
        {
            ChannelReservationSpecificOtherServiceCollection ChannelReservationSpecificOtherServiceCollection = new ChannelReservationSpecificOtherServiceCollection(Session);
            ChannelReservationSpecificOtherServices.LoadFromChannel(hotelChannelId);
            return ChannelReservationSpecificOtherServices.Count > 0 ? ChannelReservationSpecificOtherServices.ToArray() : null;
        }

        public ChannelReservationSpecificOtherServiceCollection ChannelReservationSpecificOtherServices
        {
            get
            {
                return _channelReservationSpecificOtherServices ?? (_channelReservationSpecificOtherServices = NewChannelReservationSpecificOtherServicesCollection());
            }
        }
        public ChannelReservationSpecificOtherServiceCollection NewChannelReservationSpecificOtherServicesCollection()
        {
            return new ChannelReservationSpecificOtherServiceCollection(Session);
        }

        //ChannelSpecificLogsConfigurations
        public ChannelLogsConfiguration GetChannelsLogsConfigurations(Guid hotelChannelId)
        {
            // Starts from a new default instance, so when no configuration row is found the caller
            // gets that default object rather than null.
            ChannelLogsConfiguration result = new ChannelLogsConfiguration();
            // Get fills the cached ChannelSpecificLogsConfigurations collection for this id, and
            // the result is then read back from that collection.
            ChannelSpecificLogsConfigurations.Get(hotelChannelId);
            ChannelLogsConfiguration[] channelsLogsConfigurations = ChannelSpecificLogsConfigurations.Count > 0 ? ChannelSpecificLogsConfigurations.ToArray() : null;
            if (channelsLogsConfigurations != null && channelsLogsConfigurations.Any())
            {
                // Only the first row is used; if two configuration rows load, the first in
                // collection order is returned and the second is ignored.
                result = channelsLogsConfigurations[0];
            }

            return result;
        }
        public ChannelLogsConfigurationCollection ChannelSpecificLogsConfigurations
        {
            get
            {
                return _channelspecificLogsConfigurations ?? (_channelspecificLogsConfigurations = NewChannelSpecificLogsConfigurationCollection());
            }
        }
        public ChannelLogsConfigurationCollection NewChannelSpecificLogsConfigurationCollection()
        {
            return new ChannelLogsConfigurationCollection(Session);
        }

        //ChannelSpecificUrls
        public Dictionary<EUrlType, string> GetChannelSpecificUrls(Guid hotelChannelId)
        {
            // Stays null when the hotel channel has no URL rows, so callers must test for null
            // rather than for an empty dictionary.
            Dictionary<EUrlType, string> result = null;
            ChannelspecificUrls.LoadFromHotelChannel(hotelChannelId);
            ChannelSpecificUrl[] channelUrls = ChannelspecificUrls.Count > 0 ? ChannelspecificUrls.ToArray() : null;
            if (channelUrls != null && channelUrls.Any())
            {
                result = new Dictionary<EUrlType, string>();
                foreach (ChannelSpecificUrl challelUrl in channelUrls)
                {
                    // Dictionary.Add throws ArgumentException if two rows share a UrlType; two
                    // rows with distinct types give a dictionary of two entries keyed by type.
                    result.Add(challelUrl.UrlType, challelUrl.Url);
                }
            }

            return result;
        }
        public ChannelSpecificUrlCollection ChannelspecificUrls
        {
            get
            {
                return _channelspecificUrls ?? (_channelspecificUrls = NewChannelSpecificUrlCollection());
            }
        }
        public ChannelSpecificUrlCollection NewChannelSpecificUrlCollection()
        {
            return new ChannelSpecificUrlCollection(Session);
        }
    }
}
