/*
 * Handles pushed OTA hotel reservation notifications synchronously. It turns an incoming
 * OTA_HotelResNotifRQ into a flat list of ChannelReservationInformation plus an index of groups.
 * Once processed, it builds an OTA_HotelResNotifRS that gathers each group's reservation IDs,
 * warnings and errors, records the export results and emails an HTML summary. ChannelResponse and
 * ChannelResponseError read the transaction identifier and lists that CreateReservationList fills,
 * so it has to run first for the reply to carry that data. The derived classes only change how
 * individual reservations are made. A separate class records an OTA_NotifReportRQ outcome and
 * acknowledges it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using IdisoMessages;
using ExternalChannelsCommon;
using ExternalChannel.Business;
using Newtonsoft.Json;

namespace ExternalChannel.Business
{
    public class CHN_IdisoPushSync : CHN_Idiso
    {
        public CHN_IdisoPushSync(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version) 
            : base(hotel, dateTimeNow, lblVersion, version)
        { }     

        /// <summary>
        /// Taken from the request and echoed into both the success and the error response; it stays
        /// null if the request was null or was never read.
        /// </summary>
        protected string BookingRetrieveTransactionIdentifier { get; set; }
        
        /// <summary>
        /// ListReseIndex maps the start position of a group in ListRese to that group's entry
        /// count. For example, a booking that yields 3 entries followed by a cancellation gives
        /// (0,3) and (3,1).
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            // A non-null object of another type throws InvalidCastException here; null passes the
            // cast and leaves both lists empty.
            OTA_HotelResNotifRQ reservationResponse = (OTA_HotelResNotifRQ)retrieval;
            // Both collections are recreated on every call, so entries from an earlier message
            // never carry over.
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();
            
            if (reservationResponse != null)
            {
                BookingRetrieveTransactionIdentifier = reservationResponse.TransactionIdentifier;

                if (reservationResponse.HotelReservations != null && reservationResponse.HotelReservations.HotelReservation != null)
                {
                    foreach (var idisoReservation in reservationResponse.HotelReservations.HotelReservation)
                    {
                        // The message-level status decides the path; for Book or Commit, that
                        // status and the message POS are copied onto each reservation before it is
                        // converted.
                        if (reservationResponse.ResStatus == TransactionActionType.Book || reservationResponse.ResStatus == TransactionActionType.Commit)
                        {
                            idisoReservation.ResStatus = reservationResponse.ResStatus.ToString();
                            idisoReservation.POS = reservationResponse.POS;

                            List<ChannelReservationInformation> channelReservationInformation = CreateChannelReservationInformation(idisoReservation);

                            // The key is the current list length, so it equals the position of the
                            // group's first entry after AddRange.
                            ListReseIndex.Add(ListRese.Count, channelReservationInformation.Count);
                            ListRese.AddRange(channelReservationInformation);
                        }
                        else if (idisoReservation.ResStatus == CANCEL)
                        {
                            if (idisoReservation.ResGlobalInfo != null && idisoReservation.ResGlobalInfo.HotelReservationIDs != null)
                            {
                                if (idisoReservation.ResGlobalInfo.HotelReservationIDs.Any(x => x.ResID_Source == CRSRESIDSOURCE))
                                {
                                    ChannelReservationInformation reservation = new ChannelReservationInformation(_hotel);
                                    reservation.ChannelReseType = EReseType.Cancelled;
                                    reservation.ChannelReseTypeInformedByChannel = reservation.ChannelReseType;
                                    reservation.ChannelHotelCode = _hotel.ChannelHotelCode;
                                    reservation.ChannelHotelName = _hotel.ChannelHotelCode;
                                    reservation.ChannelRoomReseCode = "-1";
                                    reservation.DateUpdate = DateTimeNow;
                                    // First cannot fail here because the Any check above
                                    // guarantees a matching ID.
                                    reservation.ChannelReseCode = idisoReservation.ResGlobalInfo.HotelReservationIDs.First(x => x.ResID_Source == CRSRESIDSOURCE).ResID_Value;
                                    reservation.NhGroupReseCode = reservation.ChannelReseCode;
                                    reservation.ChannelReseDateTime = idisoReservation.CreateDateTime;

                                    // An empty ID still produces an entry, marked with an error,
                                    // so the response reports it instead of dropping it.
                                    if (string.IsNullOrEmpty(reservation.ChannelReseCode))
                                    {
                                        reservation.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                        reservation.ErrorMsg = "Invalid reservation ID";
                                    }

                                    ListReseIndex.Add(ListRese.Count, 1);
                                    ListRese.Add(reservation);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces SyncResponse with a response holding exactly one error. The timestamp comes
        /// from the current local clock rather than DateTimeNow.
        /// </summary>
        protected override void ChannelResponseError(Exception ex, string errorCode, string errorMessage)
        {
            OTA_HotelResNotifRS aeyResponse = new OTA_HotelResNotifRS();
            aeyResponse.TimeStampSpecified = true;
            aeyResponse.TimeStamp = DateTime.Now;
            aeyResponse.Version = 1.0m;
            aeyResponse.TransactionIdentifier = BookingRetrieveTransactionIdentifier;

            aeyResponse.Errors = new ErrorType2[1];
            aeyResponse.Errors[0] = new ErrorType2();
            aeyResponse.Errors[0].Code = errorCode;
            aeyResponse.Errors[0].ShortText = errorMessage;
            aeyResponse.Errors[0].Type = "1";

            SyncResponse = aeyResponse;
        }

        /// <summary>
        /// Each group is judged only by its first entry, ListRese[index.Key], both for the email
        /// row and for the response parts.
        /// </summary>
        protected override void ChannelResponse()
        {
            string emailNotification = string.Empty;

            List<ErrorType2> errors = new List<ErrorType2>();
            List<HotelReservationType2> hotelReservation = new List<HotelReservationType2>();
            List<WarningType2> warnings = new List<WarningType2>();

            foreach (KeyValuePair<int, int> index in ListReseIndex)
            {
                // Email notification
                emailNotification += Html.CreateRowTableInit();
                emailNotification += Html.CreateRowTable1col("Result");
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    emailNotification += ResponseReservationOK(index);
                else
                    emailNotification += ResponseReservationError(index);
                emailNotification += Html.CreateRowTableEnd();

                //Xml response
                object response = BuildBookingConfirmationObject(index);
                // This cast depends on BuildBookingConfirmationObject returning a List<object>; an
                // override must keep that return type.
                List<object> listResponse = (List<object>)response;

                // OfType splits the mixed per-group list by element type, so the order of types
                // within a group is not kept.
                hotelReservation.AddRange(listResponse.OfType<HotelReservationType2>());
                warnings.AddRange(listResponse.OfType<WarningType2>());
                errors.AddRange(listResponse.OfType<ErrorType2>());
            }

            List<object> responseMessage = new List<object>();
            OTA_HotelResNotifRS booking = new OTA_HotelResNotifRS();
            booking.TransactionIdentifier = BookingRetrieveTransactionIdentifier;
            booking.TimeStampSpecified = true;
            booking.TimeStamp = DateTime.Now;
            booking.Version = 1.0m;

            // Success is set only when no group produced an error. Warnings and reservation IDs
            // are added in either case.
            if (!errors.Any())
                booking.Success = new SuccessType2();
            else
            {
                booking.Errors = errors.ToArray();
            }

            if (warnings.Any())
            {
                booking.Warnings = warnings.ToArray();
            }

            if (hotelReservation.Any())
            {
                booking.HotelReservations = new HotelReservationsType1();
                booking.HotelReservations.HotelReservation = hotelReservation.ToArray();
            }

            SyncResponse = booking;

            // The export results and the email come after SyncResponse is assigned, so the built
            // response is already in place when they run.
            Reservation.UpdateExportNHRCToIdsResult(ListRese, DateTimeNow);
            SendReservationEmailNotification(emailNotification);
        }

        /// <summary>
        /// Builds the parts for one group as a mixed list: an error if the first entry has one, a
        /// warning per nonzero warning code, and a HotelReservationType2 only when there is no
        /// error. For example, a group with no error and two nonzero warnings yields [WarningType2,
        /// WarningType2, HotelReservationType2].
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            List<object> responseMessage = new List<object>();
            var resId = ListRese[index.Key].ChannelReseCode;

            if (ListRese[index.Key].ErrorCode != 0)
            {
                var message = GetErrorMessageDetails(index);
                // The generic text for the code is placed in front of the detailed text from
                // GetErrorMessageDetails.
                message = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString()) + message;

                ErrorType2 errorType2 = new ErrorType2
                {
                    Type = "1",
                    Code = ((int)ListRese[index.Key].ErrorCode).ToString(),
                    Value = message,
                    RecordID = resId
                };

                responseMessage.Add(errorType2);
            }

            if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != 0))
            {
                // Warnings with code 0 are filtered out, so a dictionary holding only zero codes
                // adds nothing.
                foreach (IntegrationWarning item in ListRese[index.Key].Warnings.Values.Where(x => x.Code != 0))
                {
                    responseMessage.Add(new WarningType2
                    {
                        RecordID = resId,
                        Value = ChannelReservationInformation.GetErrorMsg(((int)item.Code).ToString())
                    });
                }
            }

            if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {
                HotelReservationType2 hotelReservation = new HotelReservationType2();
                responseMessage.Add(hotelReservation);
                hotelReservation.ResGlobalInfo = new ResGlobalInfoType2();
                // The two IDs are the channel's CRS ID echoed back and the PMS reservation code.
                hotelReservation.ResGlobalInfo.HotelReservationIDs = new HotelReservationIDsTypeHotelReservationID2[2];
                hotelReservation.ResGlobalInfo.HotelReservationIDs[0] = new HotelReservationIDsTypeHotelReservationID2 { ResID_Source = CRSRESIDSOURCE, ResID_Value = resId };
                // For an entry the channel sent as a cancellation, the PMS code is read from the
                // first element of NhOldGroupListReservation, so that list needs at least one
                // element.
                if (ListRese[index.Key].ChannelReseTypeInformedByChannel != EReseType.Cancelled)
                    hotelReservation.ResGlobalInfo.HotelReservationIDs[1] = new HotelReservationIDsTypeHotelReservationID2 { ResID_Source = PMSCLOUDRESIDSOURCE, ResID_Value = ListRese[index.Key].NhReseCode };
                else
                    hotelReservation.ResGlobalInfo.HotelReservationIDs[1] = new HotelReservationIDsTypeHotelReservationID2 { ResID_Source = PMSCLOUDRESIDSOURCE, ResID_Value = ListRese[index.Key].NhOldGroupListReservation[0].NHReseCode };
            }

            return responseMessage;
        }
    }

    /// <summary>
    /// Adds nothing to the base class and behaves exactly like CHN_IdisoPushSync.
    /// </summary>
    public class CHN_IdisoPushSyncPrime : CHN_IdisoPushSync
    {
        public CHN_IdisoPushSyncPrime(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        { }    
    }

    public class CHN_IdisoPushSyncCloud : CHN_IdisoPushSync
    {
        public CHN_IdisoPushSyncCloud(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        { }

        /// <summary>
        /// Only the creation of each reservation group changes; it is handed to
        /// MakeIndividualReservationsInCloud with the same group index.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInCloud(index);
        }
    }

    public class CHN_IdisoPushSyncHTML5 : CHN_IdisoPushSyncCloud
    {
        public CHN_IdisoPushSyncHTML5(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, dateTimeNow, lblVersion, version)
        { }

        /// <summary>
        /// Overrides the cloud override again, so this type uses MakeIndividualReservationsInHTML5,
        /// not the cloud path.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInHTML5(index);
        }
    }

    public class CHN_IdisoAsyncExportNotification : ChannelAsyncExportNotification
    {
        /// <summary>
        /// The constructor casts straight away, so passing any other type fails when the object is
        /// built.
        /// </summary>
        public CHN_IdisoAsyncExportNotification(object channelNotification)
        {
            ChannelNotification = (OTA_NotifReportRQ)channelNotification;
        }

        protected OTA_NotifReportRQ ChannelNotification { get; set; }

        public override void ProcessChannelNotification()
        {
            // A notification is stored only when it has a transaction identifier. Its outcome is
            // Success when a Success element is present and Failure otherwise. Errors are joined
            // as "code: value" with "; ", so errors 1/"a" and 2/"b" become "1: a; 2: b".
            if (!string.IsNullOrEmpty(ChannelNotification.TransactionIdentifier))
            {
                var pmsManager = new ManagePMSExportedData();

                pmsManager.InsertChannelNotification(
                    ChannelNotification.TransactionIdentifier,
                    ChannelNotification.Success != null ? EChannelResponse.Success : EChannelResponse.Failure,
                    ChannelNotification.Errors != null && ChannelNotification.Errors.Any()
                        ? string.Join("; ", ChannelNotification.Errors.Distinct().Select(x => x.Code + ": " + x.Value))
                        : string.Empty);
            }

            // The acknowledgement always reports success, whether or not the notification was
            // stored.
            MessageAcknowledgementType1 mat = new MessageAcknowledgementType1 { Success = new SuccessType1() };
            SyncResponse = mat;
        }
    }

    /// <summary>
    /// Pairs a message object with its ChannelMessage; the restriction and price classes below
    /// follow the same pattern.
    /// </summary>
    public class AvailabilityMessageInformation
    {
        public object AvailabilityMessage { get; set; }

        public ChannelMessage AvailabilityChannelMessage { get; set; }
    }

    public class RestrictionMessageInformation
    {
        public object RestrictionMessage { get; set; }

        public ChannelMessage RestrictionChannelMessage { get; set; }
    }

    public class PriceMessageInformation
    {
        public object PriceMessage { get; set; }

        public ChannelMessage PriceChannelMessage { get; set; }
    }
}
