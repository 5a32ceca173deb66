/*
 * Turns a cloud availability reply into pending export records, and separately recognises one
 * specific error reply from another availability service. AnalizeCloudResponse throws if the reply
 * carries no success marker. Otherwise it walks every availability status message and picks a
 * request context: the caller's request list, or one request built from the message itself. It
 * then emits booking-limit, length-of-stay or open/closed records into PMSDataInformation.
 * CheckIfPeriodApply clamps each message's date range to the first request's window and drops
 * periods whose weekdays never fall inside it. AnalizeNHCommunicationAvailErrorResponse only
 * inspects a reply and builds a message; it records nothing.
 */
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;
using ExternalChannelsCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExternalChannel.Business
{
	public abstract partial class ExportPMSDataBase : ChannelBase
	{
		/// <summary>
		/// Parses the reply and appends records to PMSDataInformation; nothing is returned. The
		/// elementType argument is only forwarded to InsertCloudDeleteLenthOfStayElementsByType.
		/// Every other record gets its element type from the branch that creates it.
		/// </summary>
		protected virtual void AnalizeCloudResponse(OTA_HotelAvailGetRS response, EExportElementType elementType, List<PMSCloudAvailabilityRequest> requestList)
		{
			// Holds only the batch most recently returned by CreatePMSDataInfo; each batch is
			// added to PMSDataInformation before the next call replaces it.
			List<PMSDataInfo> list = null;
			List<PMSCloudAvailabilityRequest> omsCloudAvailabilityRequest;
			// A reply counts as failed when it is null, has no items, or has no SuccessType item.
			// An error-only reply therefore throws even if it also carries status messages.
			if (response == null || response.Items == null || response.Items.FirstOrDefault((object x) => x is SuccessType) == null)
			{
				// Collects every error as "Code: ShortText," so two errors give "C1: T1,C2: T2,",
				// trailing comma included. It stays empty when the reply has no ErrorsType items.
				string text = string.Empty;
				if (response != null && response.Items != null && response.Items.Any((object x) => x is ErrorsType))
				{
					foreach (ErrorsType errorsType in response.Items.OfType<ErrorsType>().Where((ErrorsType x) => x.Error != null))
					{
						ErrorType[] errors = errorsType.Error;
						for (int i = 0; i < errors.Length; i++)
						{
							ErrorType errorType = errors[i];
							text = string.Concat(new object[]
							{
								text,
								errorType.Code,
								": ",
								errorType.ShortText,
								","
							});
						}
					}
				}
				// Logged before throwing. The exception carries the gathered error text when there
				// is any, and the bare prefix otherwise.
				CommonTraceLog.GeneralLog.TraceVerbose("Error en la respuesta del WS", new object[0]);
				throw new ExternalChannel.CHNExceptions.ExportProcessException((!string.IsNullOrEmpty(text) ? string.Concat(new string[]
				{
					"Error on PMS WS response: ",
					text
				}) : "Error on PMS WS response"));
			}
			// Containers whose AvailStatusMessage array is null are skipped by the Where filter,
			// so the inner loop never sees a null array.
			foreach (OTA_HotelAvailGetRSAvailStatusMessages oTAHotelAvailGetRSAvailStatusMessages in response.Items.OfType<OTA_HotelAvailGetRSAvailStatusMessages>().Where((OTA_HotelAvailGetRSAvailStatusMessages x) => x.AvailStatusMessage != null))
			{
				AvailStatusMessageType[] availStatusMessage = oTAHotelAvailGetRSAvailStatusMessages.AvailStatusMessage;
				for (int j = 0; j < availStatusMessage.Length; j++)
				{
					AvailStatusMessageType oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage = availStatusMessage[j];
					// Falls back to an empty identifier when the message has no UniqueID or its ID
					// is empty.
					string text2 = (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.UniqueID != null && !string.IsNullOrEmpty(oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.UniqueID.ID)) ? oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.UniqueID.ID : string.Empty;
					// Default weekday mask, ordered Sunday to Saturday as built below.
					// CheckIfPeriodApply skips its weekday test for this exact value when the
					// window is seven days or longer.
					string text3 = "1111111";
					// A message with no StatusApplicationControl is ignored, and so is one whose
					// start and end dates both lie before DateTimeNow's date. Such a message
					// produces no records at all.
					if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl != null && (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Start.Date >= this.DateTimeNow.Date || oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.End.Date >= this.DateTimeNow.Date))
					{
						// The mask is rebuilt as soon as any single day flag is specified. Days
						// whose flag is not specified still contribute their bool value, so a
						// message specifying only Monday=true gives "0100000" when the other bools
						// are false.
						if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.SunSpecified || oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.MonSpecified || oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.TueSpecified || oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.WedsSpecified || oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.ThurSpecified || oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.FriSpecified || oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.SatSpecified)
						{
							text3 = string.Concat(new string[]
							{
								oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Sun ? "1" : "0",
								oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Mon ? "1" : "0",
								oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Tue ? "1" : "0",
								oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Weds ? "1" : "0",
								oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Thur ? "1" : "0",
								oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Fri ? "1" : "0",
								oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Sat ? "1" : "0"
							});
						}
						// When the caller passes requests, the message's own dates, codes and
						// mapping extension are not copied into them. Every record is then built
						// from the caller's requests, and the clamping window comes from the
						// first one only.
						if (requestList != null && requestList.Any<PMSCloudAvailabilityRequest>())
						{
							omsCloudAvailabilityRequest = requestList;
						}
						else
						{
							// With no caller requests, the single request takes the message's own
							// date range, InvCode as room type and RatePlanCode as price rate.
							// Index 0 below always refers to this request.
							omsCloudAvailabilityRequest = new List<PMSCloudAvailabilityRequest>
							{
								new PMSCloudAvailabilityRequest
								{
									WSRequest = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest
									{
										DateRange = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestDateRange
										{
											Start = oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Start.Date,
											End = oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.End.Date
										}
									},
									PMSApplicationControlData = {
										RoomTypeCode = oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.InvCode,
										PriceRateCode = oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.RatePlanCode
									}
								}
							};
							// The mapping extension is only read when the message carries
							// TPA_Extensions with items. Only the first TPAMapping item is used.
							if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.TPA_Extensions != null && oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.TPA_Extensions.Items != null)
							{
								TPAMapping tPAMapping = (TPAMapping)oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.TPA_Extensions.Items.FirstOrDefault((object x) => x is TPAMapping);
								// A mapping whose ID differs from TPAMAPPINGID is ignored, leaving
								// the request with only room type and price rate code.
								if (tPAMapping != null && tPAMapping.ID == TPAMAPPINGID && tPAMapping.Items != null)
								{
									TPAMappingPMSStatusApplication tPAMappingPMSStatusApplication = (TPAMappingPMSStatusApplication)tPAMapping.Items.FirstOrDefault((object x) => x is TPAMappingPMSStatusApplication);
									if (tPAMappingPMSStatusApplication != null)
									{
										omsCloudAvailabilityRequest[0].PMSApplicationControlData.EntityCode = tPAMappingPMSStatusApplication.EntityCode;
										omsCloudAvailabilityRequest[0].PMSApplicationControlData.AgencyCode = tPAMappingPMSStatusApplication.AgencyCode;
										omsCloudAvailabilityRequest[0].PMSApplicationControlData.OperatorCode = tPAMappingPMSStatusApplication.OperatorCode;
										omsCloudAvailabilityRequest[0].PMSApplicationControlData.AllotmentCode = tPAMappingPMSStatusApplication.AllotmentCode;
										omsCloudAvailabilityRequest[0].PMSApplicationControlData.PackageCode = tPAMappingPMSStatusApplication.PackageCode;
										// When the mapping names a package, the price rate code is
										// cleared to null; otherwise it keeps the message's
										// RatePlanCode.
										omsCloudAvailabilityRequest[0].PMSApplicationControlData.PriceRateCode = (string.IsNullOrEmpty(tPAMappingPMSStatusApplication.PackageCode) ? oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.RatePlanCode : null);
										if (tPAMappingPMSStatusApplication.MealPlanCodeSpecified)
										{
											// The meal plan enum is shifted by one before becoming
											// text, so the enum value with underlying number 0
											// becomes RatePlan "1" and 3 becomes "4".
											omsCloudAvailabilityRequest[0].PMSApplicationControlData.RatePlan = ((int)tPAMappingPMSStatusApplication.MealPlanCode + 1).ToString();
										}
									}
								}
							}
						}
						EDataUpdateType eDataUpdateType = EDataUpdateType.None;
						// Set, adjust and remove limit messages take this branch only. For those
						// messages the length-of-stay and restriction handling in the else branch
						// is skipped entirely.
						if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.BookingLimitMessageTypeSpecified && (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.BookingLimitMessageType == AvailStatusMessageTypeBookingLimitMessageType.SetLimit || oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.BookingLimitMessageType == AvailStatusMessageTypeBookingLimitMessageType.AdjustLimit || oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.BookingLimitMessageType == AvailStatusMessageTypeBookingLimitMessageType.RemoveLimit))
						{
							DateTime dateTime;
							DateTime dateTime2;
							// The clamping window is always the first request's date range, even
							// when several requests follow.
							DateTime dateTime3 = omsCloudAvailabilityRequest[0].WSRequest.DateRange.Start.Date;
							DateTime dateTime4 = omsCloudAvailabilityRequest[0].WSRequest.DateRange.End.Date;
							// On success, dateTime and dateTime2 receive the message period
							// clamped to that window. On failure no booking-limit record is
							// produced for this message.
							if (this.CheckIfPeriodApply(oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Start, oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.End, text3, dateTime3, dateTime4, out dateTime, out dateTime2))
							{
								string bookingLimit = oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.BookingLimit;
								// The first request's room type and allotment are compared with
								// the message's InvCode and mapped allotment. A null allotment on
								// either side counts as empty.
								string text4 = omsCloudAvailabilityRequest[0].PMSApplicationControlData.RoomTypeCode;
								string text5 = omsCloudAvailabilityRequest[0].PMSApplicationControlData.AllotmentCode ?? string.Empty;
								string text6 = oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.InvCode;
								string text7 = string.Empty;
								if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.TPA_Extensions != null && oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.TPA_Extensions.Items != null)
								{
									TPAMapping tPAMapping2 = (TPAMapping)oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.TPA_Extensions.Items.FirstOrDefault((object x) => x is TPAMapping);
									if (tPAMapping2 != null && tPAMapping2.ID == TPAMAPPINGID && tPAMapping2.Items != null)
									{
										TPAMappingPMSStatusApplication tPAMappingPMSStatusApplication2 = (TPAMappingPMSStatusApplication)tPAMapping2.Items.FirstOrDefault((object x) => x is TPAMappingPMSStatusApplication);
										if (tPAMappingPMSStatusApplication2 != null)
										{
											text7 = (tPAMappingPMSStatusApplication2.AllotmentCode ?? string.Empty);
										}
									}
								}
								// Inventory records are written only when both pairs match. A
								// caller request for a different room type or allotment than the
								// message describes therefore yields nothing.
								if (text4 == text6 && text5 == text7)
								{
									foreach (PMSCloudAvailabilityRequest current in omsCloudAvailabilityRequest)
									{
										// One Availability/RTInventory batch per request, carrying
										// the clamped dates, the weekday mask and the message's
										// BookingLimit in two argument positions.
										list = this.CreatePMSDataInfo(EExportElementType.Availability, EDataUpdateType.RTInventory, this.DateTimeNow, text2, dateTime, dateTime2, current.PMSApplicationControlData.RoomTypeCode, current.PMSApplicationControlData.OperatorCode, current.PMSApplicationControlData.AllotmentCode, null, current.PMSApplicationControlData.PriceRateCode, null, current.PMSApplicationControlData.RatePlan, null, current.PMSApplicationControlData.EntityCode, current.PMSApplicationControlData.AgencyCode, null, null, text3, oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.BookingLimit, bookingLimit, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
										this.PMSDataInformation.AddRangeSafe(list);
									}
								}
							}
						}
						else
						{
							// Length-of-stay handling runs first. The restriction handling after
							// it runs independently, so one message can produce records of both
							// kinds.
							if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay != null)
							{
								DateTime dateTime;
								DateTime dateTime2;
								DateTime dateTime3 = omsCloudAvailabilityRequest[0].WSRequest.DateRange.Start.Date;
								DateTime dateTime4 = omsCloudAvailabilityRequest[0].WSRequest.DateRange.End.Date;
								if (this.CheckIfPeriodApply(oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Start, oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.End, text3, dateTime3, dateTime4, out dateTime, out dateTime2))
								{
									if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.LengthOfStay != null)
									{
										LengthsOfStayTypeLengthOfStay[] lengthOfStay = oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.LengthOfStay;
										for (int k = 0; k < lengthOfStay.Length; k++)
										{
											LengthsOfStayTypeLengthOfStay lengthsOfStayTypeLengthOfStay = lengthOfStay[k];
											// Reset per stay entry so an unmatched entry cannot
											// inherit the previous entry's type.
											eDataUpdateType = EDataUpdateType.None;
											// The mapping is: not arrival-based with MinLOS gives
											// RPMinNights and with MaxLOS gives RPMaxNights.
											// Arrival-based gives RPArriveMinNights or
											// RPArriveMaxNights. The arrival flag must be
											// specified in all four cases.
											if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.ArrivalDateBasedSpecified && !oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.ArrivalDateBased && lengthsOfStayTypeLengthOfStay.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)
											{
												eDataUpdateType = EDataUpdateType.RPMinNights;
											}
											else
											{
												if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.ArrivalDateBasedSpecified && !oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.ArrivalDateBased && lengthsOfStayTypeLengthOfStay.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)
												{
													eDataUpdateType = EDataUpdateType.RPMaxNights;
												}
												else
												{
													if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.ArrivalDateBasedSpecified && oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.ArrivalDateBased && lengthsOfStayTypeLengthOfStay.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)
													{
														eDataUpdateType = EDataUpdateType.RPArriveMinNights;
													}
													else
													{
														if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.ArrivalDateBasedSpecified && oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.ArrivalDateBased && lengthsOfStayTypeLengthOfStay.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)
														{
															eDataUpdateType = EDataUpdateType.RPArriveMaxNights;
														}
														else
														{
															// The departure-based checks are reached only when
															// the arrival flag is unspecified, or when the entry
															// is neither MinLOS nor MaxLOS.
															if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.DepartureDateBasedSpecified && oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.DepartureDateBased && lengthsOfStayTypeLengthOfStay.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)
															{
																eDataUpdateType = EDataUpdateType.RPDepartureMinNights;
															}
															else
															{
																if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.DepartureDateBasedSpecified && oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay.DepartureDateBased && lengthsOfStayTypeLengthOfStay.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)
																{
																	eDataUpdateType = EDataUpdateType.RPDepartureMaxNights;
																}
															}
														}
													}
												}
											}
											// Entries matching no combination stay None and are
											// skipped; the other entries of the same message are
											// still processed.
											if (eDataUpdateType != EDataUpdateType.None)
											{
												foreach (PMSCloudAvailabilityRequest current2 in omsCloudAvailabilityRequest)
												{
													// The stay entry's Time value is written as the
													// record value, together with the clamped dates and
													// the weekday mask.
													list = this.CreatePMSDataInfo(EExportElementType.Restrictions, eDataUpdateType, this.DateTimeNow, text2, dateTime, dateTime2, current2.PMSApplicationControlData.RoomTypeCode, current2.PMSApplicationControlData.OperatorCode, current2.PMSApplicationControlData.AllotmentCode, null, current2.PMSApplicationControlData.PriceRateCode, null, current2.PMSApplicationControlData.RatePlan, null, current2.PMSApplicationControlData.EntityCode, current2.PMSApplicationControlData.AgencyCode, null, null, text3, lengthsOfStayTypeLengthOfStay.Time, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
													this.PMSDataInformation.AddRangeSafe(list);
												}
											}
										}
									}
									// Runs once per request whenever the period applies, even when
									// the LengthOfStay array is null. It receives the unclamped
									// message dates and the whole LengthsOfStay block.
									foreach (PMSCloudAvailabilityRequest current3 in omsCloudAvailabilityRequest)
									{
										this.InsertCloudDeleteLenthOfStayElementsByType(elementType, text2, oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Start, oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.End, current3.PMSApplicationControlData.RoomTypeCode, current3.PMSApplicationControlData.OperatorCode, current3.PMSApplicationControlData.AllotmentCode, null, current3.PMSApplicationControlData.PriceRateCode, null, current3.PMSApplicationControlData.RatePlan, null, current3.PMSApplicationControlData.EntityCode, current3.PMSApplicationControlData.AgencyCode, text3, oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.LengthsOfStay);
									}
								}
							}
							// Reset so the restriction type below never reuses the last
							// length-of-stay type.
							eDataUpdateType = EDataUpdateType.None;
							// Both Restriction and Status must be specified; otherwise no
							// restriction record is produced.
							if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.RestrictionStatus != null && oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.RestrictionStatus.RestrictionSpecified && oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.RestrictionStatus.StatusSpecified)
							{
								// Master, Arrival and Departure map to the closed types RPClosed,
								// RPArriveClosed and RPDepartureClosed. Any other restriction
								// value leaves the type at None.
								if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.RestrictionStatus.Restriction == AvailStatusMessageTypeRestrictionStatusRestriction.Master)
								{
									eDataUpdateType = EDataUpdateType.RPClosed;
								}
								if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.RestrictionStatus.Restriction == AvailStatusMessageTypeRestrictionStatusRestriction.Arrival)
								{
									eDataUpdateType = EDataUpdateType.RPArriveClosed;
								}
								if (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.RestrictionStatus.Restriction == AvailStatusMessageTypeRestrictionStatusRestriction.Departure)
								{
									eDataUpdateType = EDataUpdateType.RPDepartureClosed;
								}
							}
							if (eDataUpdateType != EDataUpdateType.None && (oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Start.Date >= this.DateTimeNow.Date || oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.End.Date >= this.DateTimeNow.Date))
							{
								DateTime dateTime, dateTime2;
								DateTime dateTime3 = omsCloudAvailabilityRequest[0].WSRequest.DateRange.Start.Date;
								DateTime dateTime4 = omsCloudAvailabilityRequest[0].WSRequest.DateRange.End.Date;
								// Uses the same clamping as the other branches, so a restriction
								// outside the first request's window or weekdays is dropped.
								if (this.CheckIfPeriodApply(oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.Start, oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.StatusApplicationControl.End, text3, dateTime3, dateTime4, out dateTime, out dateTime2))
								{
									foreach (PMSCloudAvailabilityRequest current4 in omsCloudAvailabilityRequest)
									{
										// The record value is "0" when the status is Open and "1"
										// otherwise.
										list = this.CreatePMSDataInfo(EExportElementType.Restrictions, eDataUpdateType, this.DateTimeNow, text2, dateTime, dateTime2, current4.PMSApplicationControlData.RoomTypeCode, current4.PMSApplicationControlData.OperatorCode, current4.PMSApplicationControlData.AllotmentCode, null, current4.PMSApplicationControlData.PriceRateCode, null, current4.PMSApplicationControlData.RatePlan, null, current4.PMSApplicationControlData.EntityCode, current4.PMSApplicationControlData.AgencyCode, null, null, text3, (!oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.RestrictionStatus.StatusSpecified || oTAHotelAvailGetRSAvailStatusMessagesAvailStatusMessage.RestrictionStatus.Status != AvailStatusMessageTypeRestrictionStatusStatus.Open) ? "1" : "0", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
										this.PMSDataInformation.AddRangeSafe(list);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false when the message period lies wholly before or wholly after the request
		/// window, or when none of the masked weekdays occurs in the clamped range. Otherwise it
		/// returns true with the range clamped into the window. In the non-overlap case the outputs
		/// are the unclamped message dates.
		/// </summary>
		protected virtual bool CheckIfPeriodApply(DateTime fromDate, DateTime toDate, string dayOfWeek, DateTime fromDateRequest, DateTime toDateRequest, out DateTime outFromDate, out DateTime outToDate)
		{
			bool result = true;
			outFromDate = fromDate.Date;
			outToDate = toDate.Date;
			// Example: a message period starting before the request start but ending inside the
			// window overlaps. It passes here, and its start is clamped to the request start
			// below.
			if ((fromDate.Date < fromDateRequest.Date && toDate.Date < fromDateRequest.Date) || (fromDate.Date > toDateRequest.Date && toDate.Date > toDateRequest.Date))
			{
				result = false;
			}
			else
			{
				if (fromDate.Date < fromDateRequest.Date)
				{
					outFromDate = fromDateRequest.Date;
				}
				if (toDate.Date > toDateRequest.Date)
				{
					outToDate = toDateRequest.Date;
				}
			}
			if (result)
			{
				// The day count is inclusive, so a clamped range from a Monday to the next Sunday
				// gives 7.
				int num = (outToDate.Date - outFromDate.Date).Days + 1;
				// The weekday test is skipped only for a full-week mask on a range of seven days
				// or more. With that mask, every weekday is certain to occur in such a range.
				if (num < 7 || dayOfWeek != "1111111")
				{
					HashSet<int> hashSet = new HashSet<int>();
					// Mask positions become weekday indexes, 0 for Sunday through 6 for Saturday.
					// An all-zero mask gives an empty set and therefore always false.
					for (int i = 0; i < dayOfWeek.Length; i++)
					{
						if (dayOfWeek[i] == '1')
						{
							hashSet.Add(i);
						}
					}
					HashSet<int> hashSet2 = new HashSet<int>();
					// Collects the weekday index of every day in the clamped range, inclusive at
					// both ends.
					for (DateTime dateTime = outFromDate.Date; dateTime <= outToDate.Date; dateTime = dateTime.AddDays(1.0))
					{
						switch (dateTime.DayOfWeek)
						{
						case System.DayOfWeek.Sunday:
							hashSet2.Add(0);
							break;
						case System.DayOfWeek.Monday:
							hashSet2.Add(1);
							break;
						case System.DayOfWeek.Tuesday:
							hashSet2.Add(2);
							break;
						case System.DayOfWeek.Wednesday:
							hashSet2.Add(3);
							break;
						case System.DayOfWeek.Thursday:
							hashSet2.Add(4);
							break;
						case System.DayOfWeek.Friday:
							hashSet2.Add(5);
							break;
						case System.DayOfWeek.Saturday:
							hashSet2.Add(6);
							break;
						}
					}
					// Example: a Saturday-to-Monday range gives {6,0,1}; with mask "0011100" the
					// mask set is {2,3,4}, there is no overlap, and the result is false.
					result = hashSet.Intersect(hashSet2).Any<int>();
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true only when some error has code "1013" and ShortText containing "DLL PROCESS
		/// ERROR". In that case msg lists every error in the reply, not just the matching one.
		/// Otherwise it returns false with an empty msg.
		/// </summary>
		protected bool AnalizeNHCommunicationAvailErrorResponse(ExternalChannel.DralaTec.OTA_HotelAvailGetRS response, out string msg)
		{
			bool result = false;
			msg = string.Empty;
			if (response != null && response.Items != null && response.Items.Any((object x) => x is ExternalChannel.DralaTec.ErrorsType && ((ExternalChannel.DralaTec.ErrorsType)x).Error != null && ((ExternalChannel.DralaTec.ErrorsType)x).Error.Any((ExternalChannel.DralaTec.ErrorType y) => y.Code == "1013" && y.ShortText.Contains("DLL PROCESS ERROR"))))
			{
				result = true;
				foreach (ExternalChannel.DralaTec.ErrorsType errorsType in response.Items.OfType<ExternalChannel.DralaTec.ErrorsType>().Where((ExternalChannel.DralaTec.ErrorsType x) => x.Error != null))
				{
					ExternalChannel.DralaTec.ErrorType[] errors = errorsType.Error;
					for (int i = 0; i < errors.Length; i++)
					{
						ExternalChannel.DralaTec.ErrorType errorType = errors[i];
						// Each error is appended as "Code: ShortText,", in the order the errors
						// appear in the reply.
						msg = msg + string.Format("{0}: {1},", errorType.Code, errorType.ShortText);
					}
				}
			}
			return result;
		}
	}
}
