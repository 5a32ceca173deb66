/*
 * Handles a pushed OTA_HotelResNotifRQ synchronously and answers with an OTA_HotelResNotifRS.
 * CreateReservationList turns the request into the flat ListRese list plus ListReseIndex, which
 * groups that list into one run per incoming hotel reservation. ChannelResponse then walks those
 * runs to build the email rows and, through BuildBookingConfirmationObject, the success, warning
 * and error parts of the reply. If processing fails, ChannelResponseError replaces the reply with
 * a single error. Both reply builders echo the token that CreateReservationList stored, so the
 * request must be parsed first for the token to be present.
 */
namespace ExternalChannel.Business
{
   using ExternalChannel.Data;
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Xml.Serialization;
   using ExternalChannelsCommon;
   using DataObjects;
   using WebBusiness;
   using WSCloudSupport;
   using WSHTML5Support;

   /// <summary>
   /// 
   /// CHN_FastbookingPushSync:
   /// 
   /// </summary>
   public class CHN_FastbookingPushSync : CHN_Fastbooking
   {
      /// <summary>
      /// Holds the request's EchoToken so that the success reply and the error reply can both echo
      /// it; it stays null until CreateReservationList has seen a non-null request.
      /// </summary>
      protected string BookingRetrieveTransactionIdentifier { get; set; }

      public CHN_FastbookingPushSync(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version) :
         base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
      {

      }

