using System;
using System.Collections.Generic;
using System.Linq;
using ExternalChannel.Data;
using GalreNex;

namespace ExternalChannel.Business
{
    // Generic fetch mapping built from the stored room type / rate plan mappings.
    public class CHN_GenericMappings : ChannelMappingsBase
    {
        /// <summary>
        /// The hotel must carry a HotelChannelRelationCode value, since CreateMappingList reads it
        /// with .Value and would throw otherwise.
        /// </summary>
        public CHN_GenericMappings(HotelChannel hotel, DateTime dateTimeNow) : base(hotel,dateTimeNow)
        {
        }

        public override void MappingsRetrieve(bool manually, bool sendEmailNotification = true)
        {
            object weirdparameter = null;
            // No retrieval response exists for this channel, so null is passed on;
            // CreateMappingList builds the list from the stored mappings and ignores the argument.
            ProcessMappings(weirdparameter, manually, sendEmailNotification);
        }

        /// <summary>
        /// Leaves MappingList null when no stored mappings exist; an exception while reading or
        /// copying is passed on to the caller and MappingList is not set.
        /// </summary>
        protected override void CreateMappingList(object retrievalResponse)
        {
            List<MappingElement> mappingListAux = null;
            try
            {
                var mapManager = new ManagePMSRoomTypeRatePlans();

                List<MappingRoomTypeRatePlan> mappingRoomTypeRatePlanList = mapManager.GetAllMappingRoomTypeRatePlan(_hotel.HotelChannelRelationCode.Value);

                // A null or empty result skips the list creation entirely, so MappingList ends up
                // null rather than empty.
                if (mappingRoomTypeRatePlanList != null && mappingRoomTypeRatePlanList.Count > 0)
                {
                    mappingListAux = new List<MappingElement>();

                    // Only mappings that export at least one of availability, prices or
                    // restrictions are kept; a mapping that only imports reservations is skipped.
                    foreach (var mappingRoomTypeRatePlan in mappingRoomTypeRatePlanList.Where(x => x.ExportAvailability || x.ExportPrices || x.ExportRestrictions))
                    {
                        mappingListAux.Add(new MappingElement
                        {
                            EntityCode = mappingRoomTypeRatePlan.PMSEntityCode,
                            AgencyCode = mappingRoomTypeRatePlan.PMSAgencyCode,
                            AllotmentCode = mappingRoomTypeRatePlan.PMSAllotmentCode,
                            OperatorCode = mappingRoomTypeRatePlan.PMSOperatorCode,
                            PackageCode = mappingRoomTypeRatePlan.PMSPackageCode,
                            PriceRateCode = mappingRoomTypeRatePlan.PMSPriceRateCode,
                            RatePlanCode = mappingRoomTypeRatePlan.PMSRatePlan,
                            RoomTypeCode = mappingRoomTypeRatePlan.PMSRoomTypeCode,
                            VirtualAvailabilityProjectionCode = mappingRoomTypeRatePlan.PMSVirtualAvailabilityProjectionCode,
                            ExportAvailability = mappingRoomTypeRatePlan.ExportAvailability,
                            ExportRestrictions = mappingRoomTypeRatePlan.ExportRestrictions,
                            ExportPrices = mappingRoomTypeRatePlan.ExportPrices,
                            ImportReservations = mappingRoomTypeRatePlan.ImportReservations
                        });
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while reading or copying is passed on; clearing drops the elements
                // already added, so a partial list is never published.
                if (mappingListAux != null) mappingListAux.Clear();
                throw;
            }

            MappingList = mappingListAux;
        }

        protected override void OptimizeServiceMappingList()
        {
            // There is nothing to optimize.
        }

        protected override void StoreBkoServiceMappingList()
        {
            // There is nothing to do.
        }

        protected override void SendPMSServiceMappings()
        {
            // There is nothing to do.
        }

        protected override void StoreBkoMappingList()
        {
            // There is nothing to do.
        }

        protected override object DeserializeObject(string responseObj, ChannelComunicationBase.EPostType postType)
        {
            // There is nothing to do.
            return null;
        }

        #region Communications
        protected override string SerializeObject(object requestObj, ChannelComunicationBase.EPostType postType)
        {
            return string.Empty;
        }

        /// <summary>
        /// Always returns false with a null response, since there is nothing to fetch from a
        /// channel here.
        /// </summary>
        protected override bool MappingsRetrieveCommunication(bool manually, out object retrievalResponse)
        {
            // There is no communication.
            retrievalResponse = null;
            return retrievalResponse != null;
        }
        #endregion
    }

    // Generic fetch mapping for Cloud PMS access
    public class CHN_GenericMappingsCloud : CHN_GenericMappings
    {
        public CHN_GenericMappingsCloud(HotelChannel hotel, DateTime dateTimeNow)
            : base(hotel, dateTimeNow)
        {
        }

        #region Send PMS Mappings
        /// <summary>
        /// Only the way the mappings are sent to the property system changes; the mapping list is
        /// built as in the base class.
        /// </summary>
        protected override void SendPMSMappings()
        {
            SendPMSMappingsToCloud();
        }
        #endregion
    }

    // Generic fetch mapping for HTML5 PMS access
    public class CHN_GenericMappingsHTML5 : CHN_GenericMappings
    {
        public CHN_GenericMappingsHTML5(HotelChannel hotel, DateTime dateTimeNow)
            : base(hotel, dateTimeNow)
        {
        }

        #region Send PMS Mappings
        protected override void SendPMSMappings()
        {
            SendPMSMappingsToHTML5();
        }
        #endregion
    }

    public class UpdateDataTypeList
    {
        /// <summary>
        /// Gets or sets the list of availability and rate data from the PMS.
        /// </summary>
        public List<ChannelDataInfo> NHAvailRateInfoData { get; set; }

        /// <summary>
        /// Gets or sets the list of availability and rate data to export.
        /// </summary>
        public List<ChannelDataInfo> AvailRateInfoToExportData { get; set; }

        /// <summary>
        /// Gets or sets the list of previously stored availability and rate data.
        /// </summary>
        public List<ChannelDataInfo> OldAvailRateInfoData { get; set; }
    }
}
