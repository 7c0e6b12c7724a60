/*
 * Drives the CAN and pSpace channel code against a fresh gateway database that Gateway.Open
 * creates for each test. Each test adds channel rows, inserts points, loads them into
 * BaseDataLib's shared lists with InitPoint, and then connects, writes or reads. It then checks
 * the point values and the channel's States written back into those lists. The pSpace test writes
 * its own server file for the stub to read and deletes it at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuaroZo;
using QuaviRix;
using Xunit;

namespace DataGateWay.Tests
{
    public class CanAndPspaceTests
    {
        /// <summary>
        /// Only the baud rate varies; the result is stored as the channel's PlcInfo, so connecting
        /// parses these fields.
        /// </summary>
        static string CanInfo(string baudRate) => JsonConvert.SerializeObject(new PlcCan
        {
            DevType = "4", DevIndex = 0, CanIndex = 0, BaudRate = baudRate, CheckCode = "00000000", MaskCode = "FFFFFFFF", FilteringWay = "1", RunMode = "0"
        });

        /// <summary>
        /// Group "385" matches the group number passed to PlcWriteByGroup, and the bit span places
        /// the value in the 8-byte frame: C1 is bit 2, C8 byte 1, C16 bytes 2–3, C32 bytes 4–7.
        /// </summary>
        static PlcPoint CanPoint(int devId, string tag, int bitStart, int bitEnd)
        {
            PlcPoint point = Gateway.Point(devId, tag, "int", 0, group: "385");
            (point.BitStart, point.BitEnd) = (bitStart, bitEnd);
            return point;
        }

        [Fact]
        public async Task WritesAGroupAsOneFrameAndReadsTheLoopedBackFrameIntoItsPoints()
        {
            Gateway.Open();
            PlcList plc = Gateway.AddChannel("C1", "Can", CanInfo("500Kbps"));
            PlcPoint doubled = CanPoint(plc.Id, "C8", 8, 15);
            // The written 100 goes out as 0xC8 = 200 (see the expected frame) and is read back as
            // "200", so this formula applies on the write side only.
            doubled.FormulaFK = "[原]*2";
            Gateway.Insert(CanPoint(plc.Id, "C1", 2, 2), doubled, CanPoint(plc.Id, "C16", 16, 31), CanPoint(plc.Id, "C32", 32, 63));
            // Without this load ListPoint is empty, and the read would have no points to fill or
            // report.
            BaseDataLib.InitPoint(0);
            Assert.True(CanDataLib.ConnectChannel(plc).Success);
            // ListPlc[0] is the loaded copy of this channel; connecting sets its States to 1.
            Assert.Equal(1, BaseDataLib.ListPlc[0].States);

            Result write = CanDataLib.PlcWriteByGroup(plc, 385, "{\"C1\":\"1\",\"C8\":\"100\",\"C16\":\"4660\",\"C32\":\"-2\"}");
            var seen = new List<string>();
            Result read = await CanDataLib.ReadData(plc, DateTime.Now, true, (p, pt, dt, store) => seen.Add(pt.PtTag));

            Assert.Equal("200", write.code);
            // The frame bytes in order: C1 = 1 at bit 2 gives 0x04. C8 gives 100*2 = 200 = 0xC8.
            // C16 gives 4660 = 0x1234, little-endian 34 12. C32 gives -2 = 0xFFFFFFFE,
            // little-endian FE FF FF FF.
            Assert.Contains("04 C8 34 12 FE FF FF FF", write.msg);
            Assert.True(read.Success, read.msg);
            // The one-bit point C1 reads back as "True", and C8 holds the doubled 200 rather than
            // the 100 that was written.
            Assert.Equal(new[] { "True", "200", "4660", "-2" }, new[] { "C1", "C8", "C16", "C32" }.Select(tag => BaseDataLib.ListPoint.Find(x => x.PtTag == tag).PtVal));
            Assert.Equal(4, seen.Count);

            // No point belongs to group 386, so there is nothing to send and the answer is 400.
            Result none = CanDataLib.PlcWriteByGroup(plc, 386, "{}");
            Assert.Equal(("400", false), (none.code, none.Success));
            Assert.True(CanDataLib.CloseChannel(plc).Success);
            Assert.Equal(0, BaseDataLib.ListPlc[0].States);
            // With the channel closed, an unparsable value gets code 404 and a parsable one still
            // fails.
            Assert.Equal("404", CanDataLib.PlcWriteByGroup(plc, 385, "{\"C16\":\"x\"}").code);
            Assert.False(CanDataLib.PlcWriteByGroup(plc, 385, "{\"C16\":\"1\"}").Success);
        }

        [Fact]
        public void RefusesABaudRateTheTableLacks()
        {
            Gateway.Open();
            PlcList plc = Gateway.AddChannel("C2", "Can", CanInfo("300Kbps"));

            // "300Kbps" is not among the accepted rates, so the connect fails and States stays 0.
            Result res = CanDataLib.ConnectChannel(plc);

            Assert.False(res.Success);
            Assert.Equal(0, BaseDataLib.ListPlc[0].States);
        }

        [Fact]
        public async Task ConnectsToPspaceReadsTagsIntoPointsAndCloses()
        {
            Gateway.Open();
            // A unique name gives each run its own server file, which the stub reads on every
            // Connect and Snapshot.
            string server = Path.Combine(Directory.GetCurrentDirectory(), "pspace_" + Guid.NewGuid().ToString("N") + ".json");
            // Tag 3 has a null value, which must come out as "" on point P13.
            File.WriteAllText(server, "{\"UserName\":\"admin\",\"Password\":\"admin888\",\"Tags\":[{\"TagId\":1,\"Value\":12.5},{\"TagId\":2,\"Value\":\"on\"},{\"TagId\":3,\"Value\":null}]}");
            string Info(string password) => JsonConvert.SerializeObject(new PlcpSpaceNet { IP = server, LoginName = "admin", PassWord = password });
            // This channel differs only in its password, so its refused connect shows that the
            // credentials are checked.
            PlcList wrong = Gateway.AddChannel("P0", "pSpace6.Net", Info("bad"));
            PlcList plc = Gateway.AddChannel("P1", "pSpace6.Net", Info("admin888"));
            // A Modbus channel that is never connected. Its point M11 keeps PtVal null, which
            // shows that ReadData touches only its own channel's points.
            PlcList beside = Gateway.AddChannel("M1", "ModBus-TCP", "{\"IP\":\"localhost\",\"Port\":502,\"StationNum\":1}");
            PlcPoint[] points = { Gateway.Point(plc.Id, "P11", "float", 1), Gateway.Point(plc.Id, "P12", "string", 2), Gateway.Point(plc.Id, "P13", "string", 3) };
            Array.ForEach(points, x => x.DevCode = "P1");
            // The Modbus point at tag 1's address is listed first (its DevCode sorts first).
            Gateway.Insert(Gateway.Point(beside.Id, "M11", "int", 1));
            Gateway.Insert(points);
            BaseDataLib.InitPoint(0);

            Assert.False(PspaceNetDataLib.ConnectChannel(wrong).Success);
            Assert.True(PspaceNetDataLib.ConnectChannel(plc).Success);
            // ListPlc is ordered by Id (P0, P1, M1), so index 1 is the P1 channel.
            Assert.Equal(1, BaseDataLib.ListPlc[1].States);
            // A fixed time with 250 ms checks the stored text format, which drops trailing zeros:
            // ".25".
            DateTime now = new DateTime(2026, 12, 15, 8, 0, 1, 250);
            Result read = await PspaceNetDataLib.ReadData(plc, now);

            Assert.True(read.Success, read.msg);
            // M11 first and untouched, then tag 1's float, tag 2's text, and tag 3's null turned
            // into "".
            Assert.Equal(new[] { null, "12.5", "on", "" }, BaseDataLib.ListPoint.Select(x => x.PtVal));
            Assert.Equal("2026-12-15 08:00:01.25", BaseDataLib.ListPoint[1].PtDateTime);
            Assert.True(PspaceNetDataLib.CloseChannel(plc).Success);
            Assert.Null(BaseDataLib.ListPlc[1].PlcClient);
            File.Delete(server);
        }
    }
}
