/*
 * Pulls reservation messages from a channel that exchanges OTA-style XML inside SOAP envelopes,
 * turns them into internal reservation records, checks their code mappings and posts confirmations
 * back to the channel. BookingRetrieveCommunication posts an OTA_HotelGetMsgRQ, and
 * SerializeObject and DeserializeObject wrap and unwrap every message. CreateReservationList walks
 * the response: new and modified reservations go through CreateChannelReservationInformation,
 * which yields one record per booked room, while cancellations become single records built in
 * place. ListReseIndex records where each source reservation's records start in ListRese and how
 * many there are. BuildBookingConfirmationObject reads one such group to build the reply that
 * SendBookingConfirmation posts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using System.Xml.Serialization;
using System.IO;
using ExternalChannel.CHNExceptions;
namespace ExternalChannel.Business
{
    /// <summary>
    /// Subclass of ChannelImportBase that supplies the generic OTA overrides. Most helpers are
    /// protected or virtual, so a derived channel can replace one step, such as payment building or
    /// a mapping check, and keep the rest of the reservation parser.
    /// </summary>
    public class CHN_GenericOTAReservations : ChannelImportBase
    {
				#region Class vars

				/// <summary>
				/// Type value written on every UniqueID and ResID this class sends back. A
				/// reservation UniqueID must also carry it to be taken as the channel reservation
				/// code.
				/// </summary>
				protected const string UNIQUEIDTYPE = "14";
				/// <summary>
				/// ID_Context that marks the channel's own reservation number, both when it is read
				/// from UniqueIDs and when it is echoed in confirmations. For new and modified
				/// reservations an empty context is accepted as well.
				/// </summary>
				protected const string CrsConfirmNumber = "CrsConfirmNumber";
				/// <summary>
				/// ID_Context that marks the hotel-side number in cancellation requests. The parser
				/// copies that ID into NhGroupReseCode.
				/// </summary>
				protected string PmsConfirmNumber = "PmsConfirmNumber";
				/// <summary>
				/// HotelReservationID source that is passed over when picking the extranet
				/// identifier, so the first ID from any other source becomes ExtranetName and
				/// ExtranetID.
				/// </summary>
				protected const string RESIDSOURCE = "CRS";
				/// <summary>
				/// The two specific-source values for which a note naming the source is put in
				/// front of the reservation comments.
				/// </summary>
				protected const string EGDSEXPEDIACOLLECT = "Expedia Collect";
				protected const string EGDSEXPEDIAHOTELCOLLECT = "Hotel Collect";
				/// <summary>
				/// Compared with a profile's ProfileType1 to find customer profiles, and with a
				/// UniqueID Type when looking for the invoice fiscal number.
				/// </summary>
				protected const string CUSTOMER = "1";
				/// <summary>
				/// ID_Context of the profile UniqueID whose ID becomes the invoice fiscal number.
				/// </summary>
				protected const string IDCONTEXTFISCALNUMBER = "FiscalNumber";

        /// <summary>
        /// Upper bound of the sequence range asked for in the retrieval request. When it is zero or
        /// negative, no range is sent at all.
        /// </summary>
        protected int RetrieveReservationsCount { get; set; }
        /// <summary>
        /// Timeout passed to HTTPPost for the retrieval request. The hotel's own value wins and the
        /// default configuration fills in when it is null.
        /// </summary>
        protected int ReservationsTimeOut { get; set; }
        /// <summary>
        /// Timeout used for every confirmation post, whether it is a new, modify or cancel
        /// confirmation.
        /// </summary>
        protected int ReservationsConfirmationTimeOut { get; set; }
        /// <summary>
        /// The endpoint URLs come from the hotel's SpecificUrls. They stay null when the hotel has
        /// no specific URLs or lacks that key.
        /// </summary>
        protected string UrlGetHotelReservations { get; set; }
        protected string UrlSendNewReservationsConfirmation { get; set; }
        protected string UrlSendHotelModifyConfirmation { get; set; }
        protected string UrlSendHotelCancelationsConfirmation { get; set; }

				/// <summary>
				/// Working state for one room type while a room stay is parsed. It holds the cloned
				/// record that collects the nightly prices, the unit count from the RoomType, and
				/// the room count taken from the rate mapping. The two counts multiply into the
				/// number of records produced for that type.
				/// </summary>
				private class BuildRateInformation
				{
					/// <summary>
					/// The minimum starts at MaxValue and the maximum at MinValue, so the first
					/// room rate compared against them always replaces both.
					/// </summary>
					private DateTime _minDate = DateTime.MaxValue;
					private DateTime _maxDate = DateTime.MinValue;
                    /// <summary>
                    /// Record cloned from the stay for this room type. Rates, nightly prices,
                    /// services and payments are added to it, and it is cloned again once per
                    /// booked room.
                    /// </summary>
                    public ChannelReservationInformation Rese { get; set; }
					public DateTime MinDate 
					{ 
						get
						{
							return _minDate;
						}
						set
						{
							_minDate = value;
						}
					
					}
					public DateTime MaxDate
					{
						get
						{
							return _maxDate;
						}
						set
						{
							_maxDate = value;
						}

					}
                    /// <summary>
                    /// Units declared by RoomType.NumberOfUnits. Every RoomRate for the same room
                    /// type must state the same number, or the reservation fails.
                    /// </summary>
                    public int RoomCount { get; set; }
                    /// <summary>
                    /// Set to -1 when the type is created, meaning no rate mapping has been seen
                    /// yet. The first mapping sets it, later mappings must match it, and it falls
                    /// back to 1 when no mapping gives a value.
                    /// </summary>
                    public int MappingRoomCount { get; set; }
                    public Dictionary<string, GenericOTAMessages.RoomRateMapping> RoomRateMappings { get; set; }
                    public Dictionary<string, GenericOTAMessages.RoomRateMapping> _roomRateMappings = new Dictionary<string, GenericOTAMessages.RoomRateMapping> ();

				}
				#endregion 
				#region Enum

        /// <summary>
        /// Each member's value is a character, so casting a member to char gives its one-character
        /// OTA code; for example, (char)ECardType.Credit is '1'.
        /// </summary>
        public enum ECardType
        {
            Credit = '1',
            Debit = '2',
            Central_Bill = '3'
        }

        public enum EProfileType
        {
            Personal = '1',
            Business = '3'
        }

        /// <summary>
        /// These are the same characters the customer and company parsers compare with the first
        /// character of PhoneTechType. The parsers use character literals directly rather than this
        /// enum.
        /// </summary>
        public enum EPhoneTechType
        {
            Voice = '1',
            Data = '2',
            Fax = '3',
            Pager = '4',
            Mobile = '5',
            TTY = '6',
            Telex = '7',
            VoiceOverIP = '8'
        }

        #endregion

				#region Controller methods

        /// <summary>
        /// Reads the four endpoint URLs only when the hotel has specific URLs. For each timeout and
        /// for the retrieval count, the hotel value is used when it is set and the default
        /// configuration otherwise.
        /// </summary>
        public CHN_GenericOTAReservations(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel,  dateTimeNow, lblVersion, version)
        {
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                string urlGetHotelReservations = String.Empty;
                // When the key is missing, TryGetValue resets its out value to null, so the
                // String.Empty initialiser never survives a miss.
                hotel.SpecificUrls.TryGetValue(EUrlType.GetPullReservations, out urlGetHotelReservations);
                UrlGetHotelReservations = urlGetHotelReservations;

                string urlSendNewReservationsConfirmation = String.Empty;
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmNewReservationsPull, out urlSendNewReservationsConfirmation);
                UrlSendNewReservationsConfirmation = urlSendNewReservationsConfirmation;

                string urlSendHotelModifyConfirmation = String.Empty;
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmModifyReservationsPull, out urlSendHotelModifyConfirmation);
                UrlSendHotelModifyConfirmation = urlSendHotelModifyConfirmation;

                string urlSendHotelCancelationsConfirmation = String.Empty;
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmCancelReservationsPull, out urlSendHotelCancelationsConfirmation);
                UrlSendHotelCancelationsConfirmation = urlSendHotelCancelationsConfirmation;
            }
            // The null-coalescing fallbacks mean a hotel that sets 0 keeps 0; only null falls back
            // to the defaults.
            ReservationsTimeOut = hotel.PullReservationsTimeOut ?? defaultConfigurations.TimeOutPullReservations;
            ReservationsConfirmationTimeOut = hotel.TimeOutConfirmationReservations ?? defaultConfigurations.TimeOutConfirmationReservations;
            RetrieveReservationsCount = hotel.PullRetrieveReservationsCount ?? defaultConfigurations.PullRetrieveReservationsCount;
        }

        /// <summary>
        /// Returns no delay value for failure emails from this channel.
        /// </summary>
        public override int? DelaySecSendEmailWhenFail()
        {
            return null;
        }

				#endregion

				#region InitVars methods

        /// <summary>
        /// Fixed identifier reported as the CRS creator for this channel.
        /// </summary>
        protected override string GetCrsCreatorId()
        {
            return "GENERIC";
        }

				#endregion

				#region Date Integration methods

        /// <summary>
        /// Parses a raw retrieval response and deserializes only the OTA_HotelGetMsgRS element that
        /// GetBodyElement finds inside it. Returns null when that element is missing, so callers
        /// have to handle null.
        /// </summary>
        public override object GetReservationsXMLObject(string responseObj)
        {
            XmlDocument responseXMLDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch DTDs or other external resources named in
            // the response.
            responseXMLDoc.XmlResolver = null;
            responseXMLDoc.LoadXml(responseObj);

            object reseObj = null;
            XmlSerializer serializer = new XmlSerializer(typeof(GenericOTAMessages.OTA_HotelGetMsgRS));
            XmlNode responseXMLNode = GetBodyElement("OTA_HotelGetMsgRS", responseXMLDoc);

            UTF8Encoding encoding = new UTF8Encoding();

            if (responseXMLNode != null)
            {
                // The node's OuterXml is encoded again as UTF-8 bytes so the serializer reads just
                // that element, without the SOAP envelope around it.
                MemoryStream memory = new MemoryStream(encoding.GetBytes(responseXMLNode.OuterXml));
                reseObj = serializer.Deserialize(memory);
            }
            return reseObj;
        }

        /// <summary>
        /// Builds and posts the retrieval request for all message types for the hotel's channel
        /// code. The result is true only when a response object came back, whatever HTTPPost itself
        /// returned; error and errorCode are passed through from HTTPPost.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {

            retrievalResponse = null;
            errorCode = ECode.None;

            GenericOTAMessages.OTA_HotelGetMsgRQ otaHotelGetMsgRQ = new GenericOTAMessages.OTA_HotelGetMsgRQ();
            otaHotelGetMsgRQ.TimeStamp = DateTime.Now;
            otaHotelGetMsgRQ.Version = 1;

            GenericOTAMessages.MessageType messages = new GenericOTAMessages.MessageType();
            messages.HotelCode = _hotel.ChannelHotelCode;
            messages.HotelName = _hotel.ChannelHotelName;
            // "All" asks the channel for every kind of message, so new, modified and cancelled
            // reservations arrive in one response.
            messages.MessageType1 = "All";
            // With RetrieveReservationsCount 50 the request asks for sequence numbers 1 to 50.
            // With 0 both bounds are left unset and the channel decides how many messages to
            // return.
            if (RetrieveReservationsCount > 0)
            {
                messages.StartSeqNmbr = "1";
                messages.EndSeqNmbr = RetrieveReservationsCount.ToString();
            }
            var messagesArray = new List<GenericOTAMessages.MessageType>();
            messagesArray.Add(messages);

            otaHotelGetMsgRQ.Messages = messagesArray.ToArray();
            bool ret = HTTPPost(UrlGetHotelReservations, ReservationsTimeOut, otaHotelGetMsgRQ, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);
            return retrievalResponse != null;
        }

        /// <summary>
        /// Serializer for the internal record type, ChannelReservationInformation, as opposed to
        /// the channel's message types.
        /// </summary>
        public override XmlSerializer CreateSerializer()
        {
            return new XmlSerializer(typeof(ChannelReservationInformation));
        }

        /// <summary>
        /// Writes a deserialized OTA_HotelGetMsgRS back out as XML text. The object must be of that
        /// type, since the serializer is built for it.
        /// </summary>
        protected override string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer serializer = null;
            serializer = new XmlSerializer(typeof(GenericOTAMessages.OTA_HotelGetMsgRS));
           
            MemoryStream ms = new MemoryStream();
            serializer.Serialize(ms, responseObj);
            // The stream is rewound to the start so that the reader returns everything just
            // written instead of nothing.
            ms.Position = 0;
            System.IO.StreamReader sr = new System.IO.StreamReader(ms);
            string reseSerialized = sr.ReadToEnd();
            return reseSerialized;
        }

        /// <summary>
        /// Conversion checks used when the hotel does not export classifiers. The base conversions
        /// run first, then each check runs only while ErrorCode is still None, so the first failing
        /// check decides the reported error and the later checks are skipped. Payment checks run
        /// only for payment lists that exist and have items.
        /// </summary>
        protected virtual void CheckReservationConversionsMappingsOnAlmeVoSide(ChannelReservationInformation reseObj)
        {
            // Runs the base class's conversions before the checks below; when it already reports
            // an error, every later check is skipped.
            base.CheckReservationConversions(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckMarketSegmentConversion(reseObj);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckMarketSourceConversion(reseObj);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckGuestTypeConversion(reseObj);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckCreditCardConversion(reseObj);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckServicesConversion(reseObj, reseObj.Services);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckServicesConversion(reseObj, reseObj.GeneralServices);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckSpecialRequestsConversion(reseObj);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None && reseObj.ReservationPayments != null && reseObj.ReservationPayments.Any())
            {
                CheckPaymentConversion(reseObj, reseObj.ReservationPayments);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None && reseObj.GeneralReservationPayments != null && reseObj.GeneralReservationPayments.Any())
            {
                CheckPaymentConversion(reseObj, reseObj.GeneralReservationPayments);
            }
            
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckAttentionConversion(reseObj);
            }
        }

        /// <summary>
        /// Checks used when the hotel exports classifiers, where the channel has already sent
        /// mapped codes in TPA extensions. These methods mostly verify that the mapped values are
        /// present and fill hotel defaults, instead of converting codes. As in the other path, the
        /// first error stops all later checks.
        /// </summary>
        protected virtual void CheckReservationConversionsMappingsOnChannelSide(ChannelReservationInformation reseObj)
        {
            // Runs with no guard because the room type check only records an error while ErrorCode
            // is still None, so an earlier error is never overwritten.
            CheckRoomTypeConversionMappingsOnChannelSide(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckCurrencyConversionMappingsOnChannelSide(reseObj);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckMarketSegmentConversionMappingsOnChannelSide(reseObj);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckMarketSourceConversionMappingsOnChannelSide(reseObj);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckGuestTypeConversion(reseObj);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckCreditCardConversionMappingsOnChannelSide(reseObj);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckGuaranteeConversionMappingsOnChannelSide(reseObj);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckServicesConversionMappingsOnChannelSide(reseObj, reseObj.Services);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckServicesConversionMappingsOnChannelSide(reseObj, reseObj.GeneralServices);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
            {
                CheckSpecialRequestsConversion(reseObj);
            }
            
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None && reseObj.ReservationPayments != null && reseObj.ReservationPayments.Any())
            {
                CheckPaymentConversionMappingsOnChannelSide(reseObj, reseObj.ReservationPayments);
            }

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None && reseObj.GeneralReservationPayments != null && reseObj.GeneralReservationPayments.Any())
            {
                CheckPaymentConversionMappingsOnChannelSide(reseObj, reseObj.GeneralReservationPayments);
            }
        }

        /// <summary>
        /// Chooses the check path from _hotel.ExportClassifiers. The same flag decides whether the
        /// parser reads mapping values from TPA extensions, so the two must stay in step.
        /// </summary>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            if (_hotel.ExportClassifiers)
            {
                CheckReservationConversionsMappingsOnChannelSide(reseObj);
            }
            else
            {
                CheckReservationConversionsMappingsOnAlmeVoSide(reseObj);
            }
        }

        /// <summary>
        /// Rejects a service whose codes are half filled, meaning exactly one of section and
        /// service code is set. Services with both codes empty or both set pass. At the first bad
        /// service, the error is recorded if none exists yet, both of that service's codes are
        /// cleared, and the loop stops.
        /// </summary>
        protected virtual void CheckServicesConversionMappingsOnChannelSide(ChannelReservationInformation reseObj,List<ServiceInformation> services)
        {
            foreach (ServiceInformation serv in services)
            {
                // For example, section "A" with an empty service code fails, while both empty
                // passes, since an unmapped service with no codes is allowed.
                if ((!String.IsNullOrEmpty(serv.NhSectionCode) && String.IsNullOrEmpty(serv.NhServiceCode)) || (String.IsNullOrEmpty(serv.NhSectionCode) && !String.IsNullOrEmpty(serv.NhServiceCode)))
                {
                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhServiceMapping;
                        reseObj.ErrorMsg = "Channel section code: " + (!String.IsNullOrEmpty(serv.ChannelServiceCode) ? serv.ChannelServiceCode : "Empty");
                    }
                    serv.NhSectionCode = String.Empty;
                    serv.NhServiceCode = String.Empty;
                    break;
                }
            }
        }

        /// <summary>
        /// Every rate needs a mapped rate plan code, and the record needs a mapped room type. The
        /// first rate that fails clears NhRoomTypeCode and ends the loop. An empty Rates dictionary
        /// passes, because the loop body never runs.
        /// </summary>
        protected virtual void CheckRoomTypeConversionMappingsOnChannelSide(ChannelReservationInformation reseObj)
        {
            foreach (RatesInformation rateInf in reseObj.Rates.Values)
            {
                // The message shows the name with the code in brackets when a name exists, for
                // example "Double (DBL)", and the bare code otherwise.
                if (String.IsNullOrEmpty(reseObj.NhRoomTypeCode) || String.IsNullOrEmpty(rateInf.NhRatePlanCode))
                {
                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhRatePlanCode;
                        reseObj.ErrorMsg = "Channel room type: " + (!String.IsNullOrEmpty(reseObj.ChannelRoomTypeName) ? (reseObj.ChannelRoomTypeName + " (" + reseObj.ChannelRoomTypeCode + ")") : reseObj.ChannelRoomTypeCode) + " Channel rate plan: " + (!String.IsNullOrEmpty(reseObj.ChannelRatePlanName) ? reseObj.ChannelRatePlanName + " (" + reseObj.ChannelRatePlanCode + ")" : reseObj.ChannelRatePlanCode);
                    }
                    reseObj.NhRoomTypeCode = String.Empty;
                    break;
                }
            }
        }

        /// <summary>
        /// Fails only when the mapped currency is missing; the channel currency is included in the
        /// message for diagnosis.
        /// </summary>
        protected virtual void CheckCurrencyConversionMappingsOnChannelSide(ChannelReservationInformation reseObj)
        {
            if (String.IsNullOrEmpty(reseObj.NhCurrencyCode))
            {
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhCurrencyCode;
                    reseObj.ErrorMsg = "Channel currency: " + reseObj.ChannelCurrencyCode;
                }
            }
        }

        /// <summary>
        /// First fills missing payment mapping values from hotel defaults. Then every payment whose
        /// integration type is not None must have a section code, a payment code and a currency.
        /// The first payment that fails has its codes cleared, and the loop stops. A null list
        /// passes unchecked.
        /// </summary>
        protected virtual void CheckPaymentConversionMappingsOnChannelSide(ChannelReservationInformation reseObj, List<ReservationPayment> payments)
        {
            if (payments != null)
            {
                CWNHPayments cwnhPaym = new CWNHPayments();
                CWNHCurrencies cwnhCurr = new CWNHCurrencies();
                CWNHCreditCards cwnhCreditCards = new CWNHCreditCards();
                foreach (ReservationPayment paym in payments)
                {
                    // MappingInformedByChannel is set by BuildReservationPayments only when the
                    // channel's mapping gave an integration type. Otherwise the hotel's
                    // PaymentsIntegrationType replaces whatever the payment held.
                    if (!paym.MappingInformedByChannel)
                        paym.PMSPaymentIntegrationType = _hotel.PaymentsIntegrationType;
                    if (String.IsNullOrEmpty(paym.AlmeVoSectionCode))
                        paym.AlmeVoSectionCode = _hotel.DefaultPMSPaymentSectionCode;
                    if (String.IsNullOrEmpty(paym.AlmeVoPaymentCode))
                        paym.AlmeVoPaymentCode = _hotel.DefaultPMSPaymentCode;
                    // The account type default is applied only to integrated payments, and only
                    // when the channel supplied none.
                    if (paym.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None && paym.AlmeVoAccountType == null)
                    {
                        paym.AlmeVoAccountType = _hotel.DefaultPMSPaymentAccountType;
                    }

                    // AlmeVoCurrency has no hotel default, so an integrated payment without a
                    // mapped currency always fails here. With integration type None, missing codes
                    // are not an error.
                    if (paym.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None && 
                        (String.IsNullOrEmpty(paym.AlmeVoSectionCode) ||
                        String.IsNullOrEmpty(paym.AlmeVoPaymentCode) ||                        
                        String.IsNullOrEmpty(paym.AlmeVoCurrency)))
                    {

                        if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        {
                            reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhPaymentMapping;
                            reseObj.ErrorMsg = string.Format ("Channel payment code:{0}, currency: {1}", 
                                                              (!String.IsNullOrEmpty(paym.ChannelPaymentType) ? paym.ChannelPaymentType : "Empty"), 
                                                              (!String.IsNullOrEmpty(paym.ChannelCurrency) ? paym.ChannelCurrency : "Empty")); 
                        }
                        paym.AlmeVoSectionCode = String.Empty;
                        paym.AlmeVoPaymentCode = String.Empty;
                        paym.AlmeVoAccountType = null;
                        break;
                    }

                    // A channel card code with no mapped card code fails even when section,
                    // payment code and currency are all present.
                    if (paym.CreditCardInformation != null && !String.IsNullOrEmpty (paym.CreditCardInformation.ChannelCreditCardCode) && String.IsNullOrEmpty (paym.CreditCardInformation.NhCreditCardCode))
                    {
                        if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        {
                            reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhPaymentCreditCardMapping;
                            reseObj.ErrorMsg = string.Format ("Channel payment code:{0}, currency: {1}, credit card code: {2}",
                                                              (!String.IsNullOrEmpty(paym.ChannelPaymentType) ? paym.ChannelPaymentType : "Empty"),
                                                              (!String.IsNullOrEmpty(paym.ChannelCurrency) ? paym.ChannelCurrency : "Empty"),
                                                              (!String.IsNullOrEmpty(paym.CreditCardInformation.ChannelCreditCardCode) ? paym.CreditCardInformation.ChannelCreditCardCode : "Empty")); 
                        }
                        paym.AlmeVoSectionCode = String.Empty;
                        paym.AlmeVoPaymentCode = String.Empty;
                        paym.AlmeVoAccountType = null;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only a channel card code that lacks a mapped code fails. No card, or a card without a
        /// channel code, passes.
        /// </summary>
        protected virtual void CheckCreditCardConversionMappingsOnChannelSide(ChannelReservationInformation reseObj)
        {
            if (reseObj.CreditCardInformation != null && !String.IsNullOrEmpty (reseObj.CreditCardInformation.ChannelCreditCardCode) && String.IsNullOrEmpty (reseObj.CreditCardInformation.NhCreditCardCode))
            {
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhCreditCardCode;
                    reseObj.ErrorMsg = "Channel credit card: " + reseObj.CreditCardInformation.ChannelCreditCardCode;
                }
            }
        }

        /// <summary>
        /// Fails only when the channel sent a guarantee code and no mapped code was found for it.
        /// </summary>
        protected virtual void CheckGuaranteeConversionMappingsOnChannelSide(ChannelReservationInformation reseObj)
        {
            if (!String.IsNullOrEmpty (reseObj.ChannelGuaranteeCode) && String.IsNullOrEmpty (reseObj.NhGuarenteeCode))
            {
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhGuaranteeCode;
                    reseObj.ErrorMsg = "Channel guarantee: " + reseObj.ChannelGuaranteeCode;
                }
            }
        }

        /// <summary>
        /// Acts only when no segment was mapped. The outcome follows the hotel's
        /// UseReservationMarketSegment setting. UseDefault and DefaultIfNotExist fill in the
        /// hotel's segment. DoNotUse and ChannelByCode clear it. ChannelByAutomaticMapping records
        /// an error. Any other value leaves the record unchanged.
        /// </summary>
        protected virtual void CheckMarketSegmentConversionMappingsOnChannelSide(ChannelReservationInformation reseObj)
        {
            if (String.IsNullOrEmpty(reseObj.NhMarketSegmentCode))
            {
                switch (_hotel.UseReservationMarketSegment)
                {
                    case EUseReservationOrigin.UseDefault:
                        {
                            reseObj.WnhConvMarketSegmentCode = null;
                            reseObj.NhMarketSegmentCode = _hotel.MarketSegmentCode;
                            reseObj.NhMarketSegmentName = _hotel.MarketSegmentName;
                            break;
                        }
                    case EUseReservationOrigin.DoNotUse:
                        {
                            reseObj.WnhConvMarketSegmentCode = null;
                            reseObj.NhMarketSegmentCode = String.Empty;
                            reseObj.NhMarketSegmentName = String.Empty;
                            break;
                        }
                    // The three settings share one case block, which tests the setting again to
                    // pick one of its three outcomes.
                    case EUseReservationOrigin.ChannelByAutomaticMapping:
                    case EUseReservationOrigin.ChannelByCode:
                    case EUseReservationOrigin.DefaultIfNotExist:
                        {
                            if (_hotel.UseReservationMarketSegment == EUseReservationOrigin.ChannelByAutomaticMapping)
                            {
                                CommonTraceLog.GeneralLog.TraceVerbose("NoNhMarketSegmentCode");
                                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                                {
                                    reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhMarketSegmentCode;
                                    reseObj.ErrorMsg = "Channel market segment: " + reseObj.ChannelMarketSegmentCode;
                                }
                            }
                            else if (_hotel.UseReservationMarketSegment == EUseReservationOrigin.DefaultIfNotExist)
                            {
                                reseObj.WnhConvMarketSegmentCode = null;
                                reseObj.NhMarketSegmentCode = _hotel.MarketSegmentCode;
                                reseObj.NhMarketSegmentName = _hotel.MarketSegmentName;
                            }
                            else if (_hotel.UseReservationMarketSegment == EUseReservationOrigin.ChannelByCode)
                            {
                                reseObj.WnhConvMarketSegmentCode = null;
                                reseObj.NhMarketSegmentCode = String.Empty;
                                reseObj.NhMarketSegmentName = String.Empty;
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Same rules as the market segment check, applied to the market origin through
        /// UseReservationMarketOrigin and the hotel's origin code and name.
        /// </summary>
        protected virtual void CheckMarketSourceConversionMappingsOnChannelSide(ChannelReservationInformation reseObj)
        {
            if (String.IsNullOrEmpty(reseObj.NhMarketOriginCode))
            {
                // ChannelByAutomaticMapping is the only setting under which a missing origin
                // mapping stops the reservation.
                switch (_hotel.UseReservationMarketOrigin)
                {
                    case EUseReservationOrigin.UseDefault:
                        {
                            reseObj.WnhConvMarketOriginCode = null;
                            reseObj.NhMarketOriginCode = _hotel.MarketOriginCode;
                            reseObj.NhMarketOriginName = _hotel.MarketOriginName;
                            break;
                        }
                    case EUseReservationOrigin.DoNotUse:
                        {
                            reseObj.WnhConvMarketOriginCode = null;
                            reseObj.NhMarketOriginCode = String.Empty;
                            reseObj.NhMarketOriginName = String.Empty;
                            break;
                        }
                    case EUseReservationOrigin.ChannelByAutomaticMapping:
                    case EUseReservationOrigin.ChannelByCode:
                    case EUseReservationOrigin.DefaultIfNotExist:
                        {
                            if (_hotel.UseReservationMarketOrigin == EUseReservationOrigin.ChannelByAutomaticMapping)
                            {
                                CommonTraceLog.GeneralLog.TraceVerbose("NoNhMarketOriginCode");
                                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                                {
                                    reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhMarketOriginCode;
                                    reseObj.ErrorMsg = "Channel market source: " + reseObj.ChannelMarketOriginCode;
                                }
                            }
                            else if (_hotel.UseReservationMarketOrigin == EUseReservationOrigin.DefaultIfNotExist)
                            {
                                reseObj.WnhConvMarketOriginCode = null;
                                reseObj.NhMarketOriginCode = _hotel.MarketOriginCode;
                                reseObj.NhMarketOriginName = _hotel.MarketOriginName;
                            }
                            else if (_hotel.UseReservationMarketOrigin == EUseReservationOrigin.ChannelByCode)
                            {
                                reseObj.WnhConvMarketOriginCode = null;
                                reseObj.NhMarketOriginCode = String.Empty;
                                reseObj.NhMarketOriginName = String.Empty;
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Formats one loyalty entry as "ProgramID =&gt; MembershipID", for example "GOLD =&gt;
        /// 123". Returns an empty string when either part is missing.
        /// </summary>
        private string GetLoyaltyInfo(GenericOTAMessages.CustomerTypeCustLoyalty loyalty)
        {
            string res = string.Empty;
            if (!String.IsNullOrEmpty(loyalty.ProgramID) && !String.IsNullOrEmpty(loyalty.MembershipID))
                res = loyalty.ProgramID + " => " + loyalty.MembershipID;
            return res;
        }

        /// <summary>
        /// Joins the label, transport type, ID, date and time into one string. Returns an empty
        /// string when there is no ID or the time is unset (DateTime.MinValue).
        /// </summary>
        private string GetTransportInfo(string type, GenericOTAMessages.TransportInfoTypeTransportInfo transportInfo)
        {
            string res = string.Empty;
            if (!String.IsNullOrEmpty(transportInfo.ID) && transportInfo.Time != DateTime.MinValue)
                res = type + " " + transportInfo.Type + " " + transportInfo.ID + " " + transportInfo.Time.ToShortDateString() + transportInfo.Time.ToShortTimeString();
            return res;
        }

        /// <summary>
        /// Maps the channel's account type to the member of the same name in the internal enum; any
        /// value not listed gives None.
        /// </summary>
        private EAccountType GetNHAccount(GenericOTAMessages.EAccountType serviceAccountType)
        {
            EAccountType res = EAccountType.None;
            switch (serviceAccountType)
            {
                case GenericOTAMessages.EAccountType.Alojamiento: res = EAccountType.Alojamiento;
                    break;
                case GenericOTAMessages.EAccountType.PensionCompleta: res = EAccountType.PensionCompleta;
                    break;
                case GenericOTAMessages.EAccountType.SoloAlojamiento: res = EAccountType.SoloAlojamiento;
                    break;
                case GenericOTAMessages.EAccountType.AlojamientoConDesayuno: res = EAccountType.AlojamientoConDesayuno;
                    break;
                case GenericOTAMessages.EAccountType.MediaPension: res = EAccountType.MediaPension;
                    break;
                default: res = EAccountType.None;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Maps the channel's meal plan to the internal plan; any value not listed, RoomOnly
        /// included, gives RoomOnly.
        /// </summary>
        private PMSRatePlans GetNHType(GenericOTAMessages.PMSRatePlans serviceType)
        {
            PMSRatePlans res = PMSRatePlans.RoomOnly;
            switch (serviceType)
            {
                case GenericOTAMessages.PMSRatePlans.BedBreakfast: res = PMSRatePlans.BedBreakfast;
                    break;
                case GenericOTAMessages.PMSRatePlans.HalfBoard: res = PMSRatePlans.HalfBoard;
                    break;
                case GenericOTAMessages.PMSRatePlans.FullBoard: res = PMSRatePlans.FullBoard;
                    break;
                case GenericOTAMessages.PMSRatePlans.AllInclusive: res = PMSRatePlans.AllInclusive;
                    break;
                default: res = PMSRatePlans.RoomOnly;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Converts one channel service. Any exception inside, such as a DecimalPlaces that is not
        /// a number or a price without a Total, sets ChannelReservationInvalidServiceInformation
        /// and returns null. Callers must therefore check the error before they use the result.
        /// </summary>
        private ServiceInformation BuildService(GenericOTAMessages.ServiceType channelService, int decimalPlaces, out ChannelReservationInformation.EError error)
        {
            ServiceInformation service = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;
            try
            {
                service.PriceByPersons = false;
                service.RPH = !String.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : String.Empty;
                service.IncludedOnRate = channelService.InclusiveSpecified && channelService.Inclusive;
                service.ChannelServiceCode = channelService.ServiceInventoryCode;
                // Only the first Price entry is read; any later entries are ignored.
                if (channelService.Price != null && channelService.Price.Length > 0)
                {
                    // The price's own DecimalPlaces takes precedence over the reservation default,
                    // and both amounts are rounded to it. For example, 10.456 with "2" becomes
                    // 10.46. When an amount is not specified, that price stays null.
                    service.DecimalPlaces = !String.IsNullOrEmpty(channelService.Price[0].Total.DecimalPlaces) ? Int32.Parse(channelService.Price[0].Total.DecimalPlaces) : decimalPlaces;

                    if (channelService.Price[0].Total.AmountBeforeTaxSpecified)
                        service.PriceBeforeTax = Math.Round(channelService.Price[0].Total.AmountBeforeTax, service.DecimalPlaces);

                    if (channelService.Price[0].Total.AmountAfterTaxSpecified)
                        service.PriceAfterTax = Math.Round(channelService.Price[0].Total.AmountAfterTax, service.DecimalPlaces);

				}
                int quantity = 1;
                // A quantity that is missing or not a number counts as one.
                if (!Int32.TryParse(channelService.Quantity, out quantity)) quantity = 1;
                service.Quantity = quantity;

                // Mapping values are read only when the hotel exports classifiers. If several
                // ServiceMapping items are present, each overwrites the previous one, so the last
                // one's values remain.
                if (_hotel.ExportClassifiers && channelService.TPA_Extensions != null && channelService.TPA_Extensions.Items != null)
                {
                    foreach (GenericOTAMessages.TPAMapping mapping in channelService.TPA_Extensions.Items.Where(x => x is GenericOTAMessages.TPAMapping))
                    {
                        if (mapping.Items != null)
                        {
                            foreach (GenericOTAMessages.ServiceMapping mappingItem in mapping.Items.Where(x => x is GenericOTAMessages.ServiceMapping)){
                                service.NhSectionCode = mappingItem.SectionCode;
                                service.NhServiceCode = mappingItem.ServiceCode;
                                service.NhSectionName = mappingItem.SectionName;
                                service.NhServiceName = mappingItem.ServiceName;

                                if (mappingItem.AccountTypeSpecified)
                                    service.NhAccount = GetNHAccount(mappingItem.AccountType);
                                if (mappingItem.TypeSpecified)
                                    service.NhType = GetNHType(mappingItem.Type);
                                if (mappingItem.DailySpecified)
                                    service.NHDaily = mappingItem.Daily;
                                if (mappingItem.ReservationRatePlanCodeSpecified)
                                    service.NhReservationMealPlan = GetNHType(mappingItem.ReservationRatePlanCode);
                            }
                        } 
                    }
                }

				// Comments start with the pricing type name, and the guest breakdown and detail
				// comments below are added to it.
				service.Comments = channelService.ServicePricingTypeSpecified ? channelService.ServicePricingType.ToString() : String.Empty;

				//Occupancy
				string paxCode = String.Empty;
				// paxCodeQuantity and guestCount add up the counts, but only paxCode is written to
				// the service.
				int paxCodeQuantity = 0;
				int guestCount = 0;
				if (channelService.ServiceDetails != null)
				{
					if (channelService.ServiceDetails.TimeSpan != null)
					{
						service.Date = channelService.ServiceDetails.TimeSpan.Start;
                        // A service that starts and ends on the same date counts as one day.
                        // Otherwise the count is the inclusive span, so start on the 1st and end
                        // on the 3rd gives 3.
                        service.DaysCount = channelService.ServiceDetails.TimeSpan.End.Date.Equals (channelService.ServiceDetails.TimeSpan.Start.Date) ? 1 : (channelService.ServiceDetails.TimeSpan.End.Date - channelService.ServiceDetails.TimeSpan.Start.Date).Days + 1;
					}
					else
						service.DaysCount = 0;

					// The result is a text such as "(2Adults 1Childs )" for a count of 2 with
					// AdultCode and 1 with ChildCode. Counts whose age code matches none of the
					// three known codes add only their number.
					if (channelService.ServiceDetails.GuestCounts != null && channelService.ServiceDetails.GuestCounts.GuestCount != null && channelService.ServiceDetails.GuestCounts.GuestCount.Length > 0)
                    {
                       paxCode = "(";
                            foreach (GenericOTAMessages.GuestCountTypeGuestCount gcGuestCountInfoType in channelService.ServiceDetails.GuestCounts.GuestCount)
                            {
                                paxCodeQuantity = 1;
                                Int32.TryParse(gcGuestCountInfoType.Count, out paxCodeQuantity);
                                guestCount = guestCount + paxCodeQuantity;
                                paxCode = paxCode + gcGuestCountInfoType.Count;
                               if (gcGuestCountInfoType.AgeQualifyingCode == AdultCode)
                                    paxCode = paxCode + "Adults ";
                                else if (gcGuestCountInfoType.AgeQualifyingCode == ChildCode)
                                    paxCode = paxCode + "Childs ";
                                else if (gcGuestCountInfoType.AgeQualifyingCode == BabieCode)
                                    paxCode = paxCode + "Babies ";
							}
                        paxCode = paxCode + ")";
					}

                    service.Comments += paxCode;

					if (channelService.ServiceDetails.Comments != null && channelService.ServiceDetails.Comments.Length > 0)
					{
						string comment = String.Empty;
						// Comments with an empty Name are skipped. GetServiceComment adds the text
						// items after the name.
						foreach (GenericOTAMessages.CommentTypeComment commentObj in channelService.ServiceDetails.Comments.Where(x => !String.IsNullOrEmpty(x.Name)))
						{
							comment = GetServiceComment(commentObj);
							service.Comments += !String.IsNullOrEmpty(comment) ? " " + comment : String.Empty;
						}
					}
				}
				// OncePerBooking and OncePerDay services count as one day. OncePerPeriod counts as
				// one day only when no time span set a day count. UpdateServiceInformation later
				// multiplies the price by this count.
				if (channelService.ServicePricingTypeSpecified && (channelService.ServicePricingType == GenericOTAMessages.PricingType.OncePerBooking || channelService.ServicePricingType == GenericOTAMessages.PricingType.OncePerDay || (channelService.ServicePricingType == GenericOTAMessages.PricingType.OncePerPeriod && service.DaysCount == 0)))
				{
					service.DaysCount = 1;
				}
            }
            catch (Exception)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                service = null;
            }
            return service;
        }

        /// <summary>
        /// Builds "Name: text", joining the non-empty text items with spaces, or just the name when
        /// there is no text. For example, name "Diet" with texts "vegan" and "" gives "Diet:
        /// vegan".
        /// </summary>
        private string GetServiceComment(GenericOTAMessages.CommentTypeComment comment)
        {
            string res = string.Empty;
			if (comment.Items != null)
			{
				foreach (GenericOTAMessages.FormattedTextTextType textItem in comment.Items.Where(x => x is GenericOTAMessages.FormattedTextTextType))
					res += !String.IsNullOrEmpty(textItem.Value) ? " " + textItem.Value : String.Empty;
			}
            // The leading space added before the first text item becomes the space after the
            // colon.
            res = !String.IsNullOrEmpty(res) ? comment.Name + ":" + res : comment.Name;
            return res;
        }

        /// <summary>
        /// Maps the channel rate plan from a room rate mapping to the internal plan. Any value not
        /// listed falls back to RoomOnly, as in GetNHType.
        /// </summary>
        private PMSRatePlans GetPMSRatePlan(GenericOTAMessages.PMSRatePlans ratePlan)
        {
            switch (ratePlan)
            {
                case GenericOTAMessages.PMSRatePlans.RoomOnly:
                    {
                        return PMSRatePlans.RoomOnly;
                    }
                case GenericOTAMessages.PMSRatePlans.BedBreakfast:
                    {
                        return PMSRatePlans.BedBreakfast;
                    }
                case GenericOTAMessages.PMSRatePlans.HalfBoard:
                    {
                        return PMSRatePlans.HalfBoard;
                    }
                case GenericOTAMessages.PMSRatePlans.FullBoard:
                    {
                        return PMSRatePlans.FullBoard;
                    }
                case GenericOTAMessages.PMSRatePlans.AllInclusive:
                    {
                        return PMSRatePlans.AllInclusive;
                    }
                default:
                    {
                        return PMSRatePlans.RoomOnly;
                    }
            }
        }

        /// <summary>
        /// Builds a guest or contact from the first PersonName only. Given names are joined with
        /// trailing spaces, and each of given name and surname falls back to the other. Returns
        /// null with ChannelReservationInvalidGuestData when both end up empty.
        /// </summary>
        protected CustomerInformation BuildCustomerInformation(GenericOTAMessages.ProfilesTypeProfileInfo profileInfo, out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation guest = new CustomerInformation();
            guestError = ChannelReservationInformation.EError.None;

            if (profileInfo.Profile.Customer.PersonName != null && profileInfo.Profile.Customer.PersonName[0] != null)
            {
                if (profileInfo.Profile.Customer.PersonName[0].GivenName != null)
                {
                    foreach (string name in profileInfo.Profile.Customer.PersonName[0].GivenName)
                        guest.GuestName += name + " ";
                }
                // For example, given name "Ana" with no surname gives a last name of "Ana",
                // trimmed from the "Ana " built above.
                guest.GuestLastName = (!String.IsNullOrEmpty(profileInfo.Profile.Customer.PersonName[0].Surname) && !String.IsNullOrEmpty(profileInfo.Profile.Customer.PersonName[0].Surname.Trim())) ? profileInfo.Profile.Customer.PersonName[0].Surname : (!String.IsNullOrEmpty(guest.GuestName) ? guest.GuestName.Trim() : String.Empty);
                if (String.IsNullOrEmpty(guest.GuestName) || String.IsNullOrEmpty(guest.GuestName.Trim())) guest.GuestName = guest.GuestLastName;

                guest.ChannelNamePrefix = (profileInfo.Profile.Customer.PersonName[0].NamePrefix != null && profileInfo.Profile.Customer.PersonName[0].NamePrefix.Length > 0) ? profileInfo.Profile.Customer.PersonName[0].NamePrefix[0] : String.Empty;
            }
            // The title mapping is read only when the channel sent a prefix, the hotel exports
            // classifiers, and the first TPA mapping carries TPAMAPPINGID.
            if (!String.IsNullOrEmpty(guest.ChannelNamePrefix) && _hotel.ExportClassifiers)
            {
                if (profileInfo.Profile.Customer.TPA_Extensions != null && profileInfo.Profile.Customer.TPA_Extensions.Items != null)
                {
                    GenericOTAMessages.TPAMapping mapping = (GenericOTAMessages.TPAMapping)profileInfo.Profile.Customer.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.TPAMapping);
                    if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null)
                    {
                        GenericOTAMessages.CustomerMapping objMap = (GenericOTAMessages.CustomerMapping)mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.CustomerMapping);
                        if (objMap != null)
                            guest.NhNamePrefix = objMap.CustomerTitle;
                    }
                }
            }

            // Custom, and any gender not listed in the switch, leaves Gender unset.
            if (profileInfo.Profile.Customer.GenderSpecified && profileInfo.Profile.Customer.Gender != GenericOTAMessages.DocumentTypeGender.Custom)
            {
                switch (profileInfo.Profile.Customer.Gender)
                {
                    case GenericOTAMessages.DocumentTypeGender.Female:
                    case GenericOTAMessages.DocumentTypeGender.F:
                        {
                            guest.Gender = eGender.Female;
                            break;
                        }
                    case GenericOTAMessages.DocumentTypeGender.Male:
                    case GenericOTAMessages.DocumentTypeGender.M:
                        {
                            guest.Gender = eGender.Male;
                            break;
                        }
                }
            }

            // Matches the first character of PhoneTechType against the EPhoneTechType codes. A
            // later phone of the same kind overwrites an earlier one, and all other kinds are
            // ignored.
            if (profileInfo.Profile.Customer.Telephone != null)
            {
                foreach (GenericOTAMessages.CustomerTypeTelephone phone in profileInfo.Profile.Customer.Telephone)
                {
					if (phone.PhoneTechType != null && phone.PhoneTechType[0] == '5')//Mobile
                    {
                        guest.CellPhone = phone.PhoneNumber;
                        continue;
                    }
					if (phone.PhoneTechType != null && phone.PhoneTechType[0] == '1')//Voice
                    {
                        guest.Telephone = phone.PhoneNumber;
                        continue;
                    }
					if (phone.PhoneTechType != null && phone.PhoneTechType[0] == '3')//FAX
                    {
                        guest.Fax = phone.PhoneNumber;
                        continue;
                    }
                }
            }

            // All non-empty emails are kept, trimmed and joined with ";", for example "a@x;b@y".
            if (profileInfo.Profile.Customer.Email != null && profileInfo.Profile.Customer.Email.Any(x => !String.IsNullOrEmpty(x.Value)))
            {
                guest.Email = string.Join(";",profileInfo.Profile.Customer.Email.Where (x=> !String.IsNullOrEmpty(x.Value)).Select (x=> x.Value.Trim ()));
            }

            // Each address overwrites the fields it carries, so when there are several addresses,
            // the last one wins for any field it sets.
            if (profileInfo.Profile.Customer.Address != null)
            {
                foreach (GenericOTAMessages.CustomerTypeAddress address in profileInfo.Profile.Customer.Address)
                {
                    if (address.CompanyName != null)
                        guest.Company = address.CompanyName.Value;
                    if (address.AddressLine != null)
                    {
                        var lines = new List<string>(address.AddressLine);
                        guest.Address = string.Join(" ", lines.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    }
                    if (!String.IsNullOrEmpty(address.PostalCode))
                        guest.PostalCode = !String.IsNullOrEmpty(address.PostalCode) ? address.PostalCode.Trim() : String.Empty;

                    // The location joins the non-empty parts with spaces; for example, city "Lyon"
                    // with state value "Rhone" and code "69" gives "Lyon Rhone 69".
                    if (!String.IsNullOrEmpty(address.CityName) || address.StateProv != null)
                    {
                        var cityState = new List<string>();
                        cityState.Add(address.CityName);
                        if(address.StateProv != null)
                            cityState.Add(string.Join(" ",new string[]{address.StateProv.Value,address.StateProv.StateCode}));
                        guest.Location = string.Join(" ",cityState.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    }
                    // The country's Value goes to the channel code and its Code to the mapped
                    // code, so the channel is expected to send the mapped code in Code.
                    if (address.CountryName != null)
                    {
                        guest.ChannelCountryCode = address.CountryName.Value;
                        guest.NhCountryCode = address.CountryName.Code;
                    }
                }
            }

            // Each entry is appended after a space even when GetLoyaltyInfo returns an empty
            // string.
            if (profileInfo.Profile.Customer.CustLoyalty != null)
            {
                foreach (GenericOTAMessages.CustomerTypeCustLoyalty loyalty in profileInfo.Profile.Customer.CustLoyalty)
                    guest.LoyaltyInformation = guest.LoyaltyInformation + " " + GetLoyaltyInfo(loyalty);
            }

            // Reached with both names empty when there is no PersonName or the names are blank,
            // and the guest is then rejected.
            if (String.IsNullOrEmpty(guest.GuestName.Trim()) && String.IsNullOrEmpty(guest.GuestLastName.Trim()))
            {
                guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                guest = null;
            }

            return guest;
        }

        /// <summary>
        /// Builds a reservation guest from its first customer-type profile. Returns null with no
        /// error when there is no such profile. Returns null with the error from
        /// BuildCustomerInformation when the names are missing.
        /// </summary>
        protected CustomerInformation BuildGuestInformation(GenericOTAMessages.ResGuestType resGuest, out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation guest = null;
            guestError = ChannelReservationInformation.EError.None;
            string transportInfo = string.Empty;
            string loyaltyInfo = string.Empty;

            if (resGuest.ArrivalTransport != null)
            {
                transportInfo = GetTransportInfo(" Arrival transport:", resGuest.ArrivalTransport.TransportInfo);
            }

            if (resGuest.DepartureTransport != null)
            {
                transportInfo += GetTransportInfo(" Departure transport:", resGuest.DepartureTransport.TransportInfo);
            }

            // Only the first customer-type profile is tried. The break is reached even when that
            // profile has no Customer, so later profiles are never looked at.
            if (resGuest.Profiles != null)
            {
                foreach (GenericOTAMessages.ProfilesTypeProfileInfo profileObj in resGuest.Profiles)
                {
                    if (profileObj.Profile != null && CUSTOMER == profileObj.Profile.ProfileType1)
                    {
                        if (profileObj.Profile.Customer != null)
                        {
                            guest = BuildCustomerInformation(profileObj, out guestError);
                            if (guest != null)
                            {
                                if (!String.IsNullOrEmpty(resGuest.ResGuestRPH))
                                    guest.GuestRPH = resGuest.ResGuestRPH;
                                if (resGuest.PrimaryIndicatorSpecified)
                                    guest.PrimaryIndicator = resGuest.PrimaryIndicator;
                                // Transport details are added to the guest comments in brackets
                                // with the guest's name, for example "(Ana Ruiz  Arrival
                                // transport: ...; ) ".
                                if (!String.IsNullOrEmpty(transportInfo) || !String.IsNullOrEmpty(loyaltyInfo))
                                    guest.Comments += "(" + guest.GuestName + " " + guest.GuestLastName + " " + (!String.IsNullOrEmpty(transportInfo) ? transportInfo + "; " : String.Empty) + (!String.IsNullOrEmpty(loyaltyInfo) ? " Loyalty information: " + loyaltyInfo : String.Empty) + ") ";
                            }
                        }
                        break;
                    }
                }
            }
            return guest;
        }

        /// <summary>
        /// Copies the card fields. An empty card number throws, and callers turn that into a card
        /// error. The expiry is read as MMYY and stored as the last day of that month.
        /// </summary>
        protected CreditCardInformation BuildCreditCardInformation(GenericOTAMessages.PaymentCardType channelCreditCard)
        {
            CreditCardInformation creditCardInf = new CreditCardInformation();
            try
            {
                creditCardInf.ChannelCreditCardCode = channelCreditCard.CardCode;
                creditCardInf.CreditCardNumber = channelCreditCard.CardNumber;
                if (String.IsNullOrEmpty(channelCreditCard.CardNumber))
                    throw (new Exception ("Invalid credit card information"));
                creditCardInf.CreditCardName = channelCreditCard.CardHolderName;
                creditCardInf.CreditCardCvc = channelCreditCard.SeriesCode;
                try
                {
                    // For example, "0827" gives month 8 and year 2000 + 27. The first of that
                    // month, plus one month, minus one day, is the month's last day, the 31st.
                    int month = Int32.Parse(channelCreditCard.ExpireDate.Substring(0, 2));
                    int year = 2000 + Int32.Parse(channelCreditCard.ExpireDate.Substring(2, 2));
                    DateTime date = new DateTime(year, month, 1);
                    date = date.AddMonths(1);
                    date = date.AddDays(-1);
                    

                    creditCardInf.CreditCardExpirationDate = date.Date;
                }
                catch
                {
                    // An expiry that is missing or unreadable leaves the date null without failing
                    // the card.
                    creditCardInf.CreditCardExpirationDate = null;
                }
            }
            catch (Exception ex)
            {
                creditCardInf = null;
                throw ex;
            }

            return creditCardInf;
        }

        /// <summary>
        /// Creates one payment for each deposit with a positive AmountPercent.Amount; deposits
        /// without one are skipped. Any exception, including a card without a number or a bad
        /// invoice, makes the whole result null with ChannelReservationInvalidServiceInformation.
        /// </summary>
        protected virtual List<ReservationPayment> BuildReservationPayments(GenericOTAMessages.RequiredPaymentsTypeGuaranteePayment[] depositPayments, int decimalPlaces, out ChannelReservationInformation.EError paymentError)
        {
            paymentError = ChannelReservationInformation.EError.None;
            ReservationPayment payment = null;
            List<ReservationPayment> payments = new List<ReservationPayment>();
            try
            {
                if (depositPayments != null && depositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0))
                {
                    foreach (GenericOTAMessages.RequiredPaymentsTypeGuaranteePayment deposit in depositPayments.Where(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > 0))
                    {
                        payment = new ReservationPayment();
                        payments.Add(payment);
                        // A deposit whose AcceptedPayments has no item is still in the list but
                        // keeps the default type, value and currency.
                        if (deposit.AcceptedPayments != null && deposit.AcceptedPayments.Any(x => x.Item != null))
                        {
                            // The payment kind is chosen in a fixed order: bank account, cash,
                            // voucher, direct bill, then card. The first kind present wins,
                            // whatever its position in AcceptedPayments.
                            if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is GenericOTAMessages.BankAcctType))
                            {
                                payment.ChannelPaymentType = "BankAcct";
                                payment.PaymentType = EPaymentType.BankAcct;
                                payment.ChannelPaymentReference = ((GenericOTAMessages.BankAcctType)deposit.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is GenericOTAMessages.BankAcctType).Item).BankAcctName;
                            }
                            else if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is GenericOTAMessages.PaymentFormTypeCash))
                            {
                                payment.ChannelPaymentType = "Cash";
                                payment.PaymentType = EPaymentType.Cash;
                            }
                            else if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is GenericOTAMessages.PaymentFormTypeVoucher))
                            {
                                payment.ChannelPaymentType = "Voucher";
                                payment.PaymentType = EPaymentType.Voucher;
                                payment.ChannelPaymentReference = ((GenericOTAMessages.PaymentFormTypeVoucher)deposit.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is GenericOTAMessages.PaymentFormTypeVoucher).Item).SeriesCode;
                            }
                            else if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is GenericOTAMessages.DirectBillType))
                            {
                                payment.ChannelPaymentType = "DirectBill";
                                payment.PaymentType = EPaymentType.DirectBill;
                                payment.ChannelPaymentReference = ((GenericOTAMessages.DirectBillType)deposit.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is GenericOTAMessages.DirectBillType).Item).DirectBill_ID;
                            }
                            else if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is GenericOTAMessages.PaymentCardType))
                            {
                                payment.ChannelPaymentType = "PaymentCard";
                                payment.PaymentType = EPaymentType.PaymentCard;
                                var creditCard = (GenericOTAMessages.PaymentCardType)deposit.AcceptedPayments.FirstOrDefault(x => x.Item != null && x.Item is GenericOTAMessages.PaymentCardType).Item;
                                payment.CreditCardInformation = BuildCreditCardInformation(creditCard);
                            }
                            // The deposit amount is rounded to the decimal places given by the
                            // caller; for example, 99.999 with 2 places becomes 100.00.
                            payment.PaymentValue = Math.Round(deposit.AmountPercent.Amount, decimalPlaces);
                            payment.ChannelCurrency = deposit.AmountPercent.CurrencyCode;

                            // Mapped codes are read only when the hotel exports classifiers and
                            // the first TPA mapping carries TPAMAPPINGID. Without them,
                            // CheckPaymentConversionMappingsOnChannelSide fills in the hotel
                            // defaults.
                            if (_hotel.ExportClassifiers && deposit.TPA_Extensions != null && deposit.TPA_Extensions.Items != null && deposit.TPA_Extensions.Items.Any())
                            {
                                GenericOTAMessages.TPAMapping mapping = deposit.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.TPAMapping) as GenericOTAMessages.TPAMapping;
                                if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null && mapping.Items.Any ())
                                {
                                    if (!String.IsNullOrEmpty(payment.ChannelCurrency))
                                    {
                                        // The mapped currency is taken only when the channel gave
                                        // a currency of its own.
                                        GenericOTAMessages.CurrencyMapping curMap = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.CurrencyMapping) as GenericOTAMessages.CurrencyMapping;
                                        if ( curMap != null)
                                            payment.AlmeVoCurrency = curMap.value;
                                    }

									if (deposit.AcceptedPayments.Any(x => x.Item != null && x.Item is GenericOTAMessages.PaymentCardType))
                                    {
                                        GenericOTAMessages.CreditCardMapping mapCred = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.CreditCardMapping) as GenericOTAMessages.CreditCardMapping;
										if (mapCred != null)
										{
                                            if (payment.CreditCardInformation == null)
                                                payment.CreditCardInformation = new CreditCardInformation();
                                            payment.CreditCardInformation.NhCreditCardCode = mapCred.value;
											payment.CreditCardInformation.NhCreditCardName = mapCred.name;
										}
                                    }


                                    // Section, payment code and account type come from the
                                    // deposit's payment mapping. Codes it lacks stay null and are
                                    // filled in later from hotel defaults.
                                    GenericOTAMessages.DepositPaymentMapping mapPay = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.DepositPaymentMapping) as GenericOTAMessages.DepositPaymentMapping;
                                    if (mapPay != null)
                                    {
                                        if (mapPay.PaymentIntegrationTypeSpecified)
                                        {
                                            // Enum.Parse matches by member name. A name with no
                                            // matching member throws and fails the whole payment
                                            // list.
                                            payment.PMSPaymentIntegrationType = (EBookingChannelPaymentsIntegrationType)Enum.Parse(typeof(EBookingChannelPaymentsIntegrationType), mapPay.PaymentIntegrationType.ToString(), false);
                                            payment.MappingInformedByChannel = true;
                                        }
                                        payment.AlmeVoPaymentCode = mapPay.PaymentTypeCode;
                                        payment.AlmeVoSectionCode = mapPay.PaymentSectionCode;
                                        if (mapPay.AccountTypeSpecified)
                                            payment.AlmeVoAccountType = (EAccountType)Enum.Parse(typeof(EAccountType), mapPay.AccountType.ToString(), false);
                                        if (mapPay.ProfileInfo != null)
                                        {
                                            ChannelReservationInformation.EError invoiceError = ChannelReservationInformation.EError.None;
                                            // An invoice that cannot be built is turned into an
                                            // exception, so a bad invoice discards every payment
                                            // in the list.
                                            PaymentInvoiceInformation invInfo = BuildInvoiceInformation(mapPay.ProfileInfo, out invoiceError);
                                            if (invoiceError != ChannelReservationInformation.EError.None)
                                            {
                                                throw new Exception("Invalid invoice information");
                                            }
                                            payment.InvoiceInformation = invInfo;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                paymentError = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                payments = null;
            }
            return payments;
        }

        /// <summary>
        /// Fills invoice data from the first customer address and from the UniqueID of type
        /// CUSTOMER with context FiscalNumber. Any failure returns null with
        /// ChannelReservationsInvalidData.
        /// </summary>
        protected PaymentInvoiceInformation BuildInvoiceInformation(GenericOTAMessages.ProfilesTypeProfileInfo profileInfo, out  ChannelReservationInformation.EError invoiceError)
        {
            PaymentInvoiceInformation invoiceInformation =  new PaymentInvoiceInformation ();
            invoiceError = ChannelReservationInformation.EError.None;
            try
            {
                // When several UniqueIDs match, the first one's ID becomes the fiscal number.
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any(x=> x.Type == CUSTOMER && x.ID_Context == IDCONTEXTFISCALNUMBER))
                {
                    invoiceInformation.FiscalNumber = profileInfo.UniqueID.First(x => x.Type == CUSTOMER && x.ID_Context == IDCONTEXTFISCALNUMBER).ID;
                }
                if (profileInfo.Profile != null && profileInfo.Profile.Customer != null && profileInfo.Profile.Customer.Address != null && profileInfo.Profile.Customer.Address.Any())
                {
                    // Only the first address is used. Empty parts become null instead of empty
                    // strings, except Address, which can be empty.
                    GenericOTAMessages.CustomerTypeAddress address = profileInfo.Profile.Customer.Address.FirstOrDefault();
                    if (address != null)
                    {
                        var lines = address.AddressLine != null ? new List<string> (address.AddressLine) : new List<string> ();
                        invoiceInformation.Address = string.Join(" ", lines.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                        invoiceInformation.City = !String.IsNullOrEmpty(address.CityName) ? address.CityName.Trim() : null;
                        invoiceInformation.PostalCode = !String.IsNullOrEmpty(address.PostalCode) ? address.PostalCode.Trim() : null;
                        if (address.StateProv != null)
                            invoiceInformation.State = !String.IsNullOrEmpty(address.StateProv.StateCode) ? address.StateProv.StateCode.Trim() : null;
                        if (address.CountryName != null)
                        {
                            invoiceInformation.Country = address.CountryName.Code;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // On any failure the invoice information is null and the error code is set.
                invoiceError = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                invoiceInformation = null;
            }
            return invoiceInformation;
        }

        /// <summary>
        /// A reservation is Modified when its object is a HotelResModify and New otherwise.
        /// Cancellations are built separately in CreateReservationList.
        /// </summary>
        protected virtual EReseType GetChannelReservationType(GenericOTAMessages.HotelReservationType hotelReservation)
        {
            EReseType resType = EReseType.New;
            GenericOTAMessages.HotelResModifyTypeHotelResModify reseModif = hotelReservation as GenericOTAMessages.HotelResModifyTypeHotelResModify;
            if (reseModif != null)
                resType = EReseType.Modified;
            else
                resType = EReseType.New;
            return resType;
        }

        /// <summary>
        /// Works out whether the channel priced the reservation before tax, after tax or both, and
        /// checks that the reservation total, each room stay total and each rate agree. It sets the
        /// GeneralPriceType member and returns it. Exceptions never escape: a missing or mismatched
        /// price comes back through error and errorDescription.
        /// </summary>
        private EPriceType CheckInformedPrices(GenericOTAMessages.HotelReservationType hotelReservation, out ChannelReservationInformation.EError error, out string errorDescription)
        {
            error = ChannelReservationInformation.EError.None;
            errorDescription = string.Empty;
            // Both means neither total was one-sided; a total giving only one amount narrows the
            // type.
            GeneralPriceType = EPriceType.Both;
            try
            {
                if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.Total != null)
                {
                    if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified && !hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified)
                        GeneralPriceType = EPriceType.AfterTax;
                    else if (!hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified && hotelReservation.ResGlobalInfo.Total.AmountBeforeTaxSpecified)
                        GeneralPriceType = EPriceType.BeforeTax;
                }
                else
                {
                    // A reservation without ResGlobalInfo or its Total is reported with a specific
                    // code, which the catch below keeps.
                    error = ChannelReservationInformation.EError.ChannelReservationGeneralPriceNotInformed;
                    throw new Exception("Invalid reservation total price information");
                }
                EPriceType priceType = EPriceType.Both;
                EPriceType priceRateType = EPriceType.Both;

                if (hotelReservation.RoomStays != null)
                {
                    // Only stays with RoomRates are compared; other stays do not affect the price
                    // type.
                    foreach (GenericOTAMessages.RoomStaysTypeRoomStay stay in hotelReservation.RoomStays.Where(x => x.RoomRates != null && x.RoomRates.RoomRate != null))
                    {
                        priceType = EPriceType.Both;
                        if (stay.Total != null)
                        {
                            if (stay.Total.AmountAfterTaxSpecified && !stay.Total.AmountBeforeTaxSpecified)
                                priceType = EPriceType.AfterTax;
                            else if (!stay.Total.AmountAfterTaxSpecified && stay.Total.AmountBeforeTaxSpecified)
                                priceType = EPriceType.BeforeTax;
                        }
                        else
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationRoomStayPriceNotInformed;
                            throw new Exception("Invalid room stay total price information");
                        }
                        // For example, a reservation total with only AmountAfterTax and a stay
                        // total with only AmountBeforeTax fails with
                        // ChannelReservationsInvalidInformedTax.
                        if (priceType != EPriceType.Both && ((GeneralPriceType != EPriceType.Both) && (priceType != GeneralPriceType)))
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationsInvalidInformedTax;
                            throw new Exception("General price not match with RoomStay price");
                        }
                        // A rate that has neither a Total nor a Base fails before any rate type is
                        // read.
                        if (stay.RoomRates.RoomRate.Any(x => x.Rates != null && x.Rates.Any(y => y.Total == null && y.Base == null)))
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax;
                            throw new Exception("Rate price tax informed not match with RoomStay tax informed");
                        }
                        foreach (GenericOTAMessages.RoomStayTypeRoomRatesRoomRate rate in  stay.RoomRates.RoomRate.Where(x => x.Rates != null && x.Rates.Any(y => y.Total != null || y.Base != null)))
                        {
                            foreach (GenericOTAMessages.RateTypeRate rateInfo in rate.Rates)
                            {
                                // GetRatePriceType writes the error into this same variable before
                                // it throws, so the specific code reaches the catch.
                                if (rateInfo.Total != null)
                                    priceRateType = GetRatePriceType(rateInfo.Total, out error);
                                else if (rateInfo.Base != null)
                                    priceRateType = GetRatePriceType(rateInfo.Base, out error);
                                else
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationRateNotInformed;
                                    throw new Exception("Rate price not informed");
                                }
                                if (priceRateType != EPriceType.Both && priceType != EPriceType.Both && priceRateType != priceType)
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax;
                                    throw new Exception("Rate price tax informed not match with RoomStay tax informed");
                                }
                            }
                        }
                        // A one-sided rate type replaces the stay's type before it is compared
                        // again with the reservation type.
                        if (priceRateType != EPriceType.Both)
                            priceType = priceRateType;
                        if (priceType != EPriceType.Both && ((GeneralPriceType != EPriceType.Both) && (priceType != GeneralPriceType)))
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationsRoomStayRateInvalidInformedTax;
                            throw new Exception("General price not match with RoomStay/Rate price");
                        }
                    }
                    // Only the type left from the last stay updates GeneralPriceType.
                    if (priceType != EPriceType.Both)
                        GeneralPriceType = priceType;
                }
            }
            catch (Exception ex)
            {
                // Keeps a specific code set before the throw and uses a general code only when
                // none was set.
                if (error == ChannelReservationInformation.EError.None)
                    error = ChannelReservationInformation.EError.ChannelReservationCheckPriceInformation;
                errorDescription = ex.Message;
            }

            return GeneralPriceType;
        }

        /// <summary>
        /// Classifies one rate amount: after-tax only, before-tax only, or Both when both are
        /// given. Throws with ChannelReservationInvalidPriceInformation when neither amount is
        /// present.
        /// </summary>
        private EPriceType GetRatePriceType(GenericOTAMessages.TotalType totalType, out ChannelReservationInformation.EError error)
        {
            error = ChannelReservationInformation.EError.None;
            EPriceType priceRateType = EPriceType.Both;

            if (!totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                throw new Exception("RoomStay price not informed");
            }
            priceRateType = EPriceType.Both;
            if (totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified)
                priceRateType = EPriceType.AfterTax;
            else if (!totalType.AmountAfterTaxSpecified && totalType.AmountBeforeTaxSpecified)
                priceRateType = EPriceType.BeforeTax;

            return priceRateType;
        }

        /// <summary>
        /// Chooses the amount stored as a nightly price. With TaxesNotIncluded it is the before-tax
        /// amount; with TaxesIncluded it is the after-tax amount. Otherwise it is the after-tax
        /// amount when present, else the before-tax one, and null when neither is given.
        /// </summary>
        private decimal? GetRateAfterTax(ChannelReservationInformation channelReservationInformation, GenericOTAMessages.TotalType priceInformation, decimal? roomStayAfterTax, decimal? roomStayBeforeTax)
        {
            decimal? rateAfterTax = null;
            // A DecimalPlaces that is not a number throws here, and the caller records that as an
            // invalid price.
            int decimals = !String.IsNullOrEmpty(priceInformation.DecimalPlaces) ? Int32.Parse(priceInformation.DecimalPlaces) : 2;
            // The TaxesNotIncluded branch returns the before-tax amount even though the method and
            // the variable are named for after tax.
            if (channelReservationInformation.InformedTaxes == TaxesValueType.TaxesNotIncluded && priceInformation.AmountBeforeTaxSpecified) 
                return (priceInformation.AmountBeforeTax);
            else if (channelReservationInformation.InformedTaxes == TaxesValueType.TaxesIncluded && priceInformation.AmountAfterTaxSpecified)
                return (priceInformation.AmountAfterTax);
            else if (priceInformation.AmountAfterTaxSpecified)
                return (priceInformation.AmountAfterTax);
            else
            {
                if (priceInformation.AmountBeforeTaxSpecified && roomStayAfterTax.HasValue && roomStayBeforeTax.HasValue)
                    rateAfterTax = Decimal.Round((roomStayAfterTax.Value * priceInformation.AmountBeforeTax / roomStayBeforeTax.Value), decimals);
                // With no after-tax amount, a before-tax amount is returned as it is; null comes
                // back only when neither amount was specified.
                if (priceInformation.AmountBeforeTaxSpecified)
                    return (priceInformation.AmountBeforeTax);
                else
                    return rateAfterTax;
            }
        }

        /// <summary>
        /// Builds the travel agency from the profile: code, name and context come from the first
        /// UniqueID of Type "5", but only if one with a company name exists. guestError stays None,
        /// so a failure appears only as a null result.
        /// </summary>
        protected CompanyInformation BuildTravelAgencyInformation(GenericOTAMessages.ProfilesTypeProfileInfo profileInfo, out  ChannelReservationInformation.EError guestError)
        {
            CompanyInformation company = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;
            try
            {
                // The test requires a CompanyName, but First takes the first entry of Type "5"
                // whether or not it has one.
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any(x=> x.Type == "5" && x.CompanyName != null))
                {
                    GenericOTAMessages.UniqueID_Type uniqueID = profileInfo.UniqueID.First(x => x.Type == "5");
                    company.Code = uniqueID.ID;
                    company.Name = uniqueID.CompanyName.Value;
                    company.CodeContext = uniqueID.ID_Context;
                }
                
                // Contact details are filled whether or not a UniqueID matched; a missing
                // CompanyInfo throws and gives null.
                FillProfileDetails(profileInfo.Profile.CompanyInfo, company); 
            }
            catch (Exception)
            {
                company = null;
            }
            return company;
        }

        /// <summary>
        /// Copies the first voice phone, the first non-empty email and the first address of type
        /// "2" into the company. Exceptions, for example from a missing CompanyInfo or AddressLine,
        /// go to the callers' catch.
        /// </summary>
        protected void FillProfileDetails( GenericOTAMessages.CompanyInfoType companyInfo , CompanyInformation company)
        {
            // '1' is the Voice code in EPhoneTechType.
            if (companyInfo.TelephoneInfo != null && companyInfo.TelephoneInfo.Any(x => x.PhoneTechType != null && x.PhoneTechType[0] == '1'))
            {
                GenericOTAMessages.CompanyInfoTypeTelephoneInfo phone = companyInfo.TelephoneInfo.FirstOrDefault(x => x.PhoneTechType != null && x.PhoneTechType[0] == '1');
                company.Telephone = phone != null ? phone.PhoneNumber : null;
            }
            // With no email, or only empty ones, Email becomes an empty string rather than null.
            company.Email = (companyInfo.Email == null || !companyInfo.Email.Any(x => !String.IsNullOrEmpty(x.Value))) ? String.Empty : companyInfo.Email.First(x => !String.IsNullOrEmpty(x.Value)).Value;

            if (companyInfo.AddressInfo != null && companyInfo.AddressInfo.Any(x => !String.IsNullOrEmpty(x.Type) && x.Type == "2"))
            {
                GenericOTAMessages.CompanyInfoTypeAddressInfo address = companyInfo.AddressInfo.FirstOrDefault(x => !String.IsNullOrEmpty(x.Type) && x.Type == "2");
                if (address != null)
                {
                    var lines = new List<string>(address.AddressLine);
                    company.Address = string.Join(" ", lines.Where(x => !String.IsNullOrEmpty(x)).Select(x => x.Trim()));
                    company.City = !String.IsNullOrEmpty(address.CityName) ? address.CityName.Trim() : null;
                    company.PostalCode = !String.IsNullOrEmpty(address.PostalCode) ? address.PostalCode.Trim() : null;
                    if (address.StateProv != null)
                        company.State = !String.IsNullOrEmpty(address.StateProv.StateCode) ? address.StateProv.StateCode.Trim() : null;
                    if (address.CountryName != null)
                    {
                        // The channel country code is copied into both fields; no separate mapping
                        // step applies to companies.
                        company.ChannelCountryCode = address.CountryName.Code;
                        company.NhCountryCode = address.CountryName.Code;
                    }
                }
            }
        }

        /// <summary>
        /// Same as BuildTravelAgencyInformation but keyed on UniqueID Type "4"; failures again give
        /// null without setting guestError.
        /// </summary>
        protected CompanyInformation BuildCompanyInformation(GenericOTAMessages.ProfilesTypeProfileInfo profileInfo, out  ChannelReservationInformation.EError guestError)
        {
            CompanyInformation company = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;
            try
            {
                if (profileInfo.UniqueID != null && profileInfo.UniqueID.Any(x=> x.Type == "4" && x.CompanyName != null))
                {
                    GenericOTAMessages.UniqueID_Type uniqueID = profileInfo.UniqueID.First(x => x.Type == "4");
                    company.Code = uniqueID.ID;
                    company.Name = uniqueID.CompanyName.Value;
                    company.CodeContext = uniqueID.ID_Context;
                }
                
                FillProfileDetails(profileInfo.Profile.CompanyInfo, company); 
            }
            catch (Exception)
            {
                company = null;
            }
            return company;
        }

        /// <summary>
        /// Turns one channel reservation into records, one per booked room. Each room stay is
        /// cloned per room type, and then once for each unit times the mapped room count. Any error
        /// sets rese.ErrorCode and throws; the outer catch replaces the whole list with rese alone.
        /// A failed reservation therefore yields exactly one record, which carries the error.
        /// </summary>
        protected List<ChannelReservationInformation> CreateChannelReservationInformation(GenericOTAMessages.HotelReservationType hotelReservation)
        {
            Dictionary<string, BuildRateInformation> listRates = null;
            Dictionary<string, string> ratePlanTypeInfo = null;
            string ratePlanTypeFinalPrice;

            string reseCode;
            DateTime dateRateEffect;
            DateTime dateRateExpiration;
            DateTime dateRoomRateEffect;
            DateTime dateRoomRateExpiration;
            DateTime dateCicCheckOut;

            List<ChannelReservationInformation> listResi = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> listAuxResi = null;
            // Template record. Stay data is added to clones of it, while errors are always
            // recorded on rese itself so the catch can return it.
            ChannelReservationInformation rese = new ChannelReservationInformation(_hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = _hotel.ChannelHotelCode;
            rese.ChannelHotelName = _hotel.ChannelHotelName;
            BuildRateInformation _roomStayData = null;

            // refServices and reseAmount build up across the stays. reseAmount becomes every
            // record's group total, so it sums room prices, adjustments and services.
            decimal refServices = 0;
            int reseDecimalPlaces = 2;
            List<ReservationPayment> generalPayments = null;
            ChannelReservationInformation.EError paymentError = ChannelReservationInformation.EError.None;
            ChannelReservationInformation.EError auxError;
            string auxErrorMsg;
            EPriceType auxPriceType;
            Dictionary<string, CustomerInformation> guests;
            CustomerInformation auxGuest;
            ChannelReservationInformation.EError guestError;
            Dictionary<string, ServiceInformation> generalServices;
            ServiceInformation auxService;
            ChannelReservationInformation.EError serviceError;
            bool serviceSet;
            bool paymentSet;
            decimal roomStayAmount;
            decimal? ratePriceAfterTax;
            decimal reseAmount;
            decimal refAmountService;
            int numberOfRooms;
            TaxesValueType channelInformedTaxes;
            try
            {


                reseCode = string.Empty;
                rese.DateUpdate = DateTimeNow;

                if (hotelReservation.UniqueID != null)
                {
                    foreach (GenericOTAMessages.UniqueID_Type uniqueId in hotelReservation.UniqueID)
                    {
                        // The channel code is taken from the first UniqueID of type UNIQUEIDTYPE
                        // whose context is CrsConfirmNumber or empty.
                        if ((String.IsNullOrEmpty(uniqueId.ID_Context) || uniqueId.ID_Context == CrsConfirmNumber) && uniqueId.Type == UNIQUEIDTYPE)
                        {
                            rese.ChannelReseCode = uniqueId.ID;
                            break;
                        }
                    }
                }

                if (String.IsNullOrEmpty(rese.ChannelReseCode))
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw (new Exception("Invalid channel reservation code"));
                }


                auxError = ChannelReservationInformation.EError.None;
                auxErrorMsg = String.Empty;

                // A stay without a total stops the reservation only when the hotel is set to
                // NotifyError. Otherwise it adds a comment and a warning and goes on.
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Any(x => x.Total == null))
                {
                    if (_hotel.ActionWhenNoPricesInformed == EActionWhenNoPricesInformed.NotifyError)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationRoomStayPriceNotInformed;
                        auxErrorMsg = "Invalid room stay total price information";
                        rese.ErrorMsg = auxErrorMsg;
                        throw (new Exception(auxErrorMsg));
                    }
                    else
                    {
                        rese.AddNoPricesComments("Reservation prices not informed by channel");
                        rese.AddWarning(new IntegrationWarning { Code = ChannelReservationInformation.EError.ReservationPricesNotInformedByChannel });
                    }
                }

                // CheckInformedPrices does not throw. Its error and price type are handed to
                // VerifyCheckInformedPricesResponse, and rese.InformedTaxes, read below, decides
                // between the before-tax and after-tax amounts.
                auxPriceType = CheckInformedPrices(hotelReservation, out auxError, out auxErrorMsg);
                VerifyCheckInformedPricesResponse(rese, auxError, auxPriceType);

                // Set before ResGlobalInfo is read, so it is kept even if the global section
                // fails.
                rese.ChannelReseDateTime = hotelReservation.CreateDateTime;

                if (hotelReservation.ResGlobalInfo != null)
                {
                    try
                    {
                        if (hotelReservation.ResGlobalInfo.Total != null)
                        {
                            // The group total starts from the channel's figure chosen by
                            // InformedTaxes; the end of the method replaces it with the computed
                            // reseAmount.
                            if (rese.InformedTaxes == TaxesValueType.TaxesNotIncluded)
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax;
                            else if (rese.InformedTaxes == TaxesValueType.TaxesIncluded)
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax;
                            else if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified)
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax;
                            else
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax;
                            rese.ChannelGroupCurrencyCode = hotelReservation.ResGlobalInfo.Total.CurrencyCode;
                            rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                        }
                    }
                    catch (Exception ex)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    GenericOTAMessages.FormattedTextTextType auxTextType = null;
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        // Text items from every global comment are appended, each after a space,
                        // and other item kinds are skipped.
                        foreach (GenericOTAMessages.CommentTypeComment comentary in hotelReservation.ResGlobalInfo.Comments)
                        {
							if (comentary.Items != null)
							{
								foreach (object item in comentary.Items)
								{
									auxTextType = item as GenericOTAMessages.FormattedTextTextType;
									if (auxTextType != null)
										rese.Comments = rese.Comments + " " + auxTextType.Value;
								}
							}
                        }
                    }

                    // Payments may be given for the whole reservation or per room stay, but not
                    // both; both together fail as duplicate payments.
                    if (hotelReservation.ResGlobalInfo.DepositPayments != null && hotelReservation.ResGlobalInfo.DepositPayments.Any())
                    {
                        if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Any(x=> x.DepositPayments != null && x.DepositPayments.Any()))
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsDuplicatePayments;
                            throw (new Exception("Duplicate channel payment information"));
                        }
                        // No stay has been read yet, so global payments are rounded with the
                        // starting value of 2 decimal places.
                        generalPayments = BuildReservationPayments(hotelReservation.ResGlobalInfo.DepositPayments, reseDecimalPlaces, out paymentError);
                        if (paymentError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = paymentError;
                            throw (new Exception("Invalid payment information"));
                        }
                    }

                    if (hotelReservation.ResGlobalInfo.Guarantee != null)
                    {
                        // The global guarantee and its mapping go on the template, so every clone
                        // inherits them unless a room stay guarantee replaces them.
                        if (!String.IsNullOrEmpty(hotelReservation.ResGlobalInfo.Guarantee.GuaranteeCode))
                            rese.ChannelGuaranteeCode = hotelReservation.ResGlobalInfo.Guarantee.GuaranteeCode;
                        if (hotelReservation.ResGlobalInfo.Guarantee.GuaranteeDescription != null)
                        {
                            GenericOTAMessages.ParagraphType comment = hotelReservation.ResGlobalInfo.Guarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
                            if (comment != null)
                            {
                                GenericOTAMessages.FormattedTextTextType formattedText = comment.Items.FirstOrDefault(x => x is GenericOTAMessages.FormattedTextTextType) as GenericOTAMessages.FormattedTextTextType;
                                if (formattedText != null && !String.IsNullOrEmpty(formattedText.Value))
                                    rese.ChannelGuaranteeName = formattedText.Value;
                            }
                        }
                        // The guarantee mapping is read only for a guarantee code, with
                        // classifiers exported and the first TPA mapping carrying TPAMAPPINGID.
                        if (!String.IsNullOrEmpty(rese.ChannelGuaranteeCode) && hotelReservation.TPA_Extensions != null && _hotel.ExportClassifiers)
                        {
                            GenericOTAMessages.TPAMapping mapping = hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.TPAMapping) as GenericOTAMessages.TPAMapping;
                            if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null)
                            {
                                GenericOTAMessages.GuaranteeMapping guaMap = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.GuaranteeMapping) as GenericOTAMessages.GuaranteeMapping;
                                if (guaMap != null)
                                {
                                    rese.NhGuarenteeCode = guaMap.value;
                                    rese.NhGuaranteeName = guaMap.name;
                                }
                            }
                        }
                    }
                    
                    try
                    {
                        // A card is taken only when the hotel integrates credit cards. Only the
                        // first accepted guarantee with a credit card type ('1', Credit in
                        // ECardType) is used.
                        if (hotelReservation.ResGlobalInfo.Guarantee != null && hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted != null && _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                        {
                            GenericOTAMessages.PaymentCardType card = null;
                            foreach (GenericOTAMessages.GuaranteeTypeGuaranteeAccepted gua in hotelReservation.ResGlobalInfo.Guarantee.GuaranteesAccepted)
                            {
                                if (gua.Item != null)
                                {
                                    card = gua.Item as GenericOTAMessages.PaymentCardType;
                                    if (card != null && !String.IsNullOrEmpty(card.CardType) && card.CardType[0] == '1')//Credito
                                    {
                                        rese.CreditCardInformation = BuildCreditCardInformation(card);
                                        break;
                                    }
                                }
                            }
                            // Any exception from building or mapping the card becomes
                            // ChannelReservationInvalidCreditCardInformation and ends the
                            // reservation.
                            if (rese.CreditCardInformation != null && !String.IsNullOrEmpty(rese.CreditCardInformation.ChannelCreditCardCode) && hotelReservation.TPA_Extensions != null)
                            {
                                GenericOTAMessages.TPAMapping mapping = hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.TPAMapping) as GenericOTAMessages.TPAMapping;
                                if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null)
                                {
                                    GenericOTAMessages.CreditCardMapping mapCred = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.CreditCardMapping) as GenericOTAMessages.CreditCardMapping;
                                    if (mapCred != null)
                                    {
                                        rese.CreditCardInformation.NhCreditCardCode = mapCred.value;
                                        rese.CreditCardInformation.NhCreditCardName = mapCred.name;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                        rese.ErrorMsg = ex.Message;
                        throw ex;
                    }

                    if (hotelReservation.ResGlobalInfo.HotelReservationIDs != null)
                    {
                        // The first reservation ID from any source other than RESIDSOURCE names
                        // the extranet.
                        GenericOTAMessages.HotelReservationIDsTypeHotelReservationID resIdInfo = hotelReservation.ResGlobalInfo.HotelReservationIDs.FirstOrDefault(x => x.ResID_Source != RESIDSOURCE);
                        if (resIdInfo != null)
                        {
                            rese.ExtranetName = resIdInfo.ResID_Source;
                            rese.ExtranetID = resIdInfo.ResID_Value;
                            // With an original-code voucher setting, the extranet ID becomes the
                            // voucher and its context and source become the description.
                            if (_hotel.BookingVoucherType == EBookingVoucherType.OriginalCode || _hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion)
                            {
                                rese.PMSVoucher = resIdInfo.ResID_Value;
                                rese.PMSVoucherDescription = resIdInfo.ResID_SourceContext + " " + resIdInfo.ResID_Source;
                            }
                            // Puts the source in front of the comments, as in "(Reservation from
                            // X) ...".
                            if (resIdInfo.ResID_SpecificSource == EGDSEXPEDIACOLLECT || resIdInfo.ResID_SpecificSource == EGDSEXPEDIAHOTELCOLLECT)
                                rese.Comments = "(Reservation from " + resIdInfo.ResID_SpecificSource + ") " + rese.Comments;
                        }
                    }

                    // The first profile of each type is used: agency "4", company "3" and
                    // customer. A failed agency or company ends the reservation, while a failed
                    // contact is simply left out.
                    if (hotelReservation.ResGlobalInfo.Profiles != null && hotelReservation.ResGlobalInfo.Profiles.Any(x => x.Profile != null && x.Profile.ProfileType1 == "4"))
                    {
                        GenericOTAMessages.ProfilesTypeProfileInfo profile = hotelReservation.ResGlobalInfo.Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == "4");//Agency
                        ChannelReservationInformation.EError guestError2 = ChannelReservationInformation.EError.None;
                        CompanyInformation travelAgency = BuildTravelAgencyInformation(profile, out guestError2);
                        if (guestError2 != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = guestError2;
                            throw (new Exception("Invalid travel agency information"));
                        }
                        rese.ChannelAgency = travelAgency;
                    }

                    if (hotelReservation.ResGlobalInfo.Profiles != null && hotelReservation.ResGlobalInfo.Profiles.Any(x => x.Profile != null && x.Profile.ProfileType1 == "3"))
                    {
                        GenericOTAMessages.ProfilesTypeProfileInfo profile = hotelReservation.ResGlobalInfo.Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == "3");//Company
                        ChannelReservationInformation.EError guestError2 = ChannelReservationInformation.EError.None;
                        CompanyInformation company = BuildCompanyInformation(profile, out guestError2);
                        if (guestError2 != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = guestError2;
                            throw (new Exception("Invalid company information"));
                        }
                        rese.ChannelCompany = company;
                    }

                    if (hotelReservation.ResGlobalInfo.Profiles != null && hotelReservation.ResGlobalInfo.Profiles.Any(x => x.Profile != null && x.Profile.ProfileType1 == CUSTOMER))
                    {
                        GenericOTAMessages.ProfilesTypeProfileInfo profile = hotelReservation.ResGlobalInfo.Profiles.First(y => y.Profile != null && y.Profile.ProfileType1 == CUSTOMER);
                        ChannelReservationInformation.EError guestError2 = ChannelReservationInformation.EError.None;
                        CustomerInformation customer = BuildCustomerInformation(profile, out guestError2);
                        // The contact is kept only when it was built without error, so a contact
                        // without names does not stop the reservation.
                        if (guestError2 == ChannelReservationInformation.EError.None && customer != null)
                        {
                            rese.ReservationContact = customer;
                        }
                    }
                }


                // Guests are keyed by their RPH, or by their position when they have none. The
                // position counter goes up for every ResGuest, including ones without a customer
                // profile, so key "3" always means the third ResGuest.
                guests = new Dictionary<string, CustomerInformation>();
                auxGuest = null;
                guestError = ChannelReservationInformation.EError.None;
                if (hotelReservation.ResGuests != null)
                {
                    int i = 1;
                    foreach (GenericOTAMessages.ResGuestType resGuest in hotelReservation.ResGuests)
                    {
                        auxGuest = BuildGuestInformation(resGuest, out guestError);
                        if (guestError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = guestError;
                            throw (new Exception("Invalid guest information"));
                        }
                        if (auxGuest != null)
                        {
                            reseCode = !String.IsNullOrEmpty(auxGuest.GuestRPH) ? auxGuest.GuestRPH : i.ToString();
                            try
                            {
                                // A repeated key, such as two guests with RPH "1", fails with
                                // ChannelReservationInvalidGuestRPH.
                                guests.Add(reseCode, auxGuest);
                            }
                            catch (Exception ex)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                rese.ErrorMsg = ex.Message;
                                throw ex;
                            }
                        }
                        i++;
                    }
                }

                // Reservation-level services, keyed the same way as guests. Stays that reference
                // them by RPH take them out later, and whatever is left is attached to the first
                // record.
                generalServices = new Dictionary<string, ServiceInformation>();
                auxService = null;
                serviceError = ChannelReservationInformation.EError.None;
                if (hotelReservation.Services != null)
                {
                    int i = 1;
                    foreach (GenericOTAMessages.ServiceType channelService in hotelReservation.Services)
                    {
                        auxService = BuildService(channelService, reseDecimalPlaces, out serviceError);
                        if (serviceError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = serviceError;
                            throw (new Exception("Invalid service information"));
                        }
                        // Each service needs at least one price, because a missing after-tax price
                        // is later derived from the before-tax one.
                        if (!auxService.PriceAfterTax.HasValue && !auxService.PriceBeforeTax.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw (new Exception("Invalid service price"));
                        }
                        // A repeated RPH throws from Add and is reported as
                        // ChannelReservationInvalidServiceRPH.
                        reseCode = !String.IsNullOrEmpty(auxService.RPH) ? auxService.RPH : i.ToString();
                        try
                        {
                            generalServices.Add(reseCode, auxService);
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }
                        i++;
                    }
                }

                // ChannelReseTypeInformedByChannel keeps the channel's type, and the confirmation
                // message kind is later chosen from it.
                rese.ChannelReseType = GetChannelReservationType(hotelReservation);
                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;
                if (hotelReservation.TPA_Extensions != null)
                {
                    GenericOTAMessages.TPAMapping mapping = hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.TPAMapping) as GenericOTAMessages.TPAMapping;
                    if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null)
                    {
                        // The fixed and tourist tax flags are taken from the mapping by enum name;
                        // a name that does not match throws and ends the reservation.
                        GenericOTAMessages.FixedTaxesTypeInformed fixTax = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.FixedTaxesTypeInformed) as GenericOTAMessages.FixedTaxesTypeInformed;
                        if (fixTax != null)
                        {
                            rese.InformedFixedTaxes = (TaxesValueType)Enum.Parse(typeof(TaxesValueType), fixTax.Value.ToString(), false);
                        }
                    }
                    if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null)
                    {
                        GenericOTAMessages.TuristicTaxesTypeInformed turTax = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.TuristicTaxesTypeInformed) as GenericOTAMessages.TuristicTaxesTypeInformed;
                        if (turTax != null)
                        {
                            rese.InformedTuristicTaxes = (TaxesValueType)Enum.Parse(typeof(TaxesValueType), turTax.Value.ToString(), false);
                        }
                    }
                }
                if (hotelReservation.TPA_Extensions != null)
                {
                    GenericOTAMessages.TPAMapping mapping = hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.TPAMapping) as GenericOTAMessages.TPAMapping;
                    if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null)
                    {
                        // The presence of the supplements element sets the flag even if it lists
                        // no codes; only non-empty codes are kept.
                        GenericOTAMessages.ReservationServiceSupplements suppInfo = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.ReservationServiceSupplements) as GenericOTAMessages.ReservationServiceSupplements;
                        if (suppInfo != null)
                        {
                            rese.ReservationsSupplementsSpecified = true;
                            var supplements = new List<string>();
                            foreach (GenericOTAMessages.ReservationServiceSupplement supplement in suppInfo.ReservationServiceSupplement.Where(x => !String.IsNullOrEmpty(x.ServiceSupplementCode)))
                            {
                                supplements.Add(supplement.ServiceSupplementCode);
                            }
                            rese.ReservationSupplements = supplements;
                        }
                    }

                    // SourceOfBusiness and MarketSegment are read from the extension items
                    // directly, not from inside the TPA mapping, and no ExportClassifiers check
                    // applies.
                    GenericOTAMessages.SourceOfBusiness org = hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.SourceOfBusiness) as GenericOTAMessages.SourceOfBusiness;
                    GenericOTAMessages.MarketSegment msg = hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.MarketSegment) as GenericOTAMessages.MarketSegment;
                    // The origin prefers MarketSourceCode and then the element's value. The
                    // segment below uses the reverse order: its value first, then
                    // MarketSegmentCode.
                    rese.ChannelMarketOriginCode = org != null ? (!String.IsNullOrEmpty(org.MarketSourceCode) ? org.MarketSourceCode : (!String.IsNullOrEmpty(org.Value) ? org.Value : null)) : null;
                    // The primary code falls back to the origin code when the channel gives none.
                    rese.ChannelPrimaryCode = (org != null && !String.IsNullOrEmpty(org.PrimaryCode)) ? org.PrimaryCode : rese.ChannelMarketOriginCode;
                    if (msg != null)
                        rese.ChannelMarketSegmentCode = !String.IsNullOrEmpty(msg.Value) ? msg.Value : (!String.IsNullOrEmpty(msg.MarketSegmentCode) ? msg.MarketSegmentCode : null);
                    // Mapped segment and origin are copied only for the codes the channel actually
                    // sent, and only when classifiers are exported.
                    if (_hotel.ExportClassifiers && (!String.IsNullOrEmpty(rese.ChannelMarketSegmentCode) || !String.IsNullOrEmpty(rese.ChannelMarketOriginCode)))
                    {
                        if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null)
                        {
                            GenericOTAMessages.MarketSegmentMapping marSegMap = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.MarketSegmentMapping) as GenericOTAMessages.MarketSegmentMapping;
                            if (!String.IsNullOrEmpty(rese.ChannelMarketSegmentCode) && marSegMap != null)
                            {
                                rese.NhMarketSegmentCode = marSegMap.value;
                                rese.NhMarketSegmentName = marSegMap.name;
                            }

                            GenericOTAMessages.SourceOfBusinessMapping marSurOri = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.SourceOfBusinessMapping) as GenericOTAMessages.SourceOfBusinessMapping;
                            if (!String.IsNullOrEmpty(rese.ChannelMarketOriginCode) && marSurOri != null)
                            {
                                rese.NhMarketOriginCode = marSurOri.value;
                                rese.NhMarketOriginName = marSurOri.name;
                            }
                        }
                    }
                }


                serviceSet = false;
                paymentSet = false;
                roomStayAmount = 0;
                ratePriceAfterTax = null;
                reseAmount = 0;
                numberOfRooms = 1;
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Length > 0)
                {
                    // Each room stay yields its own set of records. listAuxResi holds just this
                    // stay's records so that a price difference can be settled within the stay.
                    foreach (GenericOTAMessages.RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                    {
                        //Iniciamos lista RoomStays
                        listAuxResi = new List<ChannelReservationInformation>();

                        // Services and payments attach once per stay, to the room type of the
                        // stay's first room rate.
                        serviceSet = false;
                        paymentSet = false;

                        if (roomStay.Discount != null)
                        {
                            // The discount code is set on the template, so it carries over to
                            // later stays until another stay replaces it.
                            if (!String.IsNullOrEmpty(roomStay.Discount.DiscountCode))
                            {
                                rese.PMSReservationOffer = roomStay.Discount.DiscountCode;
                            }
                        }


                        // With a promo-code voucher setting, the discount code replaces any
                        // voucher set from the extranet ID.
                        if ((_hotel.BookingVoucherType == EBookingVoucherType.PromoCode || _hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion) && roomStay.Discount != null)
                        {
                            if (!String.IsNullOrEmpty(roomStay.Discount.DiscountCode))
                            {
                                rese.PMSVoucher = roomStay.Discount.DiscountCode;
                                if (roomStay.Discount.DiscountReason != null && !String.IsNullOrEmpty(roomStay.Discount.DiscountReason.Name))
                                    rese.PMSVoucherDescription = roomStay.Discount.DiscountReason.Name;
                            }
                        }

                        decimal? stayPriceBeforeTax = null;
                        decimal? stayPriceAfterTax = null;
                        if (roomStay.Total != null)
                        {
                            if (roomStay.Total.AmountBeforeTaxSpecified)
                                stayPriceBeforeTax = roomStay.Total.AmountBeforeTax;
                            if (roomStay.Total.AmountAfterTaxSpecified)
                                stayPriceAfterTax = roomStay.Total.AmountAfterTax;

                            // The stay's DecimalPlaces stays in effect for later stays; for
                            // example, "3" here rounds payments of the next stay to 3 places.
                            reseDecimalPlaces = !String.IsNullOrEmpty(roomStay.Total.DecimalPlaces) ? Int32.Parse(roomStay.Total.DecimalPlaces) : 2;
                            rese.ChannelGroupCurrencyCode = roomStay.Total.CurrencyCode;
                            rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                        }

                        // roomStayAmount starts as the stay total, picked by InformedTaxes, and
                        // the room prices and services are then subtracted. Whatever remains is
                        // the difference settled at the end of the stay.
                        if (rese.InformedTaxes == TaxesValueType.TaxesNotIncluded)
                            roomStayAmount = stayPriceBeforeTax.GetValueOrDefault();
                        else if (rese.InformedTaxes == TaxesValueType.TaxesIncluded)
                            roomStayAmount = stayPriceAfterTax.GetValueOrDefault();
                        else if (stayPriceAfterTax.HasValue)
                            roomStayAmount = stayPriceAfterTax.GetValueOrDefault();
                        else
                            roomStayAmount = stayPriceBeforeTax.GetValueOrDefault();

                        refServices = 0;
                        // Set on the template before cloning so every clone starts as "-1" until
                        // it gets its real number below.
                        rese.ChannelRoomReseCode = "-1";

                        // Per-stay clone holding dates, comments, guests, guarantee, requests and
                        // mappings, then cloned again for each room type.
                        ChannelReservationInformation auxResi = rese.CloneChannelReservationInformation();

                        if (roomStay.TimeSpan != null)
                        {
                            //Date starts, Check in
                            auxResi.CheckIn = roomStay.TimeSpan.Start;
                            auxResi.CheckOut = roomStay.TimeSpan.End;
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                            rese.ErrorMsg = "Invalid room stay date information";
                            throw (new Exception(rese.ErrorMsg));
                        }

                        if (roomStay.Comments != null)
                        {
                            GenericOTAMessages.FormattedTextTextType auxTextType = null;
                            foreach (GenericOTAMessages.CommentTypeComment comentary in roomStay.Comments)
                            {
								if (comentary.Items != null)
								{
									foreach (object item in comentary.Items)
									{
										auxTextType = item as GenericOTAMessages.FormattedTextTextType;
										if (auxTextType != null)
											auxResi.Comments = auxResi.Comments + " " + auxTextType.Value;
									}
								}
                            }
                        }
																				
                        //Guests info
                        auxResi.Customers = new List<CustomerInformation>();
                        // Guests listed by RPH must all exist, and the first one marked primary
                        // becomes the primary customer. With no RPH list the stay gets every
                        // guest. The first guest is the fallback primary, and a stay with no
                        // guests fails.
                        if (roomStay.ResGuestRPHs != null && roomStay.ResGuestRPHs.ResGuestRPH != null && roomStay.ResGuestRPHs.ResGuestRPH.Length > 0)
                        {
                            foreach (GenericOTAMessages.ResGuestRPHType resGuestRPH in roomStay.ResGuestRPHs.ResGuestRPH)
                            {
                                auxGuest = null;
                                // TryGetValue sets auxGuest to null on a miss, so an unknown RPH
                                // is always caught by the check below.
                                guests.TryGetValue(resGuestRPH.RPH, out auxGuest);
                                if (auxGuest == null)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                    throw (new Exception("Invalid guest RPH"));
                                }
                                auxResi.Customers.Add(auxGuest);
                                if (auxGuest.PrimaryIndicator && auxResi.PrimaryCustomer == null)
                                    auxResi.PrimaryCustomer = auxGuest;
                            }
                        }
                        else
                        {
                            auxResi.Customers.AddRange(guests.Values);
                        }
                        if (auxResi.PrimaryCustomer == null && auxResi.Customers.Count > 0)
                            auxResi.PrimaryCustomer = auxResi.Customers[0];
                        if (auxResi.Customers.Count < 1)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw (new Exception("No guest information"));
                        }

                        // Only the first guarantee entry is read, and its code and mapping
                        // override the ones inherited from the global guarantee.
                        if (roomStay.Guarantee != null && roomStay.Guarantee.Length > 0)
                        {
                            if (!String.IsNullOrEmpty(roomStay.Guarantee[0].GuaranteeCode))
                                auxResi.ChannelGuaranteeCode = roomStay.Guarantee[0].GuaranteeCode;
                            if (roomStay.Guarantee[0].GuaranteeDescription != null)
                            {
                                GenericOTAMessages.ParagraphType comment = roomStay.Guarantee[0].GuaranteeDescription.FirstOrDefault(x => x != null);
                                if (comment != null)
                                {
                                    GenericOTAMessages.FormattedTextTextType formattedText = comment.Items.FirstOrDefault(x => x is GenericOTAMessages.FormattedTextTextType) as GenericOTAMessages.FormattedTextTextType;
                                    if (formattedText != null && !String.IsNullOrEmpty(formattedText.Value))
                                        auxResi.ChannelGuaranteeName = formattedText.Value;
                                }
                            }
                            if (!String.IsNullOrEmpty(auxResi.ChannelGuaranteeCode) && roomStay.TPA_Extensions != null && _hotel.ExportClassifiers)
                            {
                                GenericOTAMessages.TPAMapping mapping = roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.TPAMapping) as GenericOTAMessages.TPAMapping;
                                if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null)
                                {
                                    GenericOTAMessages.GuaranteeMapping guaMap = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.GuaranteeMapping) as GenericOTAMessages.GuaranteeMapping;
                                    if (guaMap != null)
                                    {
                                        auxResi.NhGuarenteeCode = guaMap.value;
                                        auxResi.NhGuaranteeName = guaMap.name;
                                    }
                                }
                            }
                        }

                        try
                        {
                            // As at reservation level, only the first credit-type card is taken.
                            // This time the card mapping is applied only when classifiers are
                            // exported.
                            if (roomStay.Guarantee != null && roomStay.Guarantee[0].GuaranteesAccepted != null && _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                            {
                                GenericOTAMessages.PaymentCardType card = null;
                                foreach (GenericOTAMessages.GuaranteeTypeGuaranteeAccepted gua in roomStay.Guarantee[0].GuaranteesAccepted)
                                {
                                    if (gua.Item != null)
                                    {
                                        card = gua.Item as GenericOTAMessages.PaymentCardType;
                                        if (card != null && !String.IsNullOrEmpty(card.CardType) && card.CardType[0] == '1')//Credito
                                        {
                                            auxResi.CreditCardInformation = BuildCreditCardInformation(card);
                                            break;
                                        }
                                    }
                                }
                                if (auxResi.CreditCardInformation != null && !String.IsNullOrEmpty(auxResi.CreditCardInformation.ChannelCreditCardCode) && roomStay.TPA_Extensions != null && _hotel.ExportClassifiers)
                                {
                                    GenericOTAMessages.TPAMapping mapping = roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.TPAMapping) as GenericOTAMessages.TPAMapping;
                                    if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null)
                                    {
                                        GenericOTAMessages.CreditCardMapping mapCred = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.CreditCardMapping) as GenericOTAMessages.CreditCardMapping;
                                        if (mapCred != null)
                                        {
                                            auxResi.CreditCardInformation.NhCreditCardCode = mapCred.value;
                                            auxResi.CreditCardInformation.NhCreditCardName = mapCred.name;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidCreditCardInformation;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        if (roomStay.SpecialRequests != null && roomStay.SpecialRequests.Length > 0)
                        {
                            // Mappings are keyed by SpecialRequestRPH; a repeated RPH throws from
                            // Add and, since no catch is nearer, ends as
                            // ChannelReservationsInvalidData.
                            Dictionary<string, GenericOTAMessages.SpecialRequestMapping> requestMappings = new Dictionary<string, GenericOTAMessages.SpecialRequestMapping>();
                            if (roomStay.TPA_Extensions != null && _hotel.ExportClassifiers)
                            {
                                GenericOTAMessages.TPAMapping mapping = roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.TPAMapping) as GenericOTAMessages.TPAMapping;
                                if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null)
                                {
                                    foreach (GenericOTAMessages.SpecialRequestMapping requestMapping in mapping.Items.Where(x => x is GenericOTAMessages.SpecialRequestMapping))
                                    {
                                        if (!String.IsNullOrEmpty(requestMapping.SpecialRequestRPH))
                                            requestMappings.Add(requestMapping.SpecialRequestRPH, requestMapping);
                                    }
                                }
                            }
                            // Requests are numbered by position from 1, and the mapping with that
                            // number supplies the mapped code; for example, the second request
                            // uses the mapping with RPH "2".
                            int i = 1;
                            GenericOTAMessages.SpecialRequestMapping map = null;
                            string name = string.Empty;
                            foreach (GenericOTAMessages.SpecialRequestTypeSpecialRequest srt in roomStay.SpecialRequests)
                            {
                                SpecialRequestInformation auxItem = new SpecialRequestInformation();
                                auxItem.RPH = i.ToString();
                                auxItem.ChannelRequestCode = srt.RequestCode;
                                auxItem.ChannelRequestName = srt.Name;
                                // TryGetValue resets map to null on a miss, so one request's
                                // mapping never carries over to the next.
                                requestMappings.TryGetValue(auxItem.RPH, out map);
                                if (map != null)
                                {
                                    auxItem.NhRequestCode = map.value;
                                    auxItem.NhRequestName = map.name;
                                }
                                auxResi.SpecialRequests.Add(auxItem);
                                i++;
                            }
                        }

                        try
                        {
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                // Counts are keyed by age code. A repeated age code or a count
                                // that is not a number fails with
                                // ChannelReservationInvalidGuestCountInformation.
                                foreach (GenericOTAMessages.GuestCountTypeGuestCount guestCount in roomStay.GuestCounts.GuestCount)
                                    auxResi.GuestCount.Add(guestCount.AgeQualifyingCode, Int32.Parse(guestCount.Count));
                            }

                        }
                        catch (Exception ex)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            rese.ErrorMsg = ex.Message;
                            throw ex;
                        }

                        //Guardo los rates de la reserva
                        Dictionary<string, GenericOTAMessages.RoomRateMapping> attrVals = new Dictionary<string, GenericOTAMessages.RoomRateMapping>();
                        // Entity, currency and room rate mappings are read only when classifiers
                        // are exported and the first TPA mapping carries TPAMAPPINGID.
                        if (roomStay.TPA_Extensions != null && roomStay.TPA_Extensions.Items != null && _hotel.ExportClassifiers)
                        {
                            GenericOTAMessages.TPAMapping mapping = roomStay.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.TPAMapping) as GenericOTAMessages.TPAMapping;
                            if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null)
                            {
                                GenericOTAMessages.EntityMapping entMap = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.EntityMapping) as GenericOTAMessages.EntityMapping;
                                if (entMap != null)
                                {
                                    auxResi.NhEntityCode = entMap.value;
                                    if (!String.IsNullOrEmpty(entMap.name))
                                        auxResi.NhEntityName = entMap.name;
                                }
                                GenericOTAMessages.CurrencyMapping curMap = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.CurrencyMapping) as GenericOTAMessages.CurrencyMapping;
                                if (curMap != null)
                                    auxResi.NhCurrencyCode = curMap.value;

                                try
                                {
                                    foreach (GenericOTAMessages.RoomRateMapping rateMapping in mapping.Items.Where(x => x is GenericOTAMessages.RoomRateMapping))
                                    {
                                        // Room rate mappings are keyed by RoomRateRPH and matched
                                        // later to the room rate's position, so two mappings with
                                        // the same RPH fail the reservation.
                                        attrVals.Add(rateMapping.RoomRateRPH, rateMapping);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidRoomRateMapping;
                                    rese.ErrorMsg = ex.Message;
                                    throw ex;
                                }
                            }
                        }

                        // One entry per room type code. A code repeated in RoomTypes throws from
                        // Add and ends as ChannelReservationsInvalidData.
                        listRates = new Dictionary<string, BuildRateInformation>();
                        if (roomStay.RoomTypes != null)
                        {
                            ChannelReservationInformation auxroomResi;
                            foreach (GenericOTAMessages.RoomTypeType roomType in roomStay.RoomTypes)
                            {
                                //Clonamos las reservas por tipos de habitaciones.
                                auxroomResi = auxResi.CloneChannelReservationInformation();

                                // The block code marks a group reservation; the note is put before
                                // the comments inherited from the stay.
                                if (!String.IsNullOrEmpty(roomType.InvBlockCode))
                                {
                                    // Grupo
                                    auxroomResi.Comments = "Group reservation: " + roomType.InvBlockCode + " " + auxroomResi.Comments;
                                }
                                auxroomResi.ChannelRoomTypeCode = roomType.RoomTypeCode;
                                if (roomType.RoomDescription != null && !String.IsNullOrEmpty(roomType.RoomDescription.Name))
                                    auxroomResi.ChannelRoomTypeName = roomType.RoomDescription.Name;


                                _roomStayData = new BuildRateInformation();
                                // -1 means no room rate mapping has set the room count yet.
                                _roomStayData.MappingRoomCount = -1;

                                _roomStayData.Rese = auxroomResi;
                                int numberOfUnits = 1;
                                // A missing or non-numeric unit count defaults to 1.
                                if (!Int32.TryParse(roomType.NumberOfUnits, out numberOfUnits)) numberOfUnits = 1;
                                // TryParse cannot give a negative here unless the channel sends
                                // one, but "0" parses and is rejected.
                                if (numberOfUnits < 1)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                    throw (new Exception("Invalid room type number of units"));
                                }
                                _roomStayData.RoomCount = numberOfUnits;
                                listRates.Add(roomType.RoomTypeCode, _roomStayData);
                            }
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                            rese.ErrorMsg = "RoomStay/RoomType tag not found";
                            throw (new Exception("RoomStay/RoomType tag not found"));
                        }

                        //Tenemos que taener la información del ratePlan para saber cuando es Final Price o no.
                        ratePlanTypeInfo = new Dictionary<string, string>();
                        if (roomStay.RatePlans != null)
                        {
                            // The plan type is stored per rate plan code and later becomes the
                            // rate's channel name; only the first entry for a code is kept.
                            foreach (GenericOTAMessages.RatePlanType ratePlan in roomStay.RatePlans)
                            {
                                //Duplicidades en la validación, lo estaban provocando ciertos channels.
                                if (!ratePlanTypeInfo.ContainsKey(ratePlan.RatePlanCode))
                                    ratePlanTypeInfo.Add(ratePlan.RatePlanCode, ratePlan.RatePlanType1);
                            }
                        }


                        // A stay without RoomRates skips pricing entirely and then fails the night
                        // count check below, because no nightly prices were stored. A RoomRates
                        // with no RoomRate fails at once.
                        if (roomStay.RoomRates != null)
                        {
                            int j = 1;

                            int numberOfRoomRooms = 1;
                            if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Length > 0)
                            {
                                // j is the room rate's position counted from 1; it is the key used
                                // to look up the rate's mapping by RoomRateRPH.
                                for (; j <= roomStay.RoomRates.RoomRate.Length; j++)
                                {
                                    GenericOTAMessages.RoomStayTypeRoomRatesRoomRate roomRate = roomStay.RoomRates.RoomRate[j - 1];

                                    numberOfRoomRooms = 1;
                                    // As with room types, a missing or non-numeric unit count
                                    // defaults to 1.
                                    if (!Int32.TryParse(roomRate.NumberOfUnits, out numberOfRoomRooms)) numberOfRoomRooms = 1;
                                    // Unlike the mapping's NumberOfRooms, a RoomRate count that is
                                    // not a number becomes 1, per the comment above, rather than
                                    // an error.
                                    if (numberOfRoomRooms < 1)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfUnits;
                                        throw (new Exception("Invalid room rate number of units"));
                                    }


                                    // The rate must name a declared room type and state the same
                                    // unit count. TryGetValue sets _roomStayData to null on a
                                    // miss, so an unknown type always fails.
                                    listRates.TryGetValue(roomRate.RoomTypeCode, out _roomStayData);
                                    if (_roomStayData == null)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw (new Exception("Invalid room rate data"));
                                    }
                                    if (numberOfRoomRooms != _roomStayData.RoomCount)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw (new Exception("Invalid room rate data"));
                                    }

                                    // Stay payments are built once and go to the room type of the
                                    // stay's first room rate; the record loop later gives them
                                    // only to that type's first record.
                                    if (!paymentSet && roomStay.DepositPayments != null && roomStay.DepositPayments.Any())
                                    {
                                        _roomStayData.Rese.ReservationPayments = BuildReservationPayments (roomStay.DepositPayments, reseDecimalPlaces, out paymentError);
                                        if (paymentError != ChannelReservationInformation.EError.None)
                                        {
                                            rese.ErrorCode = paymentError;
                                            throw (new Exception("Invalid payment information"));
                                        }

                                        paymentSet = true;
                                    }

                                    // Services referenced by the stay go to the first rate's room
                                    // type. Each is removed from generalServices, so it is not
                                    // added again as a reservation-wide service.
                                    if (!serviceSet && roomStay.ServiceRPHs != null)
                                    {
                                        foreach (GenericOTAMessages.ServiceRPHsTypeServiceRPH serviceRPH in roomStay.ServiceRPHs)
                                        {
                                            auxService = null;
                                            generalServices.TryGetValue(serviceRPH.RPH, out auxService);
                                            if (auxService == null)
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                                                throw (new Exception("Invalid RPH service"));
                                            }

                                            // A service without a date starts at check-in, and one
                                            // without a day count counts one day.
                                            if (auxService.Date == DateTime.MinValue)
                                                auxService.Date = _roomStayData.Rese.CheckIn.Date;
                                            if (auxService.DaysCount == 0)
                                            {
                                                auxService.DaysCount = 1;
                                            }
                                            
                                            // The end date moves only for services longer than one
                                            // day; a one-day service ends on its own date.
                                            DateTime dateService = auxService.Date.Date;
                                            dateCicCheckOut = auxService.Date.Date;
                                            if (auxService.DaysCount > 1)
                                            {
                                                dateCicCheckOut = auxService.Date.Date;
                                                dateCicCheckOut = dateCicCheckOut.Date;
                                                dateCicCheckOut = dateCicCheckOut.AddDays(auxService.DaysCount);
                                            }
                                            // For example, with check-in on the 10th and check-out
                                            // on the 13th, a service on the 11th for 2 days ends
                                            // on the 13th and passes; for 3 days it ends on the
                                            // 14th and fails.
                                            if (!(dateService.Date >= _roomStayData.Rese.CheckIn.Date && dateService.Date <= _roomStayData.Rese.CheckOut.Date && dateCicCheckOut.Date >= _roomStayData.Rese.CheckIn.Date && dateCicCheckOut.Date <= _roomStayData.Rese.CheckOut.Date))
                                            {
                                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate;
                                                throw (new Exception("Invalid service date"));
                                            }
                                            // A missing after-tax price is scaled by the stay's
                                            // tax ratio; for example, a stay of 220 after tax and
                                            // 200 before tax turns a 50 service into 55.00.
                                            if (auxService.PriceAfterTax == null)
                                            {
                                                if (auxService.PriceBeforeTax != null && stayPriceAfterTax != null && stayPriceBeforeTax != null)
                                                    auxService.PriceAfterTax = Decimal.Round(stayPriceAfterTax.Value * auxService.PriceBeforeTax.Value / stayPriceBeforeTax.Value, auxService.DecimalPlaces);
                                                else
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                                                    rese.ErrorMsg = "Can´t obtain after tax service price";
                                                    throw (new Exception("Can´t obtain after tax service price"));
                                                }
                                            }
                                            _roomStayData.Rese.Services.Add(auxService);
                                            generalServices.Remove(serviceRPH.RPH);

                                        }
                                        serviceSet = true;
                                    }

                                    try
                                    {
                                        // A failure reading the dates is reported as an invalid
                                        // reservation date and ends the reservation.
                                        dateRoomRateEffect = roomRate.EffectiveDate.Date;
                                        dateRoomRateExpiration = roomRate.ExpireDate.Date;
                                    }
                                    catch (Exception ex)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                        rese.ErrorMsg = ex.Message;
                                        throw ex;
                                    }
                                    if (dateRoomRateEffect.Date < _roomStayData.MinDate)
                                        _roomStayData.MinDate = dateRoomRateEffect;
                                    if (dateRoomRateExpiration.Date > _roomStayData.MaxDate)
                                        _roomStayData.MaxDate = dateRoomRateExpiration;



                                    RatesInformation ratePlanInfo = null;
                                    // Rates are grouped per rate plan code in the room type's
                                    // record. A plan seen again reuses its RatesInformation, so
                                    // mapping data is applied only the first time.
                                    if (String.IsNullOrEmpty(roomRate.RatePlanCode))
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw (new Exception("Invalid rate plan information"));
                                    }
                                    _roomStayData.Rese.Rates.TryGetValue(roomRate.RatePlanCode, out ratePlanInfo);
                                    if (ratePlanInfo == null)
                                    {
                                        ratePlanInfo = new RatesInformation();
                                        _roomStayData.Rese.Rates.Add(roomRate.RatePlanCode, ratePlanInfo);
                                        ratePlanInfo.ChannelRatePlanCode = roomRate.RatePlanCode;
                                        // ChannelRatePlanName takes the plan type from RatePlans,
                                        // which is null when the plan is not listed there.
                                        ratePlanTypeInfo.TryGetValue(ratePlanInfo.ChannelRatePlanCode, out ratePlanTypeFinalPrice);
                                        ratePlanInfo.ChannelRatePlanName = ratePlanTypeFinalPrice;



                                        if (attrVals.Count > 0)
                                        {
                                            GenericOTAMessages.RoomRateMapping _roomStayMapping = null;
                                            // The mapping is found by the room rate's position, so
                                            // mapping RPH "1" belongs to the first RoomRate in the
                                            // stay.
                                            attrVals.TryGetValue(j.ToString(), out _roomStayMapping);
                                            if (_roomStayMapping != null)
                                            {
                                                _roomStayData.Rese.NhOperatorCode = _roomStayMapping.OperatorCode;
                                                _roomStayData.Rese.NhOperatorName = _roomStayMapping.OperatorName;
                                                _roomStayData.Rese.NhAgencyCode = _roomStayMapping.AgencyCode;
                                                _roomStayData.Rese.NhAgencyName = _roomStayMapping.AgencyName;
                                                _roomStayData.Rese.NhPriceRateCode = _roomStayMapping.PriceRateCode;
                                                _roomStayData.Rese.NhPriceRateName = _roomStayMapping.PriceRateName;
                                                _roomStayData.Rese.NhPackageCode = _roomStayMapping.PackageCode;
                                                _roomStayData.Rese.NhPackageName = _roomStayMapping.PackageName;
                                                _roomStayData.Rese.NhAllotmentCode = _roomStayMapping.AllotmentCode;
                                                _roomStayData.Rese.NhAllotmentName = _roomStayMapping.AllotmentName;
                                                ratePlanInfo.NHRatePlan = GetPMSRatePlan(_roomStayMapping.RatePlanCode);
                                                // The mapped code is the enum value cast to a
                                                // character, and the name is the enum member's name.
                                                ratePlanInfo.NhRatePlanCode = ((char)ratePlanInfo.NHRatePlan).ToString();
                                                ratePlanInfo.NhRatePlanName = ratePlanInfo.NHRatePlan.ToString();
                                                ratePlanInfo.NhPriceRateCode = _roomStayMapping.PriceRateCode;
                                                ratePlanInfo.NhPriceRateName = _roomStayMapping.PriceRateName;
                                                _roomStayData.Rese.NhRoomTypeCode = _roomStayMapping.RoomTypeCode;
                                                _roomStayData.Rese.NhRoomTypeName = _roomStayMapping.RoomTypeName;

                                                numberOfRooms = 1;
                                                // A NumberOfRooms that is not a number parses to 0,
                                                // which the check below rejects.
                                                if (!String.IsNullOrEmpty(_roomStayMapping.NumberOfRooms))
                                                    Int32.TryParse(_roomStayMapping.NumberOfRooms, out numberOfRooms);
                                                if (numberOfRooms < 1)
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfRooms;
                                                    throw (new Exception("Invalid room rate mapping number of rooms"));
                                                }

                                                // Every mapping for the same room type must agree on
                                                // the number of rooms, because that count multiplies
                                                // the records created.
                                                if (_roomStayData.MappingRoomCount == -1)
                                                    _roomStayData.MappingRoomCount = numberOfRooms;
                                                else
                                                {
                                                    if (numberOfRooms != _roomStayData.MappingRoomCount)
                                                    {
                                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidNumberOfRooms;
                                                        throw (new Exception("Invalid room rate mapping number of rooms"));
                                                    }
                                                }
                                            }
                                        }

                                        // With no mapping, each unit is one room.
                                        if (_roomStayData.MappingRoomCount == -1)
                                            _roomStayData.MappingRoomCount = 1;
                                    }

                                    // Each rate covers every day from its effective date to its
                                    // expire date inclusive. With check-in on the 10th and
                                    // check-out on the 13th, one rate from the 10th to the 12th
                                    // fills all 3 nights.
                                    foreach (GenericOTAMessages.RateTypeRate rateGroupInfo in roomRate.Rates)
                                    {
                                        try
                                        {
                                            dateRateEffect = rateGroupInfo.EffectiveDate.Date;
                                            dateRateExpiration = rateGroupInfo.ExpireDate.Date;
                                        }
                                        catch (Exception ex)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            rese.ErrorMsg = ex.Message;
                                            throw ex;
                                        }
                                        try
                                        {
                                            ratePriceAfterTax = null;
                                            try
                                            {

                                                // rese, not the per-type clone, supplies
                                                // InformedTaxes here; the two match because clones
                                                // are taken after it is set.
                                                if (rateGroupInfo.Total != null)
                                                    ratePriceAfterTax = GetRateAfterTax(rese, rateGroupInfo.Total, stayPriceAfterTax, stayPriceBeforeTax);
                                            }
                                            catch (Exception ex)
                                            {
                                                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                    rese.ErrorMsg = ex.Message;
                                                }
                                                throw ex;
                                            }

                                            for (DateTime day = dateRateEffect; day <= dateRateExpiration; day = day.AddDays(1))
                                            {
                                                try
                                                {
                                                    // A day already priced by another rate throws, so
                                                    // overlapping rates for one room type fail with the
                                                    // day in dd/MM/yyyy.
                                                    _roomStayData.Rese.ChannelRoomPriceDate.Add(day, ratePriceAfterTax.GetValueOrDefault());
                                                }
                                                catch (Exception)
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelDuplicatePriceDayInformation;
                                                    rese.ErrorMsg = String.Format("Duplicate price for day {0}", day.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
                                                    throw (new Exception(rese.ErrorMsg));
                                                }

                                                // The record's price is the sum of its nights; for
                                                // example, 3 nights at 100 give 300.
                                                _roomStayData.Rese.ResePriceValue += ratePriceAfterTax.GetValueOrDefault();
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            // Whatever failed inside, the code recorded here is
                                            // ChannelReservationsInvalidData with the inner
                                            // message, replacing any more specific code set
                                            // inside.
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            rese.ErrorMsg = ex.Message;
                                            throw ex;
                                        }

                                        // Each rate's range and per-day price are also kept on the
                                        // rate plan, one PriceDate per channel rate.
                                        PriceDate ratesByDate =  new PriceDate();
                                        ratesByDate.FromDate = dateRateEffect;
                                        ratesByDate.ToDate= dateRateExpiration;
                                        ratesByDate.Price = ratePriceAfterTax.GetValueOrDefault();
                                        ratePlanInfo.Prices.Add(ratesByDate);
                                    }

                                }

                            }
                            else
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw (new Exception("Invalid room rate data"));
                            }
                        }

                        foreach (KeyValuePair<string, BuildRateInformation> resiPair in listRates)
                        {
                            DateTime dateCheckOut = resiPair.Value.Rese.CheckOut.Date;
                            DateTime dateCheckIn = resiPair.Value.Rese.CheckIn.Date;
                            // A stay whose check-out equals its check-in counts as one night;
                            // otherwise the nights are the difference in days, which must equal
                            // the number of priced days.
                            int numberOfDaysStay = dateCheckOut.Equals (dateCheckIn) ? 1 : (dateCheckOut.Date - dateCheckIn.Date).Days;
                            if (numberOfDaysStay != resiPair.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw (new Exception("Invalid room rate data"));
                            }
                            // One record per booked room; for example, 2 units with a mapping of 1
                            // room each give 2 records.
                            for (int i = 0; i < resiPair.Value.RoomCount * resiPair.Value.MappingRoomCount; i++)
                            {
                                // Each room gets its own clone, so later price changes on one room
                                // do not affect the others.
                                ChannelReservationInformation cicAux = resiPair.Value.Rese.CloneChannelReservationInformation();

                                //Solo se ponen los servicios para la primera habitación.
                                if (i == 0)
                                {
                                    //Solo se ponen los pagos para la primera habitación, para no duplicar los pagos
                                    cicAux.ReservationPayments = resiPair.Value.Rese.ReservationPayments;


                                    // The first record takes the actual payment and service lists.
                                    // Clones made for later rooms still hold whatever the clone
                                    // method gives them.
                                    cicAux.Services = resiPair.Value.Rese.Services;

                                    // Service totals leave the stay remainder and go into the
                                    // reservation total, so services count toward the stay total.
                                    foreach (ServiceInformation resService in cicAux.Services)
                                    {
                                        refAmountService = UpdateServiceInformation(resService, cicAux);
                                        refServices += refAmountService;
                                        roomStayAmount -= refAmountService;
                                        reseAmount += refAmountService;
                                    }
                                }

                                // For example, a stay total of 600 with two rooms at 300 leaves a
                                // remainder of 0, so no adjustment follows.
                                roomStayAmount -= cicAux.ResePriceValue;
                                reseAmount += cicAux.ResePriceValue;
                                //Par identificar las reservas de una misma reserva
                                cicAux.ChannelRoomReseCode = (listResi.Count + 1).ToString();

                                listResi.Add(cicAux);
                                listAuxResi.Add(cicAux);
                            }
                        }


                        //Si el precio de ChannelRateInformation no coincide con el de las habitaciones se añade la diferencia en la última habitación.
                        ChannelReservationInformation lastReservation = null;
                        // A remainder within 0.01 goes onto the last day of the stay's last room.
                        // A larger one is spread over the nights only if the hotel is set to
                        // DistributeDifference and the stay has a non-zero after-tax total.
                        // Otherwise the reservation fails.
                        if (roomStayAmount != 0)
                        {

                            Dictionary<DateTime, decimal> ratePriceByDateInf = null; //Para conservar el valor original del precio por día
                            if (Math.Abs(roomStayAmount) <= 0.01m)//Aplicamos directamente al último día de la última habitación.
                            {
                                lastReservation = listAuxResi[listAuxResi.Count - 1];
                                AdjustLastDayOfReservation(lastReservation, roomStayAmount);
                                lastReservation.Comments = "Prices adjusted by integration service " + lastReservation.Comments;
                                reseAmount = reseAmount + roomStayAmount;
                            }
                            else if (_hotel.ActionWhenPriceReservationError == EActionWhenPriceError.DistributeDifference && stayPriceAfterTax != null && stayPriceAfterTax != 0)
                            {//Prices per day
                                // auxNightSumation adds up the new rounded nightly prices across
                                // all of the stay's rooms, for comparison with the stay total
                                // afterwards.
                                decimal auxNightSumation = 0;
                                decimal auxNightRatio;
                                // auxRoomsPrice holds the original nightly sum of all rooms in the
                                // stay, so each night keeps its share of that sum. For example,
                                // with a stay of 300 and nights of 90 and 110 (sum 200), the
                                // nights become 135 and 165.
                                decimal auxRoomsPrice = listAuxResi.Sum(x => x.ResePriceValue);
                                // Nights are counted across every room of the stay and used only
                                // when the rooms have no priced value to share the total by.
                                int auxRoomsDays = listAuxResi.Sum(x => x.ChannelRoomPriceDate.Count);
                                foreach (ChannelReservationInformation resInfo in listAuxResi)
                                {
                                    ratePriceByDateInf = new Dictionary<DateTime, decimal>();
                                    resInfo.ResePriceValue = 0;
                                    foreach (KeyValuePair<DateTime, decimal> rateInf in resInfo.ChannelRoomPriceDate)
                                    {
                                        // When the rooms have no priced nights with value (a sum
                                        // of 0), the stay total is split evenly over all their
                                        // days. For example, 300 over 3 days gives 100.00 each.
                                        if (auxRoomsPrice == 0)
                                            auxNightRatio = Decimal.Round((stayPriceAfterTax.GetValueOrDefault() / auxRoomsDays), 2);
                                        else
                                            auxNightRatio = Decimal.Round((stayPriceAfterTax.GetValueOrDefault() * rateInf.Value / auxRoomsPrice), 2);
                                        // The record's price and nightly table are rebuilt from
                                        // the new values, and the original table is replaced once
                                        // all of its nights are done.
                                        auxNightSumation += auxNightRatio;
                                        ratePriceByDateInf.Add(rateInf.Key, auxNightRatio);
                                        resInfo.ResePriceValue += auxNightRatio;
                                        // Only the change from the old nightly price is added to
                                        // reseAmount, since the old price was already counted.
                                        auxNightRatio = auxNightRatio - rateInf.Value;
                                        reseAmount += auxNightRatio;
                                    }
                                    resInfo.ChannelRoomPriceDate = ratePriceByDateInf;
                                    resInfo.Comments = "Prices adjusted by integration service " + resInfo.Comments;
                                }
                                // Rounding can leave a few cents; for example, 100 over 3 equal
                                // nights gives 33.33 each, and the missing 0.01 goes onto the last
                                // day of the last room.
                                if ((auxNightSumation + refServices) != stayPriceAfterTax)
                                {
                                    roomStayAmount = stayPriceAfterTax.GetValueOrDefault() - (auxNightSumation + refServices);
                                    lastReservation = listAuxResi[listAuxResi.Count - 1];
                                    AdjustLastDayOfReservation(lastReservation, roomStayAmount);
                                    lastReservation.Comments = "Prices adjusted by integration service " + lastReservation.Comments;

                                    reseAmount = reseAmount + roomStayAmount;
                                }
                            }
                            else
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                                throw (new Exception("Invalid room stay total price information"));
                            }
                        }

                    }
                }
                else
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayInformation;
                    throw (new Exception("Invalid room stay information"));
                }

                // Reservation-wide payments go only on the first record of the whole reservation,
                // so they are not duplicated.
                if (generalPayments != null && generalPayments.Any())
                {
                    listResi[0].GeneralReservationPayments = generalPayments;
                }

                //Add new services to each reservation group
                if (generalServices.Count > 0)
                {
                    bool bFechaFin = false;
                    // Services not claimed by any stay go on the first record. Each must fall
                    // within some record's dates, and its total is added to the reservation total.
                    listResi[0].GeneralServices.AddRange(generalServices.Values);

                    //Creamos el precio de los servicios y el código del servicio enviado por el canal.
                    foreach (ServiceInformation serviceItem in generalServices.Values)
                    {
                        refAmountService = UpdateServiceInformation(serviceItem, listResi[0]);

                        reseAmount += refAmountService;

                        bFechaFin = false;
                        dateCicCheckOut = serviceItem.Date.Date;
                        // Here the end date always adds DaysCount; for example, a service on the
                        // 10th for 3 days ends on the 13th.
                        dateCicCheckOut = dateCicCheckOut.AddDays(serviceItem.DaysCount);

                        foreach (ChannelReservationInformation resi in listResi)
                        {
                            // The first record whose check-in to check-out range holds both dates
                            // accepts the service.
                            if (serviceItem.Date.Date >= resi.CheckIn.Date && serviceItem.Date.Date <= resi.CheckOut.Date && dateCicCheckOut.Date >= resi.CheckIn.Date && dateCicCheckOut.Date <= resi.CheckOut.Date)
                                bFechaFin = true;

                            if (bFechaFin)
                            {
                                break;
                            }
                        }
                        if (!bFechaFin)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceDate;
                            throw (new Exception("Invalid service date"));
                        }
                    }
                }


                // A tax flag from the reservation's mapping overrides InformedTaxes on every
                // record; an enum name that does not match throws.
                channelInformedTaxes = TaxesValueType.NotInformed;
                if (hotelReservation.TPA_Extensions != null)
                {
                    GenericOTAMessages.TPAMapping mapping = hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is GenericOTAMessages.TPAMapping) as GenericOTAMessages.TPAMapping;
                    if (mapping != null && mapping.ID == TPAMAPPINGID && mapping.Items != null)
                    {
                        GenericOTAMessages.TaxesTypeInformed taxTypeInf = mapping.Items.FirstOrDefault(x => x is GenericOTAMessages.TaxesTypeInformed) as GenericOTAMessages.TaxesTypeInformed;
                        if (taxTypeInf != null)
                        {
                            channelInformedTaxes = (TaxesValueType)Enum.Parse(typeof(TaxesValueType), taxTypeInf.Value.ToString(), false);
                        }
                    }
                }

                foreach(ChannelReservationInformation resi in listResi)
                {
                    // Every record of the reservation carries the same computed group total.
                    resi.ChannelGroupTotalPriceAfterTax = reseAmount;
                    if (channelInformedTaxes != TaxesValueType.NotInformed)
                        resi.InformedTaxes = channelInformedTaxes;
                }
            }
            catch (Exception ex)
            {
                // A specific code set before the throw is kept; only an unexplained failure is
                // labelled ChannelReservationsInvalidData.
                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    rese.ErrorMsg = ex.Message;
                }
                // Records built before the failure are dropped, so the caller sees exactly one
                // record with the error.
                listResi.Clear();
                listResi.Add(rese);
            }

            return listResi;
        }

        /// <summary>
        /// Returns the service total as after-tax price times quantity times days; for example,
        /// 12.50 × 2 × 3 = 75.00. A missing date becomes check-in, and a day count of 0 becomes the
        /// record's number of nights.
        /// </summary>
        private decimal UpdateServiceInformation(ServiceInformation service, ChannelReservationInformation rese)
        {
            decimal reseService = service.PriceAfterTax.GetValueOrDefault();
            if (service.Date == DateTime.MinValue)
                service.Date = rese.CheckIn.Date;
            if (service.DaysCount == 0) service.DaysCount = (rese.CheckOut.Date - rese.CheckIn.Date).Days;
            reseService = (reseService * service.Quantity * service.DaysCount);
            return reseService;

        }



        /// <summary>
        /// Extra text for two error codes; every other code gets an empty string.
        /// </summary>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            switch (errorCode)
            {
                case (int)ChannelReservationInformation.EError.UnsupportedShare_WithFeature: return "Share-With Reservations";
                case (int)ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate: return "Invalid date format";
                default: return "";
            }
        }

        /// <summary>
        /// Fills ListRese from a retrieval response and records each source reservation's start
        /// position and record count in ListReseIndex. For example, a two-room reservation followed
        /// by a failed one gives {0: 2, 2: 1}. Within each message, new reservations are handled
        /// first, then modifications, then cancellations, whatever their order in the XML.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            GenericOTAMessages.OTA_HotelGetMsgRS otaHotelGetMsgRS = (GenericOTAMessages.OTA_HotelGetMsgRS)retrieval;
            // Both collections are rebuilt, so every call replaces the results of the previous
            // one.
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();
            List<ChannelReservationInformation> listResi;
            if (otaHotelGetMsgRS.Items != null)
            {
                // Items of other kinds, such as an error element, are skipped.
                foreach (GenericOTAMessages.OTA_HotelGetMsgRSMessages otaHotelGetMsgRSMessages in otaHotelGetMsgRS.Items.Where(x => x is GenericOTAMessages.OTA_HotelGetMsgRSMessages))
                {
                    if (otaHotelGetMsgRSMessages.Message != null)
                    {
                        foreach (GenericOTAMessages.MessageType messageType in otaHotelGetMsgRSMessages.Message)
                        {
                            // Each reservation can add several records, one per room, and all of
                            // them are kept together in ListRese.
                            foreach (GenericOTAMessages.OTA_HotelResNotifRQ otaHotelResNotifRQ in messageType.MessageContent.Where(x => x is GenericOTAMessages.OTA_HotelResNotifRQ))
                            {
                                if (otaHotelResNotifRQ.HotelReservations != null && otaHotelResNotifRQ.HotelReservations.HotelReservation != null)
                                {
                                    foreach (GenericOTAMessages.HotelReservationsTypeHotelReservation hotelReservation in otaHotelResNotifRQ.HotelReservations.HotelReservation)
                                    {
                                        listResi = CreateChannelReservationInformation(hotelReservation);
                                        // Guardar el número de registros
                                        ListReseIndex.Add(ListRese.Count, listResi.Count);
                                        ListRese.AddRange(listResi);
                                    }
                                }
                            }
                            // Modifications go through the same parser. GetChannelReservationType
                            // marks them as Modified because of their type.
                            foreach (GenericOTAMessages.HotelResModifyRequestType hotelReservation in messageType.MessageContent.Where(x => x is GenericOTAMessages.HotelResModifyRequestType))
                            {
                                if (hotelReservation.HotelResModifies != null && hotelReservation.HotelResModifies.HotelResModify != null)
                                {
                                    foreach (GenericOTAMessages.HotelResModifyTypeHotelResModify hotelResModify in hotelReservation.HotelResModifies.HotelResModify)
                                    {
                                        listResi = CreateChannelReservationInformation(hotelResModify);
                                        // Guardar el número de registros
                                        ListReseIndex.Add(ListRese.Count, listResi.Count);
                                        ListRese.AddRange(listResi);
                                    }
                                }
                            }
                            // A cancellation becomes one record with no rooms, marked Cancelled;
                            // it needs at least one UniqueID to be recorded.
                            foreach (GenericOTAMessages.OTA_CancelRQ otaCancelRQ in messageType.MessageContent.Where(x => x is GenericOTAMessages.OTA_CancelRQ))
                            {
                                if (otaCancelRQ.UniqueID != null)
                                {
                                    ChannelReservationInformation resi = new ChannelReservationInformation(_hotel);
                                    resi.ChannelReseType = EReseType.Cancelled;
                                    resi.ChannelReseTypeInformedByChannel = resi.ChannelReseType;
                                    resi.ChannelHotelCode = _hotel.ChannelHotelCode;
                                    resi.ChannelHotelName = _hotel.ChannelHotelName;
                                    resi.ChannelRoomReseCode = "-1";
                                    resi.DateUpdate = DateTimeNow;
                                    foreach (GenericOTAMessages.OTA_CancelRQUniqueID uniqueItem in otaCancelRQ.UniqueID)
                                    {
                                        // IDs are sorted by context: the channel number, the hotel
                                        // group number, and any other context, which becomes the
                                        // extranet. A later ID with the same context replaces an
                                        // earlier one.
                                        if (uniqueItem.ID_Context == CrsConfirmNumber)
                                            resi.ChannelReseCode = uniqueItem.ID;
                                        if (uniqueItem.ID_Context == PmsConfirmNumber)
                                            resi.NhGroupReseCode = uniqueItem.ID;
                                        if (uniqueItem.ID_Context != CrsConfirmNumber && uniqueItem.ID_Context != PmsConfirmNumber)
                                        {
                                            resi.ExtranetName = uniqueItem.ID_Context;
                                            resi.ExtranetID = uniqueItem.ID;
                                        }
                                    }
                                    try
                                    {
                                        resi.ChannelReseDateTime = otaCancelRQ.TimeStamp;
                                    }
                                    catch (Exception ex)
                                    {
                                        resi.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                        resi.ErrorMsg = ex.Message;
                                        throw ex;
                                    }
                                    // Guardar el número de registros
                                    ListReseIndex.Add(ListRese.Count, 1);
                                    ListRese.Add(resi);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the confirmation for one group: index.Key is the position of its first record in
        /// ListRese and index.Value the number of records. Cancellations get an OTA_CancelRQ, and
        /// new and modified reservations get the matching notification.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            object reseObj = null;

            // The channel's own code, echoed back so the channel can match the reply to its
            // reservation.
            GenericOTAMessages.UniqueID_Type almevoIDType = new GenericOTAMessages.UniqueID_Type();
            almevoIDType.Type = UNIQUEIDTYPE;
            almevoIDType.ID = ListRese[index.Key].ChannelReseCode;
            almevoIDType.ID_Context = CrsConfirmNumber;

            GenericOTAMessages.TPA_ExtensionsType warnings = new GenericOTAMessages.TPA_ExtensionsType();
            List<object> warningsItems = new List<object>();

            // A warnings block is added when the first record has an error or a real warning;
            // errors take precedence, and warnings are sent only when there is no error.
            if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None || (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None)))
            {
                GenericOTAMessages.WarningsType innerWh = new GenericOTAMessages.WarningsType();
                List<GenericOTAMessages.WarningType> innerWarnings = new List<GenericOTAMessages.WarningType>();
                GenericOTAMessages.WarningType innerFreeTextType = null;
                if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
                {
                    innerFreeTextType = new GenericOTAMessages.WarningType();
                    innerFreeTextType.Value = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString());
                    // The error text is the message for the first record's code, followed by the
                    // ErrorMsg of every record in the group.
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                        innerFreeTextType.Value += " " + ListRese[i].ErrorMsg;
                    innerWarnings.Add(innerFreeTextType);
                }
                else
                {
                    foreach (IntegrationWarning error in ListRese[index.Key].Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
                    {
                        innerWarnings.Add(new GenericOTAMessages.WarningType { Value = ChannelReservationInformation.GetErrorMsg(((int)error.Code).ToString()) });
                    }
                }
                innerWh.Warning = innerWarnings.ToArray();
                warningsItems.Add(innerWh);
            }

            // The kind of reply follows the type the channel sent, not any type changed later
            // during processing.
            if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.Cancelled)
            {
                reseObj = new GenericOTAMessages.OTA_CancelRQ();
                ((GenericOTAMessages.OTA_CancelRQ)reseObj).TimeStamp = DateTime.Now;
                ((GenericOTAMessages.OTA_CancelRQ)reseObj).Version = 1;

                List<GenericOTAMessages.OTA_CancelRQUniqueID> listID = new List<GenericOTAMessages.OTA_CancelRQUniqueID>();
                GenericOTAMessages.OTA_CancelRQUniqueID idType = new GenericOTAMessages.OTA_CancelRQUniqueID();
                idType.Type = almevoIDType.Type;
                idType.ID = almevoIDType.ID;
                idType.ID_Context = almevoIDType.ID_Context;
                listID.Add(idType);
                // A successful cancellation also lists every hotel group code found in the
                // records' NhOldGroupListReservation, each with the PmsConfirmNumber context.
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {
                    ChannelReservationInformation rese = null;
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        rese = ListRese[i];
                        foreach (OldReservation groupReseCode in rese.NhOldGroupListReservation)
                        {
                            idType = new GenericOTAMessages.OTA_CancelRQUniqueID();
                            idType.Type = UNIQUEIDTYPE;
                            idType.ID = groupReseCode.NHReseCode;
                            idType.ID_Context = "PmsConfirmNumber";
                            listID.Add(idType);
                        }
                    }
                }
                else
                    ((GenericOTAMessages.OTA_CancelRQ)reseObj).TPA_Extensions = warnings;
                ((GenericOTAMessages.OTA_CancelRQ)reseObj).UniqueID = listID.ToArray();
            }
            else
            {
                // For successful new or modified reservations, the reply carries one hotel ID per
                // record, the hotel-side number of each room.
                GenericOTAMessages.ResGlobalInfoType globalinfo = new GenericOTAMessages.ResGlobalInfoType();
                List<GenericOTAMessages.HotelReservationIDsTypeHotelReservationID> resids = new List<GenericOTAMessages.HotelReservationIDsTypeHotelReservationID>();
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                {                    
                    List<object> reservationDocuments = new List<object>();
                    ChannelReservationInformation rese = null;
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        rese = ListRese[i];
                        GenericOTAMessages.HotelReservationIDsTypeHotelReservationID pmsIDType = new GenericOTAMessages.HotelReservationIDsTypeHotelReservationID();
                        pmsIDType.ResID_Type = UNIQUEIDTYPE;
                        pmsIDType.ResID_Value = rese.NhReseCode;
                        pmsIDType.ResID_Source = "Pms";
                        pmsIDType.ResID_SourceContext = "PmsConfirmNumber";
                        resids.Add(pmsIDType);

                        // Records with invoice documents add a ReservationDocument under the same
                        // hotel ID; the documents go into the TPA extensions, not into
                        // ResGlobalInfo.
                        if (rese.InvoiceDocuments != null && rese.InvoiceDocuments.Any(x => x.Item != null))
                        {
                            GenericOTAMessages.ReservationDocument reservationDocument = new GenericOTAMessages.ReservationDocument { ResID_Source = "Pms", ResID_SourceContext = "PmsConfirmNumber", ResID_Type = UNIQUEIDTYPE, ResID_Value = rese.NhReseCode };
                            reservationDocument.Items = rese.InvoiceDocuments.Where(x => x.Item != null).Select(y => (object)y.Item).ToArray();
                            reservationDocuments.Add(reservationDocument);
                        }
                    }
                    if (reservationDocuments.Any())
                    {
                        warningsItems.Add(new GenericOTAMessages.ReservationDocuments { Items = reservationDocuments.ToArray() });
                    }
                    globalinfo.HotelReservationIDs = resids.ToArray();
                }

                // A failed reservation still gets a reply with the channel code, and its extension
                // holds the warnings instead of any IDs.
                if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.New)
                {
                    reseObj = new GenericOTAMessages.OTA_HotelResNotifRQ();
                    ((GenericOTAMessages.OTA_HotelResNotifRQ)reseObj).HotelReservations = new GenericOTAMessages.HotelReservationsType();
                    ((GenericOTAMessages.OTA_HotelResNotifRQ)reseObj).TimeStamp = DateTime.Now;
                    ((GenericOTAMessages.OTA_HotelResNotifRQ)reseObj).Version = 1;
                    List<GenericOTAMessages.HotelReservationsTypeHotelReservation> hotelReservations = new List<GenericOTAMessages.HotelReservationsTypeHotelReservation>();
                    GenericOTAMessages.HotelReservationsTypeHotelReservation hotelReservationsType = new GenericOTAMessages.HotelReservationsTypeHotelReservation();
                    hotelReservationsType.UniqueID = new GenericOTAMessages.UniqueID_Type[] { almevoIDType };
                    
                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        hotelReservationsType.ResGlobalInfo = globalinfo;
                    }

                    if (warningsItems.Any()) hotelReservationsType.TPA_Extensions = warnings;

                    hotelReservations.Add(hotelReservationsType);

                    ((GenericOTAMessages.OTA_HotelResNotifRQ)reseObj).HotelReservations.HotelReservation = hotelReservations.ToArray();
                }
                else
                {
                    reseObj = new GenericOTAMessages.HotelResModifyRequestType();
                    ((GenericOTAMessages.HotelResModifyRequestType)reseObj).HotelResModifies = new GenericOTAMessages.HotelResModifyType();
                    ((GenericOTAMessages.HotelResModifyRequestType)reseObj).TimeStamp = DateTime.Now;
                    ((GenericOTAMessages.HotelResModifyRequestType)reseObj).Version = 1;
                    List<GenericOTAMessages.HotelResModifyTypeHotelResModify> hotelResModifies = new List<GenericOTAMessages.HotelResModifyTypeHotelResModify>();
                    GenericOTAMessages.HotelResModifyTypeHotelResModify hotelResModifyType = new GenericOTAMessages.HotelResModifyTypeHotelResModify();
                    hotelResModifyType.UniqueID = new GenericOTAMessages.UniqueID_Type[] { almevoIDType };
                    
                    if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        hotelResModifyType.ResGlobalInfo = globalinfo;
                    }
                    
                    if (warningsItems.Any()) hotelResModifyType.TPA_Extensions = warnings;

                    hotelResModifies.Add(hotelResModifyType);

                    ((GenericOTAMessages.HotelResModifyRequestType)reseObj).HotelResModifies.HotelResModify = hotelResModifies.ToArray();
                }
            }
            // The extensions object was attached above by reference, so setting its items here
            // still reaches the message.
            if (warningsItems.Any()) warnings.Items = warningsItems.ToArray();
            return reseObj;
        }

        /// <summary>
        /// Posts a confirmation to the URL for its message type; new-reservation confirmations are
        /// the default. Success needs HTTPPost to succeed with no error and a response. When the
        /// response has Items, one of them must be a SuccessType. Exceptions are logged and not
        /// rethrown.
        /// </summary>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            bool responseSuccess = false;
            object retrievalResponse = null;
            string error = string.Empty;
            ECode errorCode = ECode.None;

            ChannelComunicationBase.EPostType postType = ChannelComunicationBase.EPostType.NewBookingRQ;

            string url = UrlSendNewReservationsConfirmation;

            // The post type chosen here also tells DeserializeObject which response element and
            // type to expect.
            if (response is GenericOTAMessages.HotelResModifyRequestType)
            {
                postType = ChannelComunicationBase.EPostType.ModifBookingRQ;
                url = UrlSendHotelModifyConfirmation;
            }
            else if (response is GenericOTAMessages.OTA_CancelRQ)
            {
                postType = ChannelComunicationBase.EPostType.CancelBookingRQ;
                url = UrlSendHotelCancelationsConfirmation;

            }

            try
            {
                responseSuccess = HTTPPost(url, ReservationsConfirmationTimeOut, response, postType, out retrievalResponse, out error, out errorCode);
                // A response with no Items keeps the success returned by HTTPPost.
                if (responseSuccess && String.IsNullOrEmpty(error) && retrievalResponse != null)
                {
                    if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    {
                        GenericOTAMessages.OTA_HotelResNotifRS notifRS = (GenericOTAMessages.OTA_HotelResNotifRS)retrievalResponse;
                        if (notifRS.Items != null)
                        {
                            responseSuccess = notifRS.Items.Any(x => x is GenericOTAMessages.SuccessType);
                        }
                    }
                    else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    {
                        GenericOTAMessages.HotelResModifyResponseType modifyRS = (GenericOTAMessages.HotelResModifyResponseType)retrievalResponse;
                        if (modifyRS.Items != null)
                        {
                            responseSuccess = modifyRS.Items.Any(x => x is GenericOTAMessages.SuccessType);
                        }
                    }
                    else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                    {
                        GenericOTAMessages.OTA_CancelRS cancelRS = (GenericOTAMessages.OTA_CancelRS)retrievalResponse;
                        if (cancelRS.Items != null)
                        {
                            responseSuccess = cancelRS.Items.Any(x => x is GenericOTAMessages.SuccessType);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged here, so the caller sees only the returned flag.
                CommonTraceLog.GeneralLog.TraceError("Exception while exporting rese number to external channel: ", ex);
            }

            return responseSuccess;
        }

        /// <summary>
        /// Feeds a stored file through HttpPostFromFile as a retrieval response; only the success
        /// flag is returned from here.
        /// </summary>
        public override bool ImportReservationsFromFile(string exportFile)
        {
            object retrieval = null;
            string error;
            bool responseSuccess = HttpPostFromFile(exportFile, UrlGetHotelReservations, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrieval, out error);
            return responseSuccess;
        }

        /// <summary>
        /// Picks the serializer and the body element by post type, and deserializes that element.
        /// For retrieval responses, an Errors element is turned into an exception.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            //Create XmlDocument with an UTF8 encoding for processing the respObj
            XmlDocument responseXMLDoc = new XmlDocument();
            // With no resolver, loading the response does not fetch external resources it names.
            responseXMLDoc.XmlResolver = null;
            responseXMLDoc.LoadXml(responseObj);

            XmlNode responseXMLNode = null;
            object reseObj = null;
            XmlSerializer serializer = null;

            // Returns null when the element is not found or the post type has no serializer here.
            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                serializer = new XmlSerializer(typeof(GenericOTAMessages.OTA_HotelGetMsgRS));
                responseXMLNode = GetBodyElement("OTA_HotelGetMsgRS", responseXMLDoc);
            }
            else
            {
                if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                {
                    serializer = new XmlSerializer(typeof(GenericOTAMessages.OTA_HotelResNotifRS));
                    responseXMLNode = GetBodyElement("OTA_HotelResNotifRS", responseXMLDoc);
                }
                else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                {
                    serializer = new XmlSerializer(typeof(GenericOTAMessages.HotelResModifyResponseType));
                    // The modify response is read from the OTA_HotelResModifyNotifRS element into
                    // HotelResModifyResponseType.
                    responseXMLNode = GetBodyElement("OTA_HotelResModifyNotifRS", responseXMLDoc);
                }
                else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                {
                    serializer = new XmlSerializer(typeof(GenericOTAMessages.OTA_CancelRS));
                    responseXMLNode = GetBodyElement("OTA_CancelRS", responseXMLDoc);
                }

            }

            UTF8Encoding encoding = new UTF8Encoding();

            if (serializer != null && responseXMLNode != null)
            {
                MemoryStream memory = new MemoryStream(encoding.GetBytes(responseXMLNode.OuterXml));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memory, Encoding.UTF8);
                reseObj = serializer.Deserialize(memory);
                String error = string.Empty;
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                {
                    if (reseObj != null)
                    {
                        // Only the first Error element's code is tested, but the text combines the
                        // short texts of every error.
                        GenericOTAMessages.ErrorsType errorType = (GenericOTAMessages.ErrorsType)((GenericOTAMessages.OTA_HotelGetMsgRS)reseObj).Items.FirstOrDefault(x => x is GenericOTAMessages.ErrorsType);
                        if (errorType != null && errorType.Error != null && errorType.Error.Length > 0)
                        {
                            // Code "2" means a communication error, raised as
                            // ChannelCommunicationException so it is not treated as a channel data
                            // error.
                            if (errorType.Error[0].Code == "2") //Communication error
                                throw new ChannelCommunicationException(errorType.Error[0].ShortText);
                            error = String.Join(", ", errorType.Error.Where(x => !String.IsNullOrEmpty(x.ShortText)).Select(x => x.ShortText.Trim()));
                            // The joined text looks like "A, B". A message containing "Timeout
                            // expired" counts as a communication failure, and any other error is
                            // raised as ChannelResponseException.
                            if (error.IndexOf("Timeout expired") > -1) throw new ChannelCommunicationException(error);
                            throw new ChannelResponseException(error);
                        }
                    }
                }
            }

            return reseObj;
        }

        /// <summary>
        /// Serializes the request for its post type, picks out its root element, and wraps it in a
        /// SOAP envelope whose header carries the channel credentials. Returns an empty string for
        /// an unknown post type or a missing root element.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            string requestObjSerialized = string.Empty;
            XmlSerializer serializer = null;
            XmlDocument xDoc = new XmlDocument();
            XmlNode root = null;

            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                serializer = new XmlSerializer(typeof(GenericOTAMessages.OTA_HotelGetMsgRQ));
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                serializer = new XmlSerializer(typeof(GenericOTAMessages.OTA_HotelResNotifRQ));
            else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                serializer = new XmlSerializer(typeof(GenericOTAMessages.HotelResModifyRequestType));
            else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                serializer = new XmlSerializer(typeof(GenericOTAMessages.OTA_CancelRQ));

            if (serializer != null)
            {

                MemoryStream ms = new MemoryStream();

                // The serializer writes to memory, and the stream is rewound so the reader gets
                // the whole document.
                serializer.Serialize(ms, requestObj);
                ms.Position = 0;
                System.IO.StreamReader sr = new System.IO.StreamReader(ms);
                string reseSerialized = sr.ReadToEnd();

                xDoc.LoadXml(reseSerialized);

                // The root name must match what the serializer wrote. The modify request is looked
                // up as OTA_HotelResModifyNotifRQ, not by its class name.
                if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
                    root = xDoc["OTA_HotelGetMsgRQ"];
                else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                    root = xDoc["OTA_HotelResNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    root = xDoc["OTA_HotelResModifyNotifRQ"];
                else if (postType == ChannelComunicationBase.EPostType.CancelBookingRQ)
                    root = xDoc["OTA_CancelRQ"];

                if (root != null)
                {
                    // SecurityElement.Escape replaces XML special characters in the user name and
                    // password, so they cannot break the header markup.
                    requestObjSerialized =
                    "<?xml version='1.0' encoding='utf-8'?>" +
                    "   <soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'" +
                    "  xmlns:xsd='http://www.w3.org/2001/XMLSchema'" +
                    "  xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'>" +
                    "     <soap:Header>" +
                    "       <UserCredentials xmlns='http://www.opentravel.org/OTA/2003/05'>" +
                    "         <Username>" + System.Security.SecurityElement.Escape(GetComunicationUser()) + "</Username>" +
                    "         <Password>" + System.Security.SecurityElement.Escape(GetComunicationPassword()) + "</Password>" +
                    "       </UserCredentials>" +
                    "     </soap:Header>" +
                    "     <soap:Body>" + root.OuterXml + "     </soap:Body>" +
                    "   </soap:Envelope>";
                }
            }
            // The caller gets the complete envelope, or an empty string when no root element was
            // found.
            return requestObjSerialized;
        }

				#endregion

    }
}
