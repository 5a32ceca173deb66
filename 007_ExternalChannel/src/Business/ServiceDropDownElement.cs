/*
 * Holds mapping records that pair channel-side codes with the matching codes on the PMS side, for
 * services and for room and rate combinations, and flattens each record into pipe-delimited string
 * keys. PmsDataKey reads only the PMS-side codes, while Key also reads the channel codes and, for
 * rooms, the occupancy limits. Two records with the same PMS target but different channel codes
 * therefore share a PmsDataKey yet differ in Key. Any part that is null or empty becomes a single
 * space, so a key always keeps the same number of fields.
 */
namespace ExternalChannel.Business
{
    /// <summary>
    /// Links one channel service code to a section and service pair; the three name properties take
    /// no part in either key, so records that differ only by name produce equal keys.
    /// </summary>
    public class ServiceMappingElement
    {
        public string ChannelServiceCode { get; set; }
        public string ChannelServiceName { get; set; }
        public string SectionCode { get; set; }
        public string SectionName { get; set; }
        public string ServiceCode { get; set; }
        public string ServiceName { get; set; }

        /// <summary>
        /// Two fields, section then service: SectionCode "A" with a null ServiceCode gives "A| ",
        /// and both empty gives " | ".
        /// </summary>
        public string PmsDataKey
        {
            get
            {
                string key = string.Empty;
                key =
                    (!string.IsNullOrEmpty(SectionCode) ? SectionCode : " ") + "|" +
                    (!string.IsNullOrEmpty(ServiceCode) ? ServiceCode : " ");
                return key;
            }
        }

        /// <summary>
        /// Three fields with the channel service code first, so the same section and service mapped
        /// from two channel codes yields two distinct keys.
        /// </summary>
        public string Key
        {
            get
            {
                string key = string.Empty;
                key =
                    (!string.IsNullOrEmpty(ChannelServiceCode) ? ChannelServiceCode : " ") + "|" +
                    (!string.IsNullOrEmpty(SectionCode) ? SectionCode : " ") + "|" +
                    (!string.IsNullOrEmpty(ServiceCode) ? ServiceCode : " ");
                return key;
            }
        }
    }


    /// <summary>
    /// Maps a channel room type and price rate to PMS codes; the names and the import and export
    /// flags are not read by either key.
    /// </summary>
    public class MappingElement
    {
        public string EntityCode { get; set; }
        public string EntityName { get; set; }
        public string AgencyCode { get; set; }
        public string AgencyName { get; set; }
        public string RoomTypeCode { get; set; }
        public string RoomTypeName { get; set; }
        public string OperatorCode { get; set; }
        public string OperatorName { get; set; }
        public string PriceRateCode { get; set; }
        public string PriceRateName { get; set; }
        public string PackageCode { get; set; }
        public string PackageName { get; set; }
        public string AllotmentCode { get; set; }
        public string AllotmentName { get; set; }
        public string VirtualAvailabilityProjectionCode { get; set; }
        public string VirtualAvailabilityProjectionName { get; set; }
        public string RatePlanCode { get; set; }
        public bool ImportReservations { get; set; }
        public bool ExportRestrictions { get; set; }
        public bool ExportPrices { get; set; }
        public bool ExportAvailability { get; set; }
        /// <summary>
        /// Null means the limit is unset and shows as a space in Key, so null and 0 give different
        /// keys.
        /// </summary>
        public int? MinAdults { get; set; }
        public int? MaxAdults { get; set; }
        public int? MinChilds { get; set; }
        public int? MaxChilds { get; set; }
        /// <summary>
        /// Shown in Key as "1" or "0", or as a space when null.
        /// </summary>
        public bool? ExtraAdult { get; set; }
        public bool? ExtraChild { get; set; }
        public string ChannelRoomTypeCode { get; set; }
        public string ChannelRoomTypeName { get; set; }
        public string ChannelPriceRateCode { get; set; }
        public string ChannelPriceRateName { get; set; }

        /// <summary>
        /// Nine fields in this fixed order, entity through rate plan, with the channel codes left
        /// out; reordering them changes every key produced.
        /// </summary>
        public string PmsDataKey
        {
            get
            {
                string key = string.Empty;
                key =
                    (!string.IsNullOrEmpty(EntityCode) ? EntityCode : " ") + "|" +
                    (!string.IsNullOrEmpty(AgencyCode) ? AgencyCode : " ") + "|" +
                    (!string.IsNullOrEmpty(OperatorCode) ? OperatorCode : " ") + "|" +
                    (!string.IsNullOrEmpty(AllotmentCode) ? AllotmentCode : " ") + "|" +
                    (!string.IsNullOrEmpty(VirtualAvailabilityProjectionCode) ? VirtualAvailabilityProjectionCode : " ") + "|" +
                    (!string.IsNullOrEmpty(RoomTypeCode) ? RoomTypeCode : " ") + "|" +
                    (!string.IsNullOrEmpty(PriceRateCode) ? PriceRateCode : " ") + "|" +
                    (!string.IsNullOrEmpty(PackageCode) ? PackageCode : " ") + "|" +
                    (!string.IsNullOrEmpty(RatePlanCode) ? RatePlanCode : " ");
                return key;
            }
        }

        /// <summary>
        /// Seventeen fields: the two channel codes, the nine PMS codes in PmsDataKey order, then
        /// the four occupancy limits and the two extra flags. With MinAdults 2, MaxAdults 3,
        /// MinChilds and MaxChilds null, ExtraAdult true and ExtraChild null, the tail reads "2|3|
        /// | |1| ".
        /// </summary>
        public string Key
        {
            get
            {
                string key = string.Empty;
                key =
                    (!string.IsNullOrEmpty(ChannelRoomTypeCode) ? ChannelRoomTypeCode : " ") + "|" +
                    (!string.IsNullOrEmpty(ChannelPriceRateCode) ? ChannelPriceRateCode : " ") + "|" +
                    (!string.IsNullOrEmpty(EntityCode) ? EntityCode : " ") + "|" +
                    (!string.IsNullOrEmpty(AgencyCode) ? AgencyCode : " ") + "|" +
                    (!string.IsNullOrEmpty(OperatorCode) ? OperatorCode : " ") + "|" +
                    (!string.IsNullOrEmpty(AllotmentCode) ? AllotmentCode : " ") + "|" +
                    (!string.IsNullOrEmpty(VirtualAvailabilityProjectionCode) ? VirtualAvailabilityProjectionCode : " ") + "|" +
                    (!string.IsNullOrEmpty(RoomTypeCode) ? RoomTypeCode : " ") + "|" +
                    (!string.IsNullOrEmpty(PriceRateCode) ? PriceRateCode : " ") + "|" +
                    (!string.IsNullOrEmpty(PackageCode) ? PackageCode : " ") + "|" +
                    (!string.IsNullOrEmpty(RatePlanCode) ? RatePlanCode : " ") + "|" +
                    (MinAdults != null ? MinAdults.Value.ToString() : " ") + "|" +
                    (MaxAdults != null ? MaxAdults.Value.ToString() : " ") + "|" +
                    (MinChilds != null ? MinChilds.Value.ToString() : " ") + "|" +
                    (MaxChilds != null ? MaxChilds.Value.ToString() : " ") + "|" +
                    (ExtraAdult != null ? (ExtraAdult.Value ? "1" : "0") : " ") + "|" +
                    (ExtraChild != null ? (ExtraChild.Value ? "1" : "0") : " ");
                return key;
            }
        }
    }
}
