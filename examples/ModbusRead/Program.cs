/*
 * Runs one Modbus TCP read against a single device. It builds a channel record whose connection
 * settings are serialized as JSON into PlcInfo, and registers that channel, a four-register
 * message block and two points in the BaseDataLib lists. It then connects, reads once while
 * printing each point, and closes the channel. The exit code is 0 only when both the connect and
 * the read succeed.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuaroZo;
using QuaviRix;

namespace ModbusRead
{
    /// <summary>
    /// Opens a ModBus-TCP channel on a Modbus device, reads its points with ModbusDataLib.ReadData and
    /// prints them. Usage: ModbusRead [host] [port]; the device stand-in's registers 0-3 hold an int and a float.
    /// </summary>
    static class Program
    {
        static async Task<int> Main(string[] args)
        {
            var plc = new PlcList
            {
                Id = 1,
                IndexID = 1,
                PlcCode = "M1",
                PlcName = "示例通道",
                PlcType = "ModBus-TCP",
                DataFormat = "ABCD",
                PlcInfo = JsonConvert.SerializeObject(new PlcModBusTCP
                {
                    IP = args.Length > 0 ? args[0] : "localhost",
                    Port = args.Length > 1 ? int.Parse(args[1]) : 502,
                    StationNum = 1,
                    StartWithZero = true
                })
            };
            BaseDataLib.ListPlc.Add(plc);
            BaseDataLib.ListMsg.Add(new PlcMsg { Id = 1, startIndex = "0", LenMsg = 4 });
            BaseDataLib.ListPoint.Add(new PlcPoint { DevId = 1, PtTag = "M1I", PtName = "计数", PtDataType = "int", MsgStart = 1 });
            BaseDataLib.ListPoint.Add(new PlcPoint { DevId = 1, PtTag = "M1F", PtName = "温度", PtDataType = "float", MsgStart = 3 });

            Result connect = await ModbusDataLib.ConnectionModbusTcpNet(plc);
            Console.WriteLine(connect.msg);
            if (!connect.Success)
            {
                return 1;
            }
            Result read = await ModbusDataLib.ReadData(plc, DateTime.Now, false, (channel, point, time, changed) =>
                Console.WriteLine(point.PtTag + " " + point.PtName + " = " + point.PtVal));
            Console.WriteLine(read.msg);
            // The channel is closed whether the read succeeded or not; only the exit code carries
            // the outcome.
            ModbusDataLib.CloseChannel(plc);
            return read.Success ? 0 : 1;
        }
    }
}
