/*
 * Builds and tears down the rows the export-job tests rely on. HotelChannel saves a group, a hotel
 * and a hotel channel through the back-office context and returns a Link holding their ids.
 * ChannelDefaults, ChannelUrl and Mapping add configuration for that link. ExportRequest and
 * Synchronization turn tuples of element type and PMS data into one PMSExportRequest and insert it
 * through InsertExportRequest1. Remove uses the Link to delete by hotel channel id, children
 * before parents, then the recorded processes, the hotel, the group and any defaults this seed
 * added.
 */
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
    /// Seeds what the export jobs read: a group, hotel and hotel channel written as the
    /// back office writes them (016 Context), and export requests written through the program's
    /// own ManagePMSExportedData.InsertExportRequest1 (keeping their history, exrq_mhis = '1', as by default).
    /// </summary>
    internal static class ExportSeed
    {

        /// <summary>
        /// Carries ids from seeding to Remove. Callers that write processes fill ExportProcesses,
        /// and ChannelDefaultsId is set only when ChannelDefaults inserted a row.
        /// </summary>
        internal sealed class Link
        {
            public Guid GroupId, HotelId, HotelChannelId;
            public Guid? ChannelDefaultsId;
            public readonly List<Guid> ExportProcesses = new List<Guid>();
            public string HotelCode, ChannelHotelCode;
        }

        internal static Link HotelChannel(EChannelType channel, EHotelType hotelType, string pmsUrl, Action<WebBusiness.Objects.HotelChannel> configure = null)
        {
            // Ten hex characters of a fresh Guid make the group code, hotel code and short
            // relation id distinct per call.
            string unique = Guid.NewGuid().ToString("N").Substring(0, 10);
            // The group keeps the PMS URL as its cloud endpoint, with fixed cloud credentials 'cu'
            // and 'cp'.
            var group = new WebBusiness.Objects.Group { Code = "G" + unique, Name = "Group " + unique, Password = "gp", CloudEndPoint = pmsUrl, CloudUser = "cu", CloudPassword = "cp" };
            var ctx = Support.Echn.BackOffice();
            ctx.Groups.SaveObject(group);
            // group.Id is read after the group's save to fill GroupId, and hotel.Id after the
            // hotel's save, so the saves must stay in this order.
            var hotel = new WebBusiness.Objects.Hotel { HotelCode = "H" + unique, HotelName = "Hotel " + unique, Active = true, HotelType = hotelType, HotelWindowsDatabaseType = EHotelWindowsDatabaseType.Mirror, GroupId = group.Id };
            ctx.Hotels.SaveObject(hotel);
            // Defaults: a random seven-digit channel hotel code, availability and price export on,
            // and 30 export days.
            var link = new WebBusiness.Objects.HotelChannel
            {
                HotelId = hotel.Id, ChannelType = channel, Active = true, ChannelHotelCode = new Random().Next(1000000, 9999999).ToString(), ChannelHotelUser = "chuser", ChannelHotelPassword = "chpass",
                HotelChannelRelationShortID = unique, ExportAvailability = EExportAvailabilityType.Availability, ExportPrices = true, ExportDaysCount = 30, CommunicationLanguage = "EN"
            };
            // configure runs after the defaults and before the save, so a test can override any of
            // them.
            configure?.Invoke(link);
            ctx.HotelsChannels.SaveObject(link);
            return new Link { GroupId = group.Id, HotelId = hotel.Id, HotelChannelId = link.Id, HotelCode = hotel.HotelCode, ChannelHotelCode = link.ChannelHotelCode };
        }

        /// <summary>
        /// The channel type's default configuration (TWNH_CHCF), as an installation carries one per
        /// channel; added when missing, and removed with the link. Its URLs are not used: each test
        /// gives its hotel channel its own (ChannelUrl).
        /// </summary>
        internal static void ChannelDefaults(Link link, EChannelType channel)
        {
            // At most one default row is added per channel code. If one exists, nothing is written
            // and ChannelDefaultsId stays null, so Remove leaves the existing row alone.
            if (Support.Echn.Column("select 1 from twnh_chcf where echn_code = :code", DataObjects.ParameterCollection.Set("code", (int)channel)).Count > 0)
                return;
            // The id is kept on the link so Remove deletes only this row.
            link.ChannelDefaultsId = Guid.NewGuid();
            Support.Echn.Execute("insert into twnh_chcf (chcf_id, echn_code, pres_tout, cres_tout, pres_cout, avai_tout, avai_mday, avai_mblq, rest_tout, rest_mday, rest_mblq, "
                + "pric_tout, pric_mday, pric_mblq, comm_retr, expo_asyn, cpro_tout, upro_tout, fpro_tout, gcla_tout, sync_tout, clas_tout, mapg_tout, mapc_tout, gsum_tout, gser_tout) "
                + "values (:id, :code, 30000, 30000, 100, 30000, 365, 100, 30000, 365, 100, 30000, 365, 100, 1, 1, 30000, 30000, 30000, 30000, 30000, 30000, 30000, 30000, 30000, 30000)",
                Param("id", link.ChannelDefaultsId.Value).Add("code", (int)channel));
        }

        /// <summary>A URL of the hotel channel's own (TWNH_ECUR), as the back office saves it.</summary>
        internal static void ChannelUrl(Link link, EUrlType type, string url)
        {
            // Saved under the link's hotel channel id, so Remove's twnh_ecur delete clears it.
            new Context().HotelsChannels.ChannelspecificUrls.SaveObject(new ChannelSpecificUrl { HotelChannelId = link.HotelChannelId, UrlType = type, Url = url });
        }

        /// <summary>A room/rate mapping (TWNH_ECRTP): PMS room type and rate to the channel's, exporting availability, prices and restrictions.</summary>
        internal static void Mapping(Link link, string pmsRoom, string pmsRate, string channelRoom, string channelRate, Action<RoomType> configure = null)
        {
            // All three export flags start on; configure can change any field before the save.
            var mapping = new RoomType { HotelChannelId = link.HotelChannelId, PMSRoomTypeCode = pmsRoom, PMSPriceRateCode = pmsRate, ChannelRoomType = channelRoom, ChannelRate = channelRate,
                ExportAvailability = true, ExportPrices = true, ExportRestrictions = true };
            configure?.Invoke(mapping);
            new Context().RoomTypes.SaveObject(mapping);
        }

        /// <summary>One export request with one line per element type, as the PMS notifies it.</summary>
        internal static void ExportRequest(Link link, DateTime now, DateTime from, DateTime to, EExportRequestStatus status, params (EExportElementType Type, PMSData Data)[] lines)
        {
            // A plain request carries no synchronization, hence the null.
            Insert(link, now, null, Request(link, from, to, status, lines));
        }

        /// <summary>A synchronization the PMS asks for (TWNH_EXSY, pending) with its export request.</summary>
        internal static void Synchronization(Link link, DateTime now, DateTime from, DateTime to, params (EExportElementType Type, PMSData Data)[] lines)
        {
            // A fresh 'SY'-prefixed identifier in Pending state. Its request rides alongside with
            // status None on every line.
            var sync = new PMSSynchronizeRequest { HotelChannelId = link.HotelChannelId, SynchronizeRequestIdentifier = "SY" + Guid.NewGuid().ToString("N"), DateFrom = from, DateTo = to, SynchronizationState = EChannelsynchronizationState.Pending };
            Insert(link, now, sync, Request(link, from, to, EExportRequestStatus.None, lines));
        }

        static PMSExportRequest Request(Link link, DateTime from, DateTime to, EExportRequestStatus status, (EExportElementType Type, PMSData Data)[] lines)
        {
            // Each tuple becomes its own PMSDataRequest with a one-element data list and the
            // shared status, all under one channel request for the link.
            var channelRequest = new PMSChannelRequest { HotelChannelId = link.HotelChannelId, PMSDataRequests = new List<PMSDataRequest>() };
            foreach (var line in lines)
                channelRequest.PMSDataRequests.Add(new PMSDataRequest { PMSDataType = line.Type, PMSExportRequestStatus = status, PMSDataList = new List<PMSData> { line.Data } });
            // The request id is 'RQ' plus a dashless Guid; the history test reads back the 'RQ'
            // prefix.
            return new PMSExportRequest { PMSRequestId = "RQ" + Guid.NewGuid().ToString("N"), DateFrom = from, DateTo = to, PMSChannelRequests = new List<PMSChannelRequest> { channelRequest } };
        }

        static void Insert(Link link, DateTime now, PMSSynchronizeRequest sync, PMSExportRequest request)
        {
            // Wraps the one request in a single ExportRequestGeneric. now is the time the history
            // test later finds stored as exhh_done.
            new ManagePMSExportedData().InsertExportRequest1(new List<ExportRequestGeneric> { new ExportRequestGeneric { SynchronizeRequest = sync, AtomicExportRequestList = new List<PMSExportRequest> { request } } }, now);
        }

        /// <summary>Removes every row the seed and the jobs wrote for the link.</summary>
        internal static void Remove(Link link)
        {
            // The deletes run in list order, children first. twnh_exrq is reached through the
            // link's lines, so it must go before twnh_exhh. Confirmations go by message identifier
            // before their messages and processes. History, logs, URLs and mappings follow, and
            // the hotel channel goes last.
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
                "delete from twnh_ecur where echh_id = :id",
                "delete from twnh_ecrtp where echh_id = :id",
                "delete from twnh_echh where echh_id = :id",
            })
                Support.Echn.Execute(sql, id);
            // Reaches messages whose process row is already gone, which the twnh_exch-based delete
            // above cannot find.
            foreach (Guid process in link.ExportProcesses)
                Support.Echn.Execute("delete from twnh_exmg where exch_id = :id", Param("id", process));
            // The hotel and group go after everything keyed by the hotel channel.
            Support.Echn.Execute("delete from twnh_hote where hote_id = :id", Param("id", link.HotelId));
            Support.Echn.Execute("delete from twnh_grup where grup_id = :id", Param("id", link.GroupId));
            // Only a defaults row this seed inserted is removed.
            if (link.ChannelDefaultsId.HasValue)
                Support.Echn.Execute("delete from twnh_chcf where chcf_id = :id", Param("id", link.ChannelDefaultsId.Value));
        }

        /// <summary>
        /// Guid keys are stored as byte arrays, so parameters carry ToByteArray's bytes.
        /// </summary>
        internal static DataObjects.ParameterCollection Param(string name, Guid id)
        {
            return DataObjects.ParameterCollection.Set(name, id.ToByteArray());
        }
    }
}
