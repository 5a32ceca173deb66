/*
 * Holds the per-day values that are exported to a channel for a room, a room and rate, or a room,
 * rate and meal plan. Each ExportPMSInfo carries inventory counts, stay restrictions, close flags
 * and occupancy prices, most of them nullable so that an unset value can be told apart from a
 * zero. CompareData turns a chosen set of concepts into a bracketed string, so that two days can
 * be tested for equal values just by comparing strings. The AvailStatus key properties build
 * pipe-joined keys with "_" for missing parts. ExportData files these records by date under the
 * three levels of detail.
 */
using System;
using System.Collections.Generic;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using GalreNex;
using System.Linq;

namespace ExternalChannel.Business
{
	/// <summary>
	/// One record per day; Date is the day it was built for, while FromDate and ToDate are filled
	/// in only when days are grouped into a range by the period helpers.
	/// </summary>
	public class ExportPMSInfo
	{
		public string Room { get; set; }
		public string Rate { get; set; }
		public string MealPlan { get; set; }
		public ERatePriceType? RatePriceType { get; set; }
		public string Currency { get; set; }

		/// <summary>
		/// True when any of the six occupancy limits is set; if all six are null the result is
		/// false.
		/// </summary>
		public bool HasExportPriceRequirements
		{
			get
			{
				return MinAdults.HasValue || MaxAdults.HasValue || MinChilds.HasValue || MaxChilds.HasValue || ExtraAdults.HasValue || ExtraChilds.HasValue;
			}
		}

		public int? MinAdults { get; set; }
		public int? MaxAdults { get; set; }
		public int? MinChilds { get; set; }
		public int? MaxChilds { get; set; }
		public bool? ExtraAdults { get; set; }
		public bool? ExtraChilds { get; set; }

		public DateTime Date { get; set; }
		public DateTime? FromDate { get; set; }
		public DateTime? ToDate { get; set; }
		public int? Availability { get; set; }
		public int? RoomTypeBaseQuantity { get; set; }
		public int? AllotmentNotSell { get; set; }
		public int? ReservedRooms { get; set; }
		public int? BlockRooms { get; set; }
		public int? GuaranteedNotSell { get; set; }
		public int? OccupiedRooms { get; set; }
		public int? SalesStatesNotSell { get; set; }
		public PMSMappingInfo AvailabilityPMSMappingInfo { get; set; }

		public EExportElementAction ExportElementAction { get; set; }

		public List<OccupancyPrice> Price { get; set; }
		public PMSMappingInfo PricePMSMappingInfo { get; set; }
		public bool? TaxIncluded { get; set; }
		public bool? FixedTaxIncluded { get; set; }

		public int? ArrivalMinLOS { get; set; }
		public PMSMappingInfo ArrivalMinLOSPMSMappingInfo { get; set; }
		public int? ArrivalMaxLOS { get; set; }
		public PMSMappingInfo ArrivalMaxLOSPMSMappingInfo { get; set; }
		public int? DepartureMinLOS { get; set; }
		public PMSMappingInfo DepartureMinLOSPMSMappingInfo { get; set; }
		public int? DepartureMaxLOS { get; set; }
		public PMSMappingInfo DepartureMaxLOSPMSMappingInfo { get; set; }

		public int? MinLOS { get; set; }
		public PMSMappingInfo MinLOSPMSMappingInfo { get; set; }
		public int? MaxLOS { get; set; }
		public PMSMappingInfo MaxLOSPMSMappingInfo { get; set; }

		public bool? Close { get; set; }
		public PMSMappingInfo ClosePMSMappingInfo { get; set; }
		public bool? CloseArrival { get; set; }
		public PMSMappingInfo CloseArrivalPMSMappingInfo { get; set; }
		public bool? CloseDeparture { get; set; }
		public PMSMappingInfo CloseDeparturePMSMappingInfo { get; set; }

