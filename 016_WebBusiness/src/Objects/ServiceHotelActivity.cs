/*
 * Holds a service's activity as seen for one hotel and channel. It repeats the service fields of
 * ServiceActivity and adds group id, name and code, hotel id, name and code, a channel
 * description, the channel id and the service operation. Every property is a plain getter and
 * setter over a private field. The three Guid keys are set to Guid.Empty explicitly, and the other
 * fields keep the C# defaults until assigned.
 */
using ExternalChannelsCommon;
using BririRo;
using System;

namespace WebBusiness.Objects
{
    /// <summary>
    /// Derives from BaseObject rather than from ServiceActivity, so the shared service fields are
    /// declared again here and not inherited.
    /// </summary>
    public class ServiceHotelActivity : BaseObject
    {
        #region ServiceHotelActivityID
        /// <summary>
        /// The record's own id, separate from ServiceID, GroupId, HotelId and ChannelId.
        /// </summary>
        Guid serviceHotelActivityID;
        public Guid ServiceHotelActivityID
        {
            get
            {
                return serviceHotelActivityID;
            }
            set
            {
                serviceHotelActivityID = value;
            }
        }
        #endregion

        #region GroupId
        /// <summary>
        /// Explicitly Guid.Empty, which is also the default, so an unassigned group reads as the
        /// empty Guid and not as null.
        /// </summary>
        Guid groupId= Guid.Empty;
        public Guid GroupId
        {
            get
            {
                return groupId;
            }
            set
            {
                groupId = value;
            }
        }
        #endregion

        #region GroupName
        String groupName;
        public String GroupName
        {
            get
            {
                return groupName;
            }
            set
            {
                groupName = value;
            }
        }
        #endregion

        #region GroupCode
        String groupCode;
        public String GroupCode
        {
            get
            {
                return groupCode;
            }
            set
            {
                groupCode = value;
            }
        }
        #endregion

        #region HotelId
        /// <summary>
        /// Starts as Guid.Empty, so a check for a missing hotel must compare against Guid.Empty.
        /// </summary>
        Guid hotelId = Guid.Empty;
        public Guid HotelId
        {
            get
            {
                return hotelId;
            }
            set
            {
                hotelId = value;
            }
        }
        #endregion

        #region HotelName
        /// <summary>
        /// Stored together with HotelCode and ChannelDescription as display text. Nothing checks it
        /// against HotelId.
        /// </summary>
        String hotelName;
        public String HotelName
        {
            get
            {
                return hotelName;
            }
            set
            {
                hotelName = value;
            }
        }
        #endregion

        #region ChannelDescription
        string channelDescription;
        public string ChannelDescription
        {
            get { return channelDescription; }
            set
            {
                channelDescription = value;
            }
        }
        #endregion

        #region HotelCode
        String hotelCode;
        public String HotelCode
        {
            get { return hotelCode; }
            set
            {
                hotelCode = value;
            }
        }
        #endregion
        
        #region Operation
        /// <summary>
        /// An enum that starts at the EServiceOperation value whose underlying number is zero until
        /// set.
        /// </summary>
        EServiceOperation operation;
        public EServiceOperation Operation
        {
            get
            {
                return operation;
            }
            set
            {
                operation = value;
            }
        }
        #endregion

        #region ServiceID
        /// <summary>
        /// Identifies the service itself. Several hotel activities can carry the same ServiceID
        /// with different HotelId or ChannelId values.
        /// </summary>
        Guid serviceID;
        public Guid ServiceID
        {
            get
            {
                return serviceID;
            }
            set
            {
                serviceID = value;
            }
        }
        #endregion

        #region ServiceName
        String serviceName;
        public String ServiceName
        {
            get { return serviceName; }
            set
            {
                serviceName = value;
            }
        }
        #endregion

        #region ServiceIdentifier
        String serviceIdentifier;
        public String ServiceIdentifier
        {
            get
            {
                return serviceIdentifier;
            }
            set
            {
                serviceIdentifier = value;
            }
        }
        #endregion

        #region ConfiguredTime
        /// <summary>
        /// An int, 0 until assigned. No unit or bounds are enforced here.
        /// </summary>
        int configuredTime;
        public int ConfiguredTime
        {
            get { return configuredTime; }
            set
            {
                configuredTime = value;
            }
        }
        #endregion

        #region ServiceInformation
        String serviceInformation;
        public String ServiceInformation
        {
            get
            {
                return serviceInformation;
            }
            set
            {
                serviceInformation = value;
            }
        }
        #endregion

        #region LastServiceCall
        /// <summary>
        /// A non-nullable DateTime, so a missing call time appears as DateTime.MinValue.
        /// </summary>
        DateTime lastServiceCall;
        public DateTime LastServiceCall
        {
            get
            {
                return lastServiceCall;
            }
            set
            {
                lastServiceCall = value;
            }
        }
        #endregion

        #region ServiceLastModified
        /// <summary>
        /// DateTime.MinValue until set.
        /// </summary>
        DateTime serviceLastModified;
        public DateTime ServiceLastModified
        {
            get
            {
                return serviceLastModified;
            }
            set
            {
                serviceLastModified = value;
            }
        }
        #endregion

        #region ServiceVersion
        string serviceVersion;
        public string ServiceVersion
        {
            get
            {
                return serviceVersion;
            }
            set
            {
                serviceVersion = value;
            }
        }
        #endregion

        #region ServiceType
        /// <summary>
        /// Starts at the EServiceType value whose underlying number is zero.
        /// </summary>
        EServiceType serviceType;
        public EServiceType ServiceType
        {
            get
            {
                return serviceType;
            }
            set
            {
                serviceType = value;
            }
        }
        #endregion

        #region CurrentDate
        /// <summary>
        /// Kept only as assigned. It is not read from the system clock here.
        /// </summary>
        DateTime currentDate;
        public DateTime CurrentDate
        {
            get
            {
                return currentDate;
            }
            set
            {
                currentDate = value;
            }
        }
        #endregion

        #region PassTimeSinceLastCallQuery
        /// <summary>
        /// A decimal that starts at 0. No calculation from the date fields happens in this class.
        /// </summary>
        decimal passTimeSinceLastCallQuery;
        public decimal PassTimeSinceLastCallQuery
        {
            get
            {
                return passTimeSinceLastCallQuery;
            }
            set
            {
                passTimeSinceLastCallQuery = value;
            }
        }
        #endregion

        #region ChannelId
        /// <summary>
        /// Explicitly Guid.Empty until a channel is assigned.
        /// </summary>
        Guid channelId = Guid.Empty;
        public Guid ChannelId
        {
            get
            {
                return channelId;
            }
            set
            {
                channelId = value;
            }
        }
        #endregion
    }
}
