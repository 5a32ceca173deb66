/*
 * Holds one classifier payload bound for a channel: serialized classifier data for an entity under
 * a hotel-channel relation, with its last modification time, a channel code and an export state.
 * It is a plain holder of settable properties, filled by one constructor that applies no checks.
 */
using System;
using WebBusiness.Objects;

namespace ExternalChannel.Data
{
    public class ClassifierDataToChannel
    {
        #region PROPERTIES

        public Guid ID
        {
            get;
            set;
        }

        public Guid HotelChannelRelationCode
        {
            get;
            set;
        }

        public String EntityCode
        {
            get;
            set;
        }

        public DateTime LastModifiedDate
        {
            get;
            set;
        }

        public String ClassifierJsonData
        {
            get;
            set;
        }

        public String ChannelCodeInSynXis
        {
            get;
            set;
        }

        public EExportClassifiersState Status
        {
            get;
            set;
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Copies each argument into the matching property as given, so null strings and default
        /// Guid values are stored unchanged and nothing is derived or validated.
        /// </summary>
        public ClassifierDataToChannel(Guid id, Guid hotelChannelRelationCode, string entityCode, DateTime lastModifiedDate, string classifierJsonData, string channelCodeInSynXis, EExportClassifiersState status)
        {
            ID = id;
            HotelChannelRelationCode = hotelChannelRelationCode;
            EntityCode = entityCode;
            LastModifiedDate = lastModifiedDate;
            ClassifierJsonData = classifierJsonData;
            ChannelCodeInSynXis = channelCodeInSynXis;
            Status = status;
        }
        #endregion
    }
}