		/// <summary>
		/// Builds a signature string from the requested concepts in the order given, appending one
		/// bracketed group per concept. Concepts with no case below add nothing, so passing only
		/// unhandled concepts returns an empty string. Callers compare signatures of two records
		/// built from the same concept array, so the order of the array doesn't matter to them.
		/// </summary>
		public virtual string CompareData(params EDataUpdateType[] exportConcepts)
		{
			string strResult = string.Empty;

			foreach (EDataUpdateType exportConcept in exportConcepts)
			{
				switch (exportConcept)
				{
					case EDataUpdateType.RTInventory:
						// All eight counts are joined with "|", using "_" for nulls; for example
						// Availability 5 with everything else null gives "[5|_|_|_|_|_|_|_]".
						strResult += "["
									  + (Availability.HasValue ? Availability.Value.ToString() : "_") + "|"
									  + (RoomTypeBaseQuantity.HasValue ? RoomTypeBaseQuantity.Value.ToString() : "_") + "|"
									  + (AllotmentNotSell.HasValue ? AllotmentNotSell.Value.ToString() : "_") + "|"
									  + (ReservedRooms.HasValue ? ReservedRooms.Value.ToString() : "_") + "|"
									  + (BlockRooms.HasValue ? BlockRooms.Value.ToString() : "_") + "|"
									  + (GuaranteedNotSell.HasValue ? GuaranteedNotSell.Value.ToString() : "_") + "|"
									  + (OccupiedRooms.HasValue ? OccupiedRooms.Value.ToString() : "_") + "|"
									  + (SalesStatesNotSell.HasValue ? SalesStatesNotSell.Value.ToString() : "_")
								  + "]";
						break;

					case EDataUpdateType.RPClosed:
						// A null flag gives "[]", which differs from "[False]", so an unset day
						// and an explicitly open day do not merge.
						strResult += "[" + (Close.HasValue ? Close.ToString() : string.Empty) + "]";
						break;
					case EDataUpdateType.RPArriveClosed:
						strResult += "[" + (CloseArrival.HasValue ? CloseArrival.ToString() : string.Empty) + "]";
						break;
					case EDataUpdateType.RPDepartureClosed:
						strResult += "[" + (CloseDeparture.HasValue ? CloseDeparture.ToString() : string.Empty) + "]";
						break;

					case EDataUpdateType.RPMinNights:
						// Null minimums print as "1" and null maximums as "9999", so an unset
						// limit and a limit at those defaults produce the same signature.
						strResult += "[" + (MinLOS.HasValue ? MinLOS.ToString() : "1") + "]";
						break;
					case EDataUpdateType.RPMaxNights:
						strResult += "[" + (MaxLOS.HasValue ? MaxLOS.ToString() : "9999") + "]";
						break;
					case EDataUpdateType.RPArriveMaxNights:
						strResult += "[" + (ArrivalMaxLOS.HasValue ? ArrivalMaxLOS.ToString() : "9999") + "]";
						break;
					case EDataUpdateType.RPArriveMinNights:
						strResult += "[" + (ArrivalMinLOS.HasValue ? ArrivalMinLOS.ToString() : "1") + "]";
						break;

					case EDataUpdateType.RPRates:
						// An empty or null price list compares by the action name. Otherwise each
						// price's text is sorted and joined with "%", so the same prices listed in
						// a different order still match.
						strResult += "[" + ((Price == null || !Price.Any()) ? ExportElementAction.ToString() : string.Join("%", Price.Select(x => x.ToString()).OrderBy(x => x))) + "]";
						break;
				}
			}
			return strResult;
		}

		/// <summary>
		/// Null or empty parts become "_"; for example Room "DBL" with no Rate gives "DBL|_".
		/// </summary>
		public virtual string AvailStatusRoomRateKey
		{
			get { return (!string.IsNullOrEmpty(Room) ? Room : "_") + "|" + (!string.IsNullOrEmpty(Rate) ? Rate : "_"); }
		}
		public virtual string AvailStatusRoomKey
		{
			get { return (!string.IsNullOrEmpty(Room) ? Room : "_"); }
		}
		public virtual string AvailStatusRateKey
		{
			get { return (!string.IsNullOrEmpty(Rate) ? Rate : "_"); }
		}
		public virtual string AvailStatusMessageKey
		{
			// Dates keep only the day and are written as dd-MM-yyyy, so two records whose FromDate
			// differs only by time of day get the same key.
			get { return (!string.IsNullOrEmpty(Room) ? Room : "_") + "|" + (!string.IsNullOrEmpty(Rate) ? Rate : "_") + "|" + (FromDate.HasValue ? FromDate.Value.Date.ToString("dd-MM-yyyy") : "_") + "|" + (ToDate.HasValue ? ToDate.Value.Date.ToString("dd-MM-yyyy") : "_"); }
		}
		public virtual string AvailStatusRegimenMessageKey
		{
			get { return (!string.IsNullOrEmpty(Room) ? Room : "_") + "|" + (!string.IsNullOrEmpty(Rate) ? Rate : "_") + "|" + (!string.IsNullOrEmpty(MealPlan) ? MealPlan : "_") + "|" + (FromDate.HasValue ? FromDate.Value.Date.ToString("dd-MM-yyyy") : "_") + "|" + (ToDate.HasValue ? ToDate.Value.Date.ToString("dd-MM-yyyy") : "_"); }
		}

		/// <summary>
		/// Copies this record's values onto destination with DataUtils.ShadowCopy, then gives
		/// destination its own new Price list with each entry cloned, so adding or removing prices
		/// on the copy leaves this list alone. When Price is null the list step is skipped.
		/// </summary>
		public virtual void CopyData(ExportPMSInfo destination)
		{
			DataUtils.ShadowCopy(destination, this);

			if (Price != null)
			{
				destination.Price = new List<OccupancyPrice>();
				foreach (var occupancyPrice in Price)
				{
					destination.Price.Add(occupancyPrice.Clone());
				}
			}
		}

		/// <summary>
		/// Builds a plain ExportPMSInfo and fills it with CopyData.
		/// </summary>
		public virtual ExportPMSInfo Clone()
		{
			ExportPMSInfo exportPmsInfo = new ExportPMSInfo();
			CopyData(exportPmsInfo);
			return exportPmsInfo;
		}
	}

	/// <summary>
	/// Day records for one room, at three levels: room only, room and rate keyed by rate code, and
	/// room, rate and meal plan keyed by rate code and then meal plan code.
	/// </summary>
	public class ExportData
	{
		/// <summary>
		/// Room Date Informtion
		/// </summary>
		public Dictionary<DateTime, ExportPMSInfo> RoomData { get; set; } //Solo Room
		public Dictionary<string, Dictionary<DateTime, ExportPMSInfo>> RoomRateData { get; set; } //Room Rate
		public Dictionary<string, Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>> RoomRateRegimenData { get; set; } //Room Rate Meal Plan

		/// <summary>
		/// All three maps start empty rather than null, so callers can use TryGetValue on them
		/// right away.
		/// </summary>
		public ExportData()
		{
			RoomData = new Dictionary<DateTime, ExportPMSInfo>();
			RoomRateData = new Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>();
			RoomRateRegimenData = new Dictionary<string, Dictionary<string, Dictionary<DateTime, ExportPMSInfo>>>();
		}
	}
}
