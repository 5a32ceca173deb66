using System.Collections.Generic;
using ExternalChannel.Data;


namespace ExternalChannel.Business
{
    /// <summary>
    /// Wrapper class of lists of rates and availabilities.
    /// </summary>
    public class UpdateTypeList
    {
        /// <summary>
        /// List with the Newcenral's channel related data to update. 
        /// Include new spots that will be added to the channel database.
        /// </summary>
        public List<ChannelDataInfo> NHAvailRateInfoData { get; set; }

        /// <summary>
        /// List with the Newcenral's channel related data to update. 
        /// It does'nt include the new spots that will be added to the channel database.
        /// </summary>
        public List<ChannelDataInfo> AvailRateInfoToExportData { get; set; }

        /// <summary>
        /// List with the channel´s channel related old data to update. 
        /// Corresponds to the data stored in our BBDD tables: channel_availability and channel_rates. 
        /// </summary>
        public List<ChannelDataInfo> OldAvailRateInfoData { get; set; }
    }
}
