/*
 * Runs the Modbus (and S7DataLib) channel code against devices provided by the ModbusDevices
 * fixture, which xUnit shares across this class. The constructor still runs for every test, so
 * each one gets a fresh gateway from Gateway.Open. Tests add channels and points, and set
 * BaseDataLib.ListMsg by hand to name the register blocks each channel reads. They then connect,
 * read or write, and check the point values, the channel state in ListPlc, and the device
 * registers directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using HslCommunication.Core;
using Newtonsoft.Json.Linq;
using QuaroZo;
using QuaviRix;
using Xunit;

namespace DataGateWay.Tests
{
    public class ModbusTests : IClassFixture<ModbusDevices>
    {
        readonly ModbusDevices devices;

        public ModbusTests(ModbusDevices devices)
        {
            this.devices = devices;
            Gateway.Open();
        }

        /// <summary>
        /// StartWithZero is true, so addresses are used from zero as given, such as the "0" read
        /// below.
        /// </summary>
        string TcpInfo(int port) => "{\"IP\":\"127.0.0.1\",\"Port\":" + port + ",\"StationNum\":1,\"StartWithZero\":true}";

        /// <summary>
        /// Both stations use the fixture's one serial port, with 9600 8N1 framing.
        /// </summary>
        string RtuInfo(int station) => "{\"PortName\":\"" + devices.Port + "\",\"BaudRate\":9600,\"DataBits\":8,\"StopBits\":1,\"Parity\":0,\"StationNum\":" + station + ",\"StartWithZero\":true}";

        /// <summary>
        /// Bit points take their position from the message span and bit span rather than from an
        /// address.
        /// </summary>
        static PlcPoint Bits(int devId, string tag, int msgStart, int msgEnd, int bitStart, int bitEnd)
        {
            PlcPoint point = Gateway.Point(devId, tag, "bit", 0);
            (point.MsgStart, point.MsgEnd, point.BitStart, point.BitEnd) = (msgStart, msgEnd, bitStart, bitEnd);
            return point;
        }

        /// <summary>Two channels on the device, in byte orders ABCD (two blocks) and CDAB, their points loaded.</summary>
        (PlcList abcd, PlcList cdab) Channels()
        {
            PlcList abcd = Gateway.AddChannel("M1", "ModBus-TCP", TcpInfo(devices.TcpPort));
            PlcList cdab = Gateway.AddChannel("M2", "ModBus-TCP", TcpInfo(devices.TcpPort), "CDAB");
            // The text point's address span 101–104 lies in the block that starts at 100; MsgStart
            // is moved to 6.
            PlcPoint text = Gateway.Point(abcd.Id, "M1S", "string", 101, 104);
            text.MsgStart = 6;
            Gateway.Insert(Gateway.Point(abcd.Id, "M1I", "int", 1), Gateway.Point(abcd.Id, "M1F", "float", 3), Gateway.Point(abcd.Id, "M1H", "short", 5), text,
                Bits(abcd.Id, "M1B1", 8, 8, 0, 0), Bits(abcd.Id, "M1B2", 9, 10, 24, 31), Gateway.Point(abcd.Id, "M1C", "bool", 5), Gateway.Point(abcd.Id, "M1X", "bool", 1000),
                Gateway.Point(cdab.Id, "M2I", "int", 1), Gateway.Point(cdab.Id, "M2F", "float", 3));
            BaseDataLib.InitPoint(0);
            // Set after InitPoint because ReadData reads one block per entry for the channel's Id:
            // abcd reads 100 (6 long) and 0 (4 long), cdab reads 200 (4 long).
            BaseDataLib.ListMsg = new List<PlcMsg>
            {
                new PlcMsg { Id = abcd.Id, startIndex = "100", LenMsg = 6 },
                new PlcMsg { Id = abcd.Id, startIndex = "0", LenMsg = 4 },
                new PlcMsg { Id = cdab.Id, startIndex = "200", LenMsg = 4 }
            };
            return (abcd, cdab);
        }

        [Fact]
        public async Task ConnectsReadsEveryPointByTypeAndByteOrderAndCloses()
        {
            var (abcd, cdab) = Channels();
            Assert.True((await ModbusDataLib.ConnectionModbusTcpNet(abcd)).Success);
            Assert.True((await ModbusDataLib.ConnectionModbusTcpNet(cdab)).Success);
            Assert.Equal(1, BaseDataLib.ListPlc[0].States);
            var seen = new List<string>();

            Result read = await ModbusDataLib.ReadData(abcd, DateTime.Now, true, (plc, pt, dt, store) => seen.Add(pt.PtTag));
            Result read2 = await ModbusDataLib.ReadData(cdab, DateTime.Now, true, (plc, pt, dt, store) => seen.Add(pt.PtTag));

            Assert.True(read.Success && read2.Success, read.msg + read2.msg);
            var values = BaseDataLib.ListPoint.ToDictionary(x => x.PtTag, x => x.PtVal);
            // 305419896 is 0x12345678; the short reads as -2.
            Assert.Equal(("305419896", "3.5", "-2", "ABCD"), (values["M1I"], values["M1F"], values["M1H"], values["M1S"]));
            // M1X at 1000 lies in no block, so it stays "".
            Assert.Equal(("True", "True", "True", ""), (values["M1B1"], values["M1B2"], values["M1C"], values["M1X"]));
            // The CDAB channel must give the same numbers from its own block.
            Assert.Equal(("305419896", "3.5"), (values["M2I"], values["M2F"]));
            // The store callback runs once for each loaded point.
            Assert.Equal(BaseDataLib.ListPoint.Count, seen.Count);
            Assert.Equal(1, BaseDataLib.ListPlc[0].RetryLink);
            Assert.Equal("305419896", await new ModbusDataLib().ReadSinglePointAsync(abcd, "0", "int"));
            // A failed read at 999 gives "" instead of throwing.
            Assert.Equal("", await new ModbusDataLib().ReadSinglePointAsync(abcd, "999", "int"));

            Result closed = ModbusDataLib.CloseChannel(abcd);
            Assert.True(closed.Success, closed.msg);
            // Closing clears the client and States on the ListPlc entry.
            Assert.Null(BaseDataLib.ListPlc[0].readWriteNet);
            Assert.Equal(0, BaseDataLib.ListPlc[0].States);
            // After closing, even the address that read before gives "".
            Assert.Equal("", await new ModbusDataLib().ReadSinglePointAsync(abcd, "0", "int"));
        }

        [Fact]
        public async Task AFailedConnectOrReadLeavesTheChannelClosed()
        {
            // FreePort gives a port with no listener, so the connect fails and no client is kept.
            PlcList plc = Gateway.AddChannel("M3", "ModBus-TCP", TcpInfo(Processes.FreePort()));

            Result res = await ModbusDataLib.ConnectionModbusTcpNet(plc);

            Assert.False(res.Success);
            Assert.Null(BaseDataLib.ListPlc[0].PlcClient);
            plc = Gateway.AddChannel("M4", "ModBus-TCP", TcpInfo(devices.TcpPort));
            Assert.True((await ModbusDataLib.ConnectionModbusTcpNet(plc)).Success);
            // A 20-register block from 990 runs past what the device serves, so the read fails
            // with 读取错误.
            BaseDataLib.ListMsg = new List<PlcMsg> { new PlcMsg { Id = plc.Id, startIndex = "990", LenMsg = 20 } };
            Result read = await ModbusDataLib.ReadData(plc, DateTime.Now, false, (p, pt, dt, s) => { });
            Assert.False(read.Success);
            Assert.Contains("读取错误", read.msg);
        }

        [Fact]
        public async Task WritesByTagAndByAddressIncludingBits()
        {
            PlcList plc = Gateway.AddChannel("W1", "ModBus-TCP", TcpInfo(devices.TcpPort));
            PlcPoint bit = Gateway.Point(plc.Id, "W1B", "bit", 305, 305);
            bit.BitStart = bit.BitEnd = 3;
            Gateway.Insert(Gateway.Point(plc.Id, "W1I", "int", 300), bit);
            await ModbusDataLib.ConnectionModbusTcpNet(plc);
            IReadWriteNet device = plc.readWriteNet;

            // The last argument is echoed back as the result's Id.
            Result value = await ModbusDataLib.PlcWriteByTag(BaseDataLib.syscontext, "W1I", "-123456", "s1");
            Result bitOn = await ModbusDataLib.PlcWriteByTag(BaseDataLib.syscontext, "W1B", "true", "s2");
            Result unknown = await ModbusDataLib.PlcWriteByTag(BaseDataLib.syscontext, "NONE", "1", "s3");

            Assert.Equal(("200", "s1"), (value.code, value.Id));
            Assert.Equal("-123456", (await device.ReadInt32Async("300")).Content.ToString());
            Assert.Equal("200", bitOn.code);
            // Bit 3 set in register 305 reads as bytes {0, 8}: the high byte comes first, and 0x08
            // is bit 3 of the low byte.
            Assert.Equal(new byte[] { 0, 8 }, device.Read("305", 1).Content);
            Assert.Equal("400", unknown.code);
            // The result's data carries the written value as PtRealVal.
            Assert.Equal("-123456", JObject.Parse(value.data)["PtRealVal"].ToString());

            Assert.Equal(200, (int)JObject.Parse(await ModbusDataLib.PlcWrite(plc, "302", "float", "1.5"))["code"]);
            Assert.Equal(1.5f, (await device.ReadFloatAsync("302")).Content);
            // "303.9" sets bit 9 of the word: 2^9 = 0x0200, read as bytes {2, 0}.
            Assert.Equal(200, (int)JObject.Parse(await ModbusDataLib.PlcWrite(plc, "303.9", "bit", "true"))["code"]);
            Assert.Equal(new byte[] { 2, 0 }, device.Read("303", 1).Content);
            // A bit write without a ".n" bit index is refused with 404.
            Assert.Equal(404, (int)JObject.Parse(await ModbusDataLib.PlcWrite(plc, "303", "bit", "true"))["code"]);
            // 70000 is beyond a short's range, so the write is refused with 404.
            Assert.Equal(404, (int)JObject.Parse(await ModbusDataLib.PlcWrite(plc, "304", "short", "70000"))["code"]);
        }

        [Fact]
        public void SetsOnlyBitsZeroToSeven()
        {
            // 0x0F with bit 4 set gives 0x1F, and 0xFF with bit 7 cleared gives 0x7F; index 8
            // throws because only bits 0–7 are accepted.
            Assert.Equal(0x1F, ModbusDataLib.SetbitValue(0x0F, 4, true));
            Assert.Equal(0x7F, S7DataLib.SetbitValue(0xFF, 7, false));
            Assert.Throws<ArgumentOutOfRangeException>(() => ModbusDataLib.SetbitValue(0, 8, true));
        }

        [Fact]
        public async Task RtuChannelsOnOnePortShareItsState()
        {
            // The device on the port answers station 2 alone.
            PlcList first = Gateway.AddChannel("R1", "ModBus-RTU", RtuInfo(1));
            PlcList second = Gateway.AddChannel("R2", "ModBus-RTU", RtuInfo(2), "CDAB");
            Gateway.Insert(Gateway.Point(second.Id, "R2I", "int", 1));
            BaseDataLib.InitPoint(0);
            BaseDataLib.ListMsg = new List<PlcMsg> { new PlcMsg { Id = second.Id, startIndex = "200", LenMsg = 2 } };

            // Connecting the first channel also marks the second, on the same port, as connected
            // with the same client; ListPlc[1] is R2.
            Result res = ModbusDataLib.ConnectionModbusComNet(first);

            Assert.True(res.Success, res.msg);
            Assert.Equal((1, first.PlcClient), (BaseDataLib.ListPlc[1].States, BaseDataLib.ListPlc[1].PlcClient));
            // The read goes through R2, because only station 2 answers; with CDAB order it gives
            // 0x12345678 = 305419896.
            Result read = await ModbusDataLib.ReadData(BaseDataLib.ListPlc[1], DateTime.Now, false);
            Assert.True(read.Success, read.msg);
            Assert.Equal("305419896", BaseDataLib.ListPoint[0].PtVal);
            Assert.True(ModbusDataLib.CloseChannel(first).Success);
            // Closing the first channel clears the shared client on the second as well.
            Assert.Null(BaseDataLib.ListPlc[1].PlcClient);
        }

        [Fact]
        public async Task S7DataLibConnectsReadsAndWrites()
        {
            // S7DataLib is run here on a Modbus TCP channel, the same device as above.
            PlcList plc = Gateway.AddChannel("S1", "ModBus-TCP", TcpInfo(devices.TcpPort));
            Gateway.Insert(Gateway.Point(plc.Id, "S1I", "int", 1), Bits(plc.Id, "S1B", 9, 10, 24, 31));
            BaseDataLib.InitPoint(0);
            BaseDataLib.ListMsg = new List<PlcMsg> { new PlcMsg { Id = plc.Id, startIndex = "0", LenMsg = 4 }, new PlcMsg { Id = plc.Id, startIndex = "100", LenMsg = 6 } };

            Assert.True((await S7DataLib.ConnectionModbusTcpNet(plc)).Success);
            Result read = await S7DataLib.ReadData(plc, DateTime.Now, false);
            string written = await S7DataLib.PlcWrite(plc, "310", "ushort", "65535");

            Assert.True(read.Success, read.msg);
            // By address, S1B (0) loads before S1I (1), so ListPoint[0] is the bit point.
            Assert.Equal(("305419896", "True"), (BaseDataLib.ListPoint[1].PtVal, BaseDataLib.ListPoint[0].PtVal));
            Assert.Equal(200, (int)JObject.Parse(written)["code"]);
            Assert.Equal(65535, (await plc.readWriteNet.ReadUInt16Async("310")).Content);
            Assert.Equal("", await new S7DataLib().ReadSinglePointAsync(plc, "999", "string"));
            // An empty buffer gives "" for a point whose address lies outside it.
            Assert.Equal("", S7DataLib.ReadMultiPoint(new byte[0], plc, Gateway.Point(plc.Id, "S1X", "bool", 1000)));
            Assert.True(S7DataLib.CloseChannel(plc).Success);
        }
    }
}
