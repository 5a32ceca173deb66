/*
 * Gives one unit of work access to the database Session and to the business collections. Most
 * collection properties create their collection on first read and cache it in a field. The
 * matching New and AlmeVo methods return a separate, uncached instance on each call. The Session
 * itself is opened lazily from the static DatabaseConnectionString and is then reused for the life
 * of the Context. GetChannelConfigurationDefault reloads the cached defaults collection for one
 * channel type and returns its first item.
 */
using System;
using System.Linq;
using ExternalChannelsCommon;
using BririRo;
using EvroRia;
using WebBusiness.Objects;

namespace WebBusiness
{
    public class Context
    {
        Session _session = null;
        UserHotelCollection _uhc = null;
        HotelCollection _htls = null;
        ChannelTypeCollection _chtypes = null;
        WSUserCollection _usrs = null;
        UserCollection _sysUsers = null;
        GroupCollection _grpColl = null;
        CloudUrlCollection _cloudUrlColl = null;
        BookingCollection _bookingColl = null;
        ServiceActivityCollection _serviceActivityColl = null;
        ServiceHotelActivityCollection _serviceHotelActivityColl = null;
        PMSRequestCollection _pmsRequestColl = null;
        ExportToChannelCollection _exportToChannelColl = null;
        HotelChannelCollection _htlsChannels = null;
        OperationLogCollection _operationsLog = null;
        RoomTypeCollection _roomTypes = null;
        ChannelConfigurationDefaultCollection _channelConfigurationDefaults = null;
        ExportClassifierRequestCollection _exportClassifierRequests = null;

        /// <summary>
        /// Conexión a la base de datos
        /// Setting global
        /// </summary>
        public static String DatabaseConnectionString { get; set; }

        /// <summary>
        /// OperationsLog is cached on first read, while NewOperationsLogCollection gives an
        /// independent collection.
        /// </summary>
        public OperationLogCollection OperationsLog { get { return _operationsLog ?? (_operationsLog = NewOperationsLogCollection()); } }
        public OperationLogCollection NewOperationsLogCollection() { return new OperationLogCollection(this); }

        public Session Session
        {
            get
            {
                // The connection string is read on this first access, not when the Context is
                // constructed, so changing it afterwards does not affect an existing Session.
                if (_session == null)
                {
                    _session = OraDataFactory.Instance.Session(DatabaseConnectionString);
                }
                return _session;
            }
        }

        public CloudUrlCollection CloudUrls { get { return _cloudUrlColl ?? (_cloudUrlColl = NewCloudUrls()); } }
        public UserHotelCollection UserHotels { get { return _uhc ?? (_uhc = NewUserHotelCollection()); } }
        public HotelCollection Hotels { get { return _htls ?? (_htls = AlmeVoCollection()); } }        
        public ChannelTypeCollection ChannelTypes { get { return _chtypes ?? (_chtypes = NewChannelTypeCollection()); } }
        public WSUserCollection WSUsers { get { return _usrs ?? (_usrs = NewWSUserCollection()); } }
        public UserCollection Users { get { return _sysUsers ?? (_sysUsers = NewUsers()); } }
        public GroupCollection Groups { get { return _grpColl ?? (_grpColl = NewGroups()); } }
        public BookingCollection Bookings { get { return _bookingColl ?? (_bookingColl = NewBookings()); } }
        public PMSRequestCollection PMSRequests { get { return _pmsRequestColl ?? (_pmsRequestColl = NewPMSRequests()); } }
        public ExportToChannelCollection ExportToChannel { get { return _exportToChannelColl ?? (_exportToChannelColl = NewExportToChannel()); } }
        public ServiceActivityCollection ServicesActivity { get { return _serviceActivityColl ?? (_serviceActivityColl = NewServicesActivity()); } }
        public ServiceHotelActivityCollection ServicesHotelsActivity { get { return _serviceHotelActivityColl ?? (_serviceHotelActivityColl = NewServiceHotelActivity()); } }
        public HotelChannelCollection HotelsChannels { get { return _htlsChannels = AlmeVoChannelCollection(); } }
        public RoomTypeCollection RoomTypes { get { return _roomTypes ?? (_roomTypes = NewRoomTypeCollection()); } }
        public RoomTypeCollection NewRoomTypeCollection() { return new RoomTypeCollection(this); }
        public ChannelConfigurationDefaultCollection ChannelConfigurationDefaults { get { return _channelConfigurationDefaults ?? (_channelConfigurationDefaults = NewChannelConfigurationDefaultCollection()); } }
        /// <summary>
        /// This collection is built from the Session alone, so it holds no Context reference.
        /// </summary>
        public ChannelConfigurationDefaultCollection NewChannelConfigurationDefaultCollection() { return new ChannelConfigurationDefaultCollection(Session); }
        /// <summary>
        /// LoadFromChannelType clears and refills the cached defaults, which replaces their earlier
        /// contents and scopes a later SaveAll on them to this channel type. The method returns the
        /// first loaded item, or null when no row matches; if two rows match, the first one loaded
        /// is returned.
        /// </summary>
        public ChannelConfigurationDefault GetChannelConfigurationDefault(EChannelType channelType) { ChannelConfigurationDefault result = null; ChannelConfigurationDefaults.LoadFromChannelType(channelType); ChannelConfigurationDefault[] exportedRoomTypeMappings = (ChannelConfigurationDefaults.Count > 0) ? ChannelConfigurationDefaults.ToArray() : null; if (exportedRoomTypeMappings != null && exportedRoomTypeMappings.Any()) result = exportedRoomTypeMappings.FirstOrDefault(); return result; }
        public ExportClassifierRequestCollection ExportClassifierRequests { get { return _exportClassifierRequests ?? (_exportClassifierRequests = NewExportClassifierRequestCollection()); } }
        public ExportClassifierRequestCollection NewExportClassifierRequestCollection() { return new ExportClassifierRequestCollection(Session); }

        /// <summary>
        /// The factory methods below return a new collection on every call and leave the cached
        /// fields untouched.
        /// </summary>
        public HotelChannelCollection AlmeVoChannelCollection() { return new HotelChannelCollection(this); }
        public UserHotelCollection NewUserHotelCollection() { return new UserHotelCollection(this); }
        public WSUserCollection NewWSUserCollection() { return new WSUserCollection(this); }
        public HotelCollection AlmeVoCollection() { return new HotelCollection(this); }
        public ChannelTypeCollection NewChannelTypeCollection() { return new ChannelTypeCollection(this); }
        public UserCollection NewUsers() { return new UserCollection(this); }
        public BookingCollection NewBookings() { return new BookingCollection(this); }
        public PMSRequestCollection NewPMSRequests() { return new PMSRequestCollection(this); }
        public ExportToChannelCollection NewExportToChannel() { return new ExportToChannelCollection(this); }
        public ServiceActivityCollection NewServicesActivity() { return new ServiceActivityCollection(this); }
        public ServiceHotelActivityCollection NewServiceHotelActivity() { return new ServiceHotelActivityCollection(this); }
        public GroupCollection NewGroups() { return new GroupCollection(this); }
        public CloudUrlCollection NewCloudUrls() { return new CloudUrlCollection(this); }
    }
}
