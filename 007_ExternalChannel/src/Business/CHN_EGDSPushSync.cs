/*
 * Handles a pushed OTA_HotelResNotifRQ synchronously. CreateReservationList turns each Book,
 * Modify or Cancel hotel reservation into entries of ListRese, and ListReseIndex records where
 * each group starts and how many entries it has. ChannelResponse walks those groups, builds an
 * HTML summary and, through BuildBookingConfirmationObject, the error, warning and reservation
 * items for each group. It updates each group's state, assembles one OTA_HotelResNotifRS in
 * SyncResponse and then sends the e-mail notification. ChannelResponseError replaces that response
 * with a single error. Both responses copy BookingRetrieveTransactionIdentifier as it stands when
 * they run.
 */
using System.Collections.Generic;
using ExternalChannel.Data;
using OTA_EGDSMessages;
using System;
using ExternalChannelsCommon;
using GalreNex;
using System.Linq;

namespace ExternalChannel.Business
{
    public class CHN_EGDSPushSync : CHN_EGDS
    {
        /// <summary>
        /// These are the ResStatus values read from the request and written back in the response.
        /// The comparison is exact and case-sensitive, so any other spelling is ignored by
        /// CreateReservationList.
        /// </summary>
        protected const string BOOK = "Book";
        protected const string MODIFY = "Modify";
        protected const string CANCEL = "Cancel";

        public CHN_EGDSPushSync(
            HotelChannel hotel
            , ChannelConfigurationDefault defaultConfigurations
            , DateTime dateTimeNow
            , string lblVersion
            , string version
            )
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }

        /// <summary>
        /// This value is copied into TransactionIdentifier of every response this class builds.
        /// Nothing in this class assigns it.
        /// </summary>
        protected string BookingRetrieveTransactionIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Only an exact Book status gives New. Every other status, including Modify, Cancel or
        /// null, gives Modified.
        /// </summary>
        protected override EReseType GetChannelReservationType(HotelReservationType hotelReservation)
        {
            EReseType channelReseType = EReseType.New;

            if (hotelReservation.ResStatus == BOOK) channelReseType = EReseType.New;
            else channelReseType = EReseType.Modified;

            return channelReseType;
        }

        #region REQUEST

        /// <summary>
        /// Each call rebuilds ListRese and ListReseIndex from scratch, so entries from an earlier
        /// request are dropped. A null request or missing reservation array leaves both lists
        /// empty, and ChannelResponse then sends only a SuccessType.
        /// </summary>
        protected override void CreateReservationList(
                    object retrieval
                )
        {
            OTA_HotelResNotifRQ request = (OTA_HotelResNotifRQ)retrieval;

            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();

            if (request != null
                && request.HotelReservations != null
                && request.HotelReservations.HotelReservation != null)
            {
                List<ChannelReservationInformation> channelReservation;

                foreach (HotelReservationsTypeHotelReservation hotelReservation in request.HotelReservations.HotelReservation)
                {
                    // Statuses other than Book, Modify and Cancel create no entry, so they get no
                    // element in the response.
                    if (hotelReservation.ResStatus == BOOK
                        || hotelReservation.ResStatus == MODIFY)
                    {
                        // One hotel reservation can expand into several entries, and their number
                        // becomes the group size.
                        channelReservation = CreateChannelReservationInformation(
                            hotelReservation
                        );

                        // The key is the position where the group will start and the value is its
                        // size. They are recorded before AddRange, while ListRese.Count still
                        // points at that start. For example, a first booking that gives two
                        // entries records (0, 2), and a cancellation after it records (2, 1).
                        ListReseIndex.Add(ListRese.Count, channelReservation.Count);

                        ListRese.AddRange(channelReservation);

                    }
                    else if (hotelReservation.ResStatus == CANCEL)
                    {
                        // A cancellation without a UniqueID is skipped entirely, so nothing about
                        // it appears in the response.
                        if (hotelReservation.UniqueID != null)
                        {
                            // A cancellation is built here as a single entry and does not go
                            // through CreateChannelReservationInformation. The hotel code fills
                            // both the hotel code and the hotel name.
                            ChannelReservationInformation reseObj = new ChannelReservationInformation(_hotel);

                            reseObj.ChannelReseType = ExternalChannelsCommon.EReseType.Cancelled;
                            reseObj.ChannelReseTypeInformedByChannel = reseObj.ChannelReseType;
                            reseObj.ChannelHotelCode = _hotel.ChannelHotelCode;
                            reseObj.ChannelHotelName = _hotel.ChannelHotelCode;
                            reseObj.ChannelRoomReseCode = "-1";
                            reseObj.DateUpdate = DateTimeNow;

                            // The first ID whose type is UNIQUEIDTYPE and whose context is empty
                            // or equals CrsConfirmNumber is taken, and later matches are ignored.
                            foreach (UniqueID_Type unique in hotelReservation.UniqueID)
                                if ((string.IsNullOrEmpty(unique.ID_Context)
                                    || unique.ID_Context == CrsConfirmNumber)
                                    && unique.Type == UNIQUEIDTYPE)
                                {
                                    reseObj.ChannelReseCode = unique.ID;
                                    break;
                                }

                            // On failure the code and message are stored on reseObj, but the
                            // exception leaves the method before reseObj is added. Entries already
                            // built stay in ListRese.
                            try
                            {
                                reseObj.ChannelReseDateTime = request.TimeStamp;
                            }
                            catch (Exception ex)
                            {
                                reseObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                reseObj.ErrorMsg = ex.Message;

                                throw ex;
                            }

                            // A missing code does not stop processing: the entry is still added
                            // below, so the response reports the error without a record ID.
                            if (string.IsNullOrEmpty(reseObj.ChannelReseCode))
                            {
                                reseObj.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                reseObj.ErrorMsg = "Invalid reservation ID";
                            }

                            ListReseIndex.Add(ListRese.Count, 1);
                            ListRese.Add(reseObj);
                        }
                    }
                }
            }
        }
        #endregion

