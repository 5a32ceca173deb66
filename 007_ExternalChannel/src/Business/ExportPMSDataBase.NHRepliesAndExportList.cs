/*
 * Turns an availability reply into PMS records, then merges those records into per-key weekday
 * masks for export. AnalizeNHResponse reads each status message in a successful reply. It builds a
 * weekday mask and picks the requests the message applies to: the caller's list, or one request
 * built from the message's own mapping. It then adds inventory, length-of-stay or closing records
 * to the shared PMSDataInformation list through CreatePMSDataInfo. ProcessPMSData copies what has
 * been collected into PMSDataToExport, and BuildExport merges records that share a CompareDataKey
 * into one weekday mask before each is built and SendData runs. A reply that is null or not
 * successful raises an exception instead.
 */
using ExternalChannel.Data;
using ExternalChannel.DralaTec;
using System;
using System.Collections.Generic;
using System.Linq;

using ExternalChannel.CHNExceptions;
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
	/// <summary> 
	/// ExportPMSDataBase: Base class for the processors of exporting to the Interface
	/// </summary>
	public abstract partial class ExportPMSDataBase : ChannelBase
	{
		/// <summary>
		/// Reads every AvailStatusMessage of a successful reply and adds records to
		/// PMSDataInformation. A message whose BookingLimitMessageType is set with SetLimit,
		/// AdjustLimit or RemoveLimit gives inventory records. Any other message may give
		/// length-of-stay records, arrival delete records and one closing record. A reply that is
		/// null, has no items or has no SuccessType item goes to the error branch and always
		/// throws.
		/// </summary>
		protected virtual void AnalizeNHResponse(OTA_HotelAvailGetRS response, EExportElementType elementType, List<PMSAlmeVoAvailabilityRequest> requestList)
		{
			// Holds the list from the latest CreatePMSDataInfo call. It is overwritten for each
			// request and copied into PMSDataInformation each time.
			List<PMSDataInfo> newPMSDataInformation = null;
			string availIdentifier;
			string statusApplicationControlWeekDay;

			// The requests the current message is applied to. Index 0 supplies the date range and
			// the codes that the checks below compare.
			List<PMSAlmeVoAvailabilityRequest> availRatesElements = null;

			// Collects error text for the exception message. It is filled only in the error
			// branch.
			var errorMassage = string.Empty;

			#region Search for Items

			if (response != null &&
					response.Items != null &&
					response.Items.FirstOrDefault(x => x is SuccessType) != null)
			{
				// Only status-message blocks with a non-null AvailStatusMessage array are read.
				// Other item kinds in a successful reply are ignored.
				foreach (OTA_HotelAvailGetRSAvailStatusMessages availStatusMessages in response.Items.OfType<OTA_HotelAvailGetRSAvailStatusMessages>().Where(x => x.AvailStatusMessage != null))
				{
					foreach (AvailStatusMessageType availStatusMessage in availStatusMessages.AvailStatusMessage)
					{
						// A missing UniqueID or an empty ID gives an empty identifier rather than
						// null.
						availIdentifier = (availStatusMessage.UniqueID != null && !string.IsNullOrEmpty(availStatusMessage.UniqueID.ID)) ? availStatusMessage.UniqueID.ID : string.Empty;

						// The default mask means all seven days, so a message that names no day
						// applies every day.
						statusApplicationControlWeekDay = @"1111111";

						if (availStatusMessage.StatusApplicationControl != null)
						{
							// Skips a message whose period lies wholly before today: it goes on
							// only when its start or its end date is today or later.
							if (availStatusMessage.StatusApplicationControl.Start.Date >= this.DateTimeNow.Date ||
									availStatusMessage.StatusApplicationControl.End.Date >= this.DateTimeNow.Date)
							{
								#region Search for PMS Data

								if (availStatusMessage.StatusApplicationControl.SunSpecified || availStatusMessage.StatusApplicationControl.MonSpecified ||
										availStatusMessage.StatusApplicationControl.TueSpecified || availStatusMessage.StatusApplicationControl.WedsSpecified ||
										availStatusMessage.StatusApplicationControl.ThurSpecified || availStatusMessage.StatusApplicationControl.FriSpecified ||
										availStatusMessage.StatusApplicationControl.SatSpecified)
								{
									// Builds a seven-character weekday mask that starts with
									// Sunday, where "1" marks a day the message applies to.
									// For example, Sun and Sat set gives "1000001". This runs
									// only when the message lists at least one day. Otherwise
									// the mask keeps the "1111111" default from above.
									statusApplicationControlWeekDay = (availStatusMessage.StatusApplicationControl.Sun ? "1" : "0") +
											(availStatusMessage.StatusApplicationControl.Mon ? "1" : "0") +
											(availStatusMessage.StatusApplicationControl.Tue ? "1" : "0") +
											(availStatusMessage.StatusApplicationControl.Weds ? "1" : "0") +
											(availStatusMessage.StatusApplicationControl.Thur ? "1" : "0") +
											(availStatusMessage.StatusApplicationControl.Fri ? "1" : "0") +
											(availStatusMessage.StatusApplicationControl.Sat ? "1" : "0");
								}

								// A non-empty caller list is used unchanged for every message.
								// Otherwise a single request is built from this message's dates,
								// InvCode and RatePlanCode.
								if (requestList != null && requestList.Any())
									availRatesElements = requestList;
								else
								{
									var rateRequest = new PMSAlmeVoAvailabilityRequest();
									rateRequest.WSRequest = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequest();
									rateRequest.WSRequest.DateRange = new ArrayOfOTA_HotelAvailGetRQHotelAvailRequestHotelAvailRequestDateRange();
									rateRequest.WSRequest.DateRange.Start = availStatusMessage.StatusApplicationControl.Start.Date;
									rateRequest.WSRequest.DateRange.End = availStatusMessage.StatusApplicationControl.End.Date;
									rateRequest.PMSApplicationControlData.RoomTypeCode = availStatusMessage.StatusApplicationControl.InvCode;
									rateRequest.PMSApplicationControlData.PriceRateCode = availStatusMessage.StatusApplicationControl.RatePlanCode;

									if (availStatusMessage.StatusApplicationControl.TPA_Extensions != null &&
											availStatusMessage.StatusApplicationControl.TPA_Extensions.Items != null)
									{
										// Mapping codes are read only from a TPAMapping whose ID
										// equals TPAMAPPINGID. Any other mapping leaves the
										// request with just the room type and rate plan set above.
										var nhMapping = (TPAMapping)availStatusMessage.StatusApplicationControl.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);

										if (nhMapping != null && nhMapping.ID == TPAMAPPINGID && nhMapping.Items != null)
										{
											var pmsStatusApplication = (TPAMappingPMSStatusApplication)nhMapping.Items.FirstOrDefault(x => x is TPAMappingPMSStatusApplication);

											if (pmsStatusApplication != null)
											{
												rateRequest.PMSApplicationControlData.EntityCode = pmsStatusApplication.EntityCode;
												rateRequest.PMSApplicationControlData.OperatorCode = pmsStatusApplication.OperatorCode;
												rateRequest.PMSApplicationControlData.AllotmentCode = pmsStatusApplication.AllotmentCode;
												rateRequest.PMSApplicationControlData.VirtualAvailabilityProjectionCode = pmsStatusApplication.VirtualAvailabilityProjectionCode;
												rateRequest.PMSApplicationControlData.PackageCode = pmsStatusApplication.PackageCode;
												// A package code takes the place of the rate code.
												// When PackageCode is non-empty, PriceRateCode is
												// cleared to null.
												rateRequest.PMSApplicationControlData.PriceRateCode = (!string.IsNullOrEmpty(pmsStatusApplication.PackageCode) ? null : availStatusMessage.StatusApplicationControl.RatePlanCode);
												rateRequest.PMSApplicationControlData.SectionCode = pmsStatusApplication.SectionCode;
												rateRequest.PMSApplicationControlData.ServiceCode = pmsStatusApplication.ServiceCode;

												// The meal plan is sent as its enum number plus one,
												// so the first enum member (value 0) gives "1".
												if (pmsStatusApplication.MealPlanCodeSpecified)
													rateRequest.PMSApplicationControlData.RatePlan = ((int)pmsStatusApplication.MealPlanCode + 1).ToString();
											}
										}
									}

									availRatesElements = new List<PMSAlmeVoAvailabilityRequest>();
									availRatesElements.Add(rateRequest);
								}

								#endregion Search for PMS Data

								var dataUpdateType = EDataUpdateType.None;

								// Only these three limit types produce inventory. A message with
								// no limit type, or another one, goes to the restriction branch
								// below.
								if (availStatusMessage.BookingLimitMessageTypeSpecified &&
										(availStatusMessage.BookingLimitMessageType == AvailStatusMessageTypeBookingLimitMessageType.SetLimit ||
										availStatusMessage.BookingLimitMessageType == AvailStatusMessageTypeBookingLimitMessageType.AdjustLimit ||
										availStatusMessage.BookingLimitMessageType == AvailStatusMessageTypeBookingLimitMessageType.RemoveLimit))
								{
									DateTime fromDateProcess, toDateProcess;
									// The period check uses the date range of the first request
									// only, even when the caller list holds several.
									DateTime fromDate = availRatesElements[0].WSRequest.DateRange.Start.Date;
									DateTime toDate = availRatesElements[0].WSRequest.DateRange.End.Date;

									// Records are made only when CheckIfPeriodApply returns true,
									// and they use the from and to dates it gives out, not the
									// message's own dates.
									if (CheckIfPeriodApply(availStatusMessage.StatusApplicationControl.Start, availStatusMessage.StatusApplicationControl.End,
											 statusApplicationControlWeekDay, fromDate, toDate, out fromDateProcess, out toDateProcess))
									{

                                        // BookingLimit is the availability figure unless an
                                        // AvailBaseQuantity extension is present. In that case its
                                        // RoomTypeBaseQuantity replaces it and the other
                                        // quantities are filled from the extension too.
                                        string pmsAvailability = availStatusMessage.BookingLimit;
										string allotmentNotSellAvailability = string.Empty;
										string reservedRoomsAvailability = string.Empty;
										string blockRooms = string.Empty;
										string guaranteedNotSell = string.Empty;
										string occupiedRooms = string.Empty;
										string salesStatesNotSell = string.Empty;

										if (availStatusMessage.TPA_Extensions != null &&
												availStatusMessage.TPA_Extensions.Items != null &&
												availStatusMessage.TPA_Extensions.Items.Any(x => x is AvailBaseQuantity))
										{
											// The Any check above guarantees this cast finds an
											// item, so the value is not null.
											var pmsAvailBaseQuantity = (AvailBaseQuantity)availStatusMessage.TPA_Extensions.Items.FirstOrDefault(x => x is AvailBaseQuantity);
											pmsAvailability = pmsAvailBaseQuantity.RoomTypeBaseQuantity;
											allotmentNotSellAvailability = pmsAvailBaseQuantity.AllotmentNotSell;
											reservedRoomsAvailability = pmsAvailBaseQuantity.ReservedRooms;
											blockRooms = pmsAvailBaseQuantity.BlockRooms;
											guaranteedNotSell = pmsAvailBaseQuantity.GuaranteedNotSell;
											occupiedRooms = pmsAvailBaseQuantity.OccupiedRooms;
											salesStatesNotSell = pmsAvailBaseQuantity.SalesStatesNotSell;
										}

										var roomTypeCode = availRatesElements[0].PMSApplicationControlData.RoomTypeCode;
										// Null codes become empty strings so they compare equal to
										// the empty defaults used on the message side below.
										var allotmentCode = availRatesElements[0].PMSApplicationControlData.AllotmentCode ?? string.Empty;
										var virtualAvailabilityProjectionCode = availRatesElements[0].PMSApplicationControlData.VirtualAvailabilityProjectionCode ?? string.Empty;

										var roomTypeNH = availStatusMessage.StatusApplicationControl.InvCode;
										var allotmentCodeNH = string.Empty;
										var virtualAvailabilityProjectionCodeNH = string.Empty;

										if (availStatusMessage.StatusApplicationControl.TPA_Extensions != null && availStatusMessage.StatusApplicationControl.TPA_Extensions.Items != null)
										{
											var nhMapping = (TPAMapping)availStatusMessage.StatusApplicationControl.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);

											if (nhMapping != null && nhMapping.ID == TPAMAPPINGID && nhMapping.Items != null)
											{
												var statusApplication = (TPAMappingPMSStatusApplication)nhMapping.Items.FirstOrDefault(x => x is TPAMappingPMSStatusApplication);

												if (statusApplication != null)
												{
													allotmentCodeNH = statusApplication.AllotmentCode ?? string.Empty;
													virtualAvailabilityProjectionCodeNH = statusApplication.VirtualAvailabilityProjectionCode ?? string.Empty;
												}
											}
										}

										// Inventory is written only when the first request's room
										// type, allotment and projection codes match the message's
										// own. When the request was built from this message above,
										// both sides come from the same fields and the check
										// passes. With a caller list, messages for other codes are
										// skipped.
										if (roomTypeCode == roomTypeNH && allotmentCode == allotmentCodeNH && virtualAvailabilityProjectionCode == virtualAvailabilityProjectionCodeNH)
										{
											foreach (PMSAlmeVoAvailabilityRequest availRate in availRatesElements)
											{
												// Each request gets its own records, all with the
												// same dates, mask and quantities. BookingLimit is
												// passed as well as the possibly replaced
												// availability figure.
												newPMSDataInformation = CreatePMSDataInfo(EExportElementType.Availability, EDataUpdateType.RTInventory,
													this.DateTimeNow, availIdentifier,
													fromDateProcess, toDateProcess, availRate.PMSApplicationControlData.RoomTypeCode, availRate.PMSApplicationControlData.OperatorCode,
													availRate.PMSApplicationControlData.AllotmentCode, availRate.PMSApplicationControlData.VirtualAvailabilityProjectionCode,
													availRate.PMSApplicationControlData.PriceRateCode, availRate.PMSApplicationControlData.PackageCode,
													availRate.PMSApplicationControlData.RatePlan, null, availRate.PMSApplicationControlData.EntityCode,
													availRate.PMSApplicationControlData.AgencyCode, availRate.PMSApplicationControlData.SectionCode,
													availRate.PMSApplicationControlData.ServiceCode,
													statusApplicationControlWeekDay, availStatusMessage.BookingLimit, pmsAvailability, allotmentNotSellAvailability,
													reservedRoomsAvailability, blockRooms, guaranteedNotSell, occupiedRooms, salesStatesNotSell);

												this.PMSDataInformation.AddRangeSafe(newPMSDataInformation);
											}
										}
									}
								}
								else
								{
									// Not a booking-limit message, so a length-of-stay block and a
									// restriction status are both checked. The same message can
									// yield records of both kinds.
									if (availStatusMessage.LengthsOfStay != null)
									{

										DateTime fromDateProcess, toDateProcess;
										DateTime fromDate = availRatesElements[0].WSRequest.DateRange.Start.Date;
										DateTime toDate = availRatesElements[0].WSRequest.DateRange.End.Date;

										if (CheckIfPeriodApply(availStatusMessage.StatusApplicationControl.Start, availStatusMessage.StatusApplicationControl.End,
											 statusApplicationControlWeekDay, fromDate, toDate, out fromDateProcess, out toDateProcess))
										{
											if (availStatusMessage.LengthsOfStay.LengthOfStay != null)
											{
												foreach (LengthsOfStayTypeLengthOfStay lengthOfStay in availStatusMessage.LengthsOfStay.LengthOfStay)
												{
													// Reset for each entry, so an entry that matches no
													// rule below is skipped and does not reuse the
													// previous entry's type.
													dataUpdateType = EDataUpdateType.None;

													// Arrival rules are tested first. When
													// ArrivalDateBased is specified and false, entries
													// map to the plain min and max nights types. When it
													// is true, they map to the arrival types. The
													// departure types are reached only when no arrival
													// rule matched and DepartureDateBased is specified
													// and true. If neither flag is specified, no record
													// is made.
													if (availStatusMessage.LengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessage.LengthsOfStay.ArrivalDateBased && lengthOfStay.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)
														dataUpdateType = EDataUpdateType.RPMinNights;
													else if (availStatusMessage.LengthsOfStay.ArrivalDateBasedSpecified && !availStatusMessage.LengthsOfStay.ArrivalDateBased && lengthOfStay.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)
														dataUpdateType = EDataUpdateType.RPMaxNights;
													else if (availStatusMessage.LengthsOfStay.ArrivalDateBasedSpecified && availStatusMessage.LengthsOfStay.ArrivalDateBased && lengthOfStay.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)
														dataUpdateType = EDataUpdateType.RPArriveMinNights;
													else if (availStatusMessage.LengthsOfStay.ArrivalDateBasedSpecified && availStatusMessage.LengthsOfStay.ArrivalDateBased && lengthOfStay.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)
														dataUpdateType = EDataUpdateType.RPArriveMaxNights;
													else if (availStatusMessage.LengthsOfStay.DepartureDateBasedSpecified && availStatusMessage.LengthsOfStay.DepartureDateBased && lengthOfStay.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS)
														dataUpdateType = EDataUpdateType.RPDepartureMinNights;
													else if (availStatusMessage.LengthsOfStay.DepartureDateBasedSpecified && availStatusMessage.LengthsOfStay.DepartureDateBased && lengthOfStay.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS)
														dataUpdateType = EDataUpdateType.RPDepartureMaxNights;

													if (dataUpdateType != EDataUpdateType.None)
													{
														foreach (PMSAlmeVoAvailabilityRequest availRate in availRatesElements)
														{
															// The entry's Time is passed as the value. The
															// quantity fields are empty because they only apply
															// to inventory records.
															newPMSDataInformation = CreatePMSDataInfo(EExportElementType.Restrictions, dataUpdateType,
																	this.DateTimeNow, availIdentifier,
																	fromDateProcess, toDateProcess, availRate.PMSApplicationControlData.RoomTypeCode, availRate.PMSApplicationControlData.OperatorCode,
																	availRate.PMSApplicationControlData.AllotmentCode, availRate.PMSApplicationControlData.VirtualAvailabilityProjectionCode,
																	availRate.PMSApplicationControlData.PriceRateCode, availRate.PMSApplicationControlData.PackageCode,
																	availRate.PMSApplicationControlData.RatePlan, null, availRate.PMSApplicationControlData.EntityCode,
																	availRate.PMSApplicationControlData.AgencyCode, availRate.PMSApplicationControlData.SectionCode,
																	availRate.PMSApplicationControlData.ServiceCode,
																	statusApplicationControlWeekDay, lengthOfStay.Time, string.Empty, string.Empty, string.Empty, string.Empty,
																	string.Empty, string.Empty, string.Empty);

															this.PMSDataInformation.AddRangeSafe(newPMSDataInformation);
														}
													}
												}
											}
											//Delete arrival lenth of stay information
											foreach (PMSAlmeVoAvailabilityRequest availRate in availRatesElements)
											{
												// For each request, adds delete records for arrival
												// min or max nights that this message does not
												// carry. This runs even when LengthOfStay is null.
												// It passes the message's own start and end dates,
												// not the dates from CheckIfPeriodApply.
												InsertNHDeleteLenthOfStayElementsByType(elementType, availIdentifier, availStatusMessage.StatusApplicationControl.Start, availStatusMessage.StatusApplicationControl.End,
													availRate.PMSApplicationControlData.RoomTypeCode, availRate.PMSApplicationControlData.OperatorCode, availRate.PMSApplicationControlData.AllotmentCode,
													availRate.PMSApplicationControlData.VirtualAvailabilityProjectionCode, availRate.PMSApplicationControlData.PriceRateCode, availRate.PMSApplicationControlData.PackageCode,
													availRate.PMSApplicationControlData.RatePlan, null, availRate.PMSApplicationControlData.EntityCode, availRate.PMSApplicationControlData.AgencyCode,
													statusApplicationControlWeekDay, availStatusMessage.LengthsOfStay);
											}
										}
									}

									// Reset so that a length-of-stay type set above cannot leak
									// into the restriction record.
									dataUpdateType = EDataUpdateType.None;

									// A closing record needs both Restriction and Status to be
									// specified. Master, Arrival and Departure map to the closed,
									// arrival-closed and departure-closed types. Any other
									// restriction adds nothing.
									if (availStatusMessage.RestrictionStatus != null && availStatusMessage.RestrictionStatus.RestrictionSpecified && availStatusMessage.RestrictionStatus.StatusSpecified)
									{
										if (availStatusMessage.RestrictionStatus.Restriction == AvailStatusMessageTypeRestrictionStatusRestriction.Master)
											dataUpdateType = EDataUpdateType.RPClosed;
										else if (availStatusMessage.RestrictionStatus.Restriction == AvailStatusMessageTypeRestrictionStatusRestriction.Arrival)
											dataUpdateType = EDataUpdateType.RPArriveClosed;
										else if (availStatusMessage.RestrictionStatus.Restriction == AvailStatusMessageTypeRestrictionStatusRestriction.Departure)
											dataUpdateType = EDataUpdateType.RPDepartureClosed;
									}

									// Repeats the same not-in-the-past date test as the outer
									// check before the restriction records are made.
									if (dataUpdateType != EDataUpdateType.None && (availStatusMessage.StatusApplicationControl.Start.Date >= this.DateTimeNow.Date ||
											 availStatusMessage.StatusApplicationControl.End.Date >= this.DateTimeNow.Date))
									{

										DateTime fromDateProcess, toDateProcess;
										DateTime fromDate = availRatesElements[0].WSRequest.DateRange.Start.Date;
										DateTime toDate = availRatesElements[0].WSRequest.DateRange.End.Date;

										if (CheckIfPeriodApply(availStatusMessage.StatusApplicationControl.Start, availStatusMessage.StatusApplicationControl.End,
												 statusApplicationControlWeekDay, fromDate, toDate, out fromDateProcess, out toDateProcess))
										{

											foreach (PMSAlmeVoAvailabilityRequest availRate in availRatesElements)
											{
												// The value is "0" when the status is Open and "1"
												// for any other status. For example, an Arrival
												// restriction with status Close gives an
												// arrival-closed record with value "1".
												newPMSDataInformation = CreatePMSDataInfo(EExportElementType.Restrictions, dataUpdateType,
														this.DateTimeNow, availIdentifier,
														fromDateProcess, toDateProcess, availRate.PMSApplicationControlData.RoomTypeCode, availRate.PMSApplicationControlData.OperatorCode,
														availRate.PMSApplicationControlData.AllotmentCode, availRate.PMSApplicationControlData.VirtualAvailabilityProjectionCode,
														availRate.PMSApplicationControlData.PriceRateCode, availRate.PMSApplicationControlData.PackageCode,
														availRate.PMSApplicationControlData.RatePlan, null, availRate.PMSApplicationControlData.EntityCode,
														availRate.PMSApplicationControlData.AgencyCode, availRate.PMSApplicationControlData.SectionCode,
														availRate.PMSApplicationControlData.ServiceCode,
														statusApplicationControlWeekDay,
														(availStatusMessage.RestrictionStatus.StatusSpecified && availStatusMessage.RestrictionStatus.Status == AvailabilityStatusType.Open) ? "0" : "1",
														string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

												this.PMSDataInformation.AddRangeSafe(newPMSDataInformation);
											}
										}
									}
								}

							}
						}
					}
				}
			}
			else
			{
				// A communication failure reported by AnalizeNHCommunicationAvailErrorResponse is
				// thrown as PMSCommunicationException. This happens before any ErrorsType items
				// are read, with the text that method gave out.
				if (AnalizeNHCommunicationAvailErrorResponse(response, out errorMassage))
				{
					CommonTraceLog.GeneralLog.TraceVerbose("Error de comunicación respuesta del WS");
					throw new PMSCommunicationException(!string.IsNullOrEmpty(errorMassage) ? @"Error on PMS WS response: " + errorMassage : @"Error on PMS WS response");
				}

				if (response != null &&
						response.Items != null &&
						response.Items.Any(x => x is ErrorsType))
				{
					// Each error is appended as "code: text," to whatever text is already present.
					// For example, errors A/x and B/y give "A: x,B: y,".
					foreach (ErrorsType errorsType in response.Items.OfType<ErrorsType>().Where(x => x.Error != null))
					{
						foreach (ErrorType error in errorsType.Error)
						{
							errorMassage += string.Format(@"{0}: {1},", error.Code, error.ShortText);
						}
					}
				}
				CommonTraceLog.GeneralLog.TraceVerbose("Error en la respuesta del WS");
				// Reached whenever the reply was not a success. It throws even when no error text
				// was found, in which case the message has no detail.
				throw new ExportProcessException(!string.IsNullOrEmpty(errorMassage) ? @"Error on PMS WS response: " + errorMassage : @"Error on PMS WS response");
			}

			#endregion Search for Items
		}

		/// <summary>
		/// Parses an availability string and returns it clamped at zero. The unclamped number comes
		/// back through realAvailabilityValue. For example, "-3" gives real -3 and returns "0".
		/// Text that fails to parse gives 0 for both.
		/// </summary>
		protected virtual string TransformAvailabilityValue(string availabilityValue, out int realAvailabilityValue)
		{
			var newAvailabilityValue = 0;
			Int32.TryParse(availabilityValue, out newAvailabilityValue);
			realAvailabilityValue = newAvailabilityValue;
			newAvailabilityValue = (newAvailabilityValue < 0) ? 0 : newAvailabilityValue;

			return newAvailabilityValue.ToString();
		}

		/// <summary>
		/// Adds records that delete arrival-based min or max nights when the message does not carry
		/// that kind. This works only when ArrivalDateBased is specified and true. Restrictions
		/// checks both kinds, while ArrivalMaxLOS and ArrivalMinLOS each check only their own. A
		/// null LengthOfStay counts as carrying neither, so Restrictions then adds both delete
		/// records. Each record carries DELETELENGTHOFSTAY as its value.
		/// </summary>
		protected virtual void InsertNHDeleteLenthOfStayElementsByType(EExportElementType elementType,
			string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate,
			string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode,
			string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode,
			string weekDays, LengthsOfStayType availStatusMessageLengthsOfStay)
		{
			List<PMSDataInfo> newPMSDataInformation = new List<PMSDataInfo>();

			if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
			{
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
				{
					if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
							!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
					{
						newPMSDataInformation = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights,
									this.DateTimeNow, pmsDataIdentifier,
									pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode,
									pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null,
									weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
									string.Empty, string.Empty, string.Empty);

						this.PMSDataInformation.AddRangeSafe(newPMSDataInformation);
					}
				}
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
				{
					if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
							!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
					{
						newPMSDataInformation = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights,
									this.DateTimeNow, pmsDataIdentifier,
									pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode,
									pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null,
									weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
							    string.Empty, string.Empty, string.Empty);

						this.PMSDataInformation.AddRangeSafe(newPMSDataInformation);
					}
				}
			}
		}

		/// <summary>
		/// Works the same way as InsertNHDeleteLenthOfStayElementsByType, but reads the
		/// length-of-stay types of the WSCloud service instead of the NH ones.
		/// </summary>
		protected virtual void InsertCloudDeleteLenthOfStayElementsByType(EExportElementType elementType,
			string pmsDataIdentifier, DateTime pmsFromDate, DateTime pmsToDate,
			string pmsRoomTypeCode, string pmsOperatorCode, string pmsAllotmentCode, string pmsVirtualAvailabilityProjectionCode, string pmsPriceRateCode,
			string pmsPackageCode, string pmsRatePlanCode, string pmsCurrencyCode, string pmsEntityCode, string pmsAgencyCode,
			string weekDays, WSCloud.LengthsOfStayType availStatusMessageLengthsOfStay)
		{
			List<PMSDataInfo> newPMSDataInformation = new List<PMSDataInfo>();

			if (availStatusMessageLengthsOfStay.ArrivalDateBasedSpecified && availStatusMessageLengthsOfStay.ArrivalDateBased)
			{
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMaxLOS)
				{
					if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
							!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MaxLOS))
					{
						newPMSDataInformation = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMaxNights,
									this.DateTimeNow, pmsDataIdentifier,
									pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode,
									pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null,
									weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
									string.Empty, string.Empty, string.Empty);

						this.PMSDataInformation.AddRangeSafe(newPMSDataInformation);
					}
				}
				if (elementType == EExportElementType.Restrictions || elementType == EExportElementType.ArrivalMinLOS)
				{
					if (availStatusMessageLengthsOfStay.LengthOfStay == null ||
							!availStatusMessageLengthsOfStay.LengthOfStay.Any(x => x.MinMaxMessageType == WSCloud.LengthsOfStayTypeLengthOfStayMinMaxMessageType.MinLOS))
					{
						newPMSDataInformation = CreatePMSDataInfo(EExportElementType.Restrictions, EDataUpdateType.RPArriveMinNights,
									this.DateTimeNow, pmsDataIdentifier,
									pmsFromDate, pmsToDate, pmsRoomTypeCode, pmsOperatorCode,
									pmsAllotmentCode, pmsVirtualAvailabilityProjectionCode, pmsPriceRateCode, pmsPackageCode, pmsRatePlanCode, null, pmsEntityCode, pmsAgencyCode, null, null,
									weekDays, DELETELENGTHOFSTAY, string.Empty, string.Empty, string.Empty, string.Empty,
							    string.Empty, string.Empty, string.Empty);

						this.PMSDataInformation.AddRangeSafe(newPMSDataInformation);
					}
				}
			}
		}

		/// <summary>
		/// The base version does nothing. A derived processor may override it.
		/// </summary>
		protected virtual void OptimizePMSDataInformation()
		{
			
		}

		/// <summary>
		/// The base version does nothing. A derived processor may override it.
		/// </summary>
		protected virtual void GetRoomTypesRatePlanConversions()
		{
			
		}

		/// <summary>
		/// Merges one single-day record into the export maps by CompareDataKey, setting bit WeekDay
		/// of a seven-character mask that starts from "0000000". For example, a stored "0100000"
		/// plus WeekDay 3 gives "0101000". The old entry is removed and re-added, so the map keeps
		/// the newest item, and its WeekDays is overwritten with the merged mask. WeekDay must be 0
		/// to 6, or Substring throws.
		/// </summary>
		protected virtual void CreateExportList(PMSDataInfo item, Dictionary<string, PMSDataInfo> listToExportObj, Dictionary<string, string> listToExport)
		{
			var currentValue = string.Empty;
			if (listToExport.TryGetValue(item.CompareDataKey, out currentValue))
			{
				listToExport.Remove(item.CompareDataKey);
				listToExportObj.Remove(item.CompareDataKey);
			}
			else
				currentValue = "0000000";

			string aux1 = currentValue.Substring(0, item.WeekDay);
			string aux2 = currentValue.Substring(item.WeekDay + 1);

			currentValue = aux1 + "1" + aux2;

			item.WeekDays = currentValue;
			listToExport.Add(item.CompareDataKey, currentValue);
			listToExportObj.Add(item.CompareDataKey, item);
		}

		protected void BuildExport()
		{
			var listToExport = new Dictionary<string, string>();

			var listToExportObj = new Dictionary<string, PMSDataInfo>();

			// Each record must already carry a single WeekDay, such as those DivideByWeekDates
			// gives.
			foreach (var item in this.PMSDataToExport)
			{
				CreateExportList(item, listToExportObj, listToExport);
			}

			// One message is built per distinct key. It uses the last record seen for that key,
			// which holds the mask merged from all of them.
			foreach (var item in listToExportObj.Values)
			{
				BuilParticularMessage(item);
			}
		}
        
		/// <summary>
		/// Fills the export list of a request that keeps its history. The export data keeps no value
		/// that was sent (UpdateExportedData stores none), so every collected record is new to it.
		/// </summary>
		protected void CheckItemsToExport()
		{
			this.PMSDataToExport.AddRange(this.PMSDataInformation);
		}

		/// <summary>
		/// Splits a record into one clone per day set in its seven-character mask, and gives each
		/// clone that day's index. For example, "1000001" gives two clones with WeekDay 0 and 6.
		/// WeekDays must have at least seven characters.
		/// </summary>
		protected List<PMSDataInfo> DivideByWeekDates(PMSDataInfo pmsDataInfo)
		{
			List<PMSDataInfo> pmsDataInfos = new List<PMSDataInfo>();
			PMSDataInfo pmsDataInfoAux = null;

			for (int counter = 0; counter < 7; counter++)
			{
				if (pmsDataInfo.WeekDays[counter] == '1')
				{
					pmsDataInfoAux = pmsDataInfo.Clone();
					pmsDataInfoAux.WeekDay = counter;
					pmsDataInfos.Add(pmsDataInfoAux);
				}
			}
			return pmsDataInfos;
		}

		/// <summary>
		/// Runs the export in order: it moves the collected records into PMSDataToExport, merges
		/// them by key in BuildExport, then calls SendData. It expects AnalizeNHResponse or a
		/// similar step to have filled PMSDataInformation first.
		/// </summary>
		protected virtual void ProcessPMSData()
		{
			CommonTraceLog.GeneralLog.TraceVerbose("ProcessPMSData");

            if (this.ExportRequest.MantainHistory)
                CheckItemsToExport();
            else
                this.PMSDataToExport.AddRange(this.PMSDataInformation);

			CommonTraceLog.GeneralLog.TraceVerbose("BuildExport");
            BuildExport();

			CommonTraceLog.GeneralLog.TraceVerbose("SendData");
            SendData();
		}

		/// <summary>
		/// Only fills the export message information through FillExportMessageInformation after the
		/// trace line.
		/// </summary>
		protected virtual void UpdateExportedData()
		{
			CommonTraceLog.GeneralLog.TraceVerbose("por ahora voy a quitar el UpdateExportedData");

            FillExportMessageInformation();
		}
	}
}
