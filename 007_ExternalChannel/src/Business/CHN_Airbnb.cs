/*
 * Imports reservations from Airbnb iCalendar feeds, one feed per mapped room type, and turns them
 * into channel reservation records. BookingRetrieve calls BookingRetrieveCommunication, which
 * downloads each feed (or reads a configured load file) and parses it through DeserializeObject.
 * It returns a dictionary of occurrences keyed by channel room type code, and
 * CreateReservationList, which receives that dictionary, marks each occurrence as new or modified
 * against stored reservations and marks missing stored ones as cancelled. Three instance fields
 * carry state from the download step to the later steps. Booking confirmation sends nothing back
 * to this channel.
 */
namespace ExternalChannel.Business
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Net;
    using ExternalChannel.CHNExceptions;
    using ExternalChannel.Data;
    using ExternalChannelsCommon;
    using GalreNex;

    /// <summary>
    /// Channel for Airbnb
    /// </summary>
    public class CHN_Airbnb : ChannelImportBase
    {
        /// <summary>
        /// Mapping rows keyed by channel room type code, filled only by the per-room-type download
        /// loop. CreateChannelReservationInformation reads it to take currency and occupancy for
        /// each occurrence. Adding a second row with the same code throws.
        /// </summary>
        private Dictionary<string, RoomTypeRatePlan> _roomTypesMapped = new Dictionary<string, RoomTypeRatePlan>();
        /// <summary>
        /// Pairs of (channel room type code, error text) for feeds that failed to download.
        /// BookingRetrieveCommunication uses them to detect that every feed failed, and
        /// ChannelResponse uses them to email the client about partial failures.
        /// </summary>
        private List<Tuple<string, string>> _roomTypesWithCoomunicationErrors = new List<Tuple<string, string>>();
        /// <summary>
        /// Room type codes whose feed was received and parsed. The cancellation pass in
        /// CreateReservationList looks only at these, so bookings of a room type whose feed failed
        /// are not cancelled just because no data arrived.
        /// </summary>
        private List<string> _communicationRoomTypes = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CHN_Airbnb" /> class.
        /// </summary>
        /// <param name="hotel">Hotel object with the configuration of the hotel and channel</param>
        /// <param name="dateTimeNow">Current DateTime</param>
        /// <param name="lblVersion">Name of the version file</param>
        /// <param name="version">Version number</param>
        public CHN_Airbnb(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        {
            // CreateReservationList appends to both collections in step. Each ListReseIndex key is
            // the position the reservation gets in ListRese, because the key is taken from
            // ListRese.Count just before the add.
            this.ListRese = new List<ChannelReservationInformation>();
            this.ListReseIndex = new Dictionary<int, int>();
        }

        /// <summary>
        /// Gets the reservation cursor
        /// </summary>
        /// <value>Reservation cursor</value>
        protected override CEReservations Reservation
        {
            get
            {
                // Created lazily on first use. CreateReservationList casts this property to
                // CEAirbnbReservation, and that cast relies on this getter being what created the
                // cursor.
                if (this._reservation == null)
                {
                    this._reservation = new CEAirbnbReservation();
                }

                return this._reservation;
            }
        }

        /// <summary>
        /// Function that made the final response to the Channel if all the process ends successfully
        /// </summary>
        protected override void ChannelResponse()
        {
            // The base response runs first. The partial-failure email is then sent only if at
            // least one room type failed while others succeeded, because when all of them fail
            // BookingRetrieveCommunication throws instead.
            base.ChannelResponse();
            if (this._roomTypesWithCoomunicationErrors != null && this._roomTypesWithCoomunicationErrors.Any())
            {
                // Each failed room type becomes one line of the form "code: Channel communication
                // error (text)".
                BuildEmailNotification.CreateEmailMessageErrorReservationChannelComunication(this._hotel, ENotificationType.ToClient, "Partial errors on reservation retrieve", this.DateTimeNow, this._roomTypesWithCoomunicationErrors.Select(x => x.Item1 + ": " + x.Item2).ToList());
            }
        }

        /// <summary>
        /// Function that realize the communication to the channel. In general this function check the hotel and all the needed access to communicate,
        /// prepares the request to channel, make the communication and deserialize the response in the business class of the specified channel
        /// </summary>
        /// <param name="retrievalResponse">Response of the communication in object to be cast in specific object of the BL </param>
        /// <param name="error">Error description</param>
        /// <param name="errorCode">Error code</param>
        /// <returns>Result of the operation</returns>
        protected override bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode)
        {
            // The out parameters are set up front so that every exit path, including the load-file
            // path, leaves them defined.
            errorCode = ECode.None;
            retrievalResponse = null;
            // Collects the parsed occurrences per channel room type code; this dictionary is the
            // object finally returned through retrievalResponse.
            Dictionary<string, List<AirbnbMessages.AirbnbOccurrence>> listByRoomType = new Dictionary<string, List<AirbnbMessages.AirbnbOccurrence>>();
            List<AirbnbMessages.AirbnbOccurrence> tmpListByRoom = null;

            error = string.Empty;

            var prepService = new CWNHRoomTypes();
            // Every mapping for this hotel-channel relation is loaded, but only rows with a
            // non-empty ChannelRoomUrl have a feed to fetch.
            List<RoomTypeRatePlan> roomTypeMappedList = prepService.GetRoomTypes(this._hotel.HotelChannelRelationCode.Value);

            // When a load file is configured, its text replaces the network download. All of its
            // occurrences are attributed to the first mapping that has a URL.
            if (!string.IsNullOrEmpty(GeneralConfiguration.LoadFile))
            {
                string fileContent = string.Empty;
                string file = GeneralConfiguration.LoadFile;
                fileContent = System.IO.File.ReadAllText(file);
                fileContent = fileContent.Trim();

                // A parse failure surfaces here as ChannelResponseException thrown by
                // DeserializeObject. BookingRetrieve then wraps it in a
                // ChannelCommunicationException.
                retrievalResponse = this.DeserializeObject(fileContent, ChannelComunicationBase.EPostType.BookingRetrievalRQ);
                if (retrievalResponse != null)
                {
                    var roomTypeMap = roomTypeMappedList.FirstOrDefault(x => !string.IsNullOrEmpty(x.ChannelRoomUrl));
                    tmpListByRoom = retrievalResponse as List<AirbnbMessages.AirbnbOccurrence>;
                    // The iCalendar data carries no room type, so every occurrence is tagged with
                    // the mapping's channel room type code. CreateReservationList later groups
                    // occurrences by that code.
                    tmpListByRoom.ForEach(o => o.RoomChannelId = roomTypeMap.ChannelRoomTypeCode);

                    listByRoomType.Add(roomTypeMap.ChannelRoomTypeCode, tmpListByRoom);

                    // Registering the room type lets the cancellation pass in
                    // CreateReservationList treat stored reservations of this room type that are
                    // missing from the file as cancelled.
                    this._communicationRoomTypes.Add(roomTypeMap.ChannelRoomTypeCode);
                }
            }
            else
            {
                // call per room type
                string url = string.Empty;
                foreach (var roomMapping in roomTypeMappedList.Where(x => !string.IsNullOrEmpty(x.ChannelRoomUrl)))
                {
                    // Add throws on a repeated channel room type code. BookingRetrieve then
                    // reports that exception as a communication failure.
                    this._roomTypesMapped.Add(roomMapping.ChannelRoomTypeCode, roomMapping);

                    url = roomMapping.ChannelRoomUrl;
                    var domain = roomMapping.ChannelRoomUrl.Split('/')[2];
                    // Replace substitutes every occurrence of the host text in the URL, so the
                    // request always goes to the fixed Airbnb host whatever host the mapping
                    // stored.
                    url = url.Replace(domain, "www.airbnb.pt");

                    // SerializeObject returns an empty string for this channel, so the request
                    // carries no body. HTTPGet reports success, the parsed response and error
                    // details through its out parameters.
                    bool success = this.HTTPGet(url, string.Empty, ChannelComunicationBase.EPostType.BookingRetrievalRQ, out retrievalResponse, out error, out errorCode);

                    // A successful call with a null response is neither collected nor listed as an
                    // error, so that room type also takes no part in the cancellation pass.
                    if (success && retrievalResponse != null)
                    {
                        tmpListByRoom = retrievalResponse as List<AirbnbMessages.AirbnbOccurrence>;
                        tmpListByRoom.ForEach(o => o.RoomChannelId = roomMapping.ChannelRoomTypeCode);

                        listByRoomType.Add(roomMapping.ChannelRoomTypeCode, tmpListByRoom);

                        this._communicationRoomTypes.Add(roomMapping.ChannelRoomTypeCode);
                    }

                    // A failed room type is recorded and the loop moves on to the next mapping, so
                    // one broken feed does not stop the others.
                    if (!success)
                    {
                        this._roomTypesWithCoomunicationErrors.Add(Tuple.Create(roomMapping.ChannelRoomTypeCode, "Channel communication error (" + error + ")"));
                    }
                }

                // Compares the number of feeds tried with the number that failed. With three URLs
                // and three failures the import throws; with three URLs and one failure it goes on
                // with two. With no mapped URLs both counts are zero, so it throws as well.
                if (roomTypeMappedList.Where(x => !string.IsNullOrEmpty(x.ChannelRoomUrl)).Count() == this._roomTypesWithCoomunicationErrors.Count())
                {
                    // The thrown message lists every failed room type, one per line.
                    error = string.Join("\n", this._roomTypesWithCoomunicationErrors.Select(x => x.Item1 + ": " + x.Item2));
                    throw new ChannelCommunicationException("Invalid ExternalChannel response \n" + error);
                }
            }

            // The method returns the per-room-type dictionary, not the last single response, which
            // is what CreateReservationList expects.
            retrievalResponse = listByRoomType;

            // The dictionary was just assigned and is never null, so on every normal return this
            // is true. Failures reach the caller as exceptions instead.
            return retrievalResponse != null;
        }

        /// <summary>
        /// Function that realize the communication to the channel. In general this function check the hotel and all the needed access to communicate,
        /// prepares the request to channel, make the communication and deserialize the response in the business class of the specified channel
        /// </summary>
        public override void BookingRetrieve()
        {
            object retrieve = null;
            bool retrieveResponse = false;
            string errorMsg = string.Empty;
            ECode errorCode = ECode.None;

            // Logs the hotel and channel identifiers before contacting the channel. Guid values
            // are printed in hex, and a missing BookingChannelId is logged as "null".
            CommonTraceLog.GeneralLog.TraceInfo(
                        "ModifyRetrieve from ExternalChannel Channel: {0}, HotelCode: {1}, HotelChannelID: {2}, HotelChannelDescription: {3}, BookingChannelID: {4}, ChannelHotelCode: {5}",
                        this._hotel.ChannelType.ToString(),
                        this._hotel.HotelCode,
                        GalreNex.GuidExt.ToHex(this._hotel.HotelChannelRelationCode.Value),
                        this._hotel.HotelChannelDescription,
                        this._hotel.BookingChannelId.HasValue ? GalreNex.GuidExt.ToHex(this._hotel.BookingChannelId.Value) : "null",
                        this._hotel.ChannelHotelCode);

            // Any exception from the communication step, including ChannelResponseException from
            // parsing and ChannelCommunicationException for all feeds failing, is logged and
            // rethrown as ChannelCommunicationException carrying the full exception text.
            try
            {
                retrieveResponse = this.BookingRetrieveCommunication(out retrieve, out errorMsg, out errorCode);
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while 'BookingRetrieve' from ExternalChannel: ", ex);

                throw new ChannelCommunicationException(ex.ToString(), ex);
            }

            if (retrieveResponse)
            {
                // Passes the per-room-type dictionary to the base class's processing, with false
                // as its second argument.
                this.RetrieveInvividualReservations(retrieve, false);
            }
            else
            {
                // The error code chooses the exception type: ECode.ChannelResponse becomes
                // ChannelResponseException and any other code becomes
                // ChannelCommunicationException.
                if (errorCode == ECode.ChannelResponse)
                {
                    throw new ChannelResponseException("Invalid ExternalChannel response \n" + errorMsg);
                }
                else
                {
                    throw new ChannelCommunicationException("Invalid ExternalChannel response \n" + errorMsg);
                }
            }
        }

        /// <summary>
        /// Function that realize the BuildBookingConfirmationObject to ExternalChannel Channel as Abstract method.
        /// </summary>
        /// <param name="index">Index of reservation</param>
        /// <returns>Object built</returns>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            // Returns null because no confirmation message is built for this channel.
            object retConfirmation = null;

            return retConfirmation;
        }

        /// <summary>
        /// Function that realize the SendBookingConfirmation to ExternalChannel Channel as Abstract method.
        /// </summary>
        /// <param name="response">Response object</param>
        /// <param name="index">Index of reservation</param>
        /// <returns>Result of operation</returns>
        protected override bool SendBookingConfirmation(object response, KeyValuePair<int, int> index)
        {
            // Reports success without contacting the channel, since the feeds are read-only.
            return true;
        }

        /// <summary>
        /// Method to add custom properties to the request object
        /// </summary>
        /// <param name="requestObj">Request object to add the custom properties</param>
        /// <param name="postType">The type of the POST</param>
        protected override void AddCustomRequest(HttpWebRequest requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Sets the request content type to iCalendar text in UTF-8 and gives the request a
            // user agent, for each request type alike.
            requestObj.ContentType = "text/calendar;charset=utf-8";
            requestObj.UserAgent = "Other";
        }

        /// <summary>
        /// Serializes the object requestObj that are in BL to string
        /// </summary>
        /// <param name="requestObj">Request object in business logic</param>
        /// <param name="postType">POST type</param>
        /// <returns>Serialized object to string</returns>
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            // Requests for this channel are plain GETs, so no payload is serialized.
            return string.Empty;
        }

        /// <summary>
        /// Deserializes the responseObj string to object
        /// </summary>
        /// <param name="responseObj">String to be Deserialized</param>
        /// <param name="postType">POST type</param>
        /// <returns>Object with data</returns>
        protected override Object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            List<AirbnbMessages.AirbnbOccurrence> messageRQ = null;

            try
            {
                // The window is computed from the machine's current date, not from DateTimeNow,
                // using the hotel's default import range. CreateReservationList uses the same
                // calls to bound the stored reservations it compares against.
                DateTime dateFrom = this._hotel.GetDefaultDateFromImport(DateTime.Now.Date);
                DateTime dateTo = this._hotel.GetDefaultDateToImport(DateTime.Now.Date);

                // Expands the calendar text into occurrences that fall between dateFrom and
                // dateTo.
                messageRQ = AirbnbMessages.AirbnbCalendar.GetOccurrences(responseObj, dateFrom, dateTo);
            }
            catch (Exception ex)
            {
                messageRQ = null;
                // Only the exception message is kept. The original exception and its stack trace
                // are not attached to the ChannelResponseException.
                throw new ChannelResponseException(ex.Message);
            }

            return messageRQ;
        }

        /// <summary>
        /// Overridden method to obtain the corresponding error message for a specific code
        /// </summary>
        /// <param name="errorCode">Error code is the original code send by channel</param>
        /// <returns>Error description</returns>
        protected override string GetInternalErrorMessage(int errorCode)
        {
            // No channel error codes are mapped, so every code yields an empty description.
            switch (errorCode)
            {
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Analyze de newReservation and take in account the values of the existingReservation and determine if is equal
        /// </summary>
        /// <param name="newReservation">New received reservation object</param>
        /// <param name="existingReservation">Existing stored reservation object</param>
        /// <returns>True if why of the checks is not equal</returns>
        private bool ReservationChange(ChannelReservationInformation newReservation, LogReservation existingReservation)
        {
            bool returnVal = false;           
            returnVal = (newReservation.PrimaryCustomer.GuestName != existingReservation.GuestFirstName)
                      || (newReservation.PrimaryCustomer.GuestLastName != existingReservation.GuestLastName)
                      || (newReservation.PrimaryCustomer.Telephone != existingReservation.Telephone)
                      || (newReservation.PrimaryCustomer.Email != existingReservation.Email)
                      || (newReservation.ChannelRoomTypeCode != existingReservation.ChannelRoomTypeCode)
                      || (newReservation.CheckIn.Date != existingReservation.CheckIn.Date)
                      || (newReservation.CheckOut.Date != existingReservation.CheckOut.Date);
            // The value returned comes from this assignment. A stored reservation counts as
            // changed when the email (which holds the calendar event UID), the channel room type
            // code, or the check-in or check-out date differs. Differences in time of day are
            // ignored because only .Date is compared.
            returnVal = (newReservation.PrimaryCustomer.Email != existingReservation.Email)
                      || (newReservation.ChannelRoomTypeCode != existingReservation.ChannelRoomTypeCode)
                      || (newReservation.CheckIn.Date != existingReservation.CheckIn.Date)
                      || (newReservation.CheckOut.Date != existingReservation.CheckOut.Date);

            return returnVal;
        }

        /// <summary>
        /// Function that create a list of all the reservations to process, separate the new to the changes.
        /// </summary>
        /// <param name="retrieval">Structure of all the reservations</param>
        protected override void CreateReservationList(object retrieval)
        {
            // The cast yields null if retrieval is not the per-room-type dictionary, and then the
            // method adds nothing.
            var listByRoomType = retrieval as Dictionary<string, List<AirbnbMessages.AirbnbOccurrence>>;

            CommonTraceLog.GeneralLog.TraceVerbose("Buscar la lista de las reservas que existen y estan vivas", new object[0]);
            // Loads the stored live reservations as a dictionary keyed by channel room type code.
            // Each value is itself a dictionary keyed by channel reservation code, bounded by the
            // same default import window used when parsing.
            var listTypes = ((CEAirbnbReservation)this.Reservation).GetExistingReservationListByRoomAndExternalId(this._hotel.HotelChannelRelationCode.Value,
                                                                                                                                     this._hotel.GetDefaultDateFromImport(DateTime.Now.Date),
                                                                                                                                     this._hotel.GetDefaultDateToImport(DateTime.Now.Date));
            Dictionary<string, LogReservation> existingReservationList = null;
            Dictionary<string, Dictionary<string, ChannelReservationInformation>> listByRoom = new Dictionary<string, Dictionary<string, ChannelReservationInformation>>();
            Dictionary<string, ChannelReservationInformation> existingReservationListByid = null;

            ChannelReservationInformation reseObj;
            ChannelReservationInformation existingReseObj;
            LogReservation existingLogReservationObj;

            CommonTraceLog.GeneralLog.TraceVerbose("Recorrer la lista de reservas de airbnb para saber si es una reserva nueva o si ya existia y es una modificacion", new object[0]);
            if (listByRoomType != null && listByRoomType.Any())
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Recorrer la lista de reservas de airbnb para saber si es una reserva nueva o si ya existia y es una modificacion", new object[0]);
                // Occurrences from all room types are handled in one pass. Occurrences that
                // CreateChannelReservationInformation rejects (no description or no reservation
                // code) are skipped.
                foreach (var resAirbnb in listByRoomType.SelectMany(x => x.Value))
                {
                    reseObj = this.CreateChannelReservationInformation(resAirbnb);

                    if (reseObj != null)
                    {
                        // listByRoom rebuilds the fresh feed as room type, then reservation code,
                        // then reservation, so the cancellation pass can check whether a stored
                        // booking is still present.
                        listByRoom.TryGetValue(reseObj.ChannelRoomTypeCode, out existingReservationListByid);
                        if (existingReservationListByid == null)
                        {
                            existingReservationListByid = new Dictionary<string, ChannelReservationInformation>();
                            listByRoom.Add(reseObj.ChannelRoomTypeCode, existingReservationListByid);
                        }

                        // Add throws if the same reservation code appears twice for one room type.
                        existingReservationListByid.Add(reseObj.ChannelReseCode, reseObj);

                        existingLogReservationObj = null;
                        listTypes.TryGetValue(reseObj.ChannelRoomTypeCode, out existingReservationList);
                        if (existingReservationList != null)
                        {
                            existingReservationList.TryGetValue(reseObj.ChannelReseCode, out existingLogReservationObj);
                        }

                        // A reservation code with no stored record under the same room type is
                        // new. It is queued and stamped with the run's DateTimeNow.
                        if (existingLogReservationObj == null)
                        {
                            reseObj.ChannelReseType = EReseType.New;
                            reseObj.ChannelReseDateTime = this.DateTimeNow;
                            this.ListReseIndex.Add(this.ListRese.Count, 1);
                            this.ListRese.Add(reseObj);
                        }
                        else
                        {
                            // A stored reservation is queued as Modified only if ReservationChange
                            // finds a difference. Unchanged ones are not added to ListRese at all.
                            if (this.ReservationChange(reseObj, existingLogReservationObj))
                            {
                                reseObj.ChannelReseType = EReseType.Modified;
                                reseObj.DateUpdate = this.DateTimeNow;
                                this.ListReseIndex.Add(this.ListRese.Count, 1);
                                this.ListRese.Add(reseObj);

                                reseObj.NhOldGroupListReservation = new List<ExternalChannel.Data.OldReservation>();
                                // Attaches the stored reservation's log, general, AlmeVo and PMS
                                // identifiers so the update can be matched to the reservation
                                // already created.
                                reseObj.NhOldGroupListReservation.Add(new ExternalChannel.Data.OldReservation(existingLogReservationObj.LogGeneralReservationCode, existingLogReservationObj.LogReservationCode, existingLogReservationObj.AlmeVoReservationCode, existingLogReservationObj.PMSReservationId));
                            }
                        }

                        // Records the type that was decided. For an unchanged stored reservation
                        // this is whatever ChannelReseType already held.
                        reseObj.ChannelReseTypeInformedByChannel = reseObj.ChannelReseType;
                    }
                }

                CommonTraceLog.GeneralLog.TraceVerbose("ahora verificar si hay alguna reserva que ya hubiera insertado y que sea de los tipos de habitacion que estoy analizando ahora no est\u00e1 en la lista, porque en ese caso hay que cancelarla", new object[0]);
                // Only room types whose feed arrived in this run are checked, so a failed feed
                // never cancels its bookings.
                foreach (var roomType in this._communicationRoomTypes)
                {
                    foreach (var roomTypeSearch in listTypes.Where(x => x.Key == roomType))
                    {
                        foreach (var existingReservation in roomTypeSearch.Value)
                        {
                            existingReseObj = null;
                            listByRoom.TryGetValue(existingReservation.Value.ChannelRoomTypeCode, out existingReservationListByid);
                            if (existingReservationListByid != null)
                            {
                                existingReservationListByid.TryGetValue(existingReservation.Key, out existingReseObj);
                            }

                            // A stored reservation that is absent from the fresh feed for its room
                            // type is treated as cancelled by the channel.
                            if (existingReseObj == null)
                            {
                                // The cancellation record carries only hotel data, the reservation
                                // code and the stored identifiers. It has no guest, dates or
                                // rates, and its room reservation code is "-1".
                                reseObj = new ChannelReservationInformation(this._hotel);
                                reseObj.ChannelReseType = EReseType.Cancelled;
                                reseObj.ChannelReseTypeInformedByChannel = reseObj.ChannelReseType;
                                reseObj.ChannelHotelCode = this._hotel.ChannelHotelCode;
                                reseObj.ChannelHotelName = this._hotel.ChannelHotelCode;
                                reseObj.ChannelRoomReseCode = "-1";
                                reseObj.DateUpdate = this.DateTimeNow;
                                reseObj.ChannelReseCode = existingReservation.Key;

                                reseObj.NhOldGroupListReservation = new List<ExternalChannel.Data.OldReservation>();
                                reseObj.NhOldGroupListReservation.Add(new ExternalChannel.Data.OldReservation(existingReservation.Value.LogGeneralReservationCode, existingReservation.Value.LogReservationCode, existingReservation.Value.AlmeVoReservationCode, existingReservation.Value.PMSReservationId));

                                // Cancellations are appended after all new and modified
                                // reservations, and keep the same index-to-position pairing.
                                this.ListReseIndex.Add(this.ListRese.Count, 1);
                                this.ListRese.Add(reseObj);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one channel reservation from a calendar occurrence. It returns null when the
        /// occurrence has no description or no reservation code can be read from it.
        /// </summary>
        private ExternalChannel.Data.ChannelReservationInformation CreateChannelReservationInformation(AirbnbMessages.AirbnbOccurrence airbnbReservation)
        {
            ChannelReservationInformation reseObj = null;

            // Occurrences without a description are ignored and produce null.
            if (!string.IsNullOrEmpty(airbnbReservation.Description))
            {
                reseObj = new ChannelReservationInformation(this._hotel);

                reseObj.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.None;
                reseObj.ChannelHotelCode = this._hotel.ChannelHotelCode;
                reseObj.ChannelHotelName = this._hotel.ChannelHotelName;
                reseObj.ChannelRoomReseCode = "1";
                reseObj.DateUpdate = this.DateTimeNow;

                reseObj.ChannelRoomTypeCode = airbnbReservation.RoomChannelId;

                RoomTypeRatePlan roomTypeAux = null;
                this._roomTypesMapped.TryGetValue(airbnbReservation.RoomChannelId, out roomTypeAux);
                // Currency and occupancy come from the mapping only when the room type was
                // recorded by the download loop. CheckReservationConversions later resets the
                // occupancy counts and CheckRoomTypeConversion sets them again from the matched
                // mapping.
                if (roomTypeAux != null)
                {
                    reseObj.NhCurrencyCode = roomTypeAux.PMSCurrencyCode;
                    reseObj.NumAdults = roomTypeAux.ChannelAdultOccupancy ?? 1;
                    reseObj.NumChilds = roomTypeAux.ChannelChildOccupancy ?? 1;
                }

                reseObj.PrimaryCustomer = new ExternalChannel.Data.CustomerInformation();
                // The feed gives no guest identity, so fixed placeholder names are used. The event
                // UID is stored as the email, and ReservationChange compares that email against
                // the stored record.
                reseObj.PrimaryCustomer.GuestName = "First name";
                reseObj.PrimaryCustomer.GuestLastName = "Last name";
                reseObj.PrimaryCustomer.Email = airbnbReservation.UID;

                // get the reservation number from description
                var words = airbnbReservation.Description.Split('\n');
                foreach (string line in words)
                {
                    var lineElements = line.Split(':');
                    switch (lineElements[0].Trim())
                    {
                        case "Reservation URL":
                            try
                            {
                                // If the line has too few ':' or '=' parts, the index access
                                // throws and the code falls back to empty. If several lines carry
                                // the label, the last one read wins.
                                var codeFromDes = lineElements[2].Split('=');
                                reseObj.ChannelReseCode = codeFromDes[1].Trim();
                            }
                            catch
                            {
                                reseObj.ChannelReseCode = string.Empty;
                            }

                            break;
                        default:
                            break;
                    }
                }

                // For these voucher types the reservation code read from the description is also
                // used as the PMS voucher.
                if (this._hotel.BookingVoucherType == EBookingVoucherType.OriginalCode || this._hotel.BookingVoucherType == EBookingVoucherType.OriginalCodeAndPromotion)
                {
                    reseObj.PMSVoucher = reseObj.ChannelReseCode;
                }

                reseObj.CheckIn = airbnbReservation.Start;
                reseObj.CheckOut = airbnbReservation.End;

                // no rates informed so we generate them ourselves at 0
                var rate = new RatesInformation();
                rate.ChannelRatePlanCode = airbnbReservation.RoomChannelId;
                reseObj.Rates.Add(airbnbReservation.RoomChannelId, rate);
                // Adds one zero-price entry per night, from check-in up to the night before
                // check-out. With check-in on day 10 and check-out on day 13, entries are added
                // for days 10, 11 and 12.
                for (var day = reseObj.CheckIn.Date; day.Date < reseObj.CheckOut.Date; day = day.AddDays(1))
                {
                    reseObj.ChannelRoomPriceDate.Add(day, 0);
                }

                // A single zero-price range covers the same nights, ending one day before
                // check-out.
                rate.Prices.Add(new PriceDate { FromDate = reseObj.CheckIn.Date, ToDate = reseObj.CheckOut.Date.AddDays(-1), Price = 0 });

                reseObj.ResePriceValue = 0;
                reseObj.Customers.Add(reseObj.PrimaryCustomer);

                // no reservation number just ignore
                if (string.IsNullOrEmpty(reseObj.ChannelReseCode))
                {
                    reseObj = null;
                }
            }

            return reseObj;
        }

        /// <summary>
        /// Check all the conversions needed for the reservation object. Generally is call from every ExternalChannel with the specified conversions
        /// </summary>
        /// <param name="reseObj">Reservation object to validate and do the conversion</param>
        protected override void CheckReservationConversions(ChannelReservationInformation reseObj)
        {
            // inicializo los campos de ocupacion por si no me los pasaran en la peticion
            reseObj.NumAdults = 0;
            // Occupancy starts at zero so that a reservation without a room type match keeps zero
            // counts.
            reseObj.NumChilds = 0;
            reseObj.NumAdultsFree = 0;
            reseObj.NumChildsFree = 0;
            reseObj.NumBabies = 0;

            // The room type check and the email check always run. Each later conversion runs only
            // while no error has been recorded, so the first failure stops the remaining checks.
            this.CheckRoomTypeConversion(reseObj);
            this.CheckReservationEmails(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckMarketSegmentConversion(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckMarketSourceConversion(reseObj);
            if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                this.CheckAttentionConversion(reseObj);
        }

        /// <summary>
        /// Check the room type conversion
        /// </summary>
        /// <param name="reseObj">The reservation object on channel format</param>
        protected override void CheckRoomTypeConversion(ChannelReservationInformation reseObj)
        {
            // Any exception in this method, such as one caused by an empty AlmeVoRatePlan, is
            // logged. It is recorded as EError.InDB unless an earlier error is already set.
            try
            {
                RoomTypeRatePlan dtRoomAux = null;
                // Airbnb reservations carry exactly one zero rate, keyed by the channel room type
                // code. The lookup passes an empty string and the rate's meal plan code.
                foreach (RatesInformation ratesValue in reseObj.Rates.Values)
                {
                    dtRoomAux = this.FindRoomTypeRatePlan(reseObj, string.Empty, ratesValue.ChannelMealPlanCode);
                    if (dtRoomAux != null)
                    {
                        reseObj.NhEntityCode = dtRoomAux.EntityCode;
                        reseObj.NhEntityName = dtRoomAux.EntityName;
                        reseObj.NhAgencyCode = dtRoomAux.AgencyCode;
                        reseObj.NhAgencyName = dtRoomAux.AgencyName;
                        reseObj.NhRoomTypeCode = dtRoomAux.RoomTypeCode;
                        reseObj.NhRoomTypeName = dtRoomAux.RoomTypeName;
                        reseObj.NhOperatorCode = dtRoomAux.OperatorCode;
                        reseObj.NhOperatorName = dtRoomAux.OperatorName;
                        reseObj.NhPriceRateCode = dtRoomAux.PriceRateCode;
                        reseObj.NhPriceRateName = dtRoomAux.PriceRateName;
                        ratesValue.NhPriceRateCode = dtRoomAux.PriceRateCode;
                        ratesValue.NhPackageCode = dtRoomAux.PackageCode;
                        ratesValue.NhAllotmentCode = dtRoomAux.AllotmentCode;
                        ratesValue.NhAllotmentName = dtRoomAux.AllotmentName;
                        ratesValue.NhVirtualAvailabilityProjectionCode = dtRoomAux.VirtualAvailabilityProjectionCode;
                        ratesValue.NhVirtualAvailabilityProjectionName = dtRoomAux.VirtualAvailabilityProjectionName;
                        // A rate plan sent by the channel takes precedence. Otherwise the first
                        // character of the mapping's AlmeVoRatePlan is cast to the enum, so that
                        // string must not be empty.
                        if (ratesValue.NHRatePlanInformedByChannel != null)
                            ratesValue.NHRatePlan = (PMSRatePlans)ratesValue.NHRatePlanInformedByChannel;
                        else
                            ratesValue.NHRatePlan = (PMSRatePlans)dtRoomAux.AlmeVoRatePlan[0];
                        // Casting the enum back to char gives the same single-character code it
                        // came from, and the name comes from the enum member.
                        ratesValue.NhRatePlanCode = ((char)ratesValue.NHRatePlan).ToString();
                        ratesValue.NhRatePlanName = ratesValue.NHRatePlan.ToString();
                        reseObj.NhCurrencyCode = dtRoomAux.PMSCurrencyCode;
                        // Occupancy is taken from the mapping: adults default to 1 and children to
                        // 0 when the mapping leaves them empty.
                        reseObj.NumAdults = dtRoomAux.ChannelAdultOccupancy ?? 1;
                        reseObj.NumChilds = dtRoomAux.ChannelChildOccupancy ?? 0;
                        reseObj.NumAdultsFree = 0;
                        reseObj.NumBabies = 0;
                        reseObj.NumChildsFree = 0;
                    }
                    else
                    {
                        CommonTraceLog.GeneralLog.TraceVerbose("NoNhRatePlanCode", new object[0]);
                        // Only the first error is kept. The message names the channel room type
                        // and rate plan, with their codes in brackets when a name is present.
                        if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                        {
                            reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhRatePlanCode;
                            reseObj.ErrorMsg = "Channel room type: " + (!string.IsNullOrEmpty(reseObj.ChannelRoomTypeName) ? reseObj.ChannelRoomTypeName + " (" + reseObj.ChannelRoomTypeCode + ")" : reseObj.ChannelRoomTypeCode) + " Channel rate plan: " + (!string.IsNullOrEmpty(reseObj.ChannelRatePlanName) ? reseObj.ChannelRatePlanName + " (" + reseObj.ChannelRatePlanCode + ")" : reseObj.ChannelRatePlanCode);
                        }
                        reseObj.NhRoomTypeCode = string.Empty;
                        // Clearing the room type code and leaving the loop stops any further rate
                        // from overwriting the failed match.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while reading channel RoomTypeCode: ", ex);
                if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    reseObj.ErrorCode = ChannelReservationInformation.EError.InDB;
            }
        }
    }
}
