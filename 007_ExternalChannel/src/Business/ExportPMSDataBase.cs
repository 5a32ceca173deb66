/*
 * Reads a GetAvailability reply from the PMS and turns each usable status message into update
 * records appended to PMSDataInformation. A reply without a success item is treated as a failure:
 * any error codes and texts it carries are gathered and an ExportProcessException is thrown. For
 * every message that still reaches today, the code picks the requests to apply it to: the caller's
 * list, or a single request rebuilt from the message when that list is empty. It then takes one of
 * two paths. Booking-limit messages yield inventory records. Other messages yield length-of-stay
 * records, delete entries for length-of-stay data, and open/closed records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
	public abstract partial class ExportPMSDataBase : ChannelBase
    {
        #region Methods

        /// <summary>
        /// This method analize the response of the GetAvailability operation in the PMS and extract all availabilities
        /// and restrictions and they are stored in memory.
        /// </summary>
        /// <param name="response">Response received by the PMS to the GetAvailability operation</param>
        /// <param name="elementType">Element type requested (it could be any availability element or All)</param>
        /// <param name="requestList">List of request made to the PMS</param>
        protected virtual void AnalizeHTML5Response(WSHTML5Support.Models.OTA_HotelAvailGetRS response, EExportElementType elementType,
            List<PMSHTML5AvailabilityRequest> requestList)
        {
            // Reassigned by every CreatePMSDataInfo call and added to PMSDataInformation at once,
            // so it never holds more than one call's output.
            List<PMSDataInfo> pmsDataInfoList = null;
            string hotelCode, dateRange;
            // Declared outside the message loops but set again on every message that passes the
            // date check, before any branch reads it. Index 0 of this list is always used for the
            // reference date range and codes.
            List<PMSHTML5AvailabilityRequest> requestListTemp = null;
            #region Checking date range and RT type
            // The success item is the only gate: a null reply, a reply with no items, or a reply
            // without SuccessType goes to the else branch and throws. A reply with both success
            // and error items is still processed here.
            if (response != null && response.Items != null && response.Items.FirstOrDefault(x => x is WSHTML5Support.Models.SuccessType) != null)
            {
                // Status-message groups whose AvailStatusMessage is null are skipped by the Where
                // filter, so the inner loop never enumerates a null array.
                foreach (WSHTML5Support.Models.OTA_HotelAvailGetRSAvailStatusMessages methodResponse in response.Items.OfType<WSHTML5Support.Models.OTA_HotelAvailGetRSAvailStatusMessages>().Where(x => x.AvailStatusMessage != null))
                {
                    foreach (WSHTML5Support.Models.AvailStatusMessageType message in methodResponse.AvailStatusMessage)
                    {
                        // A missing UniqueID or an empty ID gives an empty hotel code, and the
                        // message is still processed with it.
                        hotelCode = message.UniqueID != null && !string.IsNullOrEmpty(message.UniqueID.ID) ? message.UniqueID.ID : string.Empty;
                        // Each character stands for one weekday, starting with Sunday. This value
                        // is kept unless a pattern built from the reply replaces it.
                        dateRange = "1111111"; // default one, because OTA does not decode this when neither RT change nor restrictions are sent

                        // Messages without StatusApplicationControl produce nothing and raise no
                        // error.
                        if (message.StatusApplicationControl != null)
                        {
                            // A message is kept when either its start or its end falls today or
                            // later. Only a period that ended before today is dropped. For
                            // example, with today on the 10th, a period from the 1st to the 15th
                            // is kept.
                            if (message.StatusApplicationControl.Start.Date >= this.DateTimeNow.Date ||
                                message.StatusApplicationControl.End.Date >= this.DateTimeNow.Date)
                            {
                                // The day flags take effect only if at least one weekday has its
                                // Specified flag set. Otherwise the all-days pattern stays in
                                // place.
                                if (message.StatusApplicationControl.SunSpecified || message.StatusApplicationControl.MonSpecified ||
                                    message.StatusApplicationControl.TueSpecified || message.StatusApplicationControl.WedsSpecified ||
                                    message.StatusApplicationControl.ThurSpecified || message.StatusApplicationControl.FriSpecified ||
                                    message.StatusApplicationControl.SatSpecified)
                                {
                                    // The pattern is built in Sunday-to-Saturday order from the
                                    // day values. For example, Mon, Tue and Fri true with the
                                    // other days false gives "0110010".
                                    dateRange = (message.StatusApplicationControl.Sun ? "1" : "0") + (message.StatusApplicationControl.Mon ? "1" : "0")
                                    + (message.StatusApplicationControl.Tue ? "1" : "0") + (message.StatusApplicationControl.Weds ? "1" : "0")
                                    + (message.StatusApplicationControl.Thur ? "1" : "0") + (message.StatusApplicationControl.Fri ? "1" : "0")
                                    + (message.StatusApplicationControl.Sat ? "1" : "0");
                                }

                                // When the caller sent requests, the message is applied to all of
                                // them without rebuilding anything from the message.
                                if (requestList != null && requestList.Any())
                                    requestListTemp = requestList;
                                else
                                {// It has been a change request (partners)
                                    // The rebuilt request copies the message's own period and
                                    // codes. Its period therefore acts as the reference range in
                                    // the later CheckIfPeriodApply calls.
                                    PMSHTML5AvailabilityRequest prm = new PMSHTML5AvailabilityRequest();
                                    prm.WSRequest = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequest();
                                    prm.WSRequest.DateRange = new WSHTML5Support.Models.OTA_HotelAvailGetRQHotelAvailRequestDateRange();
                                    prm.WSRequest.DateRange.Start = message.StatusApplicationControl.Start.Date;
                                    prm.WSRequest.DateRange.End = message.StatusApplicationControl.End.Date;
                                    // The room type code comes from InvCode. The availability path
                                    // compares the first request's room type against this same
                                    // field, so a rebuilt request always matches on room type.
                                    prm.PMSApplicationControlData.RoomTypeCode = message.StatusApplicationControl.InvCode;
                                    prm.PMSApplicationControlData.PriceRateCode = message.StatusApplicationControl.RatePlanCode;

                                    // Extra codes are read only from a TPAMapping whose ID equals
                                    // TPAMAPPINGID and that holds a PMSStatusApplication item.
                                    // Otherwise entity, agency, operator, allotment, package and
                                    // meal plan stay unset.
                                    if (message.StatusApplicationControl.TPA_Extensions != null && message.StatusApplicationControl.TPA_Extensions.Items != null)
                                    {
                                        WSHTML5Support.Models.TPAMapping tpaExtensions = (WSHTML5Support.Models.TPAMapping)message.StatusApplicationControl.TPA_Extensions.Items.FirstOrDefault(x => x is WSHTML5Support.Models.TPAMapping);
                                        if (tpaExtensions != null && tpaExtensions.ID == TPAMAPPINGID &&
                                            tpaExtensions.Items != null)
                                        {
                                            WSHTML5Support.Models.PMSStatusApplication appExtensions = (WSHTML5Support.Models.PMSStatusApplication)tpaExtensions.
                                                Items.FirstOrDefault(x => x is WSHTML5Support.Models.PMSStatusApplication);
                                            if (appExtensions != null)
                                            {
                                                prm.PMSApplicationControlData.EntityCode = appExtensions.EntityCode;
                                                prm.PMSApplicationControlData.AgencyCode = appExtensions.AgencyCode;
                                                prm.PMSApplicationControlData.OperatorCode = appExtensions.OperatorCode;
                                                prm.PMSApplicationControlData.AllotmentCode = appExtensions.AllotmentCode;
                                                prm.PMSApplicationControlData.PackageCode = appExtensions.PackageCode;
                                                // A package code replaces the rate code: when
                                                // PackageCode is non-empty the rate code is cleared
                                                // to null. Otherwise the RatePlanCode set above is
                                                // kept.
                                                prm.PMSApplicationControlData.PriceRateCode = string.IsNullOrEmpty(appExtensions.
                                                    PackageCode) ? message.StatusApplicationControl.RatePlanCode : null;
                                                // The meal plan is stored as its enum position plus
                                                // one, as text. For example, the enum member at
                                                // position 0 becomes "1" and position 2 becomes "3".
                                                if (appExtensions.MealPlanCodeSpecified)
                                                    prm.PMSApplicationControlData.RatePlan = ((int)appExtensions.MealPlanCode + 1).ToString();
                                            }
                                        }
                                    }
                                    // A one-item list, so the loops below write a single record
                                    // set for this message.
                                    requestListTemp = new List<PMSHTML5AvailabilityRequest>();
                                    requestListTemp.Add(prm);
                                }

                                // Only these three booking-limit kinds take the inventory path,
                                // and that path writes no restrictions. Any other message,
                                // including one with no booking-limit type specified, goes to the
                                // length-of-stay and closed handling instead.
                                if (message.BookingLimitMessageTypeSpecified && (
                                    message.BookingLimitMessageType == WSHTML5Support.Models.AvailStatusMessageTypeBookingLimitMessageType.SetLimits ||
                                    message.BookingLimitMessageType == WSHTML5Support.Models.AvailStatusMessageTypeBookingLimitMessageType.CloseOutCode ||
                                    message.BookingLimitMessageType == WSHTML5Support.Models.AvailStatusMessageTypeBookingLimitMessageType.AdditionalProperties))
                                {
                                    DateTime finalInitialDate, finalEndDate;
                                    // The first request's range is the reference period for the
                                    // whole list, even when the caller passed several requests.
                                    DateTime requestStartDate = requestListTemp[0].WSRequest.DateRange.Start.Date;
                                    DateTime requestEndDate = requestListTemp[0].WSRequest.DateRange.End.Date;

                                    #region Availability
                                    // Records are written only when CheckIfPeriodApply returns
                                    // true, and they use the dates it returns through the out
                                    // parameters, not the message's raw start and end.
                                    if (this.CheckIfPeriodApply((DateTime)message.StatusApplicationControl.Start,
                                        (DateTime)message.StatusApplicationControl.End, dateRange,
                                        requestStartDate, requestEndDate, out finalInitialDate, out finalEndDate))
                                    {
                                        string bookingLimit = message.BookingLimit;

                                        // Both codes come from the first request only. A missing
                                        // allotment code counts as empty, so it still matches a
                                        // message that carries no allotment extension.
                                        string invBookingCode = requestListTemp[0].PMSApplicationControlData.RoomTypeCode;
                                        string allotmentBookingCode = requestListTemp[0].PMSApplicationControlData.AllotmentCode ?? string.Empty;
                                        string invRTCode = message.StatusApplicationControl.InvCode;
                                        string allotmentCodeRT = string.Empty;
                                        // The allotment code on the message side is looked up the
                                        // same way as for a rebuilt request. It defaults to empty
                                        // when the extension or its PMSStatusApplication item is
                                        // absent.
                                        if (message.StatusApplicationControl.TPA_Extensions != null && message.StatusApplicationControl.TPA_Extensions.Items != null)
                                        {
                                            WSHTML5Support.Models.TPAMapping tpaExtensions = (WSHTML5Support.Models.TPAMapping)message.StatusApplicationControl.TPA_Extensions.Items.FirstOrDefault(x => x is WSHTML5Support.Models.TPAMapping);
                                            if (tpaExtensions != null && tpaExtensions.ID == TPAMAPPINGID &&
                                                tpaExtensions.Items != null)
                                            {
                                                WSHTML5Support.Models.PMSStatusApplication appExtensions = (WSHTML5Support.Models.PMSStatusApplication)tpaExtensions.
                                                    Items.FirstOrDefault(x => x is WSHTML5Support.Models.PMSStatusApplication);
                                                if (appExtensions != null)
                                                {
                                                    allotmentCodeRT = appExtensions.AllotmentCode ?? string.Empty;
                                                }
                                            }
                                        }

                                        // If either the room type or the allotment code differs,
                                        // the message is ignored and no record is written for any
                                        // request.
                                        if (invBookingCode == invRTCode && allotmentBookingCode == allotmentCodeRT)
                                        {
                                            #region Availability
                                            // One inventory record set is written per request,
                                            // each with that request's own codes but the same
                                            // dates, day pattern and booking limit.
                                            foreach (PMSHTML5AvailabilityRequest request in requestListTemp)
                                            {
                                                pmsDataInfoList = this.CreatePMSDataInfo(EExportElementType.Availability, EDataUpdateType.RTInventory,
                                                    this.DateTimeNow,
                                                    hotelCode, finalInitialDate, finalEndDate,
                                                    request.PMSApplicationControlData.RoomTypeCode, request.PMSApplicationControlData.OperatorCode,
                                                    request.PMSApplicationControlData.AllotmentCode, null, request.PMSApplicationControlData.PriceRateCode, null,
                                                    request.PMSApplicationControlData.RatePlan, null, request.PMSApplicationControlData.EntityCode, request.PMSApplicationControlData.AgencyCode, null, null,
                                                    dateRange,
                                                    message.BookingLimit,
                                                    bookingLimit,
                                                    string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                                                this.PMSDataInformation.AddRangeSafe(pmsDataInfoList);
                                            }
                                            #endregion// Availability
                                        }
                                    }
                                    #endregion// Availability
                                }
                                else
                                {
                                    #region LengthOfStay
                                    // With no LengthsOfStay block, no length-of-stay records or
                                    // delete entries are written, but the closed-status handling
                                    // below still runs.
                                    if (message.LengthsOfStay != null)
                                    {
                                        DateTime initialDateLOS, endDateLOS;
                                        DateTime requestStartDate = requestListTemp[0].WSRequest.DateRange.Start.Date;
                                        DateTime requestEndDate = requestListTemp[0].WSRequest.DateRange.End.Date;
                                        // The same reference period rule as the inventory path
                                        // applies: first request's range, and dates taken from
                                        // CheckIfPeriodApply.
                                        if (this.CheckIfPeriodApply(message.StatusApplicationControl.Start, message.StatusApplicationControl.End,
                                             dateRange, requestStartDate, requestEndDate, out initialDateLOS, out endDateLOS))
                                        {
                                            // A null LengthOfStay list writes no records, but the
                                            // delete entries below are still created for the
                                            // period.
                                            if (message.LengthsOfStay.LengthOfStay != null)
                                            {
                                                EDataUpdateType dataUpdateType;
                                                // For each length of stay time received create an entry in PMSDataUpdatesDictionary
                                                foreach (WSHTML5Support.Models.LengthsOfStayTypeLengthOfStay lenghOfStay in message.LengthsOfStay.LengthOfStay)
                                                {
                                                    // Reset on every entry so a kind that matches none
                                                    // of the branches is skipped, not written with the
                                                    // previous entry's kind.
                                                    dataUpdateType = EDataUpdateType.None;

                                                    // The order matters. Whenever
                                                    // ArrivalDateBasedSpecified is set, a MinLOS or
                                                    // MaxLOS entry always matches one of the first four
                                                    // branches, so the departure-based kinds are reached
                                                    // only when ArrivalDateBasedSpecified is false.
                                                    // ArrivalDateBased set to false means stay-based
                                                    // nights.
                                                    if (message.LengthsOfStay.ArrivalDateBasedSpecified && !message.LengthsOfStay.ArrivalDateBased && lenghOfStay.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)
                                                        dataUpdateType = EDataUpdateType.RPMinNights;
                                                    else if (message.LengthsOfStay.ArrivalDateBasedSpecified && !message.LengthsOfStay.ArrivalDateBased && lenghOfStay.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)
                                                        dataUpdateType = EDataUpdateType.RPMaxNights;
                                                    else if (message.LengthsOfStay.ArrivalDateBasedSpecified && message.LengthsOfStay.ArrivalDateBased && lenghOfStay.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)
                                                        dataUpdateType = EDataUpdateType.RPArriveMinNights;
                                                    else if (message.LengthsOfStay.ArrivalDateBasedSpecified && message.LengthsOfStay.ArrivalDateBased && lenghOfStay.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)
                                                        dataUpdateType = EDataUpdateType.RPArriveMaxNights;
                                                    else if (message.LengthsOfStay.DepartureDateBasedSpecified && message.LengthsOfStay.DepartureDateBased && lenghOfStay.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)
                                                        dataUpdateType = EDataUpdateType.RPDepartureMinNights;
                                                    else if (message.LengthsOfStay.DepartureDateBasedSpecified && message.LengthsOfStay.DepartureDateBased && lenghOfStay.MinMaxMessageType == WSHTML5Support.Models.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)
                                                        dataUpdateType = EDataUpdateType.RPDepartureMaxNights;

                                                    // Entries that are neither MinLOS nor MaxLOS, or
                                                    // that have no usable based-on flag, write nothing.
                                                    if (dataUpdateType != EDataUpdateType.None)
                                                    {
                                                        foreach (PMSHTML5AvailabilityRequest request in requestListTemp)
                                                        {
                                                            // The night count from the entry's Time is passed as
                                                            // the record value, one record set per request.
                                                            pmsDataInfoList = this.CreatePMSDataInfo(EExportElementType.Restrictions, dataUpdateType, this.DateTimeNow,
                                                                hotelCode, initialDateLOS, endDateLOS,
                                                                request.PMSApplicationControlData.RoomTypeCode, request.PMSApplicationControlData.OperatorCode,
                                                                request.PMSApplicationControlData.AllotmentCode, null, request.PMSApplicationControlData.PriceRateCode, null, 
                                                                request.PMSApplicationControlData.RatePlan, null, request.PMSApplicationControlData.EntityCode, request.PMSApplicationControlData.AgencyCode, null, null,
                                                                dateRange, lenghOfStay.Time,
                                                                string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                                                            this.PMSDataInformation.AddRangeSafe(pmsDataInfoList);
                                                        }
                                                    }
                                                }
                                            }

                                            // Restrictions received in messages delete all length of stay restrictions of
                                            foreach (PMSHTML5AvailabilityRequest request in requestListTemp)
                                            {
                                                // the hotel in the period specified
                                                this.InsertHTML5DeleteLenthOfStayElementsByType(elementType, hotelCode,
                                                    message.StatusApplicationControl.Start, message.StatusApplicationControl.End,
                                                    request.PMSApplicationControlData.RoomTypeCode, request.PMSApplicationControlData.OperatorCode,
                                                    request.PMSApplicationControlData.AllotmentCode, null, request.PMSApplicationControlData.PriceRateCode, null,
                                                    request.PMSApplicationControlData.RatePlan, null, request.PMSApplicationControlData.EntityCode, request.PMSApplicationControlData.AgencyCode,
                                                    dateRange, message.LengthsOfStay);
                                            }
                                        }
                                    }
                                    #endregion// LengthOfStay

                                    #region Closed
                                    // Runs for every message outside the booking-limit path,
                                    // whether or not it carried lengths of stay.
                                    EDataUpdateType dataUpdate = EDataUpdateType.None;

                                    // Both Restriction and Status must be specified. Otherwise no
                                    // closed record is written, even if a restriction value is
                                    // present.
                                    if (message.RestrictionStatus != null && message.RestrictionStatus.RestrictionSpecified && message.RestrictionStatus.StatusSpecified)
                                    {
                                        // Restriction values other than Master, Arrival and
                                        // Departure leave the kind as None, so they are skipped.
                                        if (message.RestrictionStatus.Restriction == WSHTML5Support.Models.RatePlanTypeRestrictionStatusRestriction.Master)
                                            dataUpdate = EDataUpdateType.RPClosed;
                                        if (message.RestrictionStatus.Restriction == WSHTML5Support.Models.RatePlanTypeRestrictionStatusRestriction.Arrival)
                                            dataUpdate = EDataUpdateType.RPArriveClosed;
                                        if (message.RestrictionStatus.Restriction == WSHTML5Support.Models.RatePlanTypeRestrictionStatusRestriction.Departure)
                                            dataUpdate = EDataUpdateType.RPDepartureClosed;
                                    }

                                    // Also requires that the period still reaches today, the same
                                    // test as the outer check on the message.
                                    if (dataUpdate != EDataUpdateType.None && (message.StatusApplicationControl.Start.Date >= this.DateTimeNow.Date ||
                                        message.StatusApplicationControl.End.Date >= this.DateTimeNow.Date))
                                    {
                                        DateTime initialDate, endDate;
                                        // The reference period again comes from the first request,
                                        // as on the other two paths.
                                        DateTime requestStartDate = requestListTemp[0].WSRequest.DateRange.Start.Date;
                                        DateTime requestEndDate = requestListTemp[0].WSRequest.DateRange.End.Date;
                                        if (this.CheckIfPeriodApply(message.StatusApplicationControl.Start, message.StatusApplicationControl.End,
                                             dateRange, requestStartDate, requestEndDate, out initialDate, out endDate))
                                        {
                                            foreach (PMSHTML5AvailabilityRequest request in requestListTemp)
                                            {
                                                // The record value is "0" when the status is Open
                                                // and "1" for any other status.
                                                pmsDataInfoList = this.CreatePMSDataInfo(EExportElementType.Restrictions, dataUpdate, this.DateTimeNow,
                                                    hotelCode, initialDate, endDate,
                                                        request.PMSApplicationControlData.RoomTypeCode, request.PMSApplicationControlData.OperatorCode,
                                                        request.PMSApplicationControlData.AllotmentCode, null, request.PMSApplicationControlData.PriceRateCode, null, 
                                                        request.PMSApplicationControlData.RatePlan, null, request.PMSApplicationControlData.EntityCode, request.PMSApplicationControlData.AgencyCode, null, null, 
                                                        dateRange, message.RestrictionStatus.StatusSpecified && message.RestrictionStatus.Status == WSHTML5Support.Models.AvailabilityStatusType.Open ? "0" : "1",
                                                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                                                this.PMSDataInformation.AddRangeSafe(pmsDataInfoList);
                                            }
                                        }
                                    }
                                    #endregion// Closed
                                }
                            }
                        }
                    }
                }                
            }
            #endregion// Checking date range and RT type
            else
            {
                // Built only on failure, as a comma-terminated list of "code: text" pairs. For
                // example, two errors give "E1: bad date,E2: no room,".
                string errorMessage = string.Empty;
                // Items that are not ErrorsType are ignored, as are ErrorsType items with a null
                // Error array.
                if (response != null && response.Items != null && response.Items.Any(x => x is WSHTML5Support.Models.ErrorsType))
                {
                    foreach (WSHTML5Support.Models.ErrorsType error in response.Items.OfType<WSHTML5Support.Models.ErrorsType>().Where(x => x.Error != null))
                    {
                        foreach (WSHTML5Support.Models.ErrorType item in error.Error)
                        {
                            errorMessage += string.Format("{0}: {1},", item.Code, item.ShortText);
                        }
                    }
                }
                CommonTraceLog.GeneralLog.TraceVerbose("Error en la respuesta del PMS");
                // Always throws in this branch. If no error text was collected, because the reply
                // was null or carried no errors, the message holds only the generic text.
                throw new CHNExceptions.ExportProcessException(!string.IsNullOrEmpty(errorMessage) ? "Error on PMS HTML5 response: " + errorMessage : "Error on PMS HTML5 response");
            }
        }
        #endregion// Methods
    }
}
