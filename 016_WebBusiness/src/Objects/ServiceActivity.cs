/*
 * Holds one service's activity record: its id, name, identifier, configured time, information
 * text, six operation flags, last call and last modification times, version, service type, a
 * current date and a decimal elapsed time. ServiceActivityCollection fills instances from rows of
 * V_ACTIVITYSERVICES through Session.GetFromRecord. The properties only store and return their
 * fields, with no validation or derived values. Unset fields keep the C# defaults: Guid.Empty,
 * null strings, zero numbers, false flags and DateTime.MinValue.
 */
using ExternalChannelsCommon;
using BririRo;
using System;

namespace WebBusiness.Objects
{
    /// <summary>
    /// Derives from BaseObject and adds only plain stored values. Any behaviour beyond storage
    /// comes from the base type.
    /// </summary>
    public class ServiceActivity : BaseObject
    {

        #region ServiceID
        /// <summary>
        /// Guid.Empty until assigned.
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
        /// An int that starts at 0. This class gives it no unit and sets no range.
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

        #region OperationMapping
        /// <summary>
        /// The six operation flags start false and change only through their setters. Each flag is
        /// independent, so any mix of them can be true.
        /// </summary>
        bool operationMapping=false;
        public bool OperationMapping
        {
            get
            {
                return operationMapping;
            }
            set
            {
                operationMapping = value;
            }
        }
        #endregion

        #region OperationPullReservation
        bool operationPullReservation=false;
        public bool OperationPullReservation
        {
            get
            {
                return operationPullReservation;
            }
            set
            {
                operationPullReservation = value;
            }
        }
        #endregion
   
        #region OperationAsyncReservation
        bool operationAsyncReservation=false;
        public bool OperationAsyncReservation
        {
            get
            {
                return operationAsyncReservation;
            }
            set
            {
                operationAsyncReservation = value;
            }
        }
        #endregion

        #region OperationCheckNotification
        bool operationCheckNotification=false;
        public bool OperationCheckNotification
        {
            get
            {
                return operationCheckNotification;
            }
            set
            {
                operationCheckNotification = value;
            }
        }
        #endregion

        #region OperationExportData
        bool operationExportData=false;
        public bool OperationExportData
        {
            get
            {
                return operationExportData;
            }
            set
            {
                operationExportData = value;
            }
        }
        #endregion

        #region OperationTripAdvisor
        bool operationTripAdvisor = false;
        public bool OperationTripAdvisor
        {
            get
            {
                return operationTripAdvisor;
            }
            set
            {
                operationTripAdvisor = value;
            }
        }
        #endregion

        #region LastServiceCall
        /// <summary>
        /// Starts at DateTime.MinValue, so a service whose last call was never loaded shows that
        /// value instead of null.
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
        /// DateTime.MinValue when unset, like LastServiceCall.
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
        /// <summary>
        /// Kept as free text. No format is checked.
        /// </summary>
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
        /// An enum field, so it starts at the EServiceType value whose underlying number is zero.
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
        /// Stored as given. This class never fills it from the clock.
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
        /// Decimal, starting at 0. Nothing here derives it from CurrentDate or LastServiceCall.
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

    }
}
