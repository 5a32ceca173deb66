/*
 * Builds reservation and cancellation requests from the shared ListRese entries, sends them to the
 * WSAlmeVoSrv service in a single ManageReservations call, and writes the codes, dates, payments
 * or errors from the response back onto those same entries. Request pieces are built per index
 * pair (start position in ListRese, number of rooms), and CallWS receives a requestByOrder map
 * from each request order number to such a pair. CallWS uses that map to route each response item
 * back to the entries it came from. Guest and document helpers fill client data differently for
 * new reservations than for modified ones.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using System.Linq;

using GalreNex;
using CommonTraceLog;
using CommonCulture;

using ExternalChannel.Data;

using ExternalChannel.DralaTec;

using DataObjects;


using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase : ChannelBase
    {
        /// <summary>
        /// Operation codes written to the request's Operation field: a new channel reservation is
        /// sent as an insert and every other reservation type as a modify.
        /// </summary>
        public const string MODIFYOPERATION = "1";
        public const string INSERTOPERATION = "0";
        public const string DELETEOPERATION = "2";
        protected ExternalChannel.Data.CEReservations _reservation;
        protected const string PMSCLOUDRESIDTYPE = "10";
        protected const string PMSCLOUDRESIDSOURCE = "PMS";
        protected const int DECIMALPLACES = 2;
        private const string CLOUDADULTCODE = "10";
        private const string CLOUDCHILDCODE = "8";
        private const string CLOUDCHILDFREECODE = "14";
        private const string CLOUDBABIESCODE = "7";
        protected const string COMPANY = "4";
        protected const string TRAVELAGENCY = "5";
        protected const string CORPORATION = "3";
        protected const string COMPANYPROFILETYPE = "3";
        protected const string TRAVELAGENCYPROFILETYPE = "4";
        protected const string GROUPPROFILETYPE = "6";
        private const string PHONETECHTPEVOICE = "1";
        protected const string ADDRESSBUSINESS = "2";

        protected abstract string GetInternalErrorMessage(int errorCode);
        protected abstract void CreateReservationList(object retrieval);
        protected abstract bool BookingRetrieveCommunication(out object retrievalResponse, out string error, out ECode errorCode);

        #region Properties

        protected EPriceType GeneralPriceType { get; set; }

        #endregion

        #region Async communication

        /// <summary>
        /// Marks every ListRese entry covered by a failed request order with WSMakeFailed and the
        /// service's code and text. For example, an error for order 3 mapped to (4, 2) marks
        /// ListRese[4] and ListRese[5]. Error orders missing from requestByOrder are ignored.
        /// </summary>
        protected void AnalizeWSErrorResponse(ResponseReservationError[] errors, Dictionary<int, KeyValuePair<int, int>> requestByOrder, string comment)
        {
            KeyValuePair<int, int> rqResIndex;
            foreach (ResponseReservationError response in errors)
            {
                if (requestByOrder.ContainsKey(response.Order))
                {
                    rqResIndex = requestByOrder[response.Order];
                    // The pair's Key is the first ListRese index of the request and its Value is
                    // the number of rooms, so the loop covers the whole group.
                    for (int i = rqResIndex.Key; i < rqResIndex.Key + rqResIndex.Value; i++)
                    {
                        ListRese[i].ErrorMsg = response.ErrorCode.ToString() + " - " + response.Error;
                        ListRese[i].ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.WSMakeFailed;
                    }
                }
            }
        }

        /// <summary>
        /// Cancellation errors carry only a reservation code, not an order, so each error is
        /// matched by searching the old reservation lists of entries that are not new.
        /// </summary>
        protected void AnalizeWSCancelErrorResponse(ResponseReservationError[] errors, string comment)
        {
            bool find = false;
            foreach (ResponseReservationError response in errors)
            {
                foreach (ExternalChannel.Data.ChannelReservationInformation channelRese in ListRese)
                {
                    find = false;
                    // New reservations have nothing to cancel, so only modified or cancelled
                    // entries with a non-empty old reservation list can match.
                    if (channelRese.ChannelReseType != ExternalChannelsCommon.EReseType.New && channelRese.NhOldGroupListReservation != null && channelRese.NhOldGroupListReservation.Count > 0)
                    {
                        foreach (ExternalChannel.Data.OldReservation oldRese in channelRese.NhOldGroupListReservation)
                        {
                            if (oldRese.NHReseCode == response.ReservationCode)
                            {
                                find = true;
                                // An entry that already carries an error keeps it, so the first
                                // recorded failure is not overwritten by a later cancellation
                                // error.
                                if (channelRese.ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                                {
                                    GeneralLog.TraceInfo("Reservation: " + response.ReservationCode + " " + comment + response.ErrorCode.ToString() + " - " + response.Error);
                                    channelRese.ErrorMsg = response.ErrorCode.ToString() + " - " + response.Error;
                                    channelRese.ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.WSCancelFailed;
                                }
                                break;
                            }
                        }
                    }
                    // Stops at the first entry that owns the code. find is reset for each entry,
                    // so it is only true here when that entry matched.
                    if (find) break;
                }
            }
        }

        /// <summary>
        /// Sends every prepared individual and group reservation and cancellation in one
        /// ManageReservations request, then maps the response back onto ListRese through
        /// requestByOrder. Credentials come from the first ListRese entry, while the off-shore
        /// settings come from buildRese. Any exception from the call, including one from request
        /// logging, marks the requests as communication failures.
        /// </summary>
        protected void CallWS(ExternalChannel.Data.ChannelReservationInformation buildRese, List<RqIndividualReservation> individualReservationList, List<RqGroupReservation> groupReservationList, List<RqIndividualCancelation> individualCancelationList, List<RqGroupCancelation> groupCancelationList, Dictionary<int, KeyValuePair<int, int>> requestByOrder)
        {
            bool http = false;
            ExternalChannel.Data.ChannelReservationInformation rese = null;
            WSAlmeVoSrv wsAlmeVoSrv = new WSAlmeVoSrv();
            wsAlmeVoSrv.Url = GeneralConfiguration.URLWSServer;
            wsAlmeVoSrv.Timeout = GeneralConfiguration.WSAlmeVoTimeOut;
            RqManageReservation request = new RqManageReservation();
            request.Username = GetWSNHUser(ListRese[0]);
            request.Password = request.Username;
            // Sends the current thread culture as an upper-case two-letter code, for example "es"
            // becomes "ES".
            request.Language = Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.ToUpper();
            request.PublicKey = GeneralConfiguration.WSPublicKey;

            // Each list is attached only when it has items, so empty lists leave the matching
            // request field unset rather than sending an empty array.
            if (individualReservationList != null && individualReservationList.Count > 0)
                request.IndividualReservationList = individualReservationList.ToArray<RqIndividualReservation>();
            if (groupReservationList != null && groupReservationList.Count > 0)
                request.GroupsReservationList = groupReservationList.ToArray<RqGroupReservation>();

            if (groupCancelationList != null && groupCancelationList.Count > 0)
                request.GroupCancelationList = groupCancelationList.ToArray<RqGroupCancelation>();
            if (individualCancelationList != null && individualCancelationList.Count > 0)
                request.IndividualCancelationList = individualCancelationList.ToArray<RqIndividualCancelation>();

            // The hotel setting is an enum and is sent as its numeric value in string form.
            request.ActionWhenPMSDataValidationError = ((int)_hotel.ActionWhenPMSDataValidationError).ToString();

            // Off-shore price settings are copied only when set on the sub-channel. Booleans are
            // sent as "1" or "0" and enum values as their numbers in string form.
            if (buildRese.SubChannel != null)
            {
                if (buildRese.SubChannel.OffShorePricesWhenApply != null)
                    request.DefaultPriceWhenOffShore = buildRese.SubChannel.OffShorePricesWhenApply.Value ? "1" : "0";
                if (buildRese.SubChannel.FixPriceHotelWhenOffShore != null)
                    request.FixPriceHotelWhenOffShore = ((int)buildRese.SubChannel.FixPriceHotelWhenOffShore.Value).ToString();
                if (buildRese.SubChannel.FixPriceOffShoreWhenOffShore != null)
                    request.FixPriceOffShoreWhenOffShore = ((int)buildRese.SubChannel.FixPriceOffShoreWhenOffShore.Value).ToString();
                if (buildRese.SubChannel.CheckReservationPriceHotelWhenOffShore != null)
                    request.CheckReservationPriceHotelWhenOffShore = buildRese.SubChannel.CheckReservationPriceHotelWhenOffShore.Value;
                if (buildRese.SubChannel.CheckReservationPriceOffShoreWhenOffShore != null)
                    request.CheckReservationPriceOffShoreWhenOffShore = buildRese.SubChannel.CheckReservationPriceOffShoreWhenOffShore.Value;
                if (buildRese.SubChannel.InvalidCheckPriceActionHotelWhenOffShore != null)
                    request.InvalidCheckPriceActionHotelWhenOffShore = ((int)buildRese.SubChannel.InvalidCheckPriceActionHotelWhenOffShore.Value).ToString();
                if (buildRese.SubChannel.InvalidCheckPriceActionOffShoreWhenOffShore != null)
                    request.InvalidCheckPriceActionOffShoreWhenOffShore = ((int)buildRese.SubChannel.InvalidCheckPriceActionOffShoreWhenOffShore.Value).ToString();
            }

            ResponseManageReservation response = null;
            KeyValuePair<int, int> rqResIndex;
            try
            {
                // Just for logging
                XmlSerializer xs = new XmlSerializer(typeof(RqManageReservation));
                string xmlString = string.Empty;
                if (xs != null)
                {
                    // Password and public key are masked only while the request is serialized for
                    // the log, then restored before the real call so the service still receives
                    // them.
                    MemoryStream ms = new MemoryStream();
                    string password = request.Password;
                    string publicKey = request.PublicKey;
                    request.Password = "***";
                    request.PublicKey = "***";
                    xs.Serialize(ms, request);
                    request.Password = password;
                    request.PublicKey = publicKey;
                    ms.Position = 0;
                    StreamReader s = new StreamReader(ms);
                    xmlString = s.ReadToEnd();

                    GeneralLog.TraceInfo("Call WSAlmeVo method: ManageReservations, url: {0}, Timeout: {1}, Request: {2}", wsAlmeVoSrv.Url, wsAlmeVoSrv.Timeout.ToString(), xmlString);
                }

                response = wsAlmeVoSrv.ManageReservations(request);

                // Response logging has its own empty catch, so a serialization failure here is not
                // treated as a failed call and the response is still processed.
                try
                {
                    // Just to log
                    xs = new XmlSerializer(typeof(ResponseManageReservation));
                    if (xs != null)
                    {
                        MemoryStream ms = new MemoryStream();
                        xs.Serialize(ms, response);
                        ms.Position = 0;
                        StreamReader s = new StreamReader(ms);
                        xmlString = s.ReadToEnd();

                        GeneralLog.TraceInfo("WSAlmeVo method: ManageReservations, Response: {0}", xmlString);
                    }
                }
                catch { }
            }
            catch (Exception ex)
            {
                // Flags a failed call. The else branch below then marks the affected reservations
                // as communication errors.
                http = true;
                GeneralLog.TraceError("Error calling WSAlmeVo method: ManageReservations, error:", ex);
            }

            // The response is processed only when the call succeeded, the status code is zero and
            // at least one result or error array has items. Otherwise every request is treated as
            // a communication failure.
            if (!http && response.StatusCode == 0 && ((response.IndividualReservations != null && response.IndividualReservations.Length > 0) || (response.GroupReservations != null && response.GroupReservations.Length > 0) ||
                                                                            (response.IndividualCancelations != null && response.IndividualCancelations.Length > 0) || (response.GroupCancelations != null && response.GroupCancelations.Length > 0) ||
                                                                            (response.GroupReservationsError != null && response.GroupReservationsError.Length > 0) || (response.IndividualReservationsError != null && response.IndividualReservationsError.Length > 0) ||
                                                                            (response.GroupCancelationError != null && response.GroupCancelationError.Length > 0) || (response.IndividualCancelationError != null && response.IndividualCancelationError.Length > 0)))
            {
                if (response.IndividualReservations != null && response.IndividualReservations.Length > 0)
                {
                    foreach (ResponseIndividualReservation nhreserv in response.IndividualReservations)
                    {
                        // Response items whose order is not in requestByOrder are skipped. An
                        // individual request has a single room, so only the entry at the start
                        // index is updated.
                        if (requestByOrder.ContainsKey(nhreserv.Order))
                        {
                            rqResIndex = requestByOrder[nhreserv.Order];
                            rese = ListRese[rqResIndex.Key];
                            rese.NhReseCode = nhreserv.RoomReservation.ReservationCode;
                            rese.CheckIn = nhreserv.RoomReservation.CheckIn;
                            rese.CheckOut = nhreserv.RoomReservation.CheckOut;
                            // When the response has payments, they replace the entry's payment
                            // list with a new list. When it has none, any existing list is left
                            // unchanged.
                            if (nhreserv.RoomReservation.Payments != null)
                            {
                                rese.Payments = new List<Payment>();
                                foreach (Payment nhPayment in nhreserv.RoomReservation.Payments)
                                {
                                    rese.Payments.Add(nhPayment);
                                }
                            }
                        }
                    }
                }

                if (response.GroupReservations != null && response.GroupReservations.Length > 0)
                {
                    foreach (ResponseGroupReservation nhreserv in response.GroupReservations)
                    {
                        if (requestByOrder.ContainsKey(nhreserv.Order))
                        {
                            rqResIndex = requestByOrder[nhreserv.Order];
                            int order = 0;
                            foreach (ResponseRoomReservation nhRoomReserv in nhreserv.RoomsReservationList)
                            {
                                order = nhRoomReserv.Order;
                                // The room's Order from the response is an offset from the group's
                                // start index, which matches the zero-based order given to rooms
                                // in GetGroupReservation. For example, start index 4 and room
                                // Order 1 update ListRese[4 + 1].
                                ListRese[rqResIndex.Key + order].NhGroupReseCode = nhreserv.GroupName;
                                ListRese[rqResIndex.Key + order].NhReseCode = nhRoomReserv.ReservationCode;
                                ListRese[rqResIndex.Key + order].CheckIn = nhRoomReserv.CheckIn;
                                ListRese[rqResIndex.Key + order].CheckOut = nhRoomReserv.CheckOut;
                                if (nhRoomReserv.Payments != null)
                                {
                                    ListRese[rqResIndex.Key + order].Payments = new List<Payment>();
                                    foreach (Payment nhPayment in nhRoomReserv.Payments)
                                    {
                                        ListRese[rqResIndex.Key + order].Payments.Add(nhPayment);
                                    }
                                }

                                if (order < rqResIndex.Value) order++;
                            }
                        }
                    }
                }

                // Reservation errors are applied after the successful results, so an entry named
                // in both ends up with the error code.
                if (response.GroupReservationsError != null && response.GroupReservationsError.Length > 0)
                {
                    AnalizeWSErrorResponse(response.GroupReservationsError, requestByOrder, "wsReservationError: ");
                }

                if (response.IndividualReservationsError != null && response.IndividualReservationsError.Length > 0)
                {
                    AnalizeWSErrorResponse(response.IndividualReservationsError, requestByOrder, "wsReservationError: ");
                }

                if (response.GroupCancelationError != null && response.GroupCancelationError.Length > 0)
                {
                    AnalizeWSCancelErrorResponse(response.GroupCancelationError, "wsCancelationError: ");
                }

                if (response.IndividualCancelationError != null && response.IndividualCancelationError.Length > 0)
                {
                    AnalizeWSCancelErrorResponse(response.IndividualCancelationError, "wsCancelationError: ");
                }
            }
            else
            {
                // Only the entry at each request's start index is marked, and only if it has no
                // error yet, so earlier validation errors are kept.
                foreach (KeyValuePair<int, int> rqResIndexReq in requestByOrder.Values)
                {
                    if (ListRese[rqResIndexReq.Key].ErrorCode == ExternalChannel.Data.ChannelReservationInformation.EError.None)
                    {
                        ListRese[rqResIndexReq.Key].ErrorCode = ExternalChannel.Data.ChannelReservationInformation.EError.WSCommunicationError;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one individual reservation request from the ListRese entry at index.Key,
        /// including room data, merged payments and guests. As a side effect, the entry's general
        /// services are moved into its room services.
        /// </summary>
        protected RqIndividualReservation GetIndividualReservation(KeyValuePair<int, int> index, List<ClientInformationData> clientInformationList)
        {
            ExternalChannel.Data.ChannelReservationInformation rese = ListRese[index.Key];

            RqIndividualReservation requestReservation = new RqIndividualReservation();
            requestReservation.HotelCode = rese.WnhHotel.HotelCode.ToString();
            requestReservation.Operation = rese.ChannelReseType == EReseType.New ? INSERTOPERATION : MODIFYOPERATION;

            if (rese.ChannelReseDateTime != null)
            {
                // Both dates are reduced to the day and converted to UTC before comparing.
                // CreationDate is sent only when check-in is on or after the booking day. For
                // example, a booking made two days before check-in sends its booking day; a
                // booking dated after check-in sends none.
                DateTime utcRese = rese.ChannelReseDateTime.Value.Date.ToUtcDateTime();
                DateTime utcCheckIn = rese.CheckIn.Date.ToUtcDateTime();
                if (utcCheckIn >= utcRese)
                    requestReservation.CreationDate = utcRese;
            }

            requestReservation.MarketOriginCode = rese.NhMarketOriginCode;
            requestReservation.MarketSegmentCode = rese.NhMarketSegmentCode;

            // All general services, including meal plan and rate-included ones, are merged into
            // the room services here before GetRoomInformation reads them.
            if (rese.GeneralServices != null && rese.GeneralServices.Any())
            {
                if (rese.Services == null) rese.Services = new List<ServiceInformation>();
                rese.Services.AddRange(rese.GeneralServices);
            }
            // Cleared after merging, so building the same entry again does not add the services a
            // second time.
            rese.GeneralServices = null;

            requestReservation.RoomReservation = GetRoomInformation(rese);

            // Deposits and payments are added only when at least one general payment uses a PMS
            // integration type other than None.
            if (rese.GeneralReservationPayments != null && rese.GeneralReservationPayments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
            {
                List<RqPaymentDetail> rqDepositsAndPaymentsList = GetNHDepositPaymentsList(rese.GeneralReservationPayments);
                if (rqDepositsAndPaymentsList != null && rqDepositsAndPaymentsList.Any())
                {
                    // Deposits are appended after any payments GetRoomInformation already put on
                    // the room, so neither set is lost.
                    if (requestReservation.RoomReservation.PaymentList != null)
                    {
                        List<RqPaymentDetail> newList = new List<RqPaymentDetail>();
                        newList.AddRange(requestReservation.RoomReservation.PaymentList.ToList());
                        newList.AddRange(rqDepositsAndPaymentsList);
                        requestReservation.RoomReservation.PaymentList = newList.ToArray();
                    }
                    else requestReservation.RoomReservation.PaymentList = rqDepositsAndPaymentsList.ToArray();
                }
            }

            // Total occupancy in the room. Missing free-adult and free-child counts count as zero.
            // For example, 2 adults, 1 child and no babies give 3.
            int? occupancy = (requestReservation.RoomReservation.Adults + (requestReservation.RoomReservation.AdultsFree ?? 0) + requestReservation.RoomReservation.Childs + (requestReservation.RoomReservation.ChildsFree ?? 0) + requestReservation.RoomReservation.Babies);
            // When the client count equals occupancy, every client goes into the room's guest
            // list. Otherwise only the first client is sent as the reservation's client, and with
            // no clients neither field is set.
            if (occupancy == clientInformationList.Count)
                requestReservation.RoomReservation.GuestList = clientInformationList.ToArray();
            else if (clientInformationList.Count > 0) requestReservation.ClientInformation = clientInformationList[0];

            return requestReservation;
        }

        /// <summary>
        /// Converts each service through GetNHServiceInformation, keeping the input order. Returns
        /// null rather than an empty list when there are no services, so callers must check for
        /// null.
        /// </summary>
        protected virtual List<AdditionalService> GetNHServicesInformation(List<ServiceInformation> services)
        {
            List<AdditionalService> rqServices = null;

            if (services != null && services.Count > 0)
            {
                rqServices = new List<AdditionalService>();

                foreach (ServiceInformation service in services)
                {
                    rqServices.Add(GetNHServiceInformation(service));
                }
            }

            return rqServices;
        }

        /// <summary>
        /// Builds a group request for the rooms ListRese[index.Key] to ListRese[index.Key +
        /// index.Value - 1]. Group-level data such as services, payments, operation and group
        /// reference comes from the first room.
        /// </summary>
        protected RqGroupReservation GetGroupReservation(KeyValuePair<int, int> index, List<ClientInformationData> clientInformationList)
        {
            // First client of the room is the GroupContactInformation
            List<ClientInformationData> clEmptyList = null;
            RqRoomReservation roomInformation = null;

            ExternalChannel.Data.ChannelReservationInformation rese = ListRese[index.Key];

            RqGroupReservation gReser = new RqGroupReservation();
            gReser.HotelCode = rese.WnhHotel.HotelCode.ToString();
            // Every group request built here uses order 1 inside its own request, whatever its
            // position in requestByOrder.
            gReser.Order = 1;
            if (clientInformationList.Count > 0)
                gReser.ClientInformation = clientInformationList[0];
            gReser.Operation = rese.ChannelReseType == EReseType.New ? INSERTOPERATION : MODIFYOPERATION;

            gReser.MarketOriginCode = rese.NhMarketOriginCode;
            gReser.MarketSegmentCode = rese.NhMarketSegmentCode;

            List<RqRoomReservation> roomList = new List<RqRoomReservation>();
            List<AdditionalService> nhServicesList = new List<AdditionalService>();
            List<ServiceInformation> services = new List<ServiceInformation>();

            // General services are split three ways: meal plan services go to the first booking's
            // room services, services included in the rate become comments only, and the rest are
            // sent as group level additional services. rese.Services is created when it is null
            // and a meal plan service is present.
            if (rese.GeneralServices != null && rese.GeneralServices.Any())
            {
                // Meal plan services are copied into the first room's services before
                // GetRoomInformation reads that room in the loop below.
                if (rese.GeneralServices.Any(x => x.NhReservationMealPlan != null))
                {
                    if (rese.Services == null) rese.Services = new List<ServiceInformation>();
                    rese.Services.AddRange(rese.GeneralServices.Where(x => x.NhReservationMealPlan != null));
                }
                rese.AddGeneralServicesComments(string.Join(", ", rese.GeneralServices.Where(x => x.IncludedOnRate).Select(x => x.ServiceIncludeOnRateDescription(MailDateFormat))));
                if (rese.GeneralServices.Any(x => x.NhReservationMealPlan == null && !x.IncludedOnRate))
                    services.AddRange(rese.GeneralServices.Where(x => x.NhReservationMealPlan == null && !x.IncludedOnRate));
                // Services left after the split are converted. With none, GetNHServicesInformation
                // returns null and no additional service list is set.
                nhServicesList = GetNHServicesInformation(services);
                if (nhServicesList != null && nhServicesList.Count > 0) gReser.AdditionalServiceList = nhServicesList.ToArray();
            }

            int order = 0;
            // Rooms are numbered from zero in ListRese order. CallWS relies on this numbering to
            // map response rooms back by start index plus order.
            for (int i = index.Key; i < index.Key + index.Value; i++)
            {
                roomInformation = GetRoomInformation(ListRese[i]);

                // Guests come from each room's own entry. The clientInformationList parameter is
                // used only for the group's contact client.
                clEmptyList = GetReservationClientInformationList(ListRese[i]);

                int? occupancy = (roomInformation.Adults + (roomInformation.AdultsFree ?? 0) + roomInformation.Childs + (roomInformation.ChildsFree ?? 0) + roomInformation.Babies);
                // Unlike the individual request, a room whose guest count differs from its
                // occupancy gets no guest list at all.
                if (occupancy == clEmptyList.Count)
                    roomInformation.GuestList = clEmptyList.ToArray();

                roomInformation.Order = order;

                roomList.Add(roomInformation);

                order++;
            }

            gReser.RoomsReservationList = roomList.ToArray();

            // Group deposits and payments come only from the first room's general payments. They
            // are sent when at least one has a PMS integration type other than None.
            if (rese.GeneralReservationPayments != null && rese.GeneralReservationPayments.Any(x => x.PMSPaymentIntegrationType != EBookingChannelPaymentsIntegrationType.None))
            {
                List<RqPaymentDetail> rqDepositsAndPaymentsList = GetNHDepositPaymentsList(rese.GeneralReservationPayments);
                gReser.PaymentList = rqDepositsAndPaymentsList.ToArray();
            }

            // Starts from the hotel setting, then forces "1" when the group carries payments or
            // additional services.
            gReser.InsertAsGroup = _hotel.MultipleReservationAsGroup ? "1" : "0";
            if ((gReser.PaymentList != null && gReser.PaymentList.Any()) || (gReser.AdditionalServiceList != null && gReser.AdditionalServiceList.Any()))
                gReser.InsertAsGroup = "1";

            // When group references are integrated as reservation groups, this replaces both
            // earlier choices: the rooms are sent as a group only if the channel supplied a
            // reference, even when payments or services would have forced "1".
            if (_hotel.GroupReferenceIntegration == EGroupReferenceIntegration.AsReservationGroup)
            {
                gReser.InsertAsGroup = !string.IsNullOrEmpty(rese.ChannelGroupReference) ? "1" : "0";
                gReser.GroupExternalReference = rese.ChannelGroupReference;
            }

            return gReser;
        }

        /// <summary>
        /// Builds one cancellation per old reservation code in the first entry's old group list,
        /// all with that entry's cancel reason. With no old list, the cancellation list is sent
        /// empty.
        /// </summary>
        protected RqGroupCancelation GetGroupCancelation(KeyValuePair<int, int> index)
        {
            ExternalChannel.Data.ChannelReservationInformation rese = ListRese[index.Key];

            RqGroupCancelation gCancelation = new RqGroupCancelation();
            gCancelation.HotelCode = rese.WnhHotel.HotelCode.ToString();
            List<RqReservationCancelation> rqResCancelation = new List<RqReservationCancelation>();
            if (rese.NhOldGroupListReservation != null)
            {
                foreach (OldReservation oldRese in rese.NhOldGroupListReservation)
                {
                    rqResCancelation.Add(GetRqReservationCancelation(oldRese.NHReseCode, rese.NhCancelReasonCode));
                }
            }
            gCancelation.ReservationCancelationList = rqResCancelation.ToArray();

            return gCancelation;
        }

        #endregion

        /// <summary>
        /// For new reservations, document type and number are always flagged as informed and start
        /// from the hotel defaults; under OnGuest integration, a non-empty guest value replaces
        /// each default. For other reservation types, the flags stay false unless OnGuest supplies
        /// a non-empty value, so only the guest's own fields are sent.
        /// </summary>
        protected virtual void FillNHDocumentInformation(ExternalChannelsCommon.EReseType channelReseType, CustomerInformation guest, ExternalChannel.DralaTec.ClientInformationData rqClientInformation)
        {
            if (channelReseType == EReseType.New)
            {
                rqClientInformation.DocumentTypeInformed = true;
                rqClientInformation.DocumentNumberInformed = true;
                rqClientInformation.DocumentType = _hotel.DefaultGuestDocumentType;
                rqClientInformation.DocumentNumber = _hotel.DefaultGuestDocumentNumber;

                if (_hotel.GuestDocumentIntegrationType == EBookingGuestDocumentIntegrationType.OnGuest)
                {
                    // Type and number are checked separately, so a guest with only a number still
                    // gets the hotel's default type.
                    if (guest.Document != null && !string.IsNullOrEmpty(guest.Document.NHDocumentType)) rqClientInformation.DocumentType = guest.Document.NHDocumentType;
                    if (guest.Document != null && !string.IsNullOrEmpty(guest.Document.DocumentNumber)) rqClientInformation.DocumentNumber = guest.Document.DocumentNumber;
                }
            }
            else
            {
                rqClientInformation.DocumentTypeInformed = false;
                rqClientInformation.DocumentNumberInformed = false;

                if (_hotel.GuestDocumentIntegrationType == EBookingGuestDocumentIntegrationType.OnGuest)
                {
                    if (guest.Document != null && !string.IsNullOrEmpty(guest.Document.NHDocumentType))
                    {
                        rqClientInformation.DocumentTypeInformed = true;
                        rqClientInformation.DocumentType = guest.Document.NHDocumentType;
                    }
                    if (guest.Document != null && !string.IsNullOrEmpty(guest.Document.DocumentNumber))
                    {
                        rqClientInformation.DocumentNumberInformed = true;
                        rqClientInformation.DocumentNumber = guest.Document.DocumentNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Copies trimmed names and an upper-cased country code, using empty strings for missing
        /// values. Document data here uses only hotel defaults and ignores the guest's document.
        /// </summary>
        protected virtual void FillNHGuestInformation(ExternalChannelsCommon.EReseType channelReseType, CustomerInformation guest, ExternalChannel.DralaTec.ClientInformationData rqClientInformation)
        {
            rqClientInformation.FirstName = (guest.GuestName ?? string.Empty).Trim();
            rqClientInformation.LastName = (guest.GuestLastName ?? string.Empty).Trim();
            rqClientInformation.Country = !string.IsNullOrEmpty(guest.NhCountryCode) ? guest.NhCountryCode.Trim().ToUpper() : string.Empty;

            if (channelReseType == EReseType.New)
            {
                rqClientInformation.DocumentTypeInformed = true;
                rqClientInformation.DocumentType = _hotel.DefaultGuestDocumentType;
                rqClientInformation.DocumentNumberInformed = true;
                rqClientInformation.DocumentNumber = _hotel.DefaultGuestDocumentNumber;
            }
            else
            {
                rqClientInformation.DocumentTypeInformed = false;
                rqClientInformation.DocumentNumberInformed = false;
            }
        }
    }
}