      /// <summary>
      /// Rebuilds ListRese and ListReseIndex from scratch, so entries from an earlier call are
      /// discarded. A null request leaves both collections empty. Any reservation whose status is
      /// not Commit, Modify or Cancel is skipped, as is a Cancel without a reservation ID of type
      /// FASTBOOKINGRESIDTYPE.
      /// </summary>
      protected override void CreateReservationList(object retrieval)
      {
         // This is an explicit cast, so a retrieval object of any other type throws
         // InvalidCastException instead of becoming null.
         FastbookingMessages.OTA_HotelResNotifRQ so_hriRS = (FastbookingMessages.OTA_HotelResNotifRQ)retrieval;

         ListRese = new List<ChannelReservationInformation>();
         // Each key is the position in ListRese where a reservation's entries begin, and each
         // value is how many entries follow. For example, a first reservation yielding 2 entries
         // gives 0→2, and a second yielding 3 gives 2→3.
         ListReseIndex = new Dictionary<int, int>();

         if (so_hriRS != null)
         {
            BookingRetrieveTransactionIdentifier = so_hriRS.EchoToken;

            if ((so_hriRS.HotelReservations != null) && (so_hriRS.HotelReservations.HotelReservation != null))
            {
               foreach (FastbookingMessages.HotelReservationsTypeHotelReservation so_hr in so_hriRS.HotelReservations.HotelReservation)
               {
                  // The status is read from the message as a whole, not from each reservation, so
                  // every reservation in one request takes the same branch.
                  if (((so_hriRS.ResStatus == FastbookingMessages.TransactionActionType.Commit) || (so_hriRS.ResStatus == FastbookingMessages.TransactionActionType.Modify)))
                  {
                     // The message-level status and POS are copied onto each reservation before
                     // conversion, because CreateChannelReservationInformation is given only the
                     // reservation itself.
                     so_hr.ResStatus = so_hriRS.ResStatus.ToString();
                     so_hr.POS = so_hriRS.POS;

                     List<ChannelReservationInformation> li_Rese = CreateChannelReservationInformation(so_hr);

                     // The key is ListRese.Count taken before AddRange, which is the start index
                     // of this reservation's entries.
                     ListReseIndex.Add(ListRese.Count, li_Rese.Count);

                     ListRese.AddRange(li_Rese);
                  }
                  else if ((so_hriRS.ResStatus == FastbookingMessages.TransactionActionType.Cancel) && 
                           (so_hr.ResGlobalInfo != null) && 
                           (so_hr.ResGlobalInfo.HotelReservationIDs != null) && 
                           (so_hr.ResGlobalInfo.HotelReservationIDs.Any(x => x.ResID_Type == FASTBOOKINGRESIDTYPE)))
                  {
                     // A cancellation becomes exactly one record, marked Cancelled both as the
                     // resulting type and as the type reported by the channel, with the hotel code
                     // also used as the hotel name.
                     ChannelReservationInformation o_rese = new ChannelReservationInformation(_hotel);
                     o_rese.ChannelReseType = EReseType.Cancelled;
                     o_rese.ChannelReseTypeInformedByChannel = o_rese.ChannelReseType;
                     o_rese.ChannelHotelCode = _hotel.ChannelHotelCode;
                     o_rese.ChannelHotelName = _hotel.ChannelHotelCode;
                     o_rese.ChannelRoomReseCode = "-1";
                     o_rese.DateUpdate = DateTimeNow;

                     // When several IDs share the matching type, only the first one's value is
                     // used, and the same value serves as the group code.
                     o_rese.ChannelReseCode = so_hr.ResGlobalInfo.HotelReservationIDs.First(x => x.ResID_Type == FASTBOOKINGRESIDTYPE).ResID_Value;
                     o_rese.NhGroupReseCode = o_rese.ChannelReseCode;
                     o_rese.ChannelReseDateTime = (DateTime?)so_hr.CreateDateTime;

                     // A matching ID whose value is null or empty still produces a record, but
                     // that record is flagged with an error so the reply reports it.
                     if (string.IsNullOrEmpty(o_rese.ChannelReseCode))
                     {
                        o_rese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                        o_rese.ErrorMsg = "Invalid reservation ID";
                     }

                     // The index entry records one entry starting at the current end of the list,
                     // matching the single Add that follows.
                     ListReseIndex.Add(ListRese.Count, 1);

                     ListRese.Add(o_rese);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Discards any reply built so far and assigns SyncResponse a reply that holds only one
      /// error, carrying the given code and message as both its short text and its value; the
      /// exception argument is not used here.
      /// </summary>
      protected override void ChannelResponseError(Exception ex, string errorCode, string errorMessage)
      {
         FastbookingMessages.OTA_HotelResNotifRS so_response = new FastbookingMessages.OTA_HotelResNotifRS();
         so_response.TimeStampSpecified = true;
         so_response.TimeStamp = DateTime.Now;
         so_response.Version = 1.0M;
         so_response.EchoToken = BookingRetrieveTransactionIdentifier;

         FastbookingMessages.ErrorsType rType = new FastbookingMessages.ErrorsType();
         rType.Error = new FastbookingMessages.ErrorType[] { new FastbookingMessages.ErrorType() { Type = "1", Code = errorCode, ShortText = errorMessage, Value = errorMessage } };

         List<object> shriObjs = new List<object>();

         shriObjs.Add(rType);
         so_response.Items = shriObjs.ToArray();

         this.SyncResponse = so_response;
      }

      /// <summary>
      /// Loops over ListReseIndex, so it works per incoming reservation and not per ListRese entry,
      /// and only the first entry of each group is checked for errors. SyncResponse is set before
      /// the export result is updated and the email is sent.
      /// </summary>
      protected override void ChannelResponse()
      {
         string IssueEmailText = string.Empty;
         List<FastbookingMessages.ErrorType> oErrors = new List<FastbookingMessages.ErrorType>();
         List<FastbookingMessages.HotelReservationsTypeHotelReservation> oHotelReservations = new List<FastbookingMessages.HotelReservationsTypeHotelReservation>();
         List<FastbookingMessages.WarningType> oWarnings = new List<FastbookingMessages.WarningType>();

         foreach (KeyValuePair<int, int> kvp in ListReseIndex)
         {
            IssueEmailText += Html.CreateRowTableInit();
            IssueEmailText += Html.CreateRowTable1col("Result");

            if (ListRese[kvp.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {
               IssueEmailText += ResponseReservationOK(kvp);
            }
            else //error
            {
               IssueEmailText += ResponseReservationError(kvp);
            }

            IssueEmailText += Html.CreateRowTableEnd();

            // BuildBookingConfirmationObject returns a List<object> typed as object, so the cast
            // here relies on that and the parts are sorted out by their runtime type.
            object confirmObject = BuildBookingConfirmationObject(kvp);
            List<object> confirmObjectList = (List<object>)confirmObject;
            oHotelReservations.AddRange(confirmObjectList.OfType<FastbookingMessages.HotelReservationsTypeHotelReservation>());
            oWarnings.AddRange(confirmObjectList.OfType<FastbookingMessages.WarningType>());
            oErrors.AddRange(confirmObjectList.OfType<FastbookingMessages.ErrorType>());
         }

         //Build Response messages
         List<Object> ResponseObjectsList = new List<Object>();
         FastbookingMessages.OTA_HotelResNotifRS oResponse = new FastbookingMessages.OTA_HotelResNotifRS();
         oResponse.EchoToken = this.BookingRetrieveTransactionIdentifier;
         oResponse.TimeStampSpecified = true;
         oResponse.TimeStamp = DateTime.Now;
         oResponse.Version = 1.0M;
         oResponse.ResResponseTypeSpecified = true;
         // The reply type comes only from ListRese[0]: a Cancelled entry gives Cancelled, Modified
         // gives Modified, and anything else gives Committed.
         oResponse.ResResponseType = (ListRese[0].ChannelReseTypeInformedByChannel == EReseType.Cancelled ? FastbookingMessages.TransactionStatusType.Cancelled : ListRese[0].ChannelReseTypeInformedByChannel == EReseType.Modified ? FastbookingMessages.TransactionStatusType.Modified : FastbookingMessages.TransactionStatusType.Committed);

         // Success and Errors exclude each other: one failed group replaces the success marker for
         // the whole reply, while warnings and confirmed reservations are still added after it.
         if (!oErrors.Any())
         {
            ResponseObjectsList.Add(new FastbookingMessages.SuccessType());
         }
         else
         {
            ResponseObjectsList.Add(new FastbookingMessages.ErrorsType() { Error = oErrors.ToArray() });
         }

         if (oWarnings.Any())
         {
            ResponseObjectsList.Add(new FastbookingMessages.WarningsType() { Warning = oWarnings.ToArray() });
         }

         if (oHotelReservations.Any())
         {
            ResponseObjectsList.Add(new FastbookingMessages.HotelReservationsType() { HotelReservation = oHotelReservations.ToArray() });
         }

         oResponse.Items = ResponseObjectsList.ToArray();

         this.SyncResponse = oResponse;
         Reservation.UpdateExportNHRCToIdsResult(ListRese, this.DateTimeNow);         

         //Send email notification            
         SendReservationEmailNotification(IssueEmailText);
      }

      /// <summary>
      /// Builds the reply parts for one group. A group with an error yields an ErrorType, and a
      /// group without one yields a HotelReservation; in either case each warning whose code is not
      /// None is added as well.
      /// </summary>
      protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
      {
         List<Object> oList = new List<Object>();

         if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
         {
            String oErrorMessageDetails = GetErrorMessageDetails(index);
            // The full text is the generic message for the error code followed by the details. The
            // code itself is sent as the enum's integer value in text form.
            oErrorMessageDetails = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString()) + oErrorMessageDetails;

            FastbookingMessages.ErrorType oErrorType = new FastbookingMessages.ErrorType() { Type = "1", Code = ((int)ListRese[index.Key].ErrorCode).ToString(), RecordID = ListRese[index.Key].ChannelReseCode, Value = oErrorMessageDetails };
            oList.Add(oErrorType);
         }

         // Handle warnings
         if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None))
         {
            foreach (var warning in ListRese[index.Key].Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
            {
               oList.Add(new FastbookingMessages.WarningType { RecordID = ListRese[index.Key].ChannelReseCode, Value = ChannelReservationInformation.GetErrorMsg(((int)warning.Code).ToString()) });
            }
         }

         // UniqueID carries the channel's own reservation code, while HotelReservationIDs carries
         // the internal codes of type PMSCLOUDRESIDTYPE created for it.
         if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
         {
            FastbookingMessages.HotelReservationsTypeHotelReservation oReserva = new FastbookingMessages.HotelReservationsTypeHotelReservation();
            oList.Add(oReserva);

            oReserva.UniqueID = new FastbookingMessages.UniqueID_Type[] { new FastbookingMessages.UniqueID_Type() { Type = FASTBOOKINGRESIDTYPE, ID = ListRese[index.Key].ChannelReseCode } };
            oReserva.ResGlobalInfo = new FastbookingMessages.HotelReservationTypeResGlobalInfo();

            List<FastbookingMessages.HotelReservationIDsTypeHotelReservationID> oHotelReservationIDs = new List<FastbookingMessages.HotelReservationIDsTypeHotelReservationID>();

            if (ListRese[index.Key].ChannelReseTypeInformedByChannel != EReseType.Cancelled)
            {
               // Adds one ID for each entry in the group. For index 2→3 that is ListRese[2], [3]
               // and [4], each giving its NhReseCode.
               for (int i = index.Key; i < (index.Key + index.Value); i++)
               {
                  var cir = ListRese[i];
                  oHotelReservationIDs.Add(new FastbookingMessages.HotelReservationIDsTypeHotelReservationID { ResID_Type = PMSCLOUDRESIDTYPE, ResID_Value = cir.NhReseCode });
               }
            }
            else
            {
               // A cancellation has a single entry, so the IDs it reports come from the old group
               // reservations attached to that entry, one per item in NhOldGroupListReservation.
               var firstCir = ListRese[index.Key];
               foreach (var oldReservation in firstCir.NhOldGroupListReservation)
               {
                  oHotelReservationIDs.Add(new FastbookingMessages.HotelReservationIDsTypeHotelReservationID { ResID_Type = PMSCLOUDRESIDTYPE, ResID_Value = oldReservation.NHReseCode });
               }
            }

            oReserva.ResGlobalInfo.HotelReservationIDs = oHotelReservationIDs.ToArray();
         }
         return oList;
      }
   }
}