        #region RESPONSE

        /// <summary>
        /// Builds a response that holds only one ErrorsType with the given code and short text. It
        /// overwrites SyncResponse, discarding any response built earlier.
        /// </summary>
        protected override void ChannelResponseError(Exception ex, string errorCode, string errorMessage)
        {
            OTA_HotelResNotifRS hotelResNotifRS = new OTA_HotelResNotifRS();
            hotelResNotifRS.TimeStampSpecified = true;
            hotelResNotifRS.TimeStamp = DateTime.Now;
            // A new GUID in hex form gives each response its own EchoToken.
            hotelResNotifRS.EchoToken = GuidExt.ToHex(Guid.NewGuid());
            hotelResNotifRS.TransactionIdentifier = BookingRetrieveTransactionIdentifier;

            List<object> items = new List<object>();

            ErrorsType errorsType = new ErrorsType();
            errorsType.Error = new ErrorType[1];

            errorsType.Error[0] = new ErrorType();

            errorsType.Error[0].Code = errorCode;
            errorsType.Error[0].ShortText = errorMessage;

            items.Add(errorsType);
            hotelResNotifRS.Items = items.ToArray();
            SyncResponse = hotelResNotifRS;
        }
        /// <summary>
        /// Groups are visited in insertion order, and both the HTML summary and the response lists
        /// grow in that same order.
        /// </summary>
        protected override void ChannelResponse()
        {
            string htmlResult = string.Empty;

            List<ErrorType> errorList = new List<ErrorType>();
            List<HotelReservationsTypeHotelReservation> hotelReservationList = new List<HotelReservationsTypeHotelReservation>();
            List<WarningType> warningList = new List<WarningType>();

            foreach (KeyValuePair<int, int> index in ListReseIndex)
            {
                htmlResult += Html.CreateRowTableInit();
                htmlResult += Html.CreateRowTable1col("Result");

                // Only the first entry of a group decides whether its row uses the OK layout or
                // the error layout.
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    htmlResult += ResponseReservationOK(index);
                else
                    htmlResult += ResponseReservationError(index);

                htmlResult += Html.CreateRowTableEnd();

                // BuildBookingConfirmationObject below returns a List<object>, so this cast holds.
                // The items are split by type so that each kind is gathered across all groups.
                object obj = BuildBookingConfirmationObject(index);

                List<object> items = (List<object>)obj;

                hotelReservationList.AddRange(items.OfType<HotelReservationsTypeHotelReservation>());
                warningList.AddRange(items.OfType<WarningType>());
                errorList.AddRange(items.OfType<ErrorType>());

                // This runs once per group, after that group's response items are built.
                UpdateReservationState(index);
            }

            List<object> buildItems = new List<object>();

            OTA_HotelResNotifRS hotelResNotifRS = new OTA_HotelResNotifRS();
            hotelResNotifRS.TimeStampSpecified = true;
            hotelResNotifRS.TimeStamp = DateTime.Now;
            hotelResNotifRS.EchoToken = GuidExt.ToHex(Guid.NewGuid());
            hotelResNotifRS.TransactionIdentifier = BookingRetrieveTransactionIdentifier;

            // Any group error replaces SuccessType with one ErrorsType that holds every group's
            // errors, so success and errors never appear together. Warnings and then reservations
            // follow.
            if (!errorList.Any()) buildItems.Add(new SuccessType());
            else
            {
                ErrorsType errorsType = new ErrorsType();
                errorsType.Error = errorList.ToArray();
                buildItems.Add(errorsType);
            }

            if (warningList.Any())
            {
                WarningsType warningsType = new WarningsType();
                warningsType.Warning = warningList.ToArray();
                buildItems.Add(warningsType);
            }

            if (hotelReservationList.Any())
            {
                HotelReservationsType hotelReservationsType = new HotelReservationsType();
                hotelReservationsType.HotelReservation = hotelReservationList.ToArray();
                buildItems.Add(hotelReservationsType);
            }

            hotelResNotifRS.Items = buildItems.ToArray();

            // SyncResponse is assigned before the e-mail is sent, so it already holds the response
            // if sending throws.
            SyncResponse = hotelResNotifRS;

            SendReservationEmailNotification(htmlResult);
        }

