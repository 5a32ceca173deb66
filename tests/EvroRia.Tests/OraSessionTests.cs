/*
 * Maps two classes to tables in a static constructor, then saves an account with two grants
 * through factory sessions, loads it back, saves it again with one grant removed and checks that
 * only the other grant remains. The cleanup in finally runs even when an assertion fails: it first
 * saves the account with no grant list, then deletes its user row by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BririRo;
using BririRo.Mapping;
using EvroRia;
using Xunit;

namespace EvroRia.Tests
{
    // Saves and loads mapped objects through the Oracle factory on the local PostgreSQL that
    // scripts/db.sh prepares (through the OracleClient stand-in), as a caller of the ORM does.
    public class OraSessionTests
    {
        const string ConnectionString = "Data Source=ECHN;User ID=WECN;Password=wecn";

        public class Account
        {
            public Guid Id { get; set; }
            public string Code { get; set; }
            public bool Active { get; set; }
            public List<Grant> Grants { get; set; }
        }

        public class Grant
        {
            public Guid Id { get; set; }
            public Guid UserHotelId { get; set; }
        }

        /// <summary>
        /// The static constructor runs once before the type is first used, so the definitions are
        /// registered a single time; Grant is defined before Account, whose RefToMany refers to it.
        /// </summary>
        static OraSessionTests()
        {
            ObjectDefinition.Def<Grant>("TWNH_PERM")
                .AddKey("PERM_ID", x => x.Id)
                .Add("ACAD_ID", x => x.UserHotelId);
            ObjectDefinition.Def<Account>("TWNH_USER")
                .AddKey("USER_ID", x => x.Id)
                .Add("USER_CODE", x => x.Code)
                .Add("USER_STAT", x => x.Active)
                .RefToMany<Grant>(x => x.Grants);
        }

        [Fact]
        public void AnObjectSavedWithItsChildrenLoadsBackAndAChildLeftOutIsDeleted()
        {
            // New Guids on each run keep these rows apart from rows left by any earlier run.
            Guid uh1 = Guid.NewGuid(), uh2 = Guid.NewGuid();
            var account = new Account
            {
                Id = Guid.NewGuid(), Code = "acc", Active = true,
                Grants = new List<Grant> { new Grant { Id = Guid.NewGuid(), UserHotelId = uh1 }, new Grant { Id = Guid.NewGuid(), UserHotelId = uh2 } }
            };
            OraDataFactory.Instance.Session(ConnectionString).Save(account);
            try
            {
                Account read = OraDataFactory.Instance.Session(ConnectionString).Get<Account>(account.Id);
                Assert.Equal("acc", read.Code);
                Assert.True(read.Active);
                // Both sides are sorted, so the check does not depend on the order in which the
                // grants load.
                Assert.Equal(new[] { uh1, uh2 }.OrderBy(x => x), read.Grants.Select(g => g.UserHotelId).OrderBy(x => x));

                // The uh1 grant is removed from the loaded copy only; saving that copy and loading
                // again is what shows its row was deleted.
                read.Grants.RemoveAll(g => g.UserHotelId == uh1);
                OraDataFactory.Instance.Session(ConnectionString).Save(read);

                Account again = OraDataFactory.Instance.Session(ConnectionString).Get<Account>(account.Id);
                Assert.Equal(uh2, again.Grants.Single().UserHotelId);
            }
            finally
            {
                account.Grants = null;
                Session s = OraDataFactory.Instance.Session(ConnectionString);
                s.Save(account);
                // The Guid key goes through GuidConvert.ToDBValue before it is used as the USER_ID
                // parameter.
                s.Delete("TWNH_USER", ParameterCollection.Set("USER_ID", GuidConvert.ToDBValue(account.Id)));
            }
        }
    }
}
