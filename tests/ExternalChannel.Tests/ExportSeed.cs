using System;
using System.Collections.Generic;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using WebBusiness;
using WebBusiness.Data;
using WebBusiness.Objects;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// Seeds what the export jobs (S6, S10) read: a group, hotel and hotel channel written as the
    /// back office writes them (016 Context), and export requests written through the program's
    /// own ManagePMSExportedData.InsertExportRequest1.
    /// </summary>
    internal static class ExportSeed
    {
        static readonly object Lock = new object();
        static bool _mapped;

        internal sealed class Link
        {
            public Guid GroupId, HotelId, HotelChannelId;
            public string HotelCode;
        }

        internal static Link HotelChannel(EChannelType channel, EHotelType hotelType, string pmsUrl, Action<WebBusiness.Objects.HotelChannel> configure = null)
        {
            lock (Lock)
            {
                if (!_mapped)
                {
                    Context.DatabaseConnectionString = Support.Echn.ConnectionString;
                    GlobalMapping.BuildMapping();
                    _mapped = true;
                }
            }
            string unique = Guid.NewGuid().ToString("N").Substring(0, 10);
            var group = new WebBusiness.Objects.Group { Code = "G" + unique, Name = "Group " + unique, Password = "gp", CloudEndPoint = pmsUrl, CloudUser = "cu", CloudPassword = "cp" };
            var ctx = new Context();
            ctx.Groups.SaveObject(group);
            var hotel = new WebBusiness.Objects.Hotel { HotelCode = "H" + unique, HotelName = "Hotel " + unique, Active = true, HotelType = hotelType, HotelWindowsDatabaseType = EHotelWindowsDatabaseType.Mirror, GroupId = group.Id };
            ctx.Hotels.SaveObject(hotel);
            var link = new WebBusiness.Objects.HotelChannel
            {
                HotelId = hotel.Id, ChannelType = channel, Active = true, ChannelHotelCode = "C" + unique, ChannelHotelUser = "chuser", ChannelHotelPassword = "chpass",
                HotelChannelRelationShortID = unique, ExportAvailability = EExportAvailabilityType.Availability, ExportPrices = true, ExportDaysCount = 30, CommunicationLanguage = "EN"
            };
            configure?.Invoke(link);
            ctx.HotelsChannels.SaveObject(link);
            return new Link { GroupId = group.Id, HotelId = hotel.Id, HotelChannelId = link.Id, HotelCode = hotel.HotelCode };
        }

        /// <summary>One export request with one line per element type, as the PMS notifies it.</summary>
        internal static void ExportRequest(Link link, DateTime now, DateTime from, DateTime to, EExportRequestStatus status, params (EExportElementType Type, PMSData Data)[] lines)
        {
            var channelRequest = new PMSChannelRequest { HotelChannelId = link.HotelChannelId, PMSDataRequests = new List<PMSDataRequest>() };
            foreach (var line in lines)
                channelRequest.PMSDataRequests.Add(new PMSDataRequest { PMSDataType = line.Type, PMSExportRequestStatus = status, PMSDataList = new List<PMSData> { line.Data } });
            var request = new PMSExportRequest { PMSRequestId = "RQ" + Guid.NewGuid().ToString("N"), DateFrom = from, DateTo = to, PMSChannelRequests = new List<PMSChannelRequest> { channelRequest } };
            new ManagePMSExportedData().InsertExportRequest1(new List<ExportRequestGeneric> { new ExportRequestGeneric { AtomicExportRequestList = new List<PMSExportRequest> { request } } }, now);
        }

        /// <summary>Removes every row the seed and the jobs wrote for the link.</summary>
        internal static void Remove(Link link)
        {
            var id = Param("id", link.HotelChannelId);
            foreach (string sql in new[]
            {
                "delete from twnh_exdd where exhh_id in (select exhh_id from twnh_exhh where echh_id = :id)",
                "delete from twnh_exsh where exhh_id in (select exhh_id from twnh_exhh where echh_id = :id)",
                "delete from twnh_exrq where exrq_id in (select exrq_id from twnh_exhh where echh_id = :id)",
                "delete from twnh_exhh where echh_id = :id",
                "delete from twnh_exsy where echh_id = :id",
                "delete from twnh_exco where chmg_iden in (select chmg_iden from twnh_exmg where exch_id in (select exch_id from twnh_exch where echh_id = :id))",
                "delete from twnh_exmg where exch_id in (select exch_id from twnh_exch where echh_id = :id)",
                "delete from twnh_exch where echh_id = :id",
                "delete from twnh_lexrq where echh_id = :id",
                "delete from twnh_lexch where echh_id = :id",
                "delete from twnh_eclg where echh_id = :id",
                "delete from twnh_echh where echh_id = :id",
            })
                Support.Echn.Execute(sql, id);
            Support.Echn.Execute("delete from twnh_hote where hote_id = :id", Param("id", link.HotelId));
            Support.Echn.Execute("delete from twnh_grup where grup_id = :id", Param("id", link.GroupId));
        }

        internal static DataObjects.ParameterCollection Param(string name, Guid id)
        {
            return DataObjects.ParameterCollection.Set(name, id.ToByteArray());
        }
    }
}