        /// <summary>
        /// Returns a list for one group. It holds an ErrorType if the first entry has an error, one
        /// WarningType for each warning whose code is not None, and always one HotelReservation.
        /// Reservation IDs and documents are added only when the first entry has no error.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            List<object> list = new List<object>();

            // The CRS confirmation ID carries the channel code of the group's first entry.
            UniqueID_Type itemCrsConfirmNumber = new UniqueID_Type();
            itemCrsConfirmNumber.Type = UNIQUEIDTYPE;
            itemCrsConfirmNumber.ID = ListRese[index.Key].ChannelReseCode;
            itemCrsConfirmNumber.ID_Context = "CrsConfirmNumber";

            ErrorType errorType;

            if ((int)ListRese[index.Key].ErrorCode != (int)ChannelReservationInformation.EError.None)
            {
                errorType = new ErrorType();
                // Code holds the numeric error code as text, and Value holds the message looked up
                // from that same code.
                errorType.Type = "3";
                errorType.Code = ((int)ListRese[index.Key].ErrorCode).ToString();
                errorType.Value = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString());
                errorType.RecordID = ListRese[index.Key].ChannelReseCode;
                list.Add(errorType);
            }

            if (ListRese[index.Key].Warnings != null
                && ListRese[index.Key].Warnings.Values.Any(x => (int)x.Code != (int)ChannelReservationInformation.EError.None))
            {
                foreach (IntegrationWarning warning in ListRese[index.Key].Warnings.Values.Where(x => (int)x.Code != (int)ChannelReservationInformation.EError.None))
                {
                    list.Add(new WarningType { RecordID = ListRese[index.Key].ChannelReseCode, Value = ChannelReservationInformation.GetErrorMsg(((int)warning.Code).ToString()) });
                }
            }

            HotelReservationsTypeHotelReservation hotelReservations = new HotelReservationsTypeHotelReservation();
            list.Add(hotelReservations);

            // Modified maps to Modify and Cancelled maps to Cancel. New and any other value fall
            // back to Book.
            switch (ListRese[index.Key].ChannelReseTypeInformedByChannel)
            {
                case EReseType.Modified:
                    {
                        hotelReservations.ResStatus = MODIFY;
                        break;
                    }
                case EReseType.Cancelled:
                    {
                        hotelReservations.ResStatus = CANCEL;
                        break;
                    }
                default:
                    {
                        hotelReservations.ResStatus = BOOK;
                        break;
                    }
            }

            hotelReservations.UniqueID = new UniqueID_Type[] { itemCrsConfirmNumber };

            List<HotelReservationIDsTypeHotelReservationID> hotelReservationIDList =
                new List<HotelReservationIDsTypeHotelReservationID>();

            if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {
                ChannelReservationInformation channelReservation = null;

                hotelReservations.ResGlobalInfo = new ResGlobalInfoType();

                TPA_ExtensionsType tpa_Extensions = new TPA_ExtensionsType();
                List<object> items = new List<object>();

                if (ListRese[index.Key].ChannelReseTypeInformedByChannel != EReseType.Cancelled)
                {
                    List<object> results = new List<object>();

                    // Every entry of the group is visited. For index (3, 2) the loop reads
                    // ListRese[3] and ListRese[4] and adds one PMS ID for each.
                    for (int i = index.Key; i < (index.Key + index.Value); i++)
                    {
                        channelReservation = ListRese[i];

                        HotelReservationIDsTypeHotelReservationID hotelReservationID = new HotelReservationIDsTypeHotelReservationID();

                        hotelReservationID.ResID_Type = UNIQUEIDTYPE;
                        hotelReservationID.ResID_Value = channelReservation.NhReseCode;
                        hotelReservationID.ResID_Source = "Pms";
                        hotelReservationID.ResID_SourceContext = "PmsConfirmNumber";

                        hotelReservationIDList.Add(hotelReservationID);

                        // Only entries with at least one non-null invoice item get a
                        // ReservationDocument, and only the non-null items are copied into it.
                        if (channelReservation.InvoiceDocuments != null
                            && channelReservation.InvoiceDocuments.Any(x => x.Item != null))
                        {
                            ReservationDocument reservationDocument = new ReservationDocument
                            {
                                ResID_Source = "Pms",
                                ResID_SourceContext = "PmsConfirmNumber",
                                ResID_Type = UNIQUEIDTYPE,
                                ResID_Value = channelReservation.NhReseCode
                            };
                            reservationDocument.Items = channelReservation.InvoiceDocuments.Where(x => x.Item != null).Select(y => y.Item).ToArray();
                            results.Add(reservationDocument);
                        }
                    }

                    if (results != null
                        && results.Any())
                    {
                        ReservationDocuments reservationDocuments = new ReservationDocuments
                        {
                            Items = results.ToArray()
                        };
                        items.Add(reservationDocuments);
                    }
                }
                else
                {
                    // A cancellation group has a single entry. It reports one PMS ID for each old
                    // group reservation, followed by the CRS code from the channel.
                    channelReservation = ListRese[index.Key];

                    foreach (OldReservation old in channelReservation.NhOldGroupListReservation)
                    {
                        HotelReservationIDsTypeHotelReservationID hotelReservationID = new HotelReservationIDsTypeHotelReservationID();

                        hotelReservationID.ResID_Type = UNIQUEIDTYPE;
                        hotelReservationID.ResID_Value = old.NHReseCode;
                        hotelReservationID.ResID_Source = "Pms";
                        hotelReservationID.ResID_SourceContext = "PmsConfirmNumber";

                        hotelReservationIDList.Add(hotelReservationID);
                    }

                    HotelReservationIDsTypeHotelReservationID crsReservationID = new HotelReservationIDsTypeHotelReservationID();

                    crsReservationID.ResID_Type = UNIQUEIDTYPE;
                    crsReservationID.ResID_Value = ListRese[index.Key].ChannelReseCode;
                    crsReservationID.ResID_Source = "Crs";
                    crsReservationID.ResID_SourceContext = "CrsConfirmNumber";

                    hotelReservationIDList.Add(crsReservationID);
                }

                // TPA_Extensions is assigned only when documents were collected, so cancellations
                // and bookings without documents never set it.
                if (items.Any())
                {
                    tpa_Extensions.Items = items.ToArray();
                    hotelReservations.TPA_Extensions = tpa_Extensions;
                }

                // The ID list is assigned as an array even when the group produced no IDs.
                hotelReservations.ResGlobalInfo.HotelReservationIDs = hotelReservationIDList.ToArray();

            }
            return list;
        }
        #endregion

    }
}
