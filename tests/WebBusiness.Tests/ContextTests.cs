/*
 * Integration tests that save rows through one Context and read them back through a fresh one, so
 * each assertion reflects what reached the database rather than an object held in memory. The
 * static constructor sets the shared connection string and builds the mappings before any test
 * runs. Each test derives codes and ids from new Guids so that runs don't collide. Each test
 * removes its rows in a finally block, deleting dependent rows by table and key before the hotel
 * where there is one.
 */
using System;
using ExternalChannelsCommon;
using WebBusiness;
using WebBusiness.Data;
using WebBusiness.Objects;
using Xunit;

namespace WebBusiness.Tests
{
    // Runs the back office's unit of work against the local PostgreSQL that scripts/db.sh
    // prepares, through EvroRia's Oracle factory and the OracleClient stand-in.
    public class ContextTests
    {
        /// <summary>
        /// Runs once, before the first test, so every Context created below uses this connection
        /// string and the built mapping.
        /// </summary>
        static ContextTests()
        {
            Context.DatabaseConnectionString = "Data Source=ECHN;User ID=WECN;Password=wecn";
            GlobalMapping.BuildMapping();
        }

        [Fact]
        public void AHotelSavedThroughOneContextIsReadBackByCodeThroughAnother()
        {
            Guid group = Guid.NewGuid();
            // The code is H plus the first 8 hex characters of the group Guid, e.g. H3f2a9c01, so
            // it is unique per run.
            var hotel = new Hotel
            {
                HotelCode = "H" + group.ToString("N").Substring(0, 8),
                HotelName = "Hotel Test",
                Active = true,
                HotelType = EHotelType.AlmeVoCloudPMS,
                HotelWindowsDatabaseType = EHotelWindowsDatabaseType.Mirror,
                GroupId = group
            };
            new Context().Hotels.SaveObject(hotel);
            try
            {
                // A new Context makes the read go to the database instead of reusing the saving
                // context's objects.
                Hotel read = new Context().Hotels.GetByCode(group, hotel.HotelCode);

                Assert.Equal(hotel.Id, read.Id);
                Assert.Equal("Hotel Test", read.HotelName);
                Assert.True(read.Active);
                Assert.Equal(EHotelType.AlmeVoCloudPMS, read.HotelType);
                Assert.Equal(EHotelWindowsDatabaseType.Mirror, read.HotelWindowsDatabaseType);
                // The lookup is scoped by group, so the same code under an unknown group yields
                // null.
                Assert.Null(new Context().Hotels.GetByCode(Guid.NewGuid(), hotel.HotelCode));
            }
            finally
            {
                new Context().Hotels.Delete(hotel.Id);
            }
        }

        [Fact]
        public void AHotelWithItsWebRowComesBackAsAWNHotelWithItsSettings()
        {
            // Saving a WNHotel stores a TWNH_HOWN row beside the hotel, which lets Get return the
            // WNHotel subtype with its settings.
            var hotel = new WNHotel { HotelCode = "W" + Guid.NewGuid().ToString("N").Substring(0, 8), GroupId = Guid.NewGuid(), HotelType = EHotelType.AlmeVoPMS, MaxRooms = 4, ShowHeader = true,
                ActionOnPaymentError = EActionOnPaymentError.CancelReservation, ActionOnDepositError = EActionOnDepositError.Continue };
            var ctx = new Context();
            ctx.Hotels.SaveObject(hotel);
            try
            {
                WNHotel read = Assert.IsType<WNHotel>(new Context().Hotels.Get(hotel.Id));

                Assert.Equal(hotel.HotelCode, read.HotelCode);
                Assert.Equal(4, read.MaxRooms);
                Assert.True(read.ShowHeader);
                Assert.Equal(EActionOnPaymentError.CancelReservation, read.ActionOnPaymentError);
            }
            finally
            {
                // The TWNH_HOWN row is removed by hotel id before the hotel itself.
                ctx.Session.Delete("TWNH_HOWN", BririRo.ParameterCollection.Set("HOTE_ID", BririRo.Mapping.GuidConvert.ToDBValue(hotel.Id)));
                ctx.Hotels.Delete(hotel.Id);
            }
        }

