/*
 * Reads a rate-plan reply from the PMS web service and turns each returned rate into PMSDataInfo
 * records that are appended to the shared PMSDataInformation collection. On success it walks the
 * rate plans and their rates. For each rate it builds a seven-day mask, a list of occupancy
 * prices, an optional delete action, the request context and the tax-inclusion flags. It then asks
 * CheckIfPeriodApply for the dates to use before creating records. When the reply holds no success
 * item, it throws either a communication exception or an export exception carrying the collected
 * error codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannel.DralaTec;

namespace ExternalChannel.Business
{
	public abstract partial class ExportPMSDataBase : ChannelBase
	{
		/// <summary>
		/// Método para analisar la respuesta al envio de información de Precios a la SyteRia, respuesta OTA_HotelRatePlanRS, adaptándola a DataInfo
		/// para que sean enviados a la BBDD y generar la exportación a los canales externos
		/// <param name="response">Respuesta al envio de un nuevo rate a SyteRia</param>
		/// </summary>
		protected virtual void AnalizeNHPriceResponse(OTA_HotelRatePlanRS response, List<PMSAlmeVoPriceRequest> requestList)
		{
			List<PMSDataInfo> infoList = null;
			string restrictions, days = null, restrOut;
			bool taxesInc, fixedTaxesInc;
			List<PMSAlmeVoPriceRequest> requestPreparedAux=null;
			// Default number of decimals; it is reset to 2 again for every price item before that
			// item's DecimalPlaces is parsed.
			int decimals = 2;
			List<OccupancyPrice> listaPrecios = null;
			decimal fixedTaxes = 0;

			// Success means at least one item is a SuccessType; a null response, null Items or a
			// reply without success falls through to the error branch.
			if (response != null && response.Items != null && response.Items.FirstOrDefault(x=>x is SuccessType) != null) {
				// Only RatePlans items with a non-null RatePlan are read, and inside them only
				// rate plans that carry Rates.
				foreach (var ratePlanRow in response.Items.OfType<OTA_HotelRatePlanRSRatePlans>().Where(x => x.RatePlan != null)) {
					foreach (var ratePlan in ratePlanRow.RatePlan.Where(x=>x.Rates!=null)) {
						restrOut = string.Empty; 
						restrictions = (ratePlan.UniqueID != null && !string.IsNullOrEmpty(ratePlan.UniqueID.ID)) ? ratePlan.UniqueID.ID : string.Empty;
						foreach (ArrayOfHotelRatePlanTypeRateRate nhRate in ratePlan.Rates) {
							// Both tax flags are reset to the hotel defaults for every rate, so a
							// TPA override read for one rate does not carry over to the next; the
							// day mask is also cleared here.
							taxesInc = _hotel.Taxes == ExternalChannelsCommon.EHotelChannelTaxesType.TaxesIncluded; fixedTaxesInc = _hotel.FixedTaxes == ExternalChannelsCommon.EHotelChannelTaxesType.TaxesIncluded; days = string.Empty;
							// Builds a seven-character mask that starts on Sunday; a day gets '1'
							// only when its flag is both specified and true. For example, only Mon
							// and Fri set gives "0100010".
							if (!nhRate.SunSpecified || (nhRate.SunSpecified && !nhRate.Sun))
								days += "0"; else days += "1";
							if (!nhRate.MonSpecified || (nhRate.MonSpecified && !nhRate.Mon))
								days += "0"; else days += "1";
							if (!nhRate.TueSpecified || (nhRate.TueSpecified && !nhRate.Tue))
								days += "0"; else days += "1";
							if (!nhRate.WedsSpecified || (nhRate.WedsSpecified && !nhRate.Weds))
								days += "0"; else days += "1";
							if (!nhRate.ThurSpecified || (nhRate.ThurSpecified && !nhRate.Thur))
								days += "0"; else days += "1";
							if (!nhRate.FriSpecified || (nhRate.FriSpecified && !nhRate.Fri))
								days += "0"; else days += "1";
							if (!nhRate.SatSpecified || (nhRate.SatSpecified && !nhRate.Sat))
								days += "0"; else days += "1";
							// A rate with no day set is treated as valid on every day.
							if (days == "0000000") days = "1111111";

							// A fresh price list is created per rate, so records from different
							// rates never share one.
							listaPrecios = new List<OccupancyPrice>();
							if (nhRate.BaseByGuestAmts != null) {
								// Only entries with the adult code or code "8" are kept; "8" is
								// mapped to Child and all other codes are ignored.
								foreach (var item in nhRate.BaseByGuestAmts.Where(x => x.AgeQualifyingCode == ADULTCODE || x.AgeQualifyingCode == "8")) {
									EOcupancyType ocupType = EOcupancyType.Adult;
									if (item.AgeQualifyingCode == "8")
										ocupType = EOcupancyType.Child;

									// When DecimalPlaces is present but not numeric, TryParse
									// leaves decimals at 0, not 2.
									decimals = 2;
									if (!string.IsNullOrEmpty(item.DecimalPlaces))
										Int32.TryParse(item.DecimalPlaces, out decimals);

									// Fixed taxes come from the first FixedTaxes extension, and
									// only when its amount is specified; otherwise they are 0.
									fixedTaxes = 0;
									if (item.TPA_Extensions != null && item.TPA_Extensions.Items != null) {
										var fixedTax = (FixedTaxes)item.TPA_Extensions.Items.FirstOrDefault(x => x is FixedTaxes);
										if (fixedTax != null && fixedTax.AmountSpecified)
											fixedTaxes = fixedTax.Amount;
									}

									// NumberOfGuests goes through Int32.Parse, which throws on a
									// null or non-numeric value. Tax is after-tax minus
									// before-tax, e.g. 110 - 100 = 10. The per-room flag is true
									// only for the exact type "IsPerRoom".
									listaPrecios.Add(new OccupancyPrice(Int32.Parse(item.NumberOfGuests),
															ocupType, item.AmountAfterTax, item.AmountBeforeTax,
															item.AmountAfterTax - item.AmountBeforeTax,fixedTaxes,decimals, !string.IsNullOrEmpty(item.Type) && item.Type == "IsPerRoom"));
								}
							}

							if (nhRate.AdditionalGuestAmounts != null) {
								foreach (var item in nhRate.AdditionalGuestAmounts.Where(x => x.AgeQualifyingCode == ADULTCODE || x.AgeQualifyingCode == "8")) {
									// Additional-guest amounts become ExtraAdult or ExtraChild
									// prices, and use the same code filter as the base amounts.
									EOcupancyType ocupType = EOcupancyType.ExtraAdult;
									if (item.AgeQualifyingCode == "8")
										ocupType = EOcupancyType.ExtraChild;

									decimals = 2;
									if (!string.IsNullOrEmpty(item.DecimalPlaces))
										Int32.TryParse(item.DecimalPlaces, out decimals);
								
									fixedTaxes = 0;
									if (item.TPA_Extensions != null && item.TPA_Extensions.Items != null) {
										var fixedTax = (FixedTaxes)item.TPA_Extensions.Items.FirstOrDefault(x => x is FixedTaxes);
										if (fixedTax != null && fixedTax.AmountSpecified)
											fixedTaxes = fixedTax.Amount;
									}

									// Extra guests are always priced for one person. The
									// before-tax amount is Amount minus Taxes.Amount, e.g. 30.00 -
									// 3.00 = 27.00; a missing Taxes element counts as zero tax.
									listaPrecios.Add(new OccupancyPrice(1, ocupType, item.Amount, item.Amount - (item.Taxes != null ? item.Taxes.Amount : 0),
														 item.Taxes != null ? item.Taxes.Amount : 0,fixedTaxes,decimals, false));
								}
							}

							// The action stays null unless the plan's notification type is Remove,
							// which maps to Delete.
							EExportElementAction? action = null;
							if (ratePlan.RatePlanNotifType == HotelRatePlanTypeRatePlanNotifType.Remove)
								action = EExportElementAction.Delete;

							// When the caller supplied requests, that same list is reused for
							// every rate. Otherwise a single request is built from the reply
							// itself: the plan's date range, the rate's InvCode as room type and
							// the plan code as price rate code.
							if (requestList != null && requestList.Any())
								requestPreparedAux = requestList;
							else {
								requestPreparedAux = new List<PMSAlmeVoPriceRequest>();

								var requestPrepared = new PMSAlmeVoPriceRequest();
								requestPrepared.WSRequest = new ArrayOfOTA_HotelRatePlanRQRatePlanRatePlan();
								requestPrepared.WSRequest.DateRange = new ArrayOfOTA_HotelRatePlanRQRatePlanRatePlanDateRange();
								requestPrepared.WSRequest.DateRange.Start = ratePlan.Start;
								requestPrepared.WSRequest.DateRange.End = ratePlan.End;
								requestPreparedAux.Add(requestPrepared);

								requestPrepared.PMSApplicationControlData.RoomTypeCode = nhRate.InvCode;
								requestPrepared.PMSApplicationControlData.PriceRateCode = ratePlan.RatePlanCode;

								if (nhRate.TPA_Extensions != null && nhRate.TPA_Extensions.Items != null) {
									var tpaMapping = (TPAMapping)nhRate.TPA_Extensions.Items.FirstOrDefault(x => x is TPAMapping);
									// The mapped PMS codes are applied only when the TPAMapping ID
									// equals TPAMAPPINGID and it holds a status-application entry.
									if (tpaMapping != null && tpaMapping.ID == TPAMAPPINGID && tpaMapping.Items != null) {
										var nhPmsApplicationMap = (TPAMappingPMSStatusApplication)tpaMapping.Items.FirstOrDefault(x => x is TPAMappingPMSStatusApplication);
										if (nhPmsApplicationMap != null) {
											requestPrepared.PMSApplicationControlData.EntityCode = nhPmsApplicationMap.EntityCode;
											requestPrepared.PMSApplicationControlData.OperatorCode = nhPmsApplicationMap.OperatorCode;
											requestPrepared.PMSApplicationControlData.AllotmentCode = nhPmsApplicationMap.AllotmentCode;
											requestPrepared.PMSApplicationControlData.VirtualAvailabilityProjectionCode = nhPmsApplicationMap.VirtualAvailabilityProjectionCode;
											requestPrepared.PMSApplicationControlData.PackageCode = nhPmsApplicationMap.PackageCode;
											// A mapped package code replaces the price rate code:
											// PriceRateCode is kept only when PackageCode is
											// empty, and is set to null otherwise.
											requestPrepared.PMSApplicationControlData.PriceRateCode = string.IsNullOrEmpty(nhPmsApplicationMap.PackageCode) ? requestPrepared.PMSApplicationControlData.PriceRateCode : null;
											// The meal plan's enum value is shifted by one, e.g.
											// underlying value 0 becomes "1".
											if (nhPmsApplicationMap.MealPlanCodeSpecified)
												requestPrepared.PMSApplicationControlData.RatePlan = ((Int32)nhPmsApplicationMap.MealPlanCode + 1).ToString();
										}
									}
								}
							}

							// With no TPA extensions both flags keep the hotel's default tax
							// settings.
							if (nhRate.TPA_Extensions != null && nhRate.TPA_Extensions.Items != null) {
								var taxesConf = (TaxesType)nhRate.TPA_Extensions.Items.FirstOrDefault(x => x is TaxesType);
								// Each flag is taken from the TaxesType extension only when that
								// specific flag is marked as specified; otherwise it falls back to
								// the hotel setting.
								taxesInc = (taxesConf != null && taxesConf.TaxInclusiveSpecified) ? taxesConf.TaxInclusive : _hotel.Taxes == ExternalChannelsCommon.EHotelChannelTaxesType.TaxesIncluded;
								fixedTaxesInc = (taxesConf != null && taxesConf.FixedTaxInclusiveSpecified) ? taxesConf.FixedTaxInclusive : _hotel.FixedTaxes == ExternalChannelsCommon.EHotelChannelTaxesType.TaxesIncluded;
                            }

							// The reference window always comes from the first request, even when
							// several were supplied.
							DateTime startDateInfo = requestPreparedAux[0].WSRequest.DateRange.Start.Date;
							DateTime endDateInfo = requestPreparedAux[0].WSRequest.DateRange.End.Date;
							DateTime startApply, endApply;
							
							// Records are created only when CheckIfPeriodApply returns true; the
							// dates it writes to startApply and endApply are the ones stored, not
							// the raw plan dates.
							if(CheckIfPeriodApply(ratePlan.Start, ratePlan.End, days, startDateInfo, endDateInfo, out startApply, out endApply)) {
								// One set of records is created per request. All of them share
								// this rate's prices, day mask, currency and tax flags, and differ
								// only in the request's control data.
								foreach (var requestPrepared in requestPreparedAux) {
									infoList = CreatePMSDataInfo(action, EExportElementType.Prices, EDataUpdateType.RPRates, DateTimeNow, string.Empty,
										startApply, endApply, requestPrepared.PMSApplicationControlData.RoomTypeCode, requestPrepared.PMSApplicationControlData.OperatorCode,
										requestPrepared.PMSApplicationControlData.AllotmentCode, requestPrepared.PMSApplicationControlData.VirtualAvailabilityProjectionCode,
										requestPrepared.PMSApplicationControlData.PriceRateCode, requestPrepared.PMSApplicationControlData.PackageCode, requestPrepared.PMSApplicationControlData.RatePlan, nhRate.CurrencyCode,
										requestPrepared.PMSApplicationControlData.EntityCode, requestPrepared.PMSApplicationControlData.AgencyCode, null, null, days,
										restrOut, string.Empty, string.Empty, string.Empty, string.Empty,
										string.Empty, string.Empty, string.Empty, taxesInc, fixedTaxesInc, requestPrepared.PMSApplicationControlData.OffShorePricesWhenApply,
										requestPrepared.PMSApplicationControlData.MinAdults, requestPrepared.PMSApplicationControlData.MaxAdults,
										requestPrepared.PMSApplicationControlData.MinChilds, requestPrepared.PMSApplicationControlData.MaxChilds,
										requestPrepared.PMSApplicationControlData.ExtraAdults, requestPrepared.PMSApplicationControlData.ExtraChilds,
										requestPrepared.PMSApplicationControlData.ChannelRatePriceType, listaPrecios);
									// Results accumulate in the shared PMSDataInformation
									// collection, which is not cleared by this method.
									PMSDataInformation.AddRangeSafe(infoList);
								}
							}
						}
					}
				}
			} else {
				string auxErrorString = string.Empty;
				// Communication failures are checked first and raise PMSCommunicationException.
				// Every other failed reply raises ExportProcessException.
				if (AnalizeNHCommunicationPriceErrorResponse(response, out auxErrorString)) {
					CommonTraceLog.GeneralLog.TraceVerbose("Error de comunicación respuesta del WS");
					throw new PMSCommunicationException(!string.IsNullOrEmpty(auxErrorString) ?
						"Error on PMS WS response: " + auxErrorString : "Error on PMS WS response");
				} else {
					if (response != null && response.Items != null && response.Items.Any(x => x is ErrorsType)) {
						// Error details are concatenated as "Code: ShortText," per error, e.g.
						// "E1: Bad rate,E2: No room," with a trailing comma kept.
						foreach (var errorsRow in response.Items.OfType<ErrorsType>().Where(x => x.Error != null))
							foreach (var error in errorsRow.Error)
								auxErrorString += string.Format("{0}: {1},", error.Code, error.ShortText);
					}

					CommonTraceLog.GeneralLog.TraceVerbose("Error en la respuesta del WS");
					throw new ExportProcessException(!string.IsNullOrEmpty(auxErrorString) ?
						"Error on PMS WS response: " + auxErrorString : "Error on PMS WS response");
				}
			}
		}
	}
}
