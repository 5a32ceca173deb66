/*
 * Cancels channel reservations on the cloud booking service and turns reservation, price, card and
 * guest-document data into text comments for the bookings. CallWSCloudCancelMethod builds one OTA
 * cancel request from the first reservation of a group in ListRese, logs it as XML and sends it
 * with the hotel's cloud credentials. It then writes a failure code onto every reservation in that
 * group, either from a thrown call or from the Errors and Success items of the response. The
 * comment helpers read switches on _hotel and do nothing unless that data is set to be sent as
 * comments. They pass the text to the reservation or return it as a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Xml.Serialization;
using AirbnbMessages;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;
using CommonTraceLog;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;
using CommonCulture;
using WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    public abstract partial class ChannelImportBase : ChannelBase
    {
        /// <summary>
        /// index.Key is the position of the group's first reservation in ListRese and index.Value
        /// is how many reservations follow it in the group. Only ListRese[index.Key] feeds the
        /// request, but every error code is written to positions Key to Key+Value-1. For example,
        /// (4, 3) flags positions 4, 5 and 6. Nothing is returned, so callers read the outcome from
        /// ErrorCode on those entries.
        /// </summary>
        protected void CallWSCloudCancelMethod(KeyValuePair<int, int> index)
        {
            // Declared outside the try so the response check after the catch can still read it. It
            // stays null if the call throws.
            WSCloud.OTA_HotelResNotifRS OTA_HotelResNotifRS = null;
            try
            {
                ChannelReservationInformation rese = ListRese[index.Key];
                WSCloud.AlmeVoBookingService wsCloud = GetCloudService(rese.WnhHotel.CloudEndPoint);
                WSCloud.OTA_HotelResNotifRQ ota_HotelResNotifRQ = new WSCloud.OTA_HotelResNotifRQ();
                ota_HotelResNotifRQ.EchoToken = Guid.NewGuid().ToString();
                ota_HotelResNotifRQ.TimeStamp = DateTime.Now;
                ota_HotelResNotifRQ.Version = 4M;
                ota_HotelResNotifRQ.ResStatusSpecified = true;
                // ResStatusSpecified must be true or XmlSerializer leaves ResStatus out, and the
                // service would not see the Cancel action.
                ota_HotelResNotifRQ.ResStatus = WSCloud.TransactionActionType.Cancel;
                ota_HotelResNotifRQ.HotelReservations = new WSCloud.HotelReservationsType();
                List<WSCloud.HotelReservationsTypeHotelReservation> reservations = new List<WSCloud.HotelReservationsTypeHotelReservation>();
                WSCloud.HotelReservationsTypeHotelReservation reservation = new WSCloud.HotelReservationsTypeHotelReservation();
                reservations.Add(reservation);

                if (rese.ChannelReseDateTime.HasValue)
                {
                    DateTime channelResDateTime = rese.ChannelReseDateTime.Value.ToUtcDateTime();
                    DateTime checkIn = rese.CheckIn.ToUtcDateTime();
                    // CreateDateTime is sent only when check-in is not earlier than the channel
                    // booking time, both in UTC. Otherwise CreateDateTimeSpecified stays false and
                    // the serializer omits the element.
                    if (checkIn >= channelResDateTime)
                    {
                        reservation.CreateDateTime = channelResDateTime;
                        reservation.CreateDateTimeSpecified = true;
                    }
                }

                reservation.RoomStayReservation = true;
                reservation.CreatorID = GetCrsCreatorId();

                List<UniqueID_Type> uniqueIds = new List<UniqueID_Type>();
                UniqueID_Type ota_uniqueId = new UniqueID_Type();
                uniqueIds.Add(ota_uniqueId);
                // The channel's reservation code goes in the single UniqueID entry, tagged with
                // the CLOUDCHILDFREECODE type.
                ota_uniqueId.Type = CLOUDCHILDFREECODE;
                ota_uniqueId.ID = rese.ChannelReseCode;
                reservation.UniqueID = uniqueIds.ToArray();

                reservation.ResGlobalInfo = new WSCloud.ResGlobalInfoType();

                List<ArrayOfHotelReservationIDsTypeHotelReservationIDHotelReservationID> resIdList = new List<ArrayOfHotelReservationIDsTypeHotelReservationIDHotelReservationID>();
                ArrayOfHotelReservationIDsTypeHotelReservationIDHotelReservationID resId = null;
                // Each old reservation in the group adds one HotelReservationID, holding the
                // internal code as ResID_Value and the PMS id as ResID, under the fixed type "10".
                // An empty list sends an empty array.
                foreach (OldReservation oldRese in rese.NhOldGroupListReservation)
                {
                    resId = new ArrayOfHotelReservationIDsTypeHotelReservationIDHotelReservationID();
                    resIdList.Add(resId);
                    resId.ResID_Type = "10";
                    resId.ResID_Value = oldRese.NHReseCode;
                    resId.ResID = oldRese.PMSReseId;
                    resId.ResID_Source = PMSCLOUDRESIDSOURCE;
                }
                reservation.ResGlobalInfo.HotelReservationIDs = resIdList.ToArray();

                ota_HotelResNotifRQ.HotelReservations.HotelReservation = reservations.ToArray();

                wsCloud.AuthHeaderValue = new WSCloud.AuthHeader();
                wsCloud.AuthHeaderValue.Username = rese.WnhHotel.CloudUser;
                wsCloud.AuthHeaderValue.Password = rese.WnhHotel.CloudPassword;
                wsCloud.AuthHeaderValue.HotelId = rese.WnhHotel.HotelCode;
                wsCloud.AuthHeaderValue.PublicKey = GeneralConfiguration.CloudPublicKey;
                wsCloud.AuthHeaderValue.BookingChannelId = rese.WnhHotel.BookingChannelId;

                // The request is serialized to an XML string here only for the trace log. Booking
                // sends the object itself.
                XmlSerializer mySerializer = new XmlSerializer(typeof(WSCloud.OTA_HotelResNotifRQ));
                MemoryStream ms = new MemoryStream();
                mySerializer.Serialize(ms, ota_HotelResNotifRQ);
                ms.Position = 0;
                StreamReader sr = new StreamReader(ms);
                string stMessage = sr.ReadToEnd();
                // The password appears in the log as "****". The other header fields and the full
                // request XML are logged as they are.
                GeneralLog.TraceInfo("Call to WSCloud method: Booking, url: {0}, Timeout: {1}, Header.UserName: {2}, Header.Password: {3}, Header.HotelId: {4}, Header.BookingChannelId: {5}, Header.PublicKey: {6}, Request: {7} ", 
                    wsCloud.Url, 
                    wsCloud.Timeout.ToString(), 
                    wsCloud.AuthHeaderValue.Username,
                    "****",
                    wsCloud.AuthHeaderValue.HotelId,
                    wsCloud.AuthHeaderValue.BookingChannelId.HasValue ? wsCloud.AuthHeaderValue.BookingChannelId.Value.ToString() : "null",
                    wsCloud.AuthHeaderValue.PublicKey,
                    stMessage);

                // If this call or the logging before it throws, the catch below flags the whole
                // group WSCommunicationError with the exception message. The response check is
                // then skipped.
                OTA_HotelResNotifRS = wsCloud.Booking(ota_HotelResNotifRQ);

                // The response is serialized back to XML only so the trace log records it.
                mySerializer = new XmlSerializer(typeof(WSCloud.OTA_HotelResNotifRS));
                ms = new MemoryStream();
                mySerializer.Serialize(ms, OTA_HotelResNotifRS);
                ms.Position = 0;
                sr = new StreamReader(ms);
                stMessage = sr.ReadToEnd();
                GeneralLog.TraceInfo("WSCloud method: Booking, Response: {0}", stMessage);
            }
            catch (Exception ex)
            {
                // The loop bounds match the group range described on the method, so every
                // reservation in the group gets the same communication error.
                for (int pos = index.Key; pos < (index.Key + index.Value); pos++)
                {
                    ListRese[pos].ErrorCode = ChannelReservationInformation.EError.WSCommunicationError;
                    ListRese[pos].ErrorMsg = ex.Message;
                }

                GeneralLog.TraceError("Error calling WSCloud method: Booking, error:", ex);
            }

            // The response is inspected only while the first reservation of the group is still
            // error-free. After a communication error, or any earlier error on that entry, the
            // codes already set are kept.
            if (ListRese[index.Key].ErrorCode == ChannelReservationInformation.EError.None)
            {
                try
                {
                    WSCloud.ErrorsType errores = null;
                    // Even when the response has a Success item, an Errors item beside it still
                    // fails the whole group. With Success and no Errors, the codes stay None and
                    // the cancel counts as done.
                    if (OTA_HotelResNotifRS != null && OTA_HotelResNotifRS.Items != null && OTA_HotelResNotifRS.Items.FirstOrDefault(x => x is WSCloud.SuccessType) != null)
                    {
                        errores = (WSCloud.ErrorsType)OTA_HotelResNotifRS.Items.FirstOrDefault(x => x is WSCloud.ErrorsType);
                        if (errores != null)
                        {
                            for (int pos = index.Key; pos < (index.Key + index.Value); pos++)
                            {
                                // Only the first error is used, and its code and short text are
                                // joined with no separator. For example, code "321" with text "Not
                                // found" gives "WSError: 321Not found".
                                ListRese[pos].ErrorMsg = "WSError: " + errores.Error[0].Code + (!string.IsNullOrEmpty(errores.Error[0].ShortText) ? errores.Error[0].ShortText : string.Empty);
                                ListRese[pos].ErrorCode = ChannelReservationInformation.EError.WSCancelFailed;
                            }
                        }
                    }
                    else
                    {
                        // The response has no Success item. An Errors item fails the whole group.
                        // Without one, every reservation of the group is flagged.
                        errores = (WSCloud.ErrorsType)OTA_HotelResNotifRS.Items.FirstOrDefault(x => x is WSCloud.ErrorsType);
                        if (errores != null)
                        {
                            for (int pos = index.Key; pos < (index.Key + index.Value); pos++)
                            {
                                ListRese[pos].ErrorMsg = "WSError: " + errores.Error[0].Code + (!string.IsNullOrEmpty(errores.Error[0].ShortText) ? errores.Error[0].ShortText : string.Empty);
                                ListRese[pos].ErrorCode = ChannelReservationInformation.EError.WSCancelFailed;
                            }
                        }
                        else
                            for (int pos = index.Key; pos < (index.Key + index.Value); pos++)
                                ListRese[pos].ErrorCode = ChannelReservationInformation.EError.WSCancelFailed;
                    }
                }
                catch
                {
                    for (int pos = index.Key; pos < (index.Key + index.Value); pos++)
                        ListRese[pos].ErrorCode = ChannelReservationInformation.EError.WSCancelFailed;
                }
            }
        }

        /// <summary>
        /// Start and End are the check-in and check-out dates at midnight, passed through
        /// ToUtcDateTime. The time of day is dropped before the night count below.
        /// </summary>
        protected WSCloud.DateTimeSpanType GetCloudTimeSpan(ChannelReservationInformation rese)
        {
            WSCloud.DateTimeSpanType timeSpan = new WSCloud.DateTimeSpanType();
            timeSpan.Start = rese.CheckIn.Date.ToUtcDateTime();
            timeSpan.End = rese.CheckOut.Date.ToUtcDateTime();
            // The night count comes from the dates, not the full date-times. For example, the 3rd
            // at 00:00 to the 5th at 00:00 gives "P2N", and the same day gives "P1N". The 3rd at
            // 14:00 to the 5th at 12:00 gives "P2N".
            timeSpan.Duration = "P" + (rese.CheckOut.Date.Equals(rese.CheckIn.Date) ? "1" : (rese.CheckOut.Date - rese.CheckIn.Date).Days.ToString()) + "N";

            return timeSpan;
        }
        
        /// <summary>
        /// Sets the CreatorID on cancel requests. Subclasses can override it to send a different
        /// id.
        /// </summary>
        protected virtual string GetCrsCreatorId()
        {
            return "EGDS";
        }

        /// <summary>
        /// Builds a new array instead of changing the one passed in: the existing comments come
        /// first, then at most one new text comment. A null or empty comments string gives just a
        /// copy of the existing ones. A null array with no text gives an empty array.
        /// </summary>
        protected WSCloud.ArrayOfCommentTypeCommentComment[] AddComments(WSCloud.ArrayOfCommentTypeCommentComment[] arrComments, string comments)
        {
            List<WSCloud.ArrayOfCommentTypeCommentComment> commentsList = new List<WSCloud.ArrayOfCommentTypeCommentComment>();
            if (arrComments != null && arrComments.Length > 0)
                commentsList.AddRange(arrComments);
            if (!string.IsNullOrEmpty(comments))
            {
                WSCloud.ArrayOfCommentTypeCommentComment binnacleComment = new WSCloud.ArrayOfCommentTypeCommentComment();
                commentsList.Add(binnacleComment);
                binnacleComment.Items = new Object[1];
                binnacleComment.Items[0] = new WSCloud.FormattedTextTextType();
                // Items and ItemsElementName are parallel arrays, so XmlSerializer writes the
                // object at index 0 as a Text element. Both arrays must stay the same length.
                binnacleComment.ItemsElementName = new WSCloud.ItemsChoiceType[1];
                binnacleComment.ItemsElementName[0] = WSCloud.ItemsChoiceType.Text;
                ((WSCloud.FormattedTextTextType)binnacleComment.Items[0]).Value = comments;
            }

            return commentsList.ToArray();
        }

        /// <summary>
        /// Handles the code that a price check returned. None records whether taxes were informed
        /// from the price type, so BeforeTax maps to TaxesNotIncluded and anything else to
        /// TaxesIncluded. Codes for invalid or missing taxes and prices follow the hotel's
        /// ActionWhenInvalidTaxInformed setting. Any other non-None code is written onto the
        /// reservation and thrown as an exception.
        /// </summary>
        protected virtual void VerifyCheckInformedPricesResponse(ChannelReservationInformation channelReservationInformation, ChannelReservationInformation.EError checkPriceErrorCode, EPriceType priceTypeInformed)
        {
            string msg = String.Empty;
            if (checkPriceErrorCode != ChannelReservationInformation.EError.None)
            {
                if (checkPriceErrorCode == ChannelReservationInformation.EError.ChannelReservationsInvalidInformedTax || 
                    checkPriceErrorCode == ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax ||
                    checkPriceErrorCode == ChannelReservationInformation.EError.ChannelReservationsRoomStayRateInvalidInformedTax ||
                    checkPriceErrorCode == ChannelReservationInformation.EError.ChannelReservationRateNotInformed || 
                    checkPriceErrorCode == ChannelReservationInformation.EError.ChannelReservationRoomStayPriceNotInformed ||
                    checkPriceErrorCode == ChannelReservationInformation.EError.ChannelReservationGeneralPriceNotInformed)
                {
                    if (checkPriceErrorCode == ChannelReservationInformation.EError.ChannelReservationsInvalidInformedTax || 
                        checkPriceErrorCode == ChannelReservationInformation.EError.ChannelReservationsRateInvalidInformedTax ||
                        checkPriceErrorCode == ChannelReservationInformation.EError.ChannelReservationsRoomStayRateInvalidInformedTax ||
                        checkPriceErrorCode == ChannelReservationInformation.EError.ChannelReservationRateNotInformed ||
                        checkPriceErrorCode == ChannelReservationInformation.EError.ChannelReservationRoomStayPriceNotInformed ||
                        checkPriceErrorCode == ChannelReservationInformation.EError.ChannelReservationGeneralPriceNotInformed)
                    {
                        // NotifyError stores the code on the reservation and throws, which stops
                        // processing of this reservation. UseDefinedDefinitions marks taxes as
                        // NotInformed, adds a comment and a warning, and carries on. Any other
                        // setting leaves the reservation unchanged.
                        if (_hotel.ActionWhenInvalidTaxInformed == EActionWhenInvalidTaxInformed.NotifyError)
                        {
                            channelReservationInformation.ErrorCode = checkPriceErrorCode;
                            channelReservationInformation.ErrorMsg = msg;
                            throw new Exception(msg);
                        }
                        else if (_hotel.ActionWhenInvalidTaxInformed == EActionWhenInvalidTaxInformed.UseDefinedDefinitions)
                        {
                            channelReservationInformation.InformedTaxes = TaxesValueType.NotInformed;
                            channelReservationInformation.AddInvalidTaxComments("Invalid channel tax type information, use definitions");
                            channelReservationInformation.AddWarning(new IntegrationWarning { Code = ChannelReservationInformation.EError.InvalidTaxInformedUseDefinitions});                              
                        }
                    }
                }
                else
                {
                    channelReservationInformation.ErrorCode = checkPriceErrorCode;
                    channelReservationInformation.ErrorMsg = msg;
                    throw new Exception(msg);
                }
            }
            else
            {
                channelReservationInformation.InformedTaxes = priceTypeInformed == EPriceType.BeforeTax ? TaxesValueType.TaxesNotIncluded : TaxesValueType.TaxesIncluded;
            }
        }

        /// <summary>
        /// Runs only when the hotel sends the occupancy breakdown as comments and there is at least
        /// one priced date. It flattens the nested price collections into one comment line.
        /// </summary>
        protected virtual void GetOccupancyPriceAsComments(ChannelReservationInformation rese)
        {
            if (rese.ChannelOccupancyPriceDate != null && rese.ChannelOccupancyPriceDate.Any() && _hotel.UseOccupancyBreakdown == EUseOccupancyBreakdown.AsComments)
            {
                string descriptiveOccupancyPrices = string.Empty;
                List<string> occupancyPrices = new List<string>();

                foreach (var occupancyPriceByPaxType in rese.ChannelOccupancyPriceDate.Values)
                {
                    // AdultCode maps to "Adult" and any other pax type to "Child". An age range is
                    // added when either bound is set, with "_" for a missing bound, so MinAge "2"
                    // and no MaxAge gives "Child(2-_)". The date uses the current culture's short
                    // date format.
                    foreach (ChannelOccupancyPrice occupancyPrice in occupancyPriceByPaxType.Values)
                        occupancyPrices.Add(string.Format("Date: {0}, pax type: {1}, price: {2}", occupancyPrice.Date.ToShortDateString(), (occupancyPrice.ChannelPaxType == AdultCode ? "Adult" : "Child") + (!string.IsNullOrEmpty(occupancyPrice.MinAge) || !string.IsNullOrEmpty(occupancyPrice.MaxAge) ? "(" + (!string.IsNullOrEmpty(occupancyPrice.MinAge) ? occupancyPrice.MinAge : "_") + "-" + (!string.IsNullOrEmpty(occupancyPrice.MaxAge) ? occupancyPrice.MaxAge : "_") + ")" : string.Empty), occupancyPrice.Price.ToString()));
                }

                // Entries are joined with "; " in the order the collections list them.
                descriptiveOccupancyPrices = string.Join("; ", occupancyPrices);

                rese.AddOccupancyPriceByPaxTypeComments(descriptiveOccupancyPrices);
            }        
        }

        /// <summary>
        /// Runs only when card data exists and the hotel sends cards as comments. Fields that are
        /// empty or missing are dropped, and the rest are trimmed and joined with single spaces.
        /// The result is passed to the reservation even when every field was empty.
        /// </summary>
        protected virtual void GetCreditCardInformationAsComments(ChannelReservationInformation rese)
        {            
            string creditCardDesc = string.Empty;
            if (rese.CreditCardInformation != null && _hotel.CreditCardIntegrationType == EBookingCreditCardIntegrationType.AsComments)
            {
                List<string> creditCardInfo = new List<string>();
                creditCardInfo.Add(!string.IsNullOrEmpty(rese.CreditCardInformation.ChannelCreditCardCode) ? "Type: " + rese.CreditCardInformation.ChannelCreditCardCode : string.Empty);
                creditCardInfo.Add(!string.IsNullOrEmpty(rese.CreditCardInformation.CreditCardNumber) ? "Number: " + rese.CreditCardInformation.CreditCardNumber : string.Empty);
                creditCardInfo.Add(!string.IsNullOrEmpty(rese.CreditCardInformation.CreditCardName) ? "Name: " + rese.CreditCardInformation.CreditCardName : string.Empty);
                creditCardInfo.Add(rese.CreditCardInformation.CreditCardExpirationDate.HasValue ? "Expiration date: " + GetDateOnDateFormat(rese.CreditCardInformation.CreditCardExpirationDate.Value, MailDateFormat) : string.Empty);

                creditCardDesc = string.Join(" ", creditCardInfo.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                rese.AddCreditCardComments(creditCardDesc);
            }
        }

        /// <summary>
        /// Returns an empty string when there is no document, when the hotel does not send
        /// documents as comments, or when every field is empty. Otherwise it returns the non-empty
        /// fields joined with spaces after a "Document information: " prefix.
        /// </summary>
        protected virtual string GetGuestDocumentInformationAsComments(DocumentInformation documentInformation)
        {
            string documentDesc = string.Empty;
            if (documentInformation != null && _hotel.GuestDocumentIntegrationType == EBookingGuestDocumentIntegrationType.AsComments)
            {
                List<string> docInfo = new List<string>();
                docInfo.Add(!string.IsNullOrEmpty(documentInformation.DocumentNumber) ? "Number: " + documentInformation.DocumentNumber : string.Empty);
                docInfo.Add(!string.IsNullOrEmpty(documentInformation.ChannelDocumentType) ? "Type: " + documentInformation.ChannelDocumentType : string.Empty);
                docInfo.Add(documentInformation.EmissionDate.HasValue ? "Emission date: " + GetDateOnDateFormat(documentInformation.EmissionDate.Value, MailDateFormat) : string.Empty);
                docInfo.Add(documentInformation.ValidationDate.HasValue ? "Validation date: " + GetDateOnDateFormat(documentInformation.ValidationDate.Value, MailDateFormat) : string.Empty);
                docInfo.Add(!string.IsNullOrEmpty(documentInformation.ChannelEmissionCountryCode) ? "Emission country: " + documentInformation.ChannelEmissionCountryCode : string.Empty);

                documentDesc = string.Join(" ", docInfo.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()));
                if (!string.IsNullOrEmpty(documentDesc))
                    documentDesc = "Document information: " + documentDesc;
            }
            return documentDesc;
        }

        /// <summary>
        /// Formats a date with the given pattern. If that pattern throws, it falls back to
        /// MailDateFormat. The fallback has no guard, so an exception from MailDateFormat reaches
        /// the caller. This file always passes MailDateFormat, so the fallback uses the same
        /// pattern again.
        /// </summary>
        public string GetDateOnDateFormat(DateTime dDate, string strDateFormat)
        {
            string defDateTime = MailDateFormat;
            
            string out_oDate = "";
            try
            {
                out_oDate = (string)dDate.ToString(strDateFormat);
            }
            catch
            {
                strDateFormat = defDateTime;
                out_oDate = (string)dDate.ToString(strDateFormat);
            }
            return out_oDate;
        }
    }
}