        [Fact]
        public void SaveAllDeletesTheRelationRemovedFromTheLoadedCollection()
        {
            Guid hotelChannel = Guid.NewGuid();
            var ctx = new Context();
            var keep = new CancelReasonRelation { HotelChannelId = hotelChannel, PMSCancelReasonCode = "P1", ChannelCancelReasonCode = "C1" };
            var drop = new CancelReasonRelation { HotelChannelId = hotelChannel, PMSCancelReasonCode = "P2", ChannelCancelReasonCode = "C2" };
            // Both relations share one hotel-channel id, so LoadFromHotelChannel returns exactly
            // these two.
            var relations = new CancelReasonRelationCollection(ctx.Session);
            relations.SaveObject(keep);
            relations.SaveObject(drop);
            try
            {
                relations.LoadFromHotelChannel(hotelChannel);
                // Removing the relation from the loaded collection leaves SaveAll to delete its
                // row, so a fresh load must find only keep.
                relations.Remove(drop.Id);
                relations.SaveAll();

                var read = new CancelReasonRelationCollection(new Context().Session);
                read.LoadFromHotelChannel(hotelChannel);
                Assert.Equal(keep.Id, Assert.Single(read).Id);
            }
            finally
            {
                // One delete by hotel-channel id clears whatever relations remain, even after a
                // failed assertion.
                ctx.Session.Delete("TWNH_ECCR", BririRo.ParameterCollection.Set("ECHH_ID", BririRo.Mapping.GuidConvert.ToDBValue(hotelChannel)));
            }
        }

        [Fact]
        public void AHotelWithoutItsWebRowConfiguredForAChannelComesBackAsAPlainHotel()
        {
            Guid group = Guid.NewGuid();
            var hotel = new Hotel { HotelCode = "C" + group.ToString("N").Substring(0, 8), HotelName = "Plain", Active = true, HotelType = EHotelType.AlmeVoCloudPMS, GroupId = group };
            var ctx = new Context();
            ctx.Hotels.SaveObject(hotel);
            Guid hotelChannel = Guid.NewGuid();
            // Only the channel link is inserted, using Booking's channel code, and no TWNH_HOWN
            // row is written, so the hotel must come back as a plain Hotel.
            ctx.Session.ExecuteCommand("INSERT INTO TWNH_ECHH (ECHH_ID, HOTE_ID, ECHN_CODE) VALUES (:ECHH_ID, :HOTE_ID, :ECHN_CODE)",
                BririRo.ParameterCollection.Set("ECHH_ID", BririRo.Mapping.GuidConvert.ToDBValue(hotelChannel))
                    .Add("HOTE_ID", BririRo.Mapping.GuidConvert.ToDBValue(hotel.Id)).Add("ECHN_CODE", (int)EChannelType.Booking));
            try
            {
                // The hotel is found through its TWNH_ECHH row within this group, and
                // Assert.Single requires exactly one match.
                Hotel read = Assert.Single(new Context().Hotels.GetConfiguredForChannel(group, EChannelType.Booking));

                Assert.Equal(hotel.Id, read.Id);
                Assert.IsType<Hotel>(read);
            }
            finally
            {
                ctx.Session.Delete("TWNH_ECHH", BririRo.ParameterCollection.Set("ECHH_ID", BririRo.Mapping.GuidConvert.ToDBValue(hotelChannel)));
                ctx.Hotels.Delete(hotel.Id);
            }
        }

        [Fact]
        public void LoginFindsAnActiveUserByCodeInAnyCaseAndTheRightPassword()
        {
            string code = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var active = new User { Code = code, Password = "pw", Name = "Ana", Active = true, GroupId = Guid.NewGuid() };
            // The inactive user shares the password, so only its Active flag can keep it from
            // logging in.
            var inactive = new User { Code = code + "x", Password = "pw", Active = false, GroupId = active.GroupId };
            var ctx = new Context();
            ctx.Users.SaveObject(active);
            ctx.Users.SaveObject(inactive);
            try
            {
                UserCollection users = new Context().Users;
                // The code matches in any case, here upper-cased, while the password must match
                // exactly, so PW fails. The inactive user is refused even with the right password.
                Assert.Equal(active.Id, users.GetLoginUser(code.ToUpperInvariant(), "pw").Id);
                Assert.Null(users.GetLoginUser(code, "PW"));
                Assert.Null(users.GetLoginUser(code + "x", "pw"));
            }
            finally
            {
                ctx.Users.Delete(active.Id);
                ctx.Users.Delete(inactive.Id);
            }
        }
    }
}
