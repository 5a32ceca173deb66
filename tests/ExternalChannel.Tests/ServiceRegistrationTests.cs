/*
 * Checks against the database that two RegisterService calls under one service name leave a single
 * TWNH_SERV row. A later RegisterServiceActivity then moves that row's SERV_CALL to the activity
 * time, while OPER_EXPO reads 1 and OPER_MAPP reads 0.
 */
using System;
using System.Data;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using Xunit;

namespace ExternalChannel.Tests
{
    public class ServiceRegistrationTests
    {
        [Fact]
        public void RegisterServiceWritesItsRowOnceAndActivityMovesTheCall()
        {
            GeneralConfiguration.WNHOracleConnectionString = "Data Source=ECHN;User ID=WECN;Password=wecn";
            SessionFactory.Initialize();
            // The GUID keeps the name unique, so the single-row count below sees only this run's
            // rows.
            string name = "TestService-" + Guid.NewGuid().ToString("N");
            var service = new WindowsService { ServiceName = name, ServiceIdentifier = "", ConfiguredTime = 30, ServiceVersion = "1.0", OperationExportData = true, ServiceType = EServiceType.General };
            DateTime start = new DateTime(2026, 1, 2, 3, 4, 5);

            ManageExternalChannelService.RegisterService(service, start);
            // This call uses the same name a minute later; the expected count of one means it must
            // not add a second row.
            ManageExternalChannelService.RegisterService(service, start.AddMinutes(1));
            ManageExternalChannelService.RegisterServiceActivity(service, start.AddMinutes(2));

            int rows = 0;
            using (DatabaseObject.Session.DoOpen())
            {
                foreach (IDataRecord row in DatabaseObject.Session.BrowseData("select SERV_CALL, OPER_EXPO, OPER_MAPP from TWNH_SERV where SERV_NAME = :name", DataObjects.ParameterCollection.Set("name", name)))
                {
                    rows++;
                    Assert.Equal(start.AddMinutes(2), Convert.ToDateTime(row.GetValue(0)));
                    Assert.Equal("1", row.GetValue(1).ToString());
                    Assert.Equal("0", row.GetValue(2).ToString());
                }
                // The delete runs before the count assertion, so a wrong count still leaves the
                // table clean.
                DatabaseObject.Session.ExecuteCommand("delete from TWNH_SERV where SERV_NAME = :name", DataObjects.ParameterCollection.Set("name", name));
            }
            Assert.Equal(1, rows);
        }
    }
}
