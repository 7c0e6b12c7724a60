/*
 * Checks how BaseDataLib loads the gateway database into its shared lists. Channels are loaded in
 * Id order and points in the configured order, and loaded points keep the live values already held
 * in ListPoint. Scheduled tasks are parsed, and storage configs and lookups by tag or group are
 * covered. It also checks how BaseCommLib.CheckTable creates data tables and their list rows on
 * SQLite and MySQL, and how it fails when the server cannot be reached. Every test starts from
 * Gateway.Open except the storage ones, which open their own SqlSugarScope.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using QuaroZo;
using QuaviRix;
using SqlSugar;
using Xunit;

namespace DataGateWay.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void OpensTheGatewayDatabaseAndLoadsChannelsInIdOrder()
        {
            // Open returns the path of the database file it just created.
            string file = Gateway.Open();
            Assert.True(File.Exists(file));
            Assert.True(BaseDataLib.GetSystemInfo().Success);
            Assert.True(BaseDataLib.syscontext.DbMaintenance.IsAnyTable("SysInfo", false));
            Gateway.AddChannel("B", "ModBus-TCP", "{}");
            Gateway.AddChannel("A", "MQTT", "{}");

            // Channels come back in Id order, not by code (B before A). IndexID counts from 1, and
            // SbList gets one entry per channel.
            Result res = BaseDataLib.InitPlc();

            Assert.True(res.Success, res.msg);
            Assert.Equal(new[] { "B", "A" }, BaseDataLib.ListPlc.Select(x => x.PlcCode));
            Assert.Equal(new[] { 1, 2 }, BaseDataLib.ListPlc.Select(x => x.IndexID));
            Assert.Equal(2, BaseDataLib.SbList.Count);
        }

        [Fact]
        public void LoadsPointsInTheConfiguredOrderWithEventsAndLiveValues()
        {
            Gateway.Open();
            PlcList plc = Gateway.AddChannel("D01", "ModBus-TCP", "{}");
            // The addresses run against the tag numbers (9→30, 10→20, 100→10), so tag order and
            // address order give opposite sequences.
            PlcPoint p9 = Gateway.Point(plc.Id, "D019", "int", 30), p10 = Gateway.Point(plc.Id, "D0110", "int", 20), p100 = Gateway.Point(plc.Id, "D01100", "int", 10);
            // A write-only point is counted in ListAllPoint (4) but left out of ListPoint (3).
            PlcPoint write = Gateway.Point(plc.Id, "D01W", "int", 1, access: "Write");
            p9.SimulateRegister = "stored9";
            p10.SimulateRegister = "stored10";
            // The points are inserted out of order, so the resulting order comes from the sort
            // alone.
            Gateway.Insert(p100, p10, p9, write);
            // The events are inserted with Orderby 2 then 1 and must load as 低, 高, i.e. sorted by
            // Orderby.
            BaseDataLib.syscontext.Insertable(new PlcPointEvent { PtID = p10.Id, EvntClass = "a", EvntName = "高", Orderby = 2 }).ExecuteCommand();
            BaseDataLib.syscontext.Insertable(new PlcPointEvent { PtID = p10.Id, EvntClass = "a", EvntName = "低", Orderby = 1 }).ExecuteCommand();
            // This stands for the live list before reloading; InitPoint carries these values over
            // to the same Ids.
            BaseDataLib.ListPoint = new List<PlcPoint>
            {
                new PlcPoint { Id = p9.Id, PtVal = "9", PtRealVal = "r9", States = 1, SimulateRegister = "live9" },
                new PlcPoint { Id = p10.Id, PtVal = "10", SimulateRegister = "live10" }
            };
            BaseDataLib.SystemInfo.OrderByField = "PtTag asc";

            // For p10, the point passed in, SimulateRegister comes from the database ("stored10"),
            // while p9 keeps its live "live9". Both keep their live PtVal.
            Result res = BaseDataLib.InitPoint(p10.Id);

            Assert.True(res.Success, res.msg);
            // Ordinal text order would put D0110 before D019; the expected 9, 10, 100 follows the
            // numbers after the D01 prefix.
            Assert.Equal(new[] { "D019", "D0110", "D01100" }, BaseDataLib.ListPoint.Select(x => x.PtTag));
            Assert.Equal(new[] { 1, 2, 3 }, BaseDataLib.ListPoint.Select(x => x.IndexID));
            Assert.Equal(4, BaseDataLib.ListAllPoint.Count);
            Assert.Equal(new[] { "低", "高" }, BaseDataLib.ListPoint[1].EventList.Select(x => x.EvntName));
            Assert.Empty(BaseDataLib.ListPoint[0].EventList);
            Assert.Equal(("9", "r9", 1, "live9"), (BaseDataLib.ListPoint[0].PtVal, BaseDataLib.ListPoint[0].PtRealVal, BaseDataLib.ListPoint[0].States, BaseDataLib.ListPoint[0].SimulateRegister));
            Assert.Equal(("10", "stored10"), (BaseDataLib.ListPoint[1].PtVal, BaseDataLib.ListPoint[1].SimulateRegister));

            // With no configured order the points sort by AddressStart: 10, 20, 30.
            BaseDataLib.SystemInfo.OrderByField = null;
            Assert.True(BaseDataLib.InitPoint(0).Success);
            Assert.Equal(new[] { 10, 20, 30 }, BaseDataLib.ListPoint.Select(x => x.AddressStart));
        }

        [Fact]
        public void LoadsScheduledTasksAndDropsBadTimes()
        {
            Gateway.Open();
            // Tomorrow, so the dated task's time is still ahead.
            string day = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            foreach (var task in new[]
            {
                new AutoTask { TaskName = "daily", PtTag = "T", PtVal = "1", ExecuteTime = "08：30:00", States = true },
                new AutoTask { TaskName = "dated", PtTag = "T", PtVal = "2", ExecuteDate = day, ExecuteTime = "10:00", States = true },
                new AutoTask { TaskName = "short", PtTag = "T", PtVal = "3", ExecuteTime = "08:30", States = true },
                new AutoTask { TaskName = "badtime", PtTag = "T", PtVal = "6", ExecuteTime = "08:61:00", States = true },
                new AutoTask { TaskName = "baddate", PtTag = "T", PtVal = "4", ExecuteDate = "2026-13-40", ExecuteTime = "10:00", States = true },
                new AutoTask { TaskName = "off", PtTag = "T", PtVal = "5", ExecuteTime = "09:00:00", States = false }
            })
            {
                BaseDataLib.syscontext.Insertable(task).ExecuteCommand();
            }

            Result res = BaseDataLib.InitAutoTask();

            Assert.True(res.Success, res.msg);
            // Kept: "daily", whose full-width colon in "08：30:00" is accepted, and "dated".
            // Dropped: "short" (no seconds and no date), minute 61, month 13, and the disabled
            // task.
            Assert.Equal(new[] { "daily", "dated" }, BaseDataLib.ListAutoTask.Select(x => x.TaskName));
            // A task without a date repeats, keeping only its time of day, 8:30:00.
            Assert.Equal((false, new TimeSpan(8, 30, 0)), (BaseDataLib.ListAutoTask[0].IsSingle, BaseDataLib.ListAutoTask[0].timeSpan));
            // A dated task runs once at its full date and time.
            Assert.Equal((true, DateTime.Parse(day + " 10:00")), (BaseDataLib.ListAutoTask[1].IsSingle, BaseDataLib.ListAutoTask[1].ExecuteFullDate));
        }

        [Fact]
        public void FindsStorageConnectionsChannelsAndByteOrders()
        {
            Gateway.Open();
            // Only configs in use are loaded; "on" leaves IsUse at its default, and it is loaded.
            BaseDataLib.syscontext.Insertable(new DbConfig { LinkName = "on", DbType = "SqLite", StoreWay = "all" }).ExecuteCommand();
            BaseDataLib.syscontext.Insertable(new DbConfig { LinkName = "off", DbType = "SqLite", StoreWay = "all", IsUse = false }).ExecuteCommand();
            Assert.True(BaseDataLib.GetDbConfig().Success);
            Assert.Equal(new[] { "on" }, BaseDataLib.ListDb.Select(x => x.LinkName));

            PlcList a = Gateway.AddChannel("A", "Can", "{}"), b = Gateway.AddChannel("B", "Can", "{}");
            Gateway.Insert(Gateway.Point(a.Id, "A1", "int", 0, group: "385"), Gateway.Point(b.Id, "B1", "int", 0, group: "386"));
            BaseDataLib.InitPoint(0);
            Assert.Equal("B", BaseDataLib.FindPlcByPttag("B1").PlcCode);
            Assert.Equal("A", BaseDataLib.FindPlcByPtgroup("385").PlcCode);
            // An unknown tag gives a PlcList whose PlcCode is null, not a null reference.
            Assert.Null(BaseDataLib.FindPlcByPttag("X").PlcCode);

            Assert.Equal(HslCommunication.Core.DataFormat.CDAB, BaseDataLib.GetDataFormat("CDAB"));
            // A format name that is not recognised falls back to ABCD.
            Assert.Equal(HslCommunication.Core.DataFormat.ABCD, BaseDataLib.GetDataFormat("other"));
        }

        static string CheckMessage(string table)
        {
            // One table request built on the PlcData template, with two data fields named after
            // the table.
            return JsonConvert.SerializeObject(new[] { new CheckTableModel { TableName = table, TableTemplate = "PlcData", data = new Dictionary<string, object> { { table + "F1", "1" }, { table + "F2", "2" } } } });
        }

        /// <summary>
        /// A new SQLite file in the test folder, and a MySQL server expected on localhost with
        /// these credentials.
        /// </summary>
        public static IEnumerable<object[]> Storages => new[]
        {
            new object[] { new DbConfig { DbType = "SqLite", LinkIP = Path.Combine(Directory.GetCurrentDirectory(), "store_" + Guid.NewGuid().ToString("N") + ".db") } },
            new object[] { new DbConfig { DbType = "MySql", LinkIP = "localhost", LinkPort = "3306", DataBaseName = "datagateway", LoginName = "datagateway", PassWord = "datagateway" } }
        };

        [Theory]
        [MemberData(nameof(Storages))]
        public void CreatesDataTablesTheirListRowsAndMissingColumns(DbConfig config)
        {
            SqlSugarScope db = new Dbcontext().GetDbcontext(config);
            // CheckTable reads and writes these tables, so they must exist before it is called.
            db.CodeFirst.InitTables(typeof(TableNameList), typeof(PlcVariable), typeof(PlcVariableDW));
            string table = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);

            Result first = BaseCommLib.CheckTable(db, CheckMessage(table));
            // The second call finds the table already there; it must still succeed with code 200
            // and add no second list row.
            Result second = BaseCommLib.CheckTable(db, CheckMessage(table));

            Assert.True(first.Success && second.Success, first.msg + second.msg);
            Assert.Equal("200", second.code);
            // OccurDate comes from the PlcData template, and the F2 column from the request's
            // data.
            Assert.True(db.DbMaintenance.IsAnyColumn(table, "OccurDate", false));
            Assert.True(db.DbMaintenance.IsAnyColumn(table, table + "F2", false));
            Assert.Single(db.Queryable<TableNameList>().Where(x => x.TableName == table).ToList());
            db.Insertable(new PlcData { OccurDate = new DateTime(2026, 1, 2, 3, 4, 5) }).ExecuteCommand();
            // The date round-trips to the second.
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), db.Queryable<PlcData>().First().OccurDate);
        }

        [Fact]
        public void StorageWithoutAServerHereFailsNamingItsType()
        {
            // The host "db" has no server here, so opening the connection inside CheckTable fails.
            SqlSugarScope db = new Dbcontext().GetDbcontext(new DbConfig { DbType = "SqlServer", LinkIP = "db", LinkPort = "1433" });

            Result res = BaseCommLib.CheckTable(db, CheckMessage("T1"));

            Assert.Equal("400", res.code);
            // The failure is returned as code 400 with the database type in the message, not
            // thrown.
            Assert.Contains("SqlServer", res.msg);
        }
    }
}
