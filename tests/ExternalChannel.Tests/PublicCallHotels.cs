/*
 * Writes a group, a hotel and one hotel channel through the back office context so that the
 * public-call tests run against stored rows, and removes them again on Dispose. The constructor
 * saves parent before child and lets a test adjust the channel before it is stored. It adds the
 * channel type's default configuration only if none exists yet. Dispose deletes dependent rows
 * first, then the channel, hotel and group, and removes that configuration only if this instance
 * created it. MapRoom and Url add further rows that hang off the channel.
 */
using System;
using DataObjects;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using WB = WebBusiness.Objects;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// A group, a hotel and one hotel channel written the way the back office writes them
    /// (016 Context), for the tests of the public calls; each test removes its own.
    /// </summary>
    sealed class PublicCallHotel : IDisposable
    {
        public readonly WB.Group Group;
        public readonly WB.Hotel Hotel;
        public readonly WB.HotelChannel Channel;
        /// <summary>
        /// Set only when this instance created the type's default configuration, so Dispose removes
        /// only a configuration it added itself.
        /// </summary>
        Guid? _channelConfigId;
        public Guid Id { get { return Channel.Id; } }

        /// <param name="cloudUrl">the group's cloud PMS end point (hotels of AlmeVoCloudPMS)</param>
        public PublicCallHotel(EChannelType channelType, EHotelType hotelType, string cloudUrl, Action<WB.HotelChannel> set = null)
        {
            // Eight upper-case hex characters from a new Guid make codes and names unique per
            // instance, so tests sharing the database do not collide; the G, H and C prefixes keep
            // group, hotel and channel codes apart.
            string code = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            Group = new WB.Group { Code = "G" + code, Name = "Group " + code, Password = "gp", CloudEndPoint = cloudUrl, CloudUser = "cu", CloudPassword = "cp" };
            Hotel = new WB.Hotel { HotelCode = "H" + code, HotelName = "Hotel " + code, Active = true, HotelType = hotelType, GroupId = Group.Id };
            Channel = new WB.HotelChannel
            {
                ChannelType = channelType,
                ChannelHotelCode = "C" + code,
                ChannelHotelName = channelType + " " + code,
                HotelChannelRelationShortID = code,
                ChannelHotelUser = "user" + code,
                ChannelHotelPassword = "pass",
                EmailConfirmation = "hotel" + code + "@example.com",
                Active = true,
                CommunicationLanguage = "EN",
                ExportRestrictions = "0000",
            };
            var ctx = Echn.BackOffice();
            ctx.Groups.SaveObject(Group);
            // Each child takes its parent's Id only after the parent has been saved, in group,
            // hotel, channel order.
            Hotel.GroupId = Group.Id;
            ctx.Hotels.SaveObject(Hotel);
            Channel.HotelId = Hotel.Id;
            // The test's adjustment runs before the channel is saved, so flags such as
            // ReservationSyncPush or an own endpoint are stored with it.
            set?.Invoke(Channel);
            ctx.HotelsChannels.SaveObject(Channel);
            // The channel type's default configuration, as the back office keeps one per type.
            if (Echn.Column("select chcf_id from twnh_chcf where echn_code = :c", ParameterCollection.Set("c", (int)channelType)).Count == 0)
            {
                // Timeouts and fixed credentials give a complete default configuration row; its id
                // is kept for Dispose.
                var config = new WB.ChannelConfigurationDefault { ChannelType = channelType, TimeOutPullReservations = 30000, TimeOutConfirmationReservations = 30000, FixUserComunication = "user", FixPasswordComunication = "pass" };
                ctx.ChannelConfigurationDefaults.SaveObject(config);
                _channelConfigId = config.Id;
            }
        }

        /// <summary>The channel's room type and rate mapped to the PMS's, as the back office maps them.</summary>
        public Guid MapRoom(string channelRoom, string channelRate, string pmsRoom, string pmsRate, string pmsRatePlan = "1")
        {
            var mapping = new WB.RoomType
            {
                HotelChannelId = Id, ChannelRoomType = channelRoom, ChannelRate = channelRate, PMSRoomTypeCode = pmsRoom, PMSRoomTypeName = pmsRoom,
                PMSPriceRateCode = pmsRate, PMSPriceRateName = pmsRate, PMSRatePlanCode = pmsRatePlan, ImportReservations = true, ExportAvailability = true, ExportPrices = true
            };
            Echn.BackOffice().RoomTypes.SaveObject(mapping);
            return mapping.Id;
        }

        /// <summary>A channel URL of the hotel channel's own, as the back office sets one.</summary>
        public void Url(EUrlType type, string url)
        {
            Echn.BackOffice().HotelsChannels.ChannelspecificUrls.SaveObject(new WB.ChannelSpecificUrl { HotelChannelId = Id, UrlType = type, Url = url });
        }

        public ParameterCollection IdParameter(string name = "id")
        {
            // The id is bound as the Guid's byte array; every query in these tests that matches a
            // channel id passes it this way.
            return ParameterCollection.Set(name, Id.ToByteArray());
        }

        public static ParameterCollection P(string name, object value)
        {
            // Guids become their byte arrays, as in IdParameter, and any other value is bound
            // unchanged; the returned collection lets callers chain Add for more parameters.
            return ParameterCollection.Set(name, value is Guid ? ((Guid)value).ToByteArray() : value);
        }

        public void Dispose()
        {
            var id = IdParameter();
            // Must run before twnh_erch is cleared: these rows are found only through their
            // twnh_erch parent, and once that row is gone the subquery matches nothing.
            Echn.Execute("delete from twnh_erep1 where erch_id in (select erch_id from twnh_erch where echh_id = :id)", id);
            // The remaining per-channel tables are cleared by echh_id before the channel row
            // itself.
            foreach (string table in new[] { "twnh_eres", "twnh_erch", "twnh_leres", "twnh_coer", "twnh_arrq", "twnh_ecrtp", "twnh_ecur" })
                Echn.Execute("delete from " + table + " where echh_id = :id", id);
            var ctx = Echn.BackOffice();
            // Child before parent, the reverse of the save order in the constructor.
            ctx.HotelsChannels.Delete(Channel.Id);
            ctx.Hotels.Delete(Hotel.Id);
            ctx.Groups.Delete(Group.Id);
            if (_channelConfigId.HasValue)
                Echn.Execute("delete from twnh_chcf where chcf_id = :id", P("id", _channelConfigId.Value));
        }
    }
}
