using System;
using System.Linq;
using System.Collections.Generic;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using CommonTraceLog;
using GenericOTAMessages;
using GalreNex;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Synchronous push variant: parses an OTA_HotelResNotifRQ and answers in the same call with an
    /// OTA_HotelResNotifRS held in SyncResponse.
    /// </summary>
    public class CHN_GenericOTAPushSync : CHN_GenericOTAReservations
    {
        #region Constructor
        public CHN_GenericOTAPushSync(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// ResStatus values compared against the request and echoed back in the response; the match
        /// is exact and case-sensitive.
        /// </summary>
        protected const string BOOK = "Book";
        protected const string MODIFY = "Modify";
        protected const string CANCEL = "Cancel";

        /// <summary>
        /// Echoed as TransactionIdentifier in both success and error responses; it stays null
        /// unless set before a response is built.
        /// </summary>
        protected string BookingRetrieveTransactionIdentifier { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Only "Book" maps to New; any other status, including "Cancel" or an unknown value, is
        /// treated as Amended.
        /// </summary>
        protected override EReseType GetChannelReservationType(HotelReservationType hotelReservation)
        {
            EReseType reseType = EReseType.New;

            if (hotelReservation.ResStatus == BOOK)
                reseType = EReseType.New;
            else
                reseType = EReseType.Amended;

            return reseType;
        }

        /// <summary>
        /// Fills ListRese and ListReseIndex together. Each key is the position of a booking's first
        /// entry in ListRese and each value is how many entries belong to it, so later steps can
        /// walk a booking as a contiguous range.
        /// </summary>
        protected override void CreateReservationList(object retrieval)
        {
            // retrieval object as OTA_HotelResNotifRQ type
            OTA_HotelResNotifRQ reservationType = (OTA_HotelResNotifRQ)retrieval;

            // Both collections are rebuilt here, so a second call discards the earlier results.
            ListRese = new List<ChannelReservationInformation>();
            ListReseIndex = new Dictionary<int, int>();

            if (reservationType != null)
            {
                if (reservationType.HotelReservations != null && reservationType.HotelReservations.HotelReservation != null)
                {
                    foreach (HotelReservationsTypeHotelReservation hotelReservation in reservationType.HotelReservations.HotelReservation)
                    {
                        // A status other than Book, Modify or Cancel is skipped silently and gets
                        // no response entry.
                        if (hotelReservation.ResStatus == BOOK || hotelReservation.ResStatus == MODIFY)
                        {
                            List<ChannelReservationInformation> reservations = CreateChannelReservationInformation(hotelReservation);

                            // add reservation index
                            ListReseIndex.Add(ListRese.Count, reservations.Count);

                            // add reservations
                            ListRese.AddRange(reservations);
                        }
                        else if (hotelReservation.ResStatus == CANCEL)
                        {
                            // A cancel without UniqueID elements is dropped and gets no response
                            // entry.
                            if (hotelReservation.UniqueID != null)
                            {
                                ChannelReservationInformation channelRese = new ChannelReservationInformation(_hotel);

                                // create object json content
                                channelRese.ChannelReseType = EReseType.Cancelled;
                                channelRese.ChannelReseTypeInformedByChannel = channelRese.ChannelReseType;
                                channelRese.ChannelHotelCode = _hotel.ChannelHotelCode;
                                // The name is filled from the hotel code because a cancel carries
                                // no hotel name.
                                channelRese.ChannelHotelName = _hotel.ChannelHotelCode;

                                // channel informs no data except the canceling reservation ID and the date time
                                channelRese.ChannelRoomReseCode = "-1";
                                channelRese.DateUpdate = DateTimeNow;

                                // get identifiers
                                foreach (UniqueID_Type id in hotelReservation.UniqueID)
                                {
                                    // An ID is taken as the channel code only when its context is
                                    // empty or the CRS context and its type matches UNIQUEIDTYPE;
                                    // if several qualify, the last one wins.
                                    if ((string.IsNullOrEmpty(id.ID_Context) || id.ID_Context == CrsConfirmNumber) && id.Type == UNIQUEIDTYPE)
                                        channelRese.ChannelReseCode = id.ID;

                                    // Any ID outside the CRS and PMS contexts is kept as the
                                    // extranet reference, with the last such ID winning.
                                    if (id.ID_Context != CrsConfirmNumber && id.ID_Context != PmsConfirmNumber)
                                    {
                                        channelRese.ExtranetName = id.ID_Context;
                                        channelRese.ExtranetID = id.ID;
                                    }
                                }

                                try
                                {
                                    channelRese.ChannelReseDateTime = reservationType.TimeStamp;
                                }
                                catch (Exception ex)
                                {
                                    channelRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationInvalidReservationDate;
                                    channelRese.ErrorMsg = ex.Message;
                                    // The error fields are set first so they stay on the object,
                                    // but the exception still ends the whole parse and the entry
                                    // is not added.
                                    throw ex;
                                }

                                // check if there is some data
                                if (string.IsNullOrEmpty(channelRese.ChannelReseCode))
                                {
                                    // inconsistent cancel operation
                                    channelRese.ErrorCode = ChannelReservationInformation.EError.ChannelReservationsInvalidData;
                                    channelRese.ErrorMsg = "Invalid reservation ID";
                                }

                                // add reservation index
                                ListReseIndex.Add(ListRese.Count, 1);

                                // add reservations
                                ListRese.Add(channelRese);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a response containing a single error and no reservations. It replaces
        /// SyncResponse, so any partial result is lost.
        /// </summary>
        protected override void ChannelResponseError(Exception ex, string errorCode, string errorMessage)
        {
            // request failed. Inform OTA failure message

            // create response
            OTA_HotelResNotifRS response = new OTA_HotelResNotifRS();

            // set attributes
            response.TimeStampSpecified = true;
            response.TimeStamp = DateTime.Now;
            response.EchoToken = Guid.NewGuid().ToHex();                    // not mandatory but it should be included
            response.TransactionIdentifier = BookingRetrieveTransactionIdentifier;      // not mandatory but it should be included

            // set response object
            List<object> itemsList = new List<object>();

            // error element
            ErrorsType errorType = new ErrorsType();
            errorType.Error = new ErrorType[1];
            errorType.Error[0] = new ErrorType();
            errorType.Error[0].Code = errorCode;
            errorType.Error[0].ShortText = errorMessage;
            itemsList.Add(errorType);

            // add items
            response.Items = itemsList.ToArray();

            // create response string
            SyncResponse = response;
        }

        /// <summary>
        /// For each booking range, adds a row to the email, collects the confirmation items, and
        /// updates the stored state. It then merges everything into one response. Success is
        /// reported only when no booking produced an error.
        /// </summary>
        protected override void ChannelResponse()
        {
            string strEmailBody = string.Empty;
            List<ErrorType> errorList = new List<ErrorType>();
            List<HotelReservationsTypeHotelReservation> hotelReservationList = new List<HotelReservationsTypeHotelReservation>();
            List<WarningType> warningList = new List<WarningType>();

            // process reservaton index
            foreach (KeyValuePair<int, int> index in ListReseIndex)
            {
                strEmailBody += Html.CreateRowTableInit();

                strEmailBody += Html.CreateRowTable1col("Result");

                // Only the first entry of a range is checked, so its error decides the outcome for
                // the whole booking.
                if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
                    strEmailBody += ResponseReservationOK(index);
                else
                    strEmailBody += ResponseReservationError(index);

                strEmailBody += Html.CreateRowTableEnd();

                // create response message
                object items = BuildBookingConfirmationObject(index);

                // generate response message
                List<object> listObjects = (List<object>)items;
                hotelReservationList.AddRange(listObjects.OfType<HotelReservationsTypeHotelReservation>());
                warningList.AddRange(listObjects.OfType<WarningType>());
                errorList.AddRange(listObjects.OfType<ErrorType>());

                // update reservation state
                UpdateReservationState(index);
            }

            // create object response
            List<object> itemsList = new List<object>();

            OTA_HotelResNotifRS response = new OTA_HotelResNotifRS();
            response.TimeStampSpecified = true;
            response.TimeStamp = DateTime.Now;
            response.EchoToken = Guid.NewGuid().ToHex();                 // not mandatory but it should be included
            response.TransactionIdentifier = BookingRetrieveTransactionIdentifier;   // not mandatory but it should be included

            // check if there is any error
            if (errorList.Any() == false)
                itemsList.Add(new SuccessType());
            else
            {
                ErrorsType errorType = new ErrorsType();
                errorType.Error = errorList.ToArray();
                itemsList.Add(errorType);
            }

            // add warnings
            if (warningList.Any())
            {
                WarningsType warningType = new WarningsType();
                warningType.Warning = warningList.ToArray();
                itemsList.Add(warningType);
            }

            // add reservations
            if (hotelReservationList.Any())
            {
                HotelReservationsType hotelReservationType = new HotelReservationsType();
                hotelReservationType.HotelReservation = hotelReservationList.ToArray();
                itemsList.Add(hotelReservationType);
            }

            // store response
            response.Items = itemsList.ToArray();

            // create response string
            SyncResponse = response;

            // send email notification
            SendReservationEmailNotification(strEmailBody);
        }

        /// <summary>
        /// Returns a List&lt;object&gt; holding any ErrorType, any WarningType items, and always
        /// one HotelReservation for the range that starts at index.Key.
        /// </summary>
        protected override object BuildBookingConfirmationObject(KeyValuePair<int, int> index)
        {
            List<object> items = new List<object>();

            // create UniqueID_Type elements
            // crs-ID
            UniqueID_Type crsID = new UniqueID_Type();
            crsID.Type = UNIQUEIDTYPE;
            crsID.ID = ListRese[index.Key].ChannelReseCode;
            crsID.ID_Context = CrsConfirmNumber;

            // check possible errors, if any exist discard individual bookings informations
            if (ListRese[index.Key].ErrorCode != ChannelReservationInformation.EError.None)
            {
                // error type message
                ErrorType errorType = new ErrorType();
                // The OTA error type code is fixed for every booking error; the code and text come
                // from the entry's error enum.
                errorType.Type = "3";
                errorType.Code = ((int)ListRese[index.Key].ErrorCode).ToString();
                errorType.Value = ChannelReservationInformation.GetErrorMsg(((int)ListRese[index.Key].ErrorCode).ToString());
                errorType.RecordID = ListRese[index.Key].ChannelReseCode;
                items.Add(errorType);
            }

            // check warnings
            if (ListRese[index.Key].Warnings != null && ListRese[index.Key].Warnings.Values.Any(x => x.Code != ChannelReservationInformation.EError.None))
            {
                // Warnings whose code is None are skipped; each remaining warning becomes its own
                // element tied to the channel code.
                foreach (IntegrationWarning warning in ListRese[index.Key].Warnings.Values.Where(x => x.Code != ChannelReservationInformation.EError.None))
                {
                    items.Add(new WarningType
                    {
                        RecordID = ListRese[index.Key].ChannelReseCode,
                        Value = ChannelReservationInformation.GetErrorMsg(((int)warning.Code).ToString())
                    });
                }
            }

            // create HotelReservation type
            HotelReservationsTypeHotelReservation itemHotels = new HotelReservationsTypeHotelReservation();
            items.Add(itemHotels);

            // The status echoed back follows what the channel sent, not any type changed during
            // processing.
            switch (ListRese[index.Key].ChannelReseTypeInformedByChannel)
            {
                case EReseType.Amended:
                    itemHotels.ResStatus = MODIFY;
                    break;
                case EReseType.Cancelled:
                    itemHotels.ResStatus = CANCEL;
                    break;
                default:
                    itemHotels.ResStatus = BOOK;
                    break;
            }

            itemHotels.UniqueID = new[] { crsID };

            // create ResGlobalInfoType type
            List<HotelReservationIDsTypeHotelReservationID> idList = new List<HotelReservationIDsTypeHotelReservationID>();

            // process only if there is no error
            if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {

                HotelReservationIDsTypeHotelReservationID idPms;
                ChannelReservationInformation rese = null;
                itemHotels.ResGlobalInfo = new ResGlobalInfoType();


                // create TPA_ExtensionsType object inside ResGlobalInfoType object
                TPA_ExtensionsType tpaExtensions = new TPA_ExtensionsType();
                List<object> tpaExtensionsItems = new List<object>();

                // create response an ID and documents if exists
                if (ListRese[index.Key].ChannelReseTypeInformedByChannel != EReseType.Cancelled)
                {
                    List<object> resDocumentsList = new List<object>();

                    // Walks every entry of the booking, so a booking of 3 entries returns 3 PMS
                    // confirmation numbers.
                    for (int i = index.Key; i < index.Key + index.Value; i++)
                    {
                        rese = ListRese[i];

                        // pms-ID
                        idPms = new HotelReservationIDsTypeHotelReservationID();
                        idPms.ResID_Type = UNIQUEIDTYPE;
                        idPms.ResID_Value = rese.NhReseCode;
                        idPms.ResID_Source = "Pms";
                        idPms.ResID_SourceContext = "PmsConfirmNumber";
                        idList.Add(idPms);

                        // check document and make the document object
                        if (rese.InvoiceDocuments != null && rese.InvoiceDocuments.Any(x => x.Item != null))
                        {
                            ReservationDocument resDocument = new ReservationDocument
                            {
                                ResID_Source = "Pms",
                                ResID_SourceContext = "PmsConfirmNumber",
                                ResID_Type = UNIQUEIDTYPE,
                                ResID_Value = rese.NhReseCode,
                                Items = rese.InvoiceDocuments.Where(x => x.Item != null).Select(y => y.Item).ToArray()
                            };

                            resDocumentsList.Add(resDocument);
                        }
                    }

                    // add documents to response
                    if (resDocumentsList != null && resDocumentsList.Any())
                    {
                        tpaExtensionsItems.Add(new ReservationDocuments()
                        {
                            Items = resDocumentsList.ToArray()
                        });
                    }
                }
                else
                {
                    // in cases of cancel, the old group reservation list includes the other confirmation codes
                    rese = ListRese[index.Key];

                    // add all reservaion codes
                    foreach (OldReservation resID in rese.NhOldGroupListReservation)
                    {
                        // pms-ID
                        idPms = new HotelReservationIDsTypeHotelReservationID();
                        idPms.ResID_Type = UNIQUEIDTYPE;
                        idPms.ResID_Value = resID.NHReseCode;
                        idPms.ResID_Source = "Pms";
                        idPms.ResID_SourceContext = "PmsConfirmNumber";
                        idList.Add(idPms);
                    }

                    // crs-ID
                    idPms = new HotelReservationIDsTypeHotelReservationID();
                    idPms.ResID_Type = UNIQUEIDTYPE;
                    idPms.ResID_Value = ListRese[index.Key].ChannelReseCode;
                    idPms.ResID_Source = "Crs";
                    idPms.ResID_SourceContext = CrsConfirmNumber;
                    idList.Add(idPms);
                }

                // TPA_Extensions is set only when there are documents, and documents are never
                // produced for cancels.
                if (tpaExtensionsItems.Any())
                {
                    // add items list to extensions
                    tpaExtensions.Items = tpaExtensionsItems.ToArray();

                    // add extensions to hotel reservation
                    itemHotels.TPA_Extensions = tpaExtensions;
                }

                // add ids to response
                itemHotels.ResGlobalInfo.HotelReservationIDs = idList.ToArray();
            }

            return items;
        }
        #endregion
    }
}
