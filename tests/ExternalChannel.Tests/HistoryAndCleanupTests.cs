using System;
using System.Linq;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using Xunit;

namespace ExternalChannel.Tests
{
    /// <summary>P7: delete old reservations, move one hotel channel's export to history.</summary>
    public class HistoryAndCleanupTests
    {
        [Fact]
        public void DeleteOldReservationsArchivesAndRemovesOnlyReservationsPastTheHotelsRetention()
        {
            using (var listener = new ChannelListener())
            using (var hotel = new PublicCallHotel(EChannelType.Booking, EHotelType.AlmeVoPMS, listener.BaseUrl, c => { }))
            {
                var echn = Echn.Create(listener.BaseUrl);
                Guid oldLog = Guid.NewGuid(), newLog = Guid.NewGuid(), oldRes = Guid.NewGuid(), newRes = Guid.NewGuid();
                const string insLog = "insert into twnh_erch (erch_id, echh_id, rese_cids, date_upda) values (:id, :echh, :cids, :upda)";
                const string insRes = "insert into twnh_eres (eres_id, erch_id, echh_id, rese_cids, date_upda, eres_chko) values (:id, :erch, :echh, :cids, :upda, :chko)";
                Echn.Execute(insLog, PublicCallHotel.P("id", oldLog).Add("echh", hotel.Id.ToByteArray()).Add("cids", "OLD").Add("upda", DateTime.Now.AddDays(-400)));
                Echn.Execute(insLog, PublicCallHotel.P("id", newLog).Add("echh", hotel.Id.ToByteArray()).Add("cids", "NEW").Add("upda", DateTime.Now));
                Echn.Execute(insRes, PublicCallHotel.P("id", oldRes).Add("erch", oldLog.ToByteArray()).Add("echh", hotel.Id.ToByteArray()).Add("cids", "OLD").Add("upda", DateTime.Now.AddDays(-400)).Add("chko", DateTime.Now.AddDays(-390)));
                Echn.Execute(insRes, PublicCallHotel.P("id", newRes).Add("erch", newLog.ToByteArray()).Add("echh", hotel.Id.ToByteArray()).Add("cids", "NEW").Add("upda", DateTime.Now).Add("chko", DateTime.Now.AddDays(3)));
                Echn.Execute("update twnh_para set rese_delt = :d, delt_rowc = :c", DataObjects.ParameterCollection.Set("d", 365).Add("c", 1000));
                try
                {
                    echn.DeleteOldReservations();

                    var left = Echn.Column("select rese_cids from twnh_eres where echh_id = :echh", PublicCallHotel.P("echh", hotel.Id)).Select(x => x.ToString()).ToArray();
                    Assert.Equal(new[] { "NEW" }, left);
                    Assert.Equal(new[] { "NEW" }, Echn.Column("select rese_cids from twnh_erch where echh_id = :echh", PublicCallHotel.P("echh", hotel.Id)).Select(x => x.ToString()).ToArray());
                    Assert.Equal(new[] { "OLD" }, Echn.Column("select rese_cids from twnh_leres where echh_id = :echh", PublicCallHotel.P("echh", hotel.Id)).Select(x => x.ToString()).ToArray());
                }
                finally
                {
                    Echn.Execute("update twnh_para set rese_delt = null, delt_rowc = null");
                    foreach (string t in new[] { "twnh_eres", "twnh_erch", "twnh_leres" })
                        Echn.Execute("delete from " + t + " where echh_id = :echh", PublicCallHotel.P("echh", hotel.Id));
                }
            }
        }
    }
}
