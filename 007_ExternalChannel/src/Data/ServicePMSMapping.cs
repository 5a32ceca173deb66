/*
 * Holds one service conversion: the internal section and service codes, with account type, pension
 * mode, distribution meal plan and daily flag, paired with the channel's service code and name for
 * one hotel-channel relation. It only carries data and reads or writes nothing itself.
 */
using System;
using DataObjects;
using ExternalChannelsCommon;
using CommonTraceLog;




namespace ExternalChannel.Data {
    public class ServicePMSMapping {
        public Guid ServiceConversionCode { get; set; }
        public Guid HotelChannelRelationCode { get; set; }
        public string AlmevoSectionCode { get; set; }
        public string AlmevoSectionName { get; set; }
        public string AlmevoServiceCode { get; set; }
        public string AlmevoServiceName { get; set; }
        /// <summary>
        /// The nullable properties use null for "not set", which is distinct from any enum member
        /// or from false.
        /// </summary>
        public EAccountType? AlmevoServiceAccountType { get; set; }
        public PMSRatePlans? AlmevoServicePensionMode { get; set; }
        public PMSRatePlans? AlmevoDistributionMealPlan { get; set; }
        public bool? AlmevoDaily { get; set; }
        public string ChannelService { get; set; }
        public string ChannelServiceName { get; set; }
        public bool ExportToChannel { get; set; }

        /// <summary>
        /// Leaves every property at its default (empty Guids, nulls, ExportToChannel false) for
        /// callers that set the properties one by one.
        /// </summary>
        public ServicePMSMapping() { }

        /// <summary>
        /// Parameter order differs from property order: almevoDistributionMealPlan comes after
        /// channelServiceName, so positional callers must follow this signature. Nullable arguments
        /// are stored as given, including null.
        /// </summary>
        public ServicePMSMapping(Guid serviceConversionCode, Guid hotelChannelRelationCode,
                          string almevoSectionCode, string almevoSectionName, string almevoServiceCode, string almevoServiceName,
                          EAccountType? almevoServiceAccountType, PMSRatePlans? almevoServicePensionMode, bool? almevoDaily,
                          string channelService, string channelServiceName, PMSRatePlans? almevoDistributionMealPlan, bool exportToChannel) {
            this.AlmevoDistributionMealPlan = almevoDistributionMealPlan;
            this.ServiceConversionCode = serviceConversionCode;
            this.HotelChannelRelationCode = hotelChannelRelationCode;
            this.AlmevoSectionCode = almevoSectionCode;
            this.AlmevoSectionName = almevoSectionName;
            this.AlmevoServiceCode = almevoServiceCode;
            this.AlmevoServiceName = almevoServiceName;
            this.AlmevoServiceAccountType = almevoServiceAccountType;
            this.AlmevoServicePensionMode = almevoServicePensionMode;
            this.AlmevoDaily = almevoDaily;
            this.ChannelService = channelService;
            this.ChannelServiceName = channelServiceName;
            this.ExportToChannel = exportToChannel;
        }



    }
}
