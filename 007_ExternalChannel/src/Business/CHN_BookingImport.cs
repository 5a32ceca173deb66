/*
 * Imports one hotel channel's reservations over HTTP and turns each channel reservation into one
 * ChannelReservationInformation entry per room. BookingRetrieve runs the base retrieval of new
 * reservations first and then ModifyRetrieve for modifications and cancellations. Retrieved
 * messages are expanded by CreateReservationList into the shared ListRese and ListReseIndex, with
 * CreateChannelReservationInformation checking taxes, building guests, services, payments and
 * guarantees, and reconciling nightly prices with the totals. Confirmations are then built per
 * reservation group by BuildBookingConfirmationObject and posted by SendBookingConfirmation, with
 * SerializeObject and DeserializeObject handling the XML on both sides.
 */
using System;
using ExternalChannelsCommon;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using BookingMessages;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Text;
using GalreNex;
using ExternalChannel.CHNExceptions;

using CommonTraceLog;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Channel-specific import on top of ChannelImportBase: it overrides the communication,
    /// serialization and reservation-building hooks and adds a second retrieval pass for modified
    /// and cancelled reservations. The settings resolved in the constructor decide which URLs,
    /// timeouts and credentials its HTTP calls use.
    /// </summary>
    public class CHN_BookingImport : ChannelImportBase
    {
        private const string ADULTCODE = "10";

        /// <summary>
        /// Endpoints for the four calls: fetch new reservations, confirm new ones, fetch
        /// modifications and cancellations, and confirm those. Each holds the hotel's own URL when
        /// one is configured and the default configuration's URL otherwise.
        /// </summary>
        protected string UrlBookingGetHotelReservations { get; set; }
        protected string UrlBookingGetHotelReservationsConfirmation { get; set; }
        protected string UrlBookingGetHotelModify { get; set; }        
        protected string UrlBookingGetHotelModifyConfirmation { get; set; }
        /// <summary>
        /// Credentials taken from the default configuration rather than from the hotel;
        /// GetComunicationUser and GetComunicationPassword return them and AddCustomRequest applies
        /// them to requests.
        /// </summary>
        protected string FixUserComunication { get; set; }
        protected string FixPasswordComunication { get; set; }
        /// <summary>
        /// Timeout passed with confirmation posts; ReservationsTimeOut is passed by
        /// ModifyRetrieveCommunication, while BookingRetrieveCommunication uses the HTTPGet
        /// overload without a timeout argument.
        /// </summary>
        private int ReservationsConfirmationTimeOut { get; set; }
        private int ReservationsTimeOut { get; set; }

        protected override string GetComunicationUser()
        {
            return FixUserComunication;
        }
        protected override string GetComunicationPassword()
        {
            return FixPasswordComunication;
        }
        /// <summary>
        /// Read-only access to the base class's hotel, used for the hotel_ids query and as the
        /// source of hotel code and name on every built entry.
        /// </summary>
        public ExternalChannel.Data.HotelChannel Hotel
        {
            get { return this._hotel; }
        }

        /// <summary>
        /// ResID_Source values written into confirmations: BOOKINGRESIDSOURCE tags the channel's
        /// reservation number and PMSRESIDSOURCE the internal one, both with
        /// MESSAGENUMBER_UNIQUEIDTYPE as ResID_Type. Services whose ID equals GENIUSFREEBIES are
        /// not priced as services; only their special requests are kept.
        /// </summary>
        protected string BOOKINGRESIDSOURCE = "BOOKING.COM";
        protected string PMSRESIDSOURCE = "RT";
        protected string MESSAGENUMBER_UNIQUEIDTYPE = "14";
        protected string GENIUSFREEBIES = "5000";

        /// <summary>
        /// Resolves the four URLs, the two timeouts and the fixed credentials once, so later calls
        /// read only the properties set here.
        /// </summary>
        public CHN_BookingImport(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, String lblVersion, String version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
            string urlBookingGetHotelReservations = string.Empty;
            string urlBookingGetHotelReservationsConfirmation = string.Empty;
            string urlBookingGetHotelModify = string.Empty;          
            string urlBookingGetModifyConfirmation = string.Empty;

            // When SpecificUrls is null or empty, every URL falls through to the default
            // configuration below.
            if (hotel.SpecificUrls != null && hotel.SpecificUrls.Any())
            {
                // TryGetValue leaves the local null when a key is absent, and the IsNullOrEmpty
                // checks below then pick the default, so a hotel may override any subset of the
                // URLs.
                hotel.SpecificUrls.TryGetValue(EUrlType.GetPullReservations, out urlBookingGetHotelReservations);
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmNewReservationsPull, out urlBookingGetHotelReservationsConfirmation);
                hotel.SpecificUrls.TryGetValue(EUrlType.GetPullModifyReservation, out urlBookingGetHotelModify);               
                hotel.SpecificUrls.TryGetValue(EUrlType.ConfirmModifyReservationsPull, out urlBookingGetModifyConfirmation);
            }

            this.UrlBookingGetHotelReservations = (!string.IsNullOrEmpty(urlBookingGetHotelReservations)) ? urlBookingGetHotelReservations : defaultConfigurations.UrlGetReservations;
            this.UrlBookingGetHotelReservationsConfirmation = (!string.IsNullOrEmpty(urlBookingGetHotelReservationsConfirmation)) ? urlBookingGetHotelReservationsConfirmation : defaultConfigurations.UrlReservationsConfirmation;
            this.UrlBookingGetHotelModify = (!string.IsNullOrEmpty(urlBookingGetHotelModify)) ? urlBookingGetHotelModify : defaultConfigurations.UrlGetReservationModified;
            this.UrlBookingGetHotelModifyConfirmation = (!string.IsNullOrEmpty(urlBookingGetModifyConfirmation)) ? urlBookingGetModifyConfirmation : defaultConfigurations.UrlModifyConfirmation;
                        
            // The hotel's timeout wins whenever the nullable has a value, including 0; only a
            // missing value falls back to the default.
            this.ReservationsTimeOut = hotel.PullReservationsTimeOut.HasValue ? hotel.PullReservationsTimeOut.GetValueOrDefault() : defaultConfigurations.TimeOutPullReservations;
            this.ReservationsConfirmationTimeOut = hotel.TimeOutConfirmationReservations.HasValue ? hotel.TimeOutConfirmationReservations.GetValueOrDefault() : defaultConfigurations.TimeOutConfirmationReservations;
            this.FixUserComunication = defaultConfigurations.FixUserComunication;
            this.FixPasswordComunication = defaultConfigurations.FixPasswordComunication;
            // Start with empty containers; CreateReservationList replaces both on each retrieved
            // message.
            this.ListRese = new List<ChannelReservationInformation>();
            this.ListReseIndex = new Dictionary<int, int>();
        }

        /// <summary>
        /// Second retrieval pass for modified and cancelled reservations. An exception during
        /// communication is logged and rethrown as ChannelCommunicationException. An unsuccessful
        /// call without an exception becomes ChannelResponseException when the code is
        /// ECode.ChannelResponse and ChannelCommunicationException otherwise, with the raw response
        /// text appended to the message.
        /// </summary>
        public virtual void ModifyRetrieve()
        {
            object retrieval = null;            
            bool success = false;
            String responseStr = string.Empty;
            ECode errorCode = ECode.None;

            // Logs the hotel channel identifiers before the call; BookingChannelId is printed as
            // "null" when it has no value.
            GeneralLog.TraceInfo("ModifyRetrieve from ExternalChannel Channel: {0}, HotelCode: {1}, HotelChannelID: {2}, HotelChannelDescription: {3}, BookingChannelID: {4}, ChannelHotelCode: {5}", 
                _hotel.ChannelType.ToString(),
                _hotel.HotelCode, 
                GuidExt.ToHex(_hotel.HotelChannelRelationCode.Value),
                _hotel.HotelChannelDescription,
                _hotel.BookingChannelId.HasValue ? GuidExt.ToHex(_hotel.BookingChannelId.Value) : "null",
                _hotel.ChannelHotelCode
            );

            try
            {
                // Success here means only that a response object came back, as decided by
                // ModifyRetrieveCommunication.
                success = ModifyRetrieveCommunication(out retrieval, out responseStr, out errorCode);
            }
            catch (Exception ex)
            {
                GeneralLog.TraceError("Exception while 'BookingRetrieve' from ExternalChannel: ", ex);
                throw new ChannelCommunicationException(ex.ToString(), ex);
            }

            if (success)
            {
                // The modification message goes through the base class's
                // RetrieveInvividualReservations with false as that method's flag.
                RetrieveInvividualReservations(retrieval, false);
            }
            else if (errorCode == ECode.ChannelResponse)
                throw new ChannelResponseException("Invalid ExternalChannel response \n" + responseStr);
            else
                throw new ChannelCommunicationException("Invalid ExternalChannel response \n" + responseStr);
        }

        /// <summary>
        /// New reservations are fetched and processed by the base class first; the modification
        /// pass runs only if that completes without throwing, so a failure in the first pass also
        /// skips modifications.
        /// </summary>
        public override void BookingRetrieve()
        {
            base.BookingRetrieve();
            ModifyRetrieve();
        }

        /// <summary>
        /// Builds the confirmation for one reservation group from its first entry at index.Key. A
        /// new reservation gets an OTA_HotelResNotifRS; modified and cancelled ones get a
        /// HotelResModifyResponseType. Both carry a SuccessType plus the channel and internal
        /// reservation numbers. An entry with an error is only logged and yields null, which
        /// SendBookingConfirmation treats as nothing to post.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            object responseObject = null;
            if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {
                ResGlobalInfoType reseGlobalInfo = new ResGlobalInfoType();
                List<HotelReservationIDsTypeHotelReservationID> reseId = new List<HotelReservationIDsTypeHotelReservationID>();
                HotelReservationIDsTypeHotelReservationID reseIdItem = null;
                ChannelReservationInformation rese = ListRese[index.Key];
                reseIdItem = new HotelReservationIDsTypeHotelReservationID();
                reseIdItem.ResID_Source = BOOKINGRESIDSOURCE; //Source: BOOKING.COM                
                reseIdItem.ResID_Type = MESSAGENUMBER_UNIQUEIDTYPE;
                reseIdItem.ResID_Value = rese.ChannelReseCode; //RefNr
                reseId.Add(reseIdItem);
                // A cancellation reports the internal code of the reservation it cancels, from the
                // first NhOldGroupListReservation entry; new and modified ones report their own
                // NhReseCode. Slashes are stripped, so a code such as AB/123 is sent as AB123.
                if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.Cancelled)
                {
                    reseIdItem = new HotelReservationIDsTypeHotelReservationID();
                    reseIdItem.ResID_Type = MESSAGENUMBER_UNIQUEIDTYPE;
                    reseIdItem.ResID_Value = rese.NhOldGroupListReservation[0].NHReseCode.Replace("/", string.Empty); // PMS reservation code
                    reseIdItem.ResID_Source = PMSRESIDSOURCE; //Source: RT
                    reseId.Add(reseIdItem);
                }
                else
                {
                    reseIdItem = new HotelReservationIDsTypeHotelReservationID();
                    reseIdItem.ResID_Type = MESSAGENUMBER_UNIQUEIDTYPE;
                    reseIdItem.ResID_Value = rese.NhReseCode.Replace("/", string.Empty); // PMS reservation code
                    reseIdItem.ResID_Source = PMSRESIDSOURCE; //Source: RT
                    reseId.Add(reseIdItem);
                }

                reseGlobalInfo.HotelReservationIDs = reseId.ToArray();
  
                // Item order is kept in the message: the SuccessType first and the reservation
                // block second.
                List<object> confirmationItems = new List<object>();
                confirmationItems.Add(new SuccessType());

                if (ListRese[index.Key].ChannelReseTypeInformedByChannel == EReseType.New)
                {
                    // Each confirmation gets a fresh echo token from a new GUID; the Specified
                    // flags must be true for XmlSerializer to write the TimeStamp and Target
                    // attributes at all.
                    responseObject = new OTA_HotelResNotifRS();                    
                    ((OTA_HotelResNotifRS)responseObject).EchoToken = GuidExt.ToHex(Guid.NewGuid());
                    ((OTA_HotelResNotifRS)responseObject).TimeStampSpecified = true;
                    ((OTA_HotelResNotifRS)responseObject).TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);
                    ((OTA_HotelResNotifRS)responseObject).TargetSpecified = true;
                    ((OTA_HotelResNotifRS)responseObject).Target = MessageTypeOriginalPayloadStdAttributesTarget.Production;
                    ((OTA_HotelResNotifRS)responseObject).Version = (decimal)2.001;

                    HotelReservationsType hotelReservations = new HotelReservationsType();
                    confirmationItems.Add(hotelReservations);
                    hotelReservations.HotelReservation = new HotelReservationsTypeHotelReservation[1];
                    hotelReservations.HotelReservation[0] = new HotelReservationsTypeHotelReservation();
                    hotelReservations.HotelReservation[0].ResGlobalInfo = reseGlobalInfo;

                    ((OTA_HotelResNotifRS)responseObject).Items = confirmationItems.ToArray();     
                }
                else
                {
                    // Modified and cancelled reservations both take this branch, so both are
                    // confirmed as modify responses against the modify confirmation URL.
                    responseObject = new HotelResModifyResponseType();                                        
                    ((HotelResModifyResponseType)responseObject).EchoToken = GuidExt.ToHex(Guid.NewGuid());
                    ((HotelResModifyResponseType)responseObject).TimeStampSpecified = true;
                    ((HotelResModifyResponseType)responseObject).TimeStamp = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc);
                    ((HotelResModifyResponseType)responseObject).TargetSpecified = true;
                    ((HotelResModifyResponseType)responseObject).Target = MessageTypeOriginalPayloadStdAttributesTarget.Production;
                    ((HotelResModifyResponseType)responseObject).Version = (decimal)2.001;                   

                    HotelResModifyType hotelReservations = new HotelResModifyType();
                    confirmationItems.Add(hotelReservations);
                    hotelReservations.HotelResModify = new HotelResModifyTypeHotelResModify[1];
                    hotelReservations.HotelResModify[0] = new HotelResModifyTypeHotelResModify();
                    hotelReservations.HotelResModify[0].ResGlobalInfo = reseGlobalInfo;

                    ((HotelResModifyResponseType)responseObject).Items = confirmationItems.ToArray();                    
                }
            }
            else
                GeneralLog.TraceInfo("Booking error: {0}, ReservationCode: {1}, ", ListRese[index.Key].ErrorCode.ToString(), ListRese[index.Key].ChannelReseCode);

            return responseObject;
        }

        /// <summary>
        /// Posts one confirmation. The message type chooses endpoint and post type: a
        /// HotelResModifyResponseType goes to the modify confirmation URL as ModifBookingRQ,
        /// anything else to the reservations confirmation URL as NewBookingRQ, and that post type
        /// also selects the serializer in SerializeObject. Exceptions are logged and reported as
        /// false; a null response returns true without posting.
        /// </summary>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            if (response != null)
            {
                bool success = false;
                object responseObject = null;
                string error = string.Empty;
                ECode errorCode = ECode.None;
                ChannelComunicationBase.EPostType postType = ChannelComunicationBase.EPostType.NewBookingRQ;
                string url = this.UrlBookingGetHotelReservationsConfirmation;

                try
                {
                    if (response is HotelResModifyResponseType)
                    {
                        postType = ChannelComunicationBase.EPostType.ModifBookingRQ;
                        url = this.UrlBookingGetHotelModifyConfirmation;
                    }

                    // Only HTTPPost's boolean result is returned; its response object and error
                    // details stay local.
                    success = HTTPPost(url, ReservationsConfirmationTimeOut, response, postType, out responseObject, out error, out errorCode);

                }
                catch (Exception ex)
                {
                    GeneralLog.TraceError("Exception while exporting rese number to external channel: ", ex);
                }

                return success;
            }
            else return true;
        }

        /// <summary>
        /// Adds the fixed credentials as a NetworkCredential on the request whatever the post type;
        /// only the user name goes to the log.
        /// </summary>
        protected override void AddCustomRequest(HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            string user = GetComunicationUser();
            string password = GetComunicationPassword();
            requestObj.Credentials = new NetworkCredential(user, password);

            GeneralLog.TraceInfo("Credentials user: {0}", user);
        }

        /// <summary>
        /// Serializes a confirmation with XmlSerializer, reloads the text into an XmlDocument and
        /// returns the OuterXml of the root element, which leaves out the XML declaration. The root
        /// is looked up by name, OTA_HotelResNotifRS for new bookings and OTA_HotelResModifyNotifRS
        /// for modifications, so a root with another name, or a post type other than these two,
        /// yields an empty string.
        /// </summary>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            String param = string.Empty;

            XmlSerializer serializer = null;
            XmlDocument doc = new XmlDocument();
            XmlNode node = null;
            //Serialice the responseObject to avoid the old serialization problems (namespaces)
            if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)            
                serializer = new XmlSerializer(typeof(OTA_HotelResNotifRS));
            else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                serializer = new XmlSerializer(typeof(HotelResModifyResponseType));

            if (serializer != null)
            {
                MemoryStream memoryStream = new MemoryStream();
                serializer.Serialize(memoryStream, requestObj);
                // Rewind before reading; otherwise ReadToEnd would start after the written data
                // and return an empty string.
                memoryStream.Position = 0;

                StreamReader reader = new StreamReader(memoryStream);
                String result = reader.ReadToEnd();

                doc.LoadXml(result);

                if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)                
                    node = doc["OTA_HotelResNotifRS"];
                else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
                    node = doc["OTA_HotelResModifyNotifRS"];

                if (node != null)
                {
                    param = node.OuterXml;
                }
            }

            return param;
        }

        /// <summary>
        /// Turns response text into an OTA object chosen by post type. Retrieval responses
        /// (BookingRetrievalRQ, ModifyBookingRetrievalRQ) are deserialized in full. Confirmation
        /// replies (NewBookingRQ, ModifBookingRQ) are parsed only when the text contains "Errors";
        /// the first Error's ShortText is then thrown as ChannelResponseException, and otherwise an
        /// empty response object stands for success. Any other post type returns null.
        /// </summary>
        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            XmlDocument doc = new XmlDocument();
            // No resolver here and DtdProcessing.Ignore with a null resolver on the reader
            // settings keep parsing from fetching external resources or processing a DTD.
            doc.XmlResolver = null;
            XmlNode node = null;
            object retrieval = null;
            XmlSerializer serializerRetrieval = null;
            String result = string.Empty;
            MemoryStream memoryStrm = null;

            if (postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ)
            {
                serializerRetrieval = new XmlSerializer(typeof(OTA_HotelResNotifRQ));
            }
            else if (postType == ChannelComunicationBase.EPostType.ModifyBookingRetrievalRQ)
            {
                serializerRetrieval = new XmlSerializer(typeof(HotelResModifyRequestType));
            }
            else if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
            {
                serializerRetrieval = new XmlSerializer(typeof(OTA_HotelResNotifRS));
            }
            else if (postType == ChannelComunicationBase.EPostType.ModifBookingRQ)
            {
                serializerRetrieval = new XmlSerializer(typeof(HotelResModifyResponseType));
            }

            UTF8Encoding encoding = new UTF8Encoding();
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.DtdProcessing = DtdProcessing.Ignore;
            readerSettings.XmlResolver = null;

            if ((postType == ChannelComunicationBase.EPostType.BookingRetrievalRQ || postType == ChannelComunicationBase.EPostType.ModifyBookingRetrievalRQ) && serializerRetrieval != null)
            {
                // The text is encoded as UTF-8 bytes and read back through an XmlReader built with
                // the restricted settings above.
                memoryStrm = new MemoryStream(encoding.GetBytes(responseObj));
                XmlTextWriter xmlWriter = new XmlTextWriter(memoryStrm, System.Text.Encoding.UTF8);
                retrieval = serializerRetrieval.Deserialize(XmlReader.Create(memoryStrm, readerSettings));
            }
            else if ((postType == ChannelComunicationBase.EPostType.NewBookingRQ || postType == ChannelComunicationBase.EPostType.ModifBookingRQ) && serializerRetrieval != null)
            {
                // A plain substring test: any occurrence of "Errors", even inside a value, routes
                // the reply through the error path, which still returns normally when no Error
                // element is found.
                if (responseObj.IndexOf("Errors") >= 0)
                {
                    doc.LoadXml(responseObj);

                    ErrorsType errors = null;

                    // The root name must match the one SerializeObject uses for the same post
                    // type; a reply whose root has another name leaves the result null.
                    if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                        node = doc["OTA_HotelResNotifRS"];
                    else
                        node = doc["OTA_HotelResModifyNotifRS"];

                    if (node != null)
                    {
                        memoryStrm = new MemoryStream(encoding.GetBytes(node.OuterXml));
                        retrieval = serializerRetrieval.Deserialize(XmlReader.Create(memoryStrm, readerSettings));

                        // The ErrorsType block is found among the response items by type; an empty
                        // or missing error list returns the deserialized object.
                        if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                            errors = (ErrorsType)((OTA_HotelResNotifRS)retrieval).Items.FirstOrDefault(x => x is ErrorsType);
                        else
                            errors = (ErrorsType)((HotelResModifyResponseType)retrieval).Items.FirstOrDefault(x => x is ErrorsType);

                        if (errors != null && errors.Error != null && errors.Error.Length > 0)
                        {
                            throw new ChannelResponseException(errors.Error[0].ShortText);
                        }
                    }
                }
                else
                {
                    // A reply without "Errors" yields an empty response object so the caller gets
                    // a non-null result.
                    if (postType == ChannelComunicationBase.EPostType.NewBookingRQ)
                        retrieval = new OTA_HotelResNotifRS();
                    else
                        retrieval = new HotelResModifyResponseType();
                }
            }

            return retrieval;
        }

        /// <summary>
        /// Creates the CEBookingReservation on first access and returns that same instance on later
        /// reads.
        /// </summary>
        protected override CEReservations Reservation
        {
            get
            {
                if (_reservation == null)
                    _reservation = new CEBookingReservation();

                return _reservation;
            }
        }

        /// <summary>
        /// This channel supplies no internal error text for any code.
        /// </summary>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            return "";
        }

        /// <summary>
        /// Rebuilds ListRese and ListReseIndex from one retrieved message. A channel reservation
        /// may expand into several entries, so ListReseIndex maps the position of a group's first
        /// entry to its entry count. Example: a first reservation with two rooms and a second with
        /// one give entries 0 to 2 and ListReseIndex {0: 2, 2: 1}. An object of neither message
        /// type leaves both containers empty.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();

            OTA_HotelResNotifRQ reservations = retrieval as OTA_HotelResNotifRQ;
            HotelResModifyRequestType reservationsMod = retrieval as HotelResModifyRequestType;

            // In a new-reservation message every HotelReservation is converted, including ones
            // that fail; a failure comes back as a single error entry.
            if (reservations != null)
            {
                if (reservations.HotelReservations != null && reservations.HotelReservations.HotelReservation != null && reservations.HotelReservations.HotelReservation.Length > 0)
                {
                    foreach (var item in reservations.HotelReservations.HotelReservation)
                    {
                        List<ChannelReservationInformation> list = CreateChannelReservationInformation(item);
                        ListReseIndex.Add(ListRese.Count, list.Count);
                        ListRese.AddRange(list);
                    }
                }
            } 
            else if (reservationsMod != null)
            {
                if (reservationsMod.HotelResModifies != null && reservationsMod.HotelResModifies.HotelResModify != null && reservationsMod.HotelResModifies.HotelResModify.Length > 0)
                {
                    foreach (var item in reservationsMod.HotelResModifies.HotelResModify)
                    {
                        // In a modification message, an item with room stays is a modification and
                        // one without room stays is a cancellation.
                        if (item.RoomStays != null && item.RoomStays.Length > 0)
                        {
                            List<ChannelReservationInformation> list = CreateChannelReservationInformation(item);
                            ListReseIndex.Add(ListRese.Count, list.Count);
                            ListRese.AddRange(list);
                        }
                        else
                        {
                            // A cancellation carries no stay data, so it becomes a single entry
                            // built from the hotel and the first non-empty ResID_Value; "-1" is
                            // the same unnumbered room code used for room entries before
                            // numbering. Without any ID the entry is still kept but marked
                            // ChannelReservationsInvalidData, so it is reported rather than
                            // dropped.
                            ChannelReservationInformation rese = new ChannelReservationInformation(Hotel);
                            rese.ChannelReseType = EReseType.Cancelled;
                            rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;
                            rese.ChannelHotelCode = Hotel.ChannelHotelCode;
                            rese.ChannelHotelName = Hotel.ChannelHotelCode;
                            rese.ChannelRoomReseCode = "-1";
                            rese.DateUpdate = DateTimeNow;
                            if (item.ResGlobalInfo.HotelReservationIDs != null && item.ResGlobalInfo.HotelReservationIDs.Length > 0)
                            {
                                foreach (var unqId in item.ResGlobalInfo.HotelReservationIDs)
                                {
                                    if (!string.IsNullOrEmpty(unqId.ResID_Value))
                                    {
                                        rese.ChannelReseCode = unqId.ResID_Value;
                                        break;
                                    }
                                }
                            }
                            if (string.IsNullOrEmpty(rese.ChannelReseCode))
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                rese.ErrorMsg = "Invalid reservation ID";
                            }
                            // A cancellation always counts as a group of one entry.
                            ListReseIndex.Add(ListRese.Count, 1);
                            ListRese.Add(rese);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps one channel service to a ServiceInformation. Date stays DateTime.MinValue as a
        /// marker that AssociateReservationService replaces with the check-in date. DaysCount comes
        /// from TimeSpan.Duration; TryParse writes 0 when the text does not parse, and
        /// AssociateReservationService then raises that 0 to 1. The first fee's Amount is used as
        /// the after-tax price without decimal scaling. Any exception, such as missing
        /// ServiceDetails, returns null with ChannelReservationInvalidServiceInformation.
        /// </summary>
        private ServiceInformation BuildService(ServiceType channelService, out ChannelReservationInformation.EError error)
        {
            ServiceInformation service = new ServiceInformation();
            error = ChannelReservationInformation.EError.None;
            try
            {
                service.ChannelServiceCode = channelService.ServiceInventoryCode;
                service.PriceByPersons = false;
                service.RPH = !string.IsNullOrEmpty(channelService.ServiceRPH) ? channelService.ServiceRPH : string.Empty;
                service.Date = DateTime.MinValue;

                if (channelService.ServiceDetails.TimeSpan != null)
                {
                    service.Date = DateTime.MinValue;
                    int days = 1;
                    int.TryParse(channelService.ServiceDetails.TimeSpan.Duration, out days);
                    service.DaysCount = days;
                }
                else
                {
                    service.DaysCount = 1;
                }

                if (channelService.ServiceDetails.Fees != null && channelService.ServiceDetails.Fees.Length > 0)
                {
                    if (channelService.ServiceDetails.Fees[0].AmountSpecified)
                        service.PriceAfterTax = channelService.ServiceDetails.Fees[0].Amount;

                    service.DecimalPlaces = 2;
                }

                service.Quantity = 1;
                service.Comments = string.Empty;
                int pax = 0;
                int paxAux = 0;
                // Guest counts only annotate the comment; the service stays at quantity 1.
                // Example: counts "2" and "1" give "(3 persons)". A count that fails to parse adds
                // 0, because TryParse overwrites the preset 1.
                if (channelService.ServiceDetails.GuestCounts != null && channelService.ServiceDetails.GuestCounts.GuestCount != null && channelService.ServiceDetails.GuestCounts.GuestCount.Length > 0)
                {
                    service.Comments = "(";

                    foreach (var guestItem in channelService.ServiceDetails.GuestCounts.GuestCount)
                    {
                        paxAux = 1;
                        int.TryParse(guestItem.Count, out paxAux);
                        pax+= paxAux;
                    }

                    service.Comments = service.Comments + pax.ToString() + " persons)";                    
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
        /// Builds the booker from the reservation-level profiles. Each profile with a Profile
        /// replaces the previous result, so the last such profile wins. Given-name parts are joined
        /// with a trailing space ("A", "B" gives "A B "); a missing surname is filled from the
        /// given name and a missing given name from the surname.
        /// </summary>
        protected CustomerInformation BuildBookerInformation(ProfilesTypeProfileInfo[] bookerInformation, out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation guestInformation = null;
            guestError = ChannelReservationInformation.EError.None;
            if (bookerInformation != null)
            {
                foreach (var guest in bookerInformation)
                {
                    if (guest.Profile != null)
                    {
                        guestInformation = new CustomerInformation();

                        if (guest.Profile.Customer.PersonName != null && guest.Profile.Customer.PersonName[0] != null)
                        {
                            if (guest.Profile.Customer.PersonName[0].GivenName != null)
                            {
                                foreach (var value in guest.Profile.Customer.PersonName[0].GivenName)
                                    guestInformation.GuestName = guestInformation.GuestName + value + " ";
                            }
                            guestInformation.GuestLastName = !string.IsNullOrEmpty(guest.Profile.Customer.PersonName[0].Surname) ? guest.Profile.Customer.PersonName[0].Surname : guestInformation.GuestName;
                            if (string.IsNullOrEmpty(guestInformation.GuestName))
                                guestInformation.GuestName = guestInformation.GuestLastName;
                            guestInformation.ChannelNamePrefix = guest.Profile.Customer.PersonName[0].NamePrefix != null && guest.Profile.Customer.PersonName[0].NamePrefix.Length > 0 ? guest.Profile.Customer.PersonName[0].NamePrefix[0] : string.Empty;
                        }

                        if (guest.Profile.Customer.GenderSpecified && guest.Profile.Customer.Gender != DocumentTypeGender.Unknown)
                        {
                            switch (guest.Profile.Customer.Gender)
                            {
                                case DocumentTypeGender.Female:
                                    guestInformation.Gender = ExternalChannel.Data.eGender.Female;
                                    break;
                                case DocumentTypeGender.Male:
                                    guestInformation.Gender = ExternalChannel.Data.eGender.Male;
                                    break;
                            }
                        }

                        // Only the first telephone and the first e-mail are taken; the e-mail
                        // keeps a trailing space from the concatenation.
                        if (guest.Profile.Customer.Telephone != null)
                        {
                            foreach (var telephone in guest.Profile.Customer.Telephone)
                            {
                                guestInformation.Telephone = telephone.PhoneNumber;
                                break;
                            }
                        }

                        if (guest.Profile.Customer.Email != null)
                        {
                            foreach (var email in guest.Profile.Customer.Email)
                            {
                                guestInformation.Email = guestInformation.Email + email.Value + " ";
                                break;
                            }
                        }

                        // With several addresses, later non-empty company, city, postal code,
                        // state and country values overwrite earlier ones, while address lines
                        // from all addresses accumulate with a space after each.
                        if (guest.Profile.Customer.Address != null)
                        {
                            foreach (var address in guest.Profile.Customer.Address)
                            {
                                if (address.CompanyName != null)
                                    guestInformation.Company = address.CompanyName.Value;

                                if (address.AddressLine != null)
                                {
                                    foreach (var add in address.AddressLine)
                                        guestInformation.Address = guestInformation.Address + add + " ";
                                }

                                if (!string.IsNullOrEmpty(address.CityName))
                                    guestInformation.Location = address.CityName;

                                if (!string.IsNullOrEmpty(address.PostalCode))
                                    guestInformation.PostalCode = address.PostalCode;

                                // State is the state code and its text joined by a space, set only
                                // when a code exists.
                                if (address.StateProv != null && !string.IsNullOrEmpty(address.StateProv.StateCode))
                                    guestInformation.State = address.StateProv.StateCode + " " + address.StateProv.Value;

                                if (address.CountryName != null)
                                {
                                    guestInformation.ChannelCountryCode = address.CountryName.Value;
                                    guestInformation.NhCountryCode = address.CountryName.Code;
                                }
                            }
                        }

                        // The name check runs after every field is filled, so a profile without
                        // both names is built in full and then discarded with
                        // ChannelReservationInvalidGuestData.
                        if (string.IsNullOrEmpty(guestInformation.GuestName) || string.IsNullOrEmpty(guestInformation.GuestLastName))
                        {
                            guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                            guestInformation = null;
                        }
                    }
                }
            }

            return guestInformation;
        }

        /// <summary>
        /// Same mapping as BuildBookerInformation, for one ResGuest: also keeps the guest's RPH,
        /// which room stays use to find their guests, and its primary indicator when specified. The
        /// booker's details are layered on afterwards by MergeBookerIntoCustomer.
        /// </summary>
        protected CustomerInformation BuildGuestInformation(ResGuestType resGuest, out ChannelReservationInformation.EError guestError)
        {
            CustomerInformation guestInformation = null;
            guestError = ChannelReservationInformation.EError.None;
            if (resGuest.Profiles != null)
            {
                foreach (var guest in resGuest.Profiles)
                {
                    if (guest.Profile != null)
                    {
                        guestInformation = new CustomerInformation();

                        if (!string.IsNullOrEmpty(resGuest.ResGuestRPH))
                            guestInformation.GuestRPH = resGuest.ResGuestRPH;

                        if (guest.Profile.Customer.PersonName != null && guest.Profile.Customer.PersonName[0] != null)
                        {
                            if (guest.Profile.Customer.PersonName[0].GivenName != null)
                            {
                                foreach (var value in guest.Profile.Customer.PersonName[0].GivenName)
                                    guestInformation.GuestName = guestInformation.GuestName + value + " ";
                            }
                            guestInformation.GuestLastName = !string.IsNullOrEmpty(guest.Profile.Customer.PersonName[0].Surname) ? guest.Profile.Customer.PersonName[0].Surname : guestInformation.GuestName;
                            if (string.IsNullOrEmpty(guestInformation.GuestName))
                                guestInformation.GuestName = guestInformation.GuestLastName;
                            guestInformation.ChannelNamePrefix = guest.Profile.Customer.PersonName[0].NamePrefix != null && guest.Profile.Customer.PersonName[0].NamePrefix.Length > 0 ? guest.Profile.Customer.PersonName[0].NamePrefix[0] : string.Empty;
                        }

                        if (guest.Profile.Customer.GenderSpecified && guest.Profile.Customer.Gender != DocumentTypeGender.Unknown)
                        {
                            switch (guest.Profile.Customer.Gender)
                            {
                                case DocumentTypeGender.Female:
                                    guestInformation.Gender = ExternalChannel.Data.eGender.Female;
                                    break;
                                case DocumentTypeGender.Male:
                                    guestInformation.Gender = ExternalChannel.Data.eGender.Male;
                                    break;
                            }
                        }

                        if (guest.Profile.Customer.Telephone != null)
                        {
                            foreach (var telephone in guest.Profile.Customer.Telephone)
                            {
                                guestInformation.Telephone = telephone.PhoneNumber;
                                break;
                            }
                        }

                        if (guest.Profile.Customer.Email != null)
                        {
                            foreach (var email in guest.Profile.Customer.Email)
                            {
                                guestInformation.Email = guestInformation.Email + email.Value + " ";
                                break;
                            }
                        }

                        if (guest.Profile.Customer.Address != null)
                        {
                            foreach (var address in guest.Profile.Customer.Address)
                            {
                                if (address.CompanyName != null)
                                    guestInformation.Company = address.CompanyName.Value;

                                if (address.AddressLine != null)
                                {
                                    foreach (var add in address.AddressLine)
                                        guestInformation.Address = guestInformation.Address + add + " ";
                                }

                                if (!string.IsNullOrEmpty(address.CityName))
                                    guestInformation.Location = address.CityName;

                                if (!string.IsNullOrEmpty(address.PostalCode))
                                    guestInformation.PostalCode = address.PostalCode;

                                if (address.StateProv != null && !string.IsNullOrEmpty(address.StateProv.StateCode))
                                    guestInformation.State = address.StateProv.StateCode + " " + address.StateProv.Value;

                                if (address.CountryName != null)
                                {
                                    guestInformation.ChannelCountryCode = address.CountryName.Value;
                                    guestInformation.NhCountryCode = address.CountryName.Code;
                                }
                            }
                        }

                        if (resGuest.PrimaryIndicatorSpecified)
                            guestInformation.PrimaryIndicator = resGuest.PrimaryIndicator;

                        if (string.IsNullOrEmpty(guestInformation.GuestName) || string.IsNullOrEmpty(guestInformation.GuestLastName))
                        {
                            guestError = ChannelReservationInformation.EError.ChannelReservationInvalidGuestData;
                            guestInformation = null;
                        }
                    }
                }
            }

            return guestInformation;
        }

        /// <summary>
        /// Copies the guarantee code and its first formatted description onto the reservation. Card
        /// data is kept only when the hotel's credit-card integration type is not None; the first
        /// accepted guarantee holding a PaymentCardType is used and the guarantee code is then
        /// replaced by "PaymentCard". An exception outside the expiry parse sets
        /// ChannelReservationInvalidCreditCardInformation and is rethrown, so the caller's catch
        /// keeps that code.
        /// </summary>
        protected void GetGuaranteeInformation(GuaranteeType channelGuarantee, ChannelReservationInformation rese)
        {
            if (!string.IsNullOrEmpty(channelGuarantee.GuaranteeCode))
                rese.ChannelGuaranteeCode = channelGuarantee.GuaranteeCode;

            if (channelGuarantee.GuaranteeDescription != null)
            {
                // Only the first non-null description paragraph is read, and from it only the
                // first formatted text.
                ParagraphType text = channelGuarantee.GuaranteeDescription.FirstOrDefault(x => x != null);
                if (text != null)
                {
                    FormattedTextTextType formatedValue = (FormattedTextTextType)text.Items.FirstOrDefault(x => x is FormattedTextTextType);
                    if (formatedValue != null && !string.IsNullOrEmpty(formatedValue.Value))
                        rese.ChannelGuaranteeName = formatedValue.Value;
                }
            }

            try
            {
                if (channelGuarantee.GuaranteesAccepted != null)
                {
                    PaymentCardType paymentCard = null;
                    foreach (var guarantee in channelGuarantee.GuaranteesAccepted)
                    {
                        if (guarantee.Item != null)
                        {
                            paymentCard = guarantee.Item as PaymentCardType;
                            if (paymentCard != null && _hotel.CreditCardIntegrationType != EBookingCreditCardIntegrationType.None)
                            {
                                rese.CreditCardInformation = new CreditCardInformation();
                                rese.CreditCardInformation.ChannelCreditCardCode = paymentCard.CardCode;
                                rese.CreditCardInformation.CreditCardNumber = paymentCard.CardNumber;
                                rese.CreditCardInformation.CreditCardName = paymentCard.CardHolderName;
                                rese.CreditCardInformation.CreditCardCvc = paymentCard.SeriesCode;
                                rese.ChannelGuaranteeCode = "PaymentCard";

                                if (!string.IsNullOrEmpty(paymentCard.ExpireDate))
                                {
                                    try
                                    {
                                        // Expiry is read as MMYY after left-padding to four digits
                                        // and turned into the month's last day. Example: "125"
                                        // becomes "0125", month 1 and year 2000 + 25; the first of
                                        // that month plus one month minus one day lands on the
                                        // 31st. A value that does not parse leaves the expiry null
                                        // instead of failing the reservation.
                                        string fixCardExpiredate = paymentCard.ExpireDate.PadLeft(4, '0');
                                        int month = int.Parse(fixCardExpiredate.Substring(0, 2));
                                        int year = 2000 + int.Parse(fixCardExpiredate.Substring(2, 2));

                                        DateTime d = new DateTime(year, month, 1);
                                        d = d.AddMonths(1);
                                        d = d.AddDays(-1);
                                        rese.CreditCardInformation.CreditCardExpirationDate = d.Date;
                                    }
                                    catch (Exception)
                                    {
                                        rese.CreditCardInformation.CreditCardExpirationDate = null;
                                    }
                                }

                                // The first card found ends the search.
                                break;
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
        }

        /// <summary>
        /// Adds a service to the given list, looking it up by RPH in servicesList when no service
        /// object is passed. A missing service or a missing after-tax price fails with the code set
        /// on rese; failures come back through the out parameters instead of being thrown. The
        /// price is treated as the total for all days and split per day, and a rounding remainder
        /// goes to an extra one-day copy on the last day.
        /// </summary>
        private void AssociateReservationService(ChannelReservationInformation rese, List<ServiceInformation> reservationServiceList, Dictionary<string, ServiceInformation> servicesList, string serviceRPH, ServiceInformation service, out ChannelReservationInformation.EError error, out string errorMsg)
        {
            error = ChannelReservationInformation.EError.None;
            errorMsg = string.Empty;
            try
            {
                if (service == null)
                    servicesList.TryGetValue(serviceRPH, out service);

                if (service == null)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                    throw new Exception("Invalid RPH service");
                }

                if (!service.PriceAfterTax.HasValue)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                    rese.ErrorMsg = "Can´t obtain after tax service price";
                    throw new Exception("Can´t obtain after tax service price");
                }

                // An undated service is placed on the check-in date, and a DaysCount of 0, as left
                // by an unparsable duration, is raised to 1 before the division below.
                if (service.Date == DateTime.MinValue)
                {
                    service.Date = rese.CheckIn.Date;
                    if (service.DaysCount == 0)
                    {
                        service.DaysCount = 1;
                    }
                }

                // Example: 100.00 over 3 days rounds to 33.33 per day; 33.33 × 3 = 99.99 differs,
                // so the service keeps 2 days at 33.33 and a clone dated two days after the start
                // carries 100.00 − 66.66 = 33.34. The clone is added to the list before the
                // original.
                Decimal difference = service.PriceAfterTax.Value;
                Decimal totalServicePrice = decimal.Round(difference / service.DaysCount, 2);
                service.PriceAfterTax = totalServicePrice;
                if (service.DaysCount > 1 && (totalServicePrice * service.DaysCount) != difference)
                {
                    service.DaysCount = service.DaysCount - 1;
                    ServiceInformation service2 = service.Clone();
                    service2.Date = service.Date.AddDays(service.DaysCount);
                    service2.DaysCount = 1;
                    service2.PriceAfterTax = difference - (totalServicePrice * service.DaysCount);
                    reservationServiceList.Add(service2);
                }

                reservationServiceList.Add(service);
            }
            catch (Exception ex)
            {
                error = rese.ErrorCode;
                errorMsg = ex.Message;
            }
        }

        /// <summary>
        /// Picks a nightly price from a rate total, scaled down by 10 to the power of
        /// DecimalPlaces, or by 100 when DecimalPlaces is empty. Taken branch by branch, the
        /// after-tax amount is returned whenever it is specified and the before-tax amount
        /// otherwise. Example: AmountAfterTax 12345 with DecimalPlaces "2" returns 123.45.
        /// </summary>
        private decimal? GetRateAfterTax(TaxesValueType informedTaxes, TotalType priceInformation, decimal? roomStayAfterTax, decimal? roomStayBeforeTax)
        {
            decimal? ratePriceAfterTax = default(decimal?);

            double powValue = 1;
            // A non-numeric DecimalPlaces makes int.Parse throw, and the caller then fails the
            // reservation.
            int decimals = !string.IsNullOrEmpty(priceInformation.DecimalPlaces) ? int.Parse(priceInformation.DecimalPlaces) : 2;
            powValue = GetPowValue(!string.IsNullOrEmpty(priceInformation.DecimalPlaces) ? priceInformation.DecimalPlaces : 2.ToString());
            if (informedTaxes == TaxesValueType.TaxesNotIncluded && !priceInformation.AmountAfterTaxSpecified && priceInformation.AmountBeforeTaxSpecified)
                return priceInformation.AmountBeforeTax / (decimal)powValue;
            else if (informedTaxes == TaxesValueType.TaxesIncluded && priceInformation.AmountAfterTaxSpecified)
                return priceInformation.AmountAfterTax / (decimal)powValue;
            else if (priceInformation.AmountAfterTaxSpecified)
                return priceInformation.AmountAfterTax / (decimal)powValue;
            else
            {
                if (priceInformation.AmountBeforeTaxSpecified && roomStayAfterTax.HasValue && roomStayBeforeTax.HasValue)
                    ratePriceAfterTax = decimal.Round(((roomStayAfterTax.Value * (priceInformation.AmountBeforeTax / (decimal)powValue)) / roomStayBeforeTax.Value), decimals);

                if (priceInformation.AmountBeforeTaxSpecified)
                    return priceInformation.AmountBeforeTax / (decimal)powValue;

                // Reached only when neither amount is specified, so the result is null and the
                // caller's GetValueOrDefault prices the night at 0.
                return ratePriceAfterTax;
            }
        }

        /// <summary>
        /// Returns 10 to the power of the decimal-places text, the divisor that turns channel
        /// integer amounts into decimals: "2" gives 100, so 12345 becomes 123.45. An empty text
        /// gives 1, and so does text that fails to parse, because TryParse sets the count to 0 and
        /// 10^0 is 1.
        /// </summary>
        private double GetPowValue(string strDecimalPlaces)
        {
            double lnPowValue = 1;
            double decimalPlaces = 1;
            if (!string.IsNullOrEmpty(strDecimalPlaces))
            {
                double.TryParse(strDecimalPlaces, out decimalPlaces);
                lnPowValue = Math.Pow(10, decimalPlaces);
            }

            return lnPowValue;
        }

        /// <summary>
        /// Copies the booker onto the guest with DataUtils.ShadowCopy, then restores the guest's
        /// own given name and surname, so each guest keeps its name whatever the copy overwrote.
        /// The caller first sets the booker's GuestRPH to the guest's, so the guest's RPH stays the
        /// same after the copy.
        /// </summary>
        private void MergeBookerIntoCustomer(CustomerInformation customer, CustomerInformation booker)
        {
            string guestName = customer.GuestName;
            string guestLastName = customer.GuestLastName;
            DataUtils.ShadowCopy(customer, booker);
            customer.GuestName = guestName;
            customer.GuestLastName = guestLastName;
        }

        /// <summary>
        /// Works out whether prices are informed after tax, before tax or both, and checks that
        /// reservation, room-stay and rate totals agree. A total with exactly one amount fixes that
        /// type; one with both or neither counts as Both, which matches anything. The result is
        /// stored in GeneralPriceType and returned. Failures are not thrown to the caller: they
        /// come back as an error code and message, with ChannelReservationCheckPriceInformation
        /// when no specific code was set.
        /// </summary>
        private EPriceType CheckInformedPrices(HotelReservationType hotelReservation, out ChannelReservationInformation.EError error, out string errorDescription)
        {
            error = ChannelReservationInformation.EError.None;
            errorDescription = string.Empty;
            
            // GeneralPriceType is reset on each call, so the previous reservation's type does not
            // carry over.
            GeneralPriceType = EPriceType.Both;
            EPriceType priceType, roomstayPricetype;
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
                    // A missing reservation total is rejected, while a total with both or neither
                    // amount is accepted as Both.
                    error = ChannelReservationInformation.EError.ChannelReservationGeneralPriceNotInformed;
                    throw new Exception("Invalid reservation total price information");
                }

                priceType = EPriceType.Both;
                roomstayPricetype = EPriceType.Both;
                if (hotelReservation.RoomStays != null)
                {
                    // Only room stays with a rate list are checked here; stays without rates are
                    // skipped.
                    foreach (var roomStay in hotelReservation.RoomStays.Where(x => x.RoomRates != null && x.RoomRates.RoomRate != null))
                    {
                        priceType = EPriceType.Both;
                        if (roomStay.Total != null)
                        {
                            if (roomStay.Total.AmountAfterTaxSpecified && !roomStay.Total.AmountBeforeTaxSpecified)
                                priceType = EPriceType.AfterTax;
                            else if (!roomStay.Total.AmountAfterTaxSpecified && roomStay.Total.AmountBeforeTaxSpecified)
                                priceType = EPriceType.BeforeTax;
                        }
                        else
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationRoomStayPriceNotInformed;
                            throw new Exception("Invalid room stay total price information");
                        }

                        if (priceType != EPriceType.Both)
                        {
                            if (GeneralPriceType != EPriceType.Both)
                            {
                                if (priceType != GeneralPriceType)
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationsInvalidInformedTax;
                                    throw new Exception("General price not match with RoomStay price");
                                }
                            }
                        }

                        // Every rate detail must carry a total; one missing total fails the whole
                        // reservation.
                        if (roomStay.RoomRates.RoomRate.Any(x => x.Rates != null && x.Rates.Any(y => y.Total == null)))
                        {
                            error = ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax;
                            throw new Exception("Rate price tax informed not match with RoomStay tax informed");
                        }

                        foreach (var rate in roomStay.RoomRates.RoomRate.Where(x => x.Rates != null && x.Rates.Any(y => y.Total != null)))
                        {
                            foreach (var ratedetail in rate.Rates)
                            {
                                // GetRatePriceType writes its code into this same error variable
                                // before throwing on a total with no amount, so the catch below
                                // keeps ChannelReservationInvalidPriceInformation; a successful
                                // call sets it back to None.
                                if (ratedetail.Total != null)
                                    roomstayPricetype = GetRatePriceType(ratedetail.Total, out error);

                                if (roomstayPricetype != EPriceType.Both && priceType != EPriceType.Both && roomstayPricetype != priceType)
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax;
                                    throw new Exception("Rate price tax informed not match with RoomStay tax informed");
                                }
                            }
                        }

                        // A definite rate type overrides the room-stay type, and the result is
                        // checked again against the reservation type.
                        if (roomstayPricetype != EPriceType.Both)
                            priceType = roomstayPricetype;

                        if (priceType != EPriceType.Both)
                        {
                            if (GeneralPriceType != EPriceType.Both)
                            {
                                if (priceType != GeneralPriceType)
                                {
                                    error = ChannelReservationInformation.EError.ChannelReservationsRoomStayRateInvalidInformedTax;
                                    throw new Exception("General price not match with RoomStay/Rate price");
                                }
                            }
                        }
                    }
                    // After the loop the last checked room stay's definite type replaces the
                    // reservation type.
                    if (priceType != EPriceType.Both)
                        GeneralPriceType = priceType;
                }
            }
            catch (Exception ex)
            {
                if (error == ChannelReservationInformation.EError.None)
                    error = ChannelReservationInformation.EError.ChannelReservationCheckPriceInformation;
                errorDescription = ex.Message;
            }

            return GeneralPriceType;
        }

        /// <summary>
        /// Classifies one rate total: only after-tax gives AfterTax, only before-tax gives
        /// BeforeTax, both give Both, and neither throws after setting
        /// ChannelReservationInvalidPriceInformation.
        /// </summary>
        private EPriceType GetRatePriceType(TotalType totalType, out ChannelReservationInformation.EError error)
        {
            error = ChannelReservationInformation.EError.None;
            EPriceType priceType = EPriceType.Both;
            if (!totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified)
            {
                error = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                throw new Exception("RoomStay price not informed");
            }
            priceType = EPriceType.Both;
            if (totalType.AmountAfterTaxSpecified && !totalType.AmountBeforeTaxSpecified)
                priceType = EPriceType.AfterTax;
            else if (!totalType.AmountAfterTaxSpecified && totalType.AmountBeforeTaxSpecified)
                priceType = EPriceType.BeforeTax;

            return priceType;
        }


        /// <summary>
        /// Builds deposit payments from guarantee payments whose AmountPercent has a specified
        /// amount above zero; others are ignored, so the list may be empty. The type comes from the
        /// first formatted description text in upper case: containing "BOOKING VIRTUAL CREDIT CARD"
        /// gives VirtualCreditCard, "BANKTRANSFER" gives BankTransfer, anything else leaves it
        /// unset. Amounts are scaled by GetPowValue, so 5000 with DecimalPlaces "2" is 50.00. Any
        /// exception returns null with the error code below.
        /// </summary>
        protected virtual List<ReservationPayment> BuildReservationPayments(RequiredPaymentsTypeGuaranteePayment[] depositPayments, out ChannelReservationInformation.EError paymentError)
        {
            double powValue = 1;
            paymentError = ChannelReservationInformation.EError.None;
            ReservationPayment payment = null;
            List<ReservationPayment> paymentList = new List<ReservationPayment>();
            try
            {
                if (depositPayments != null && depositPayments.Any(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > (decimal)0))
                {
                    foreach (RequiredPaymentsTypeGuaranteePayment pay in depositPayments.Where(x => x.AmountPercent != null && x.AmountPercent.AmountSpecified && x.AmountPercent.Amount > (decimal)0))
                    {
                        payment = new ReservationPayment();
                        paymentList.Add(payment);

                        if (pay.Description != null && pay.Description.Any(x => x.Items != null && x.Items.Any(y => y is FormattedTextTextType)))
                        {
                            FormattedTextTextType paymentType = (FormattedTextTextType)pay.Description.FirstOrDefault(x => x.Items != null && x.Items.Any(y => y is FormattedTextTextType)).Items.FirstOrDefault(x => x is FormattedTextTextType);
                            if (paymentType != null && !string.IsNullOrEmpty(paymentType.Value))
                            {
                                if(paymentType.Value.ToUpper().IndexOf("BOOKING VIRTUAL CREDIT CARD") >= 0)
                                    payment.ChannelPaymentType = "VirtualCreditCard";
                                else if (paymentType.Value.ToUpper().IndexOf("BANKTRANSFER") >= 0)
                                    payment.ChannelPaymentType = "BankTransfer";
                            }
                        }
                        powValue = GetPowValue(pay.AmountPercent.DecimalPlaces);
                        payment.PaymentValue = pay.AmountPercent.Amount / (decimal)powValue;
                        payment.ChannelCurrency = pay.AmountPercent.Currency;
                    }
                }
            }
            catch (Exception)
            {
                paymentError = ChannelReservationInformation.EError.ChannelReservationInvalidServiceInformation;
                paymentList = null;
            }

            return paymentList;            
        }

        /// <summary>
        /// Copies the affiliation's number, type and name into a CompanyInformation; an exception
        /// returns null.
        /// </summary>
        protected CompanyInformation BuildCompanyInformation(AffiliationType affiliationInfo, out ChannelReservationInformation.EError guestError)
        {
            CompanyInformation companyInfo = new CompanyInformation();
            guestError = ChannelReservationInformation.EError.None;
            try
            {
                companyInfo.Code = affiliationInfo.number;
                companyInfo.CodeContext = affiliationInfo.type;
                companyInfo.Name = affiliationInfo.name;
            }
            catch (Exception)
            {
                companyInfo = null;
            }

            return companyInfo;
        }

        /// <summary>
        /// Converts one channel reservation into one entry per room. A template entry gathers
        /// reservation-wide data (number, guests, services, payments, comments, totals); each room
        /// stay and room type then gets a clone with its own guests, nightly prices and services.
        /// Nightly prices are reconciled with each room-stay total and the grand total with the
        /// reservation total. A failure replaces the result with the single template entry carrying
        /// the error code and message.
        /// </summary>
        private List<ChannelReservationInformation> CreateChannelReservationInformation(HotelReservationType hotelReservation)
        {
            double powValue = 1;
            int decimalPlaces = 2;
            Dictionary<string, BuildRateInformation> dicRoomStayReservation = null;
            List<ChannelReservationInformation> reseList = new List<ChannelReservationInformation>();
            List<ChannelReservationInformation> reservationsByRoomType = null;
            ChannelReservationInformation rese = new ChannelReservationInformation(Hotel);
            rese.ErrorCode = ChannelReservationInformation.EError.None;
            rese.ChannelHotelCode = this.Hotel.ChannelHotelCode;
            rese.ChannelHotelName = this.Hotel.ChannelHotelName;
            BuildRateInformation buildRate = null;
            List<ReservationPayment> generalDepositPayments = null;
            ChannelReservationInformation.EError paymentError = ChannelReservationInformation.EError.None;

            try
            {
                string customerRPH = string.Empty;
                rese.DateUpdate = DateTimeNow;
                
                //Obtain reservation number
                if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.HotelReservationIDs != null)
                {
                    // The first ID with a value becomes the channel reservation number, together
                    // with its date when specified.
                    foreach (HotelReservationIDsTypeHotelReservationID resId in hotelReservation.ResGlobalInfo.HotelReservationIDs)
                    {
                        if (!string.IsNullOrEmpty(resId.ResID_Value))
                        {
                            if (resId.ResID_DateSpecified)
                                rese.ChannelReseDateTime = resId.ResID_Date;

                            rese.ChannelReseCode = resId.ResID_Value;
                            break;
                        }
                    }
                }

                if (String.IsNullOrEmpty(rese.ChannelReseCode))
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidReservationCode;
                    throw new Exception("Invalid channel reservation code");
                }

                ChannelReservationInformation.EError error = ChannelReservationInformation.EError.None;
                string errorDescription = string.Empty;

                // When any room stay lacks a total, the hotel setting decides: NotifyError fails
                // the reservation, otherwise conversion goes on with a comment and a warning
                // noting that prices were not informed.
                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Any(x => x.Total == null))
                {
                    if (_hotel.ActionWhenNoPricesInformed == EActionWhenNoPricesInformed.NotifyError)
                    {
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationRoomStayPriceNotInformed;
                        errorDescription = "Invalid room stay total price information";
                        rese.ErrorMsg = errorDescription;
                        throw new Exception(errorDescription);
                    }

                    rese.AddNoPricesComments("Reservation prices not informed by channel");
                    rese.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.ReservationPricesNotInformedByChannel });
                }

                //Get price calculation tax type
                EPriceType informedTaxes = CheckInformedPrices(hotelReservation, out error, out errorDescription);

                VerifyCheckInformedPricesResponse(rese, error, informedTaxes);

                Dictionary<string, CustomerInformation> guestDictionary = new Dictionary<string, CustomerInformation>();
                CustomerInformation guestInfo = null;
                ChannelReservationInformation.EError guestError = ChannelReservationInformation.EError.None;
                ChannelReservationInformation.EError customerError = ChannelReservationInformation.EError.None;
                // Guests are read only when ResGuests exists; without them each room stay later
                // fails, either on an unknown guest RPH or for lack of guest information.
                if (hotelReservation.ResGuests != null)
                {
                    //Get Booker Information
                    CustomerInformation bookerInformation = null;
                    if (hotelReservation.ResGlobalInfo != null && hotelReservation.ResGlobalInfo.Profiles != null)
                    {
                        // A booker that fails its name check is dropped without failing the
                        // reservation, and guests are then used without booker data.
                        bookerInformation = BuildBookerInformation(hotelReservation.ResGlobalInfo.Profiles, out customerError);
                        if (customerError != ChannelReservationInformation.EError.None)
                            bookerInformation = null;
                    }

                    int guestId = 1;
                    foreach (ResGuestType resGuest in hotelReservation.ResGuests)
                    {
                        guestInfo = BuildGuestInformation(resGuest, out guestError);
                        if (guestError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = guestError;
                            throw new Exception("Invalid guest information");
                        }

                        if (bookerInformation != null)
                        {
                            bookerInformation.GuestRPH = guestInfo.GuestRPH;
                            MergeBookerIntoCustomer(guestInfo, bookerInformation);
                        }

                        // Guests are keyed by RPH or, when it is empty, by their 1-based position.
                        // Example: a first guest without RPH gets key "1", and a second guest with
                        // RPH "1" collides, so Dictionary.Add throws and the reservation fails
                        // with ChannelReservationInvalidGuestRPH.
                        customerRPH = !string.IsNullOrEmpty(guestInfo.GuestRPH) ? guestInfo.GuestRPH : guestId.ToString();
                        try
                        {
                            guestDictionary.Add(customerRPH, guestInfo);
                        }
                        catch (Exception guestEx)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                            rese.ErrorMsg = guestEx.Message;
                            throw guestEx;
                        }

                        guestId++;
                    }
                }


                Dictionary<string, ServiceInformation> serviceDictionary = new Dictionary<string, ServiceInformation>();
                ServiceInformation serviceInfo = null;
                ChannelReservationInformation.EError serviceError = ChannelReservationInformation.EError.None;
                // Services are keyed the same way as guests, leaving out those whose ID equals
                // GENIUSFREEBIES; each must build and carry a price, or the reservation fails.
                if (hotelReservation.Services != null && hotelReservation.Services.Service != null && hotelReservation.Services.Service.Any(x => x.ID != GENIUSFREEBIES))
                {
                    int serviceId = 1;
                    foreach (ServiceType service in hotelReservation.Services.Service.Where(x => x.ID != GENIUSFREEBIES))
                    {
                        serviceInfo = BuildService(service, out serviceError);
                        if (serviceError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = serviceError;
                            throw new Exception("Invalid service information");
                        }
                        if (!serviceInfo.PriceAfterTax.HasValue && !serviceInfo.PriceBeforeTax.HasValue)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServicePrice;
                            throw new Exception("Invalid service price");
                        }

                        customerRPH = !string.IsNullOrEmpty(serviceInfo.RPH) ? serviceInfo.RPH : serviceId.ToString();
                        try
                        {
                            serviceDictionary.Add(customerRPH, serviceInfo);
                        }
                        catch (Exception guestEx)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidServiceRPH;
                            rese.ErrorMsg = guestEx.Message;
                            throw guestEx;
                        }

                        serviceId++;
                    }
                }

                // Services with ID GENIUSFREEBIES contribute only their special requests, added to
                // the template entry with the request name as code and the first formatted text as
                // name.
                if (hotelReservation.Services != null && hotelReservation.Services.Service != null && hotelReservation.Services.Service.Any(x => x.ID == GENIUSFREEBIES && x.ServiceDetails != null && x.ServiceDetails.SpecialRequests != null && x.ServiceDetails.SpecialRequests.Any()))
                {
                    foreach (ServiceType service in hotelReservation.Services.Service.Where(x => x.ID == GENIUSFREEBIES && x.ServiceDetails != null && x.ServiceDetails.SpecialRequests != null && x.ServiceDetails.SpecialRequests.Any()))
                    {
                        foreach (SpecialRequestTypeSpecialRequest reqNew in service.ServiceDetails.SpecialRequests)
                        {
                            SpecialRequestInformation request = new SpecialRequestInformation();
                            request.ChannelRequestCode = reqNew.Name;
                            request.ChannelRequestName = ((FormattedTextTextType)reqNew.Items.FirstOrDefault(x => x is FormattedTextTextType)).Value;
                            rese.SpecialRequests.Add(request);
                        }
                    }
                }

                // Company data comes from the first BookerType extension that has affiliations,
                // using its first affiliation.
                if (hotelReservation.TPA_Extensions != null && hotelReservation.TPA_Extensions.Items != null && hotelReservation.TPA_Extensions.Items.Any(x => x is BookerType))
                {
                    BookerType booker = (BookerType)hotelReservation.TPA_Extensions.Items.FirstOrDefault(x => x is BookerType && ((BookerType)x).affiliations != null && ((BookerType)x).affiliations.Any());
                    if (booker != null)
                    {
                        ChannelReservationInformation.EError companyError = ChannelReservationInformation.EError.None;
                        CompanyInformation companyInfo = BuildCompanyInformation(booker.affiliations.First(), out companyError);
                        if (companyError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = companyError;
                            throw new Exception("Invalid company information");
                        }

                        rese.ChannelCompany = companyInfo;
                    }
                }

                // The type follows the runtime type: items from a modification message are
                // HotelResModifyTypeHotelResModify and become Modified. The channel-informed type
                // is kept separately from ChannelReseType.
                rese.ChannelReseType = EReseType.New;
                if (hotelReservation is HotelResModifyTypeHotelResModify)
                    rese.ChannelReseType = EReseType.Modified;
                rese.ChannelReseTypeInformedByChannel = rese.ChannelReseType;

                if (hotelReservation.ResGlobalInfo != null)
                {
                    try
                    {
                        // The reservation total follows rese.InformedTaxes: before-tax when taxes
                        // are not included, after-tax when included, otherwise after-tax if
                        // specified and before-tax if not. It is compared at the end with the sum
                        // of nightly prices and services.
                        if (hotelReservation.ResGlobalInfo.Total != null)
                        {
                            powValue = GetPowValue(hotelReservation.ResGlobalInfo.Total.DecimalPlaces);
                            if (rese.InformedTaxes == TaxesValueType.TaxesNotIncluded)
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax / (decimal)powValue;
                            else if (rese.InformedTaxes == TaxesValueType.TaxesIncluded)
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax / (decimal)powValue;
                            else if (hotelReservation.ResGlobalInfo.Total.AmountAfterTaxSpecified)
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountAfterTax / (decimal)powValue;
                            else
                                rese.ChannelGroupTotalPriceAfterTax = hotelReservation.ResGlobalInfo.Total.AmountBeforeTax / (decimal)powValue;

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

                    FormattedTextTextType formatedValue = null;
                    // All formatted texts of all comments are appended, each preceded by a space.
                    if (hotelReservation.ResGlobalInfo.Comments != null)
                    {
                        foreach (CommentTypeComment commReservation in hotelReservation.ResGlobalInfo.Comments)
                            if (commReservation.Items != null)
                            {
                                foreach (object obj in commReservation.Items)
                                {
                                    formatedValue = obj as FormattedTextTextType;
                                    if (formatedValue != null)
                                        rese.Comments = rese.Comments + " " + formatedValue.Value;
                                }
                            }
                    }

                    if (hotelReservation.ResGlobalInfo.Guarantee != null)
                    {
                        GetGuaranteeInformation(hotelReservation.ResGlobalInfo.Guarantee, rese);
                    }

                    // Reservation-level deposits are built once here and later attached to the
                    // first room entry only.
                    if (hotelReservation.ResGlobalInfo.DepositPayments != null && hotelReservation.ResGlobalInfo.DepositPayments.Any())
                    {
                        generalDepositPayments = BuildReservationPayments(hotelReservation.ResGlobalInfo.DepositPayments, out paymentError);
                        if (paymentError != ChannelReservationInformation.EError.None)
                        {
                            rese.ErrorCode = paymentError;
                            throw new Exception("Invalid payment information");
                        }
                    }
                }

                if (hotelReservation.RoomStays != null && hotelReservation.RoomStays.Length > 0)
                {
                    // Per room stay, fixPrice tracks how much of the stay total is not yet
                    // accounted for by nightly prices and services; calculateRoomStayPrice
                    // accumulates the grand total across all room stays and
                    // calculateRoomServicePrice the current stay's services.
                    bool servicesAdded = false;
                    decimal? roomPriceAfterTax = null;
                    decimal fixPrice = 0;
                    decimal? roomPriceBeforeTax = null;
                    decimal calculateRoomStayPrice = 0;
                    decimal calculateRoomPrice = 0;
                    decimal calculateRoomServicePrice = 0;
                    foreach (RoomStaysTypeRoomStay roomStay in hotelReservation.RoomStays)
                    {
                        servicesAdded = false;
                        roomPriceAfterTax = null;
                        roomPriceBeforeTax = null;
                        reservationsByRoomType = new List<ChannelReservationInformation>();
                        // Both stay amounts are kept when present and are also passed to
                        // GetRateAfterTax; the stay's currency overwrites the template's currency.
                        if (roomStay.Total != null)
                        {
                            if (roomStay.Total.AmountBeforeTaxSpecified)
                            {
                                powValue = GetPowValue(roomStay.Total.DecimalPlaces);
                                roomPriceBeforeTax = roomStay.Total.AmountBeforeTax / (decimal)powValue;
                            }

                            if (roomStay.Total.AmountAfterTaxSpecified)
                            {
                                powValue = GetPowValue(roomStay.Total.DecimalPlaces);
                                roomPriceAfterTax = roomStay.Total.AmountAfterTax / (decimal)powValue;
                            }

                            rese.ChannelGroupCurrencyCode = roomStay.Total.CurrencyCode;
                            rese.ChannelCurrencyCode = rese.ChannelGroupCurrencyCode;
                        }

                        // The stay total is chosen by the same rule as the reservation total, with
                        // an absent amount counting as 0.
                        if (rese.InformedTaxes == TaxesValueType.TaxesNotIncluded)
                            fixPrice = roomPriceBeforeTax.GetValueOrDefault();
                        else if (rese.InformedTaxes == TaxesValueType.TaxesIncluded)
                            fixPrice = roomPriceAfterTax.GetValueOrDefault();
                        else if (roomPriceAfterTax.HasValue)
                            fixPrice= roomPriceAfterTax.GetValueOrDefault();
                        else
                            fixPrice = roomPriceBeforeTax.GetValueOrDefault();

                        calculateRoomPrice = fixPrice;
                        calculateRoomServicePrice = 0;

                        // "-1" marks a room entry not yet numbered; numbers are assigned as
                        // entries are added to the list.
                        rese.ChannelRoomReseCode = "-1";

                        //Get CustomerInformation (primaryCustomer, customers)
                        ChannelReservationInformation reservationByRoomType = rese.CloneChannelReservationInformation();
                        reservationByRoomType.Customers = new List<CustomerInformation>();
                        if (roomStay.ResGuestRPHs != null && roomStay.ResGuestRPHs.ResGuestRPH != null && roomStay.ResGuestRPHs.ResGuestRPH.Length > 0)
                        {
                            //Get customer information from the ResGuestRPH nodes
                            foreach (var guest in roomStay.ResGuestRPHs.ResGuestRPH)
                            {
                                CustomerInformation customerInformation = null;
                                guestDictionary.TryGetValue(guest.RPH, out customerInformation);
                                if (customerInformation == null)
                                {
                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestRPH;
                                    throw new Exception("Invalid guest RPH");
                                }

                                reservationByRoomType.Customers.Add(customerInformation);
                                if (customerInformation.PrimaryIndicator && reservationByRoomType.PrimaryCustomer == null)
                                    reservationByRoomType.PrimaryCustomer = customerInformation;
                            }
                        }
                        else
                        {
                            //If no RPH node, get all the ResGuest nodes
                            reservationByRoomType.Customers.AddRange(guestDictionary.Values);
                        }

                        // Without a flagged primary guest, the first customer is used.
                        if (reservationByRoomType.PrimaryCustomer == null && reservationByRoomType.Customers.Count > 0)
                            reservationByRoomType.PrimaryCustomer = reservationByRoomType.Customers[0];

                        if (reservationByRoomType.Customers.Count < 1)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationNoGuestInformation;
                            throw new Exception("No guest information");
                        }

                        // Only requests with a name and a formatted text are kept; others are
                        // skipped without error.
                        if (roomStay.SpecialRequests != null && roomStay.SpecialRequests.Length > 0)
                        {
                            foreach (SpecialRequestTypeSpecialRequest req in roomStay.SpecialRequests.Where(x => (!string.IsNullOrEmpty(x.Name) && x.Items != null && x.Items.FirstOrDefault(j => j is FormattedTextTextType) != null)))
                            {
                                SpecialRequestInformation request = new SpecialRequestInformation();
                                request.ChannelRequestCode = req.Name;
                                request.ChannelRequestName = ((FormattedTextTextType)req.Items.FirstOrDefault(x => x is FormattedTextTextType)).Value;
                                reservationByRoomType.SpecialRequests.Add(request);
                            }
                        }
                        try
                        {
                            // Counts are summed per AgeQualifyingCode. Example: two entries with
                            // the same code and counts "1" and "2" give 3. A count that int.Parse
                            // rejects fails the reservation with
                            // ChannelReservationInvalidGuestCountInformation.
                            if (roomStay.GuestCounts != null && roomStay.GuestCounts.GuestCount != null)
                            {
                                foreach (var guest in roomStay.GuestCounts.GuestCount)
                                {
                                    if (reservationByRoomType.GuestCount.ContainsKey(guest.AgeQualifyingCode))
                                    {
                                        int pax = reservationByRoomType.GuestCount[guest.AgeQualifyingCode];
                                        reservationByRoomType.GuestCount[guest.AgeQualifyingCode] = pax + int.Parse(guest.Count);
                                    }
                                    else
                                        reservationByRoomType.GuestCount.Add(guest.AgeQualifyingCode, int.Parse(guest.Count));
                                }
                            }
                        }
                        catch (Exception gcEx)
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidGuestCountInformation;
                            rese.ErrorMsg = gcEx.Message;
                            throw gcEx;
                        }

                        dicRoomStayReservation = new Dictionary<string, BuildRateInformation>();
                        if (roomStay.RoomTypes != null)
                        {
                            // Each room type gets its own clone keyed by RoomTypeCode with a room
                            // count of 1; a repeated code makes Dictionary.Add throw and fails the
                            // reservation, and a missing RoomTypes element fails it with
                            // ChannelInvalidRoomTypeInformation.
                            foreach (RoomTypeType roomType in roomStay.RoomTypes)
                            {
                                ChannelReservationInformation reservationByRoomTypeAux = reservationByRoomType.CloneChannelReservationInformation();
                                if (!string.IsNullOrEmpty(roomType.InvBlockCode))
                                {
                                    // An InvBlockCode marks a group reservation in the entry's
                                    // comments.
                                    reservationByRoomTypeAux.Comments += "Group reservation: " + roomType.InvBlockCode + " " + reservationByRoomTypeAux.Comments;
                                }
                                if (roomType.RoomDescription != null && !string.IsNullOrEmpty(roomType.RoomDescription.Name))
                                    reservationByRoomTypeAux.ChannelRoomTypeName = roomType.RoomDescription.Name;
                                reservationByRoomTypeAux.ChannelRoomTypeCode = roomType.RoomTypeCode;
                                buildRate = new BuildRateInformation();
                                buildRate.Rese = reservationByRoomTypeAux;
                                buildRate.RoomCount = 1;
                                dicRoomStayReservation.Add(roomType.RoomTypeCode, buildRate);
                            }
                        }
                        else
                        {
                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomTypeInformation;
                            rese.ErrorMsg = "RoomStay/RoomType tag not found";
                            throw new Exception("RoomStay/RoomType tag not found");
                        }

                        //Get rates information
                        if (roomStay.RoomRates != null)
                        {
                            if (roomStay.RoomRates.RoomRate != null && roomStay.RoomRates.RoomRate.Length > 0)
                            {
                                // Every rate of the stay is attached to the room type that
                                // Keys.First() returns; with one room type per stay this is that
                                // type.
                                foreach (var rate in roomStay.RoomRates.RoomRate)
                                {
                                    buildRate = null;
                                    if (dicRoomStayReservation.Count > 0)
                                        buildRate = dicRoomStayReservation[dicRoomStayReservation.Keys.First()];

                                    if (buildRate == null)
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        throw new Exception("Invalid room rate data");
                                    }

                                    if (string.IsNullOrEmpty(rate.RatePlanCode))
                                    {
                                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRatePlanInformation;
                                        throw new Exception("Invalid rate plan information");
                                    }

                                    RatesInformation rateInformation = null;
                                    // Rates are grouped by plan code; repeated plan codes share
                                    // one RatesInformation and add their prices to it.
                                    buildRate.Rese.Rates.TryGetValue(rate.RatePlanCode, out rateInformation);
                                    if (rateInformation == null)
                                    {
                                        rateInformation = new RatesInformation();
                                        buildRate.Rese.Rates.Add(rate.RatePlanCode, rateInformation);
                                        rateInformation.ChannelRatePlanCode = rate.RatePlanCode;
                                    }

                                    foreach (RateTypeRate price in rate.Rates)
                                    {
                                        DateTime effectiveDate;
                                        DateTime effectiveDateMin;
                                        DateTime expireDate;
                                        DateTime expireDateMax;
                                        try
                                        {
                                            // All four dates come from the RoomRate's
                                            // EffectiveDate, so each rate entry prices exactly one
                                            // night and the loop below runs once. MinDate and
                                            // MaxDate widen to cover every night seen. Example:
                                            // rates on the 1st, 2nd and 3rd give MinDate the 1st
                                            // and MaxDate the 3rd.
                                            effectiveDateMin = rate.EffectiveDate.Date;
                                            expireDateMax = rate.EffectiveDate.Date;
                                            effectiveDate = rate.EffectiveDate.Date;
                                            expireDate = rate.EffectiveDate.Date;
                                        }
                                        catch (Exception dateEx)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                            rese.ErrorMsg = dateEx.Message;
                                            throw dateEx;
                                        }

                                        if (effectiveDateMin.Date < buildRate.MinDate)
                                            buildRate.MinDate = effectiveDateMin;
                                        if (expireDateMax.Date > buildRate.MaxDate)
                                            buildRate.MaxDate = expireDateMax;

                                        if (expireDate < effectiveDate)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidRateDate;
                                            throw new Exception("Invalid rate date");
                                        }

                                        decimal? calculatePrice = null;
                                        try
                                        {
                                            try
                                            {
                                                if (price.Total != null)
                                                    calculatePrice = GetRateAfterTax(rese.InformedTaxes, price.Total, roomPriceAfterTax, roomPriceBeforeTax);
                                            }
                                            catch(Exception ex)
                                            {
                                                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                                                {
                                                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                                    rese.ErrorMsg = ex.Message;
                                                }
                                                throw ex;
                                            }

                                            // Each night can be priced only once per room type: a
                                            // second price for the same date makes
                                            // ChannelRoomPriceDate.Add throw, which fails the
                                            // reservation with ChannelReservationsInvalidData. A
                                            // rate detail whose Total is null contributes 0.
                                            for (DateTime bookingDate = effectiveDate; bookingDate <= expireDate; bookingDate = bookingDate.AddDays(1))
                                            {
                                                buildRate.Rese.ChannelRoomPriceDate.Add(bookingDate, calculatePrice.GetValueOrDefault());
                                                buildRate.Rese.ResePriceValue += calculatePrice.GetValueOrDefault();
                                            }
                                        }
                                        catch (Exception evField)
                                        {
                                            rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                            rese.ErrorMsg = evField.Message;
                                            throw evField;
                                        }

                                        // The plan keeps its own dated price list next to the
                                        // per-night map of the entry.
                                        PriceDate priceDate = new PriceDate();
                                        priceDate.FromDate = effectiveDate;
                                        priceDate.ToDate = expireDate;
                                        priceDate.Price = calculatePrice.GetValueOrDefault();
                                        rateInformation.Prices.Add(priceDate);
                                    }
                                }
                            }
                            else
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                throw new Exception("Invalid room rate data");
                            }
                        }

                        foreach (var keyValue in dicRoomStayReservation)
                        {
                            // Check-out is the day after the last priced night, and the number of
                            // nights must equal the number of priced dates. Example: nights priced
                            // on the 1st and 3rd give check-in the 1st, check-out the 4th and 3
                            // days, but only 2 priced dates, so the reservation fails.
                            keyValue.Value.Rese.CheckIn = keyValue.Value.MinDate;
                            keyValue.Value.Rese.CheckOut = keyValue.Value.MaxDate.AddDays(1);

                            int days = keyValue.Value.Rese.CheckOut.Date.Equals(keyValue.Value.Rese.CheckIn.Date) ? 1 : (keyValue.Value.Rese.CheckOut.Date - keyValue.Value.Rese.CheckIn.Date).Days;
                            if (days != keyValue.Value.Rese.ChannelRoomPriceDate.Count)
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                                throw new Exception("Invalid room rate data");
                            }

                            //Create a reservation for rooms
                            for (int roomTypeCount = 0; roomTypeCount < keyValue.Value.RoomCount; roomTypeCount++)
                            {
                                ChannelReservationInformation channelRes = keyValue.Value.Rese.CloneChannelReservationInformation();

                                //Add services Information
                                if (!servicesAdded && roomStay.ServiceRPHs != null)
                                {
                                    foreach (ServiceRPHsTypeServiceRPH serviceReservation in roomStay.ServiceRPHs)
                                    {
                                        ChannelReservationInformation.EError serviceError2 = ChannelReservationInformation.EError.None;
                                        string errorMsg = string.Empty;
                                        AssociateReservationService(channelRes, channelRes.Services, serviceDictionary, serviceReservation.RPH, null, out serviceError2, out errorMsg);
                                        if (serviceError2 != ChannelReservationInformation.EError.None)
                                        {
                                            rese.ErrorCode = serviceError2;
                                            rese.ErrorMsg = channelRes.ErrorMsg;
                                            throw new Exception(errorMsg);
                                        }
                                        else
                                            serviceDictionary.Remove(serviceReservation.RPH);
                                    }
                                    servicesAdded = true;
                                }

                                // Services and the entry's nightly total are subtracted from
                                // fixPrice and added to the running totals, so the stay total is
                                // compared with nights plus services. Example: stay total 250 with
                                // services 50 and nights 100 + 100 leaves fixPrice 0.
                                foreach (ServiceInformation auxService in channelRes.Services)
                                {
                                    fixPrice -= auxService.PriceAfterTax.GetValueOrDefault() * auxService.DaysCount;
                                    calculateRoomServicePrice += auxService.PriceAfterTax.GetValueOrDefault() * auxService.DaysCount;
                                    calculateRoomStayPrice += (auxService.PriceAfterTax.GetValueOrDefault() * auxService.DaysCount);
                                }
                                fixPrice -= channelRes.ResePriceValue;
                                calculateRoomStayPrice += channelRes.ResePriceValue;
                                // Room entries are numbered "1", "2", ... across the whole
                                // reservation in the order they are created.
                                channelRes.ChannelRoomReseCode = (reseList.Count + 1).ToString();
                                reseList.Add(channelRes);
                                reservationsByRoomType.Add(channelRes);
                            }
                        }

                        ChannelReservationInformation lastRoomStayRes = null;
                        // A leftover of at most 0.01 either way is absorbed into the last night of
                        // the stay's last room entry. Example: stay total 200.00 with nights 66.67
                        // × 3 = 200.01 leaves −0.01, passed to AdjustLastDayOfReservation, and the
                        // grand total moves by the same −0.01.
                        if (fixPrice != 0)
                        {
                            Dictionary<DateTime, decimal> dicFixDic = null;
                            if (Math.Abs(fixPrice) <= .01M)
                            {
                                lastRoomStayRes = reservationsByRoomType[reservationsByRoomType.Count - 1];
                                AdjustLastDayOfReservation(lastRoomStayRes, fixPrice);

                                lastRoomStayRes.AddDailyAdjustComments("Prices adjusted by integration service");
                                lastRoomStayRes.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                calculateRoomStayPrice += fixPrice;
                            }
                            else if (_hotel.ActionWhenPriceReservationError == EActionWhenPriceError.DistributeDifference && calculateRoomPrice != decimal.Zero)
                            {
                                decimal totalFixPrice = 0;
                                // Sums over all room entries of the stay: their informed nightly
                                // total and their number of nights.
                                decimal roomStayRateTotal = reservationsByRoomType.Sum(x => x.ResePriceValue);
                                int roomStayDays = reservationsByRoomType.Sum(x => x.ChannelRoomPriceDate.Count);

                                foreach (ChannelReservationInformation roomTypeReservation in reservationsByRoomType)
                                {
                                    dicFixDic = new Dictionary<DateTime, decimal>();
                                    decimal rateTotal = roomTypeReservation.ResePriceValue;
                                    // Each entry's nightly map and total are rebuilt from the
                                    // redistributed prices.
                                    roomTypeReservation.ResePriceValue = 0;
                                    foreach (KeyValuePair<DateTime, decimal> keyValue in roomTypeReservation.ChannelRoomPriceDate)
                                    {
                                        decimal fixCalculatePrice = 0;
                                        // Each night gets its share of the room-stay price in
                                        // proportion to its informed rate. Example: total 300 with
                                        // nights at 90, 90 and 90 gives 300 × 90 / 270 = 100 each.
                                        // When all rates are 0, the price is divided equally by
                                        // the number of nights of all rooms.
                                        if (roomStayRateTotal == 0)
                                            fixCalculatePrice = decimal.Round(calculateRoomPrice / roomStayDays, decimalPlaces);
                                        else
                                            fixCalculatePrice = decimal.Round(calculateRoomPrice * keyValue.Value / roomStayRateTotal, decimalPlaces);
                                        totalFixPrice += fixCalculatePrice;

                                        dicFixDic.Add(keyValue.Key, fixCalculatePrice);
                                        roomTypeReservation.ResePriceValue += fixCalculatePrice;
                                        // The grand total moves by the difference between each
                                        // night's new and informed price.
                                        fixCalculatePrice = fixCalculatePrice - keyValue.Value;
                                        calculateRoomStayPrice += fixCalculatePrice;


                                    }
                                    roomTypeReservation.ChannelRoomPriceDate = dicFixDic;
                                    roomTypeReservation.AddDailyAdjustComments("Prices adjusted by integration service");
                                    roomTypeReservation.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                }

                                // Rounding can leave a remainder, which goes to the last night of
                                // the stay's last room entry. Example: 100.00 over three equal
                                // nights gives 33.33 each and 99.99 in total, so with no services
                                // 0.01 is added to the last night.
                                if (totalFixPrice + calculateRoomServicePrice != calculateRoomPrice)
                                {
                                    fixPrice = calculateRoomPrice - (totalFixPrice + calculateRoomServicePrice);
                                    lastRoomStayRes = reservationsByRoomType[reservationsByRoomType.Count - 1];
                                    AdjustLastDayOfReservation(lastRoomStayRes, fixPrice);
                                    lastRoomStayRes.AddDailyAdjustComments("Prices adjusted by integration service");
                                    lastRoomStayRes.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.DailyPricesAdjustedByIntegrationService });
                                    calculateRoomStayPrice += fixPrice;
                                }
                            }
                            else
                            {
                                rese.ErrorCode = ChannelReservationInformation.EError.ChannelInvalidRoomStayPriceInformation;
                                throw new Exception("Invalid room stay total price information");
                            }
                        }
                    }

                    // Deposits belong to the reservation as a whole and are attached to the first
                    // room entry only.
                    if (generalDepositPayments != null && generalDepositPayments.Any())
                    {
                        reseList[0].GeneralReservationPayments = generalDepositPayments;
                    }

                    // Services still in the dictionary were not referenced by any room stay; they
                    // go to the first room entry's GeneralServices, and their full price counts
                    // toward the grand total.
                    if (serviceDictionary.Count > 0)
                    {
                        ChannelReservationInformation.EError serviceError2 = ChannelReservationInformation.EError.None;
                        string errorMsg = string.Empty;
                        foreach (ServiceInformation serviceFix in serviceDictionary.Values)
                        {
                            calculateRoomStayPrice += (serviceFix.PriceAfterTax.GetValueOrDefault());
                            AssociateReservationService(reseList[0], reseList[0].GeneralServices, serviceDictionary, null, serviceFix, out serviceError2, out errorMsg);
                            if (serviceError2 != ChannelReservationInformation.EError.None)
                            {
                                rese.ErrorCode = serviceError2;
                                rese.ErrorMsg = reseList[0].ErrorMsg;
                                throw new Exception(errorMsg);
                            }
                        }
                    }

                    // The grand total of nightly prices and services is compared with the channel
                    // total; with NotifyError configured a mismatch fails the reservation,
                    // otherwise every entry gets the calculated total plus a warning and comment
                    // when the two differ.
                    if (rese.ChannelGroupTotalPriceAfterTax != calculateRoomStayPrice && _hotel.ActionWhenReservationTotalPriceError == EActionWhenTotalPriceError.NotifyError)
                    {
                        //Total price does not match with daily prices information
                        rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidPriceInformation;
                        rese.ErrorMsg = "Invalid total price information";
                        throw new Exception("Invalid total price information");
                    }

                    foreach (ChannelReservationInformation resAux in reseList)
                    {
                        resAux.ChannelGroupTotalPriceAfterTax = calculateRoomStayPrice; //Total price after tax with all services

                        if (rese.ChannelGroupTotalPriceAfterTax != calculateRoomStayPrice)
                        {
                            resAux.AddWarning(new IntegrationWarning() { Code = ChannelReservationInformation.EError.TotalPriceAdjustedByIntegrationService });
                            resAux.AddTotalAdjustComments("Total price adjusted by integration service ");
                        }
                    }
                }
                else
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidRoomStay;
                    rese.ErrorMsg = "Reservation without RoomStay";
                    throw new Exception("Reservation without RoomStay");
                }
            }
            catch (Exception ex)
            {
                // Only a failure with no code yet gets ChannelReservationsInvalidData and the
                // exception message; earlier codes are kept. The list is reduced to the template
                // entry, which keeps the channel reservation number when one was found.
                if (rese.ErrorCode == ChannelReservationInformation.EError.None)
                {
                    rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                    rese.ErrorMsg = ex.Message;
                }
                reseList.Clear();
                reseList.Add(rese);
            }

            return reseList;
        }


        /// <summary>
        /// Fetches modifications and cancellations for this hotel with the hotel_ids query and
        /// ReservationsTimeOut. Success is judged only by whether a response object came back;
        /// error and errorCode pass through so ModifyRetrieve can choose its exception.
        /// </summary>
        protected virtual bool ModifyRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            errorCode = ECode.None;
            retrievalResponse = null;            

            bool success = HTTPGet(UrlBookingGetHotelModify, ReservationsTimeOut, "?hotel_ids=" + this.Hotel.ChannelHotelCode,                                               
                                    ChannelComunicationBase.EPostType.ModifyBookingRetrievalRQ, out retrievalResponse, out error, out errorCode);

            return (retrievalResponse != null);
        }


        /// <summary>
        /// Same request for new reservations, using the HTTPGet overload without a timeout
        /// argument; success again means a response object came back.
        /// </summary>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            errorCode = ECode.None;
            retrievalResponse = null;

            bool success = HTTPGet(UrlBookingGetHotelReservations, "?hotel_ids=" + this.Hotel.ChannelHotelCode, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);            

            return (retrievalResponse != null);
        }
        /// <summary>
        /// Runs the base conversions and then the channel-specific ones in order; each later check
        /// runs only while the entry has no error, so the first failing check decides the error
        /// code. Room services and general services are checked separately, and payments only when
        /// the entry has any.
        /// </summary>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            base.CheckReservationConversions(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)                                    
                CheckGuestTypeConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)                                
                CheckCreditCardConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)                
                CheckServicesConversion(reseObj, reseObj.Services);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)                
                CheckServicesConversion(reseObj, reseObj.GeneralServices);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)                
                CheckSpecialRequestsConversion(reseObj);

            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None && 
                    reseObj.GeneralReservationPayments != null && reseObj.GeneralReservationPayments.Any())
                CheckPaymentConversion(reseObj, reseObj.GeneralReservationPayments);
        }

        /// <summary>
        /// Holds one room type's entry during rate parsing together with its date span. MinDate
        /// starts at DateTime.MaxValue and MaxDate at DateTime.MinValue, so the first priced night
        /// sets both.
        /// </summary>
        private class BuildRateInformation
        {
            public ChannelReservationInformation Rese { get; set; }

            public DateTime MinDate { get { return this._minDate; } set { this._minDate = value; } }
            public DateTime MaxDate { get { return this._maxDate; } set { this._maxDate = value; } }
            public int RoomCount { get; set; }
            private DateTime _minDate = DateTime.MaxValue;
            private DateTime _maxDate = DateTime.MinValue;
        }
    }
}
