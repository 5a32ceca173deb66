using System;
using DataObjects;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using WebBusiness;
using WebBusiness.Data;
using WB = WebBusiness.Objects;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// A group, a hotel and one hotel channel written the way the back office writes them
    /// (016 Context), for the tests of the public calls (P1-P7); each test removes its own.
    /// </summary>
    sealed class PublicCallHotel : IDisposable
    {
        static PublicCallHotel()
        {
            // GlobalMapping registers each definition once per process: built only when no other
            // seeder of this test run has built it.
            lock (typeof(Context))
            {
                Context.DatabaseConnectionString = Echn.ConnectionString;
                if (BririRo.Mapping.ObjectDefinition.GetDef(typeof(WB.HotelChannel), false) == null)
                    GlobalMapping.BuildMapping();
            }
            // The service sets this process-wide before any channel class is built.
            ExternalChannel.GeneralConfiguration.ConnectionKeepAliveTime = 60000;
        }

        public readonly WB.Group Group;
        public readonly WB.Hotel Hotel;
        public readonly WB.HotelChannel Channel;
        public Guid Id { get { return Channel.Id; } }

        /// <param name="cloudUrl">the group's cloud PMS end point (hotels of AlmeVoCloudPMS)</param>
        public PublicCallHotel(EChannelType channelType, EHotelType hotelType, string cloudUrl, Action<WB.HotelChannel> set = null)
        {
            string code = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            Group = new WB.Group { Code = "G" + code, Name = "Group " + code, Password = "gp", CloudEndPoint = cloudUrl, CloudUser = "cu", CloudPassword = "cp" };
            Hotel = new WB.Hotel { HotelCode = "H" + code, HotelName = "Hotel " + code, Active = true, HotelType = hotelType, GroupId = Group.Id };
            Channel = new WB.HotelChannel
            {
                ChannelType = channelType,
                ChannelHotelCode = "C" + code,
                HotelChannelRelationShortID = code,
                ChannelHotelUser = "user" + code,
                ChannelHotelPassword = "pass",
                Active = true,
                CommunicationLanguage = "EN",
                ExportRestrictions = "0000",
            };
            var ctx = new Context();
            ctx.Groups.SaveObject(Group);
            Hotel.GroupId = Group.Id;
            ctx.Hotels.SaveObject(Hotel);
            Channel.HotelId = Hotel.Id;
            set?.Invoke(Channel);
            ctx.HotelsChannels.SaveObject(Channel);
        }

        public static ParameterCollection P(string name, object value)
        {
            return ParameterCollection.Set(name, value is Guid ? ((Guid)value).ToByteArray() : value);
        }

        public void Dispose()
        {
            var ctx = new Context();
            ctx.HotelsChannels.Delete(Channel.Id);
            ctx.Hotels.Delete(Hotel.Id);
            ctx.Groups.Delete(Group.Id);
        }
    }
}
