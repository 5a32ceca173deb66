/*
 * Fetches a booking channel's classifier lists: room types with their rates, currencies and credit
 * cards. The constructor resolves one URL per list, using a hotel-specific URL when one is given
 * and the channel default otherwise, and also sets the shared credentials and a timeout.
 * ClassifiersRetrieveCommunication picks the URL from the post type and posts through HTTPPost.
 * SerializeObject builds the same credential request for every list, and DeserializeObject wraps
 * and parses the reply, throwing when the channel reports a fault. ProcessChannelResponse fills
 * the dropdown lists, and ClassifiersRetrieveInformation returns the reply re-serialized as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BookingMessages;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using Currency = BookingMessages.Currency;
using CreditCard = BookingMessages.CreditCard;
using System.Xml.Serialization;
using System.IO;
using ExternalChannel.CHNExceptions;

namespace ExternalChannel.Business
{
    public class CHN_BookingImportClassifiers : ChannelImportClassifiersBase
    {
        /// <summary>
        /// Endpoint for the room and rate list. It is taken from the EUrlType.AskExternalRoomRate
        /// entry, or from the default UrlGetClassifiers when that entry is missing.
        /// </summary>
        protected string UrlBookingGetClassifiers { get; set; }
        protected string UrlBookingGetCurrencies { get; set; }
        protected string UrlBookingGetCreditCards { get; set; }
        /// <summary>
        /// This field doesn´t depend only on hotel. It is common for all the hotels on the channel
        /// </summary>
        protected string FixUserComunication { get; set; }
        /// <summary>
        /// This field doesn´t depend only on hotel. It is common for all the hotels on the channel
        /// </summary>
        protected string FixPasswordComunication { get; set; }
        /// <summary>
        /// Time out to be used (Seg), tacking this value from = HotelChannel Timeout. If it is 0 (zero) then we will tacking the value from the channel configuration
        /// </summary>
        private int ClassifiersTimeOut { get; set; }


        private const string HOTELSOURCEID = "1";
        private const string PMSSOURCEID = "2";


        public CHN_BookingImportClassifiers(string channelUser, string channelPassword, string channelHotelCode, string externalEndPoint, Dictionary<EUrlType, string> specificUrls, ChannelConfigurationDefault defaultConfigurations, int? timeout)
            : base(channelUser, channelPassword, channelHotelCode, externalEndPoint)
        {
            // TryGetValue resets its out value to null when a key is missing, so each URL ends up
            // as the hotel entry, null or empty. The IsNullOrEmpty checks below send both null and
            // empty to the channel default.
            string urlBookingGetClassifiers = string.Empty;
            string urlBookingGetCurrencies = string.Empty;
            string urlBookingGetCreditCards = string.Empty;
            // A null or empty dictionary skips the lookups, and every URL then comes from
            // defaultConfigurations.
            if (specificUrls != null && specificUrls.Any())
            {
                specificUrls.TryGetValue(EUrlType.AskExternalRoomRate, out urlBookingGetClassifiers);
                specificUrls.TryGetValue(EUrlType.GetCurrencies, out urlBookingGetCurrencies);
                specificUrls.TryGetValue(EUrlType.GetCreditCards, out urlBookingGetCreditCards);
            }
            this.UrlBookingGetClassifiers = !string.IsNullOrEmpty(urlBookingGetClassifiers) ? urlBookingGetClassifiers : defaultConfigurations.UrlGetClassifiers;
            this.UrlBookingGetCurrencies = !string.IsNullOrEmpty(urlBookingGetCurrencies) ? urlBookingGetCurrencies : defaultConfigurations.UrlGetCurrencies;
            this.UrlBookingGetCreditCards = !string.IsNullOrEmpty(urlBookingGetCreditCards) ? urlBookingGetCreditCards : defaultConfigurations.UrlGetCreditCards;
            this.FixUserComunication = defaultConfigurations.FixUserComunication;
            this.FixPasswordComunication = defaultConfigurations.FixPasswordComunication;
            // Only a null timeout falls back to TimeOutGetClassifiers; a value of 0 passed in is
            // kept as is.
            this.ClassifiersTimeOut = timeout ?? defaultConfigurations.TimeOutGetClassifiers;
        }
        protected override bool ClassifiersRetrieveCommunication(out object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            retrievalResponse = null;
            string errorDescription;
            ECode errorCode = ECode.None;
            // Room-rate requests, and any post type that is neither currencies nor credit cards,
            // go to the classifiers URL.
            string urlStringXml = UrlBookingGetClassifiers;
            if (postType == ChannelComunicationBase.EPostType.ChannelCurrenciesRQ)
                urlStringXml = UrlBookingGetCurrencies;
            else if (postType == ChannelComunicationBase.EPostType.ChannelCreditCardsRQ)
                urlStringXml = UrlBookingGetCreditCards;

            // An empty string is passed as the request object, and SerializeObject here builds its
            // request without reading it. The method's result depends only on whether a response
            // object was produced.
            bool communicationOk = HTTPPost(urlStringXml, ClassifiersTimeOut, string.Empty, postType, out retrievalResponse, out errorDescription, out errorCode);
            // A non-empty error description is only logged; the caller sees the failure through a
            // null response and a false return.
            if (!string.IsNullOrEmpty(errorDescription))
                CommonTraceLog.GeneralLog.TraceError(errorDescription, null);

            return (retrievalResponse != null);
        }
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            object response = null;
            XmlSerializer serializerResponse = null;
            // A room-rate reply whose text lacks the <roomrates> tag is treated as a bare fragment
            // and wrapped in that root with a UTF-8 declaration. For example, '<room .../>'
            // becomes '<?xml ...?><roomrates><room .../></roomrates>', so the serializer finds its
            // root element. The two branches below do the same with their own roots.
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                serializerResponse = new XmlSerializer(typeof(BookingMessages.RoomRates));
                if (responseObj.IndexOf("<roomrates>") < 0)
                    responseObj = "<?xml version=\"1.0\" encoding=\"utf-8\"?><roomrates>" + responseObj + "</roomrates>";

            }
            else if (postType == ChannelComunicationBase.EPostType.ChannelCurrenciesRQ)
            {
                serializerResponse = new XmlSerializer(typeof(BookingMessages.ChannelCurrencies));
                if (responseObj.IndexOf("<channelcurrencies>") < 0)
                    responseObj = "<?xml version=\"1.0\" encoding=\"utf-8\"?><channelcurrencies>" + responseObj + "</channelcurrencies>";
            }
            else if (postType == ChannelComunicationBase.EPostType.ChannelCreditCardsRQ)
            {
                serializerResponse = new XmlSerializer(typeof(BookingMessages.ChannelCreditCards));
                if (responseObj.IndexOf("<channelcreditcards>") < 0)
                    responseObj = "<?xml version=\"1.0\" encoding=\"utf-8\"?><channelcreditcards>" + responseObj + "</channelcreditcards>";
            }

            // This UTF8Encoding writes no byte-order mark, so the bytes match the utf-8 encoding
            // that the wrapped text declares.
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            // Post types other than the three handled above leave the serializer null, and the
            // method returns null without parsing.
            if (serializerResponse != null)
            {
                MemoryStream ms = new MemoryStream(encoding.GetBytes(responseObj));
                response = serializerResponse.Deserialize(ms);
                // A parsed reply that carries a fault element becomes a ChannelResponseException
                // with the fault's description, so a faulted reply of these three types is not
                // returned.
                if (response != null)
                {
                    //Linea para comprobar que en caso de un Fault lanzamos una ChannelResponseException con  un mensaje							
                    if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ && ((RoomRates)response).fault != null)
                        throw new ChannelResponseException(((RoomRates)response).fault.Description);

                    if (postType == ChannelComunicationBase.EPostType.ChannelCurrenciesRQ && ((ChannelCurrencies)response).fault != null)
                        throw new ChannelResponseException(((ChannelCurrencies)response).fault.Description);

                    if (postType == ChannelComunicationBase.EPostType.ChannelCreditCardsRQ && ((ChannelCreditCards)response).fault != null)
                        throw new ChannelResponseException(((ChannelCreditCards)response).fault.Description);
                }
            }
            return response;
        }

        /// <summary>
        /// The request is the same for every postType. The values are XML-escaped before they
        /// are inserted.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {

            // requestObj and postType are not read. Every request carries the fixed channel user
            // and password from the default configuration and this hotel's ChannelHotelCode, in
            // that order.
            string requestXml = "<request>";
            requestXml += "<username>" + System.Security.SecurityElement.Escape(this.FixUserComunication) + "</username>";
            requestXml += "<password>" + System.Security.SecurityElement.Escape(this.FixPasswordComunication) + "</password>";
            requestXml += "<hotel_id>" + System.Security.SecurityElement.Escape(this.ChannelHotelCode) + "</hotel_id>";
            requestXml += "</request>";
            
            return requestXml;
        }

        /// <summary>
        /// This serializes using the runtime type of the response, falling back to RoomRates for null.
        /// </summary>
        protected virtual string CreateChannelResponseSerializer(object responseObj)
        {
            XmlSerializer serializerResponse = null;
            serializerResponse = new XmlSerializer(responseObj != null ? responseObj.GetType() : typeof(BookingMessages.RoomRates));
            MemoryStream memoryStreamResponse = new MemoryStream();
            serializerResponse.Serialize(memoryStreamResponse, responseObj);
            // The stream is rewound after writing; without this, ReadToEnd would start at the end
            // and return an empty string.
            memoryStreamResponse.Position = 0;
            StreamReader readerResponse = new StreamReader(memoryStreamResponse);
            string xmlResponse = readerResponse.ReadToEnd();
            return xmlResponse;
        }

        protected override bool ProcessChannelResponse(object retrievalResponse, ChannelComunicationBase.EPostType postType)
        {
            bool response = false;
            if (postType == ChannelComunicationBase.EPostType.ChannelRoomRateRQ)
            {
                // The casts require retrievalResponse to be a RoomRates or null, and the dropdown
                // properties to hold List instances.
                var responseObject = (RoomRates)retrievalResponse;
                // Returns true when the reply has no fault and has a room collection, even an
                // empty one. A null object, a fault or missing rooms leave the lists untouched and
                // return false.
                if (responseObject != null && responseObject.fault == null && responseObject.Rooms != null)
                {
                    response = true;
                    foreach (Room channelRoomType in responseObject.Rooms)
                    {
                        ((List<DropDownElement>)this.ChannelRoomTypeList).Add(new DropDownElement() { Key = channelRoomType.id, Value = channelRoomType.room_name + " (" + channelRoomType.id + ")" });

                        // A room without rates is still added to the room list; it just gets no
                        // child entries.
                        if (channelRoomType.Rates != null)
                        {
                            foreach (var channelPriceRate in channelRoomType.Rates)
                            {
                                // Worked example: a room with id 101 and a rate with id 7, name
                                // Standard, read_only "1", pricing type Occupancy and price1 "1".
                                // The child added below gets ParentKey 101 and Value '(RO)
                                // Standard (7 | Occupancy (Single use) )'. With no pricing, the '
                                // | ...' part is left out.
                                var pricingDescription = string.Empty;
                                if (channelPriceRate.pricing != null)
                                {
                                    pricingDescription = " | " + channelPriceRate.pricing.type.ToString();
                                    if (channelPriceRate.pricing.type == BookingPricingType.Occupancy)
                                        pricingDescription += ("1".Equals(channelPriceRate.pricing.price1) ? " (Single use)" : " (Not single use)");
                                }
                                ((List<DropDownChild>)this.ChannelPriceRateList).Add(new DropDownChild() { ParentKey = channelRoomType.id, Key = channelPriceRate.id, Value = ((channelPriceRate.read_only == "1" ? "(RO) " : string.Empty) + channelPriceRate.rate_name + " (" + channelPriceRate.id + pricingDescription + " )") });
                            }
                        }
                    }
                }
            }
            else if (postType == ChannelComunicationBase.EPostType.ChannelCurrenciesRQ)
            {
                var responseObject = (ChannelCurrencies)retrievalResponse;
                if (responseObject != null && responseObject.fault == null && responseObject.Currencies != null)
                {
                    response = true;
                    foreach (Currency currency in responseObject.Currencies)
                    {
                        ((List<DropDownElement>)this.ChannelCurrenciesList).Add(new DropDownElement() { Key = currency.currencycode, Value = currency.name });
                    }
                }
            }
            else if (postType == ChannelComunicationBase.EPostType.ChannelCreditCardsRQ)
            {
                var responseObject = (ChannelCreditCards)retrievalResponse;
                if (responseObject != null && responseObject.fault == null && responseObject.CreditCards != null)
                {
                    response = true;
                    // Cards with a null or empty code are skipped, so every entry in the list has
                    // a key.
                    foreach (CreditCard creditCard in responseObject.CreditCards.Where(x=>!string.IsNullOrEmpty(x.creditcardcode)))
                    {
                        ((List<DropDownElement>)this.ChannelCreditCardsList).Add(new DropDownElement() { Key = creditCard.creditcardcode, Value = creditCard.name });
                    }
                }
            }

            return response;
        }

        public virtual string ClassifiersRetrieveInformation(ChannelComunicationBase.EPostType postType)
        {
            string resul = string.Empty;
            object retrievalResponse = null;
            bool communicationOk = false;
            try
            {
                // Any exception from the communication step is logged and rethrown wrapped in a
                // ChannelCommunicationException that carries the original exception text.
                communicationOk = ClassifiersRetrieveCommunication(out retrievalResponse, postType);
            }
            catch (Exception e)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while 'ClassifiersRetrieveCommunication' from ExternalChannel: ", e);
                throw new ChannelCommunicationException(e.ToString(), e);
            }
            if (communicationOk)
            {
                try
                {
                    // The result is the header line, a blank line, the response XML from
                    // CreateChannelResponseSerializer and two trailing newlines.
                    resul += "Channel response \n";
                    resul += "\n" + CreateChannelResponseSerializer(retrievalResponse);
                    resul += "\n\n";
                }
                catch (Exception e)
                {
                    CommonTraceLog.GeneralLog.TraceError("Unexpected error: ", e);
                    throw e;
                }
            }
            else
            {
                // A false result from the communication step yields only this marker text, not an
                // exception.
                resul += "No external communication";
            }
            return resul;
        }
    }
}
