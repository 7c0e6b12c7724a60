/*
 * Connects to Modbus-TCP devices, disconnects channels, reads values from them and writes values
 * to them, keeping the shared channel list in BaseDataLib in step with each channel's connection
 * state. A channel (PlcList) carries its JSON settings in PlcInfo. Connecting builds a client from
 * those settings and stores it in both PlcClient and readWriteNet, which every read and write goes
 * through, so a connection must succeed before any read or write. ReadData reads a channel's
 * configured register blocks into one buffer, decodes each configured point from that buffer by
 * offset, and passes each point to an optional callback. Writes go either by point tag, looked up
 * in the database, or by raw address; the text value is parsed to the point's data type, and a
 * single bit is set by reading its register, changing the bit and writing the bytes back.
 */
using HslCommunication;
using HslCommunication.ModBus;
using QuaroZo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace QuaviRix
{
    /// <summary>
    /// Groups helpers that work on PlcList channels and the shared lists in BaseDataLib; every
    /// member is static except ReadSinglePointAsync.
    /// </summary>
    public class S7DataLib
    {       
        //连接modbus-tcp协议
        public static async Task<Result> ConnectionModbusTcpNet(PlcList thisPlc)
        {
            // Reads StationNum, IP, Port and StartWithZero from the channel's PlcInfo JSON and
            // opens a persistent Modbus-TCP connection. If the connection fails or parsing throws,
            // the result is a failure whose message names the channel. On success, result.data
            // holds the channel serialized after its client and state have been set.
            Result result = new Result();
            try
            {
                JObject channelInfoJObject = JObject.Parse(thisPlc.PlcInfo);
                string StationNum = Convert.ToString(channelInfoJObject["StationNum"]);
                byte station;
                // The station number must parse as a byte (0 to 255), so a StationNum such as
                // "300" or an empty value skips the connection attempt and reports failure.
                if (byte.TryParse(StationNum, out station))
                {
                    string IP = Convert.ToString(channelInfoJObject["IP"]);
                    int Port = Convert.ToInt32(channelInfoJObject["Port"]);
                    bool StartWithZero = Convert.ToBoolean(channelInfoJObject["StartWithZero"]);
                    string DataFormat = thisPlc.DataFormat;
                    ModbusTcpNet thisTcpClient = new ModbusTcpNet(IP, Port, station);
                    //是否起始地址为从0开始
                    thisTcpClient.AddressStartWithZero = StartWithZero;
                    //字节顺序
                    thisTcpClient.DataFormat = BaseDataLib.GetDataFormat(DataFormat);
                    //建立连接
                    OperateResult connection = await thisTcpClient.ConnectServerAsync();
                    if (connection.IsSuccess)
                    {
                        //保持连接
                        thisTcpClient.SetPersistentConnection();
                        // The same client object goes into PlcClient, which CloseChannel uses to
                        // close it, and into readWriteNet, which every read and write in this
                        // class uses.
                        thisPlc.PlcClient = thisTcpClient;
                        thisPlc.readWriteNet = thisTcpClient;
                        // States 1 marks the channel connected; 0 is used for disconnected or
                        // failed channels.
                        thisPlc.States = 1;
                        result.Success = true;
                        result.msg = "通道【" + thisPlc.PlcName + "】连接成功！";
                        result.data = thisPlc.ToJsonString();
                    }
                    else
                    {
                        result.Success = false;
                        result.msg = "通道【" + thisPlc.PlcName + "】连接失败！";
                    }
                }
                else
                {
                    result.Success = false;
                    result.msg = "通道【" + thisPlc.PlcName + "】连接失败！";
                }
            }
            catch (Exception err)
            {
                result.Success = false;
                result.msg = "通道【" + thisPlc.PlcName + "】连接失败:" + err.Message;
            }
            finally
            {
                // Runs on every exit path, including exceptions, so a failed attempt clears both
                // client references and sets States to 0 before SetStates copies the outcome into
                // the shared list.
                if (!result.Success)
                {
                    thisPlc.PlcClient = null;
                    thisPlc.readWriteNet = null;
                    thisPlc.States = 0;
                }
                SetStates(thisPlc);
            }
            return result;
        }       
        //断开PLC通道
        public static Result CloseChannel(PlcList thisPlc)
        {
            // Closes the client through a dynamic call, so at runtime PlcClient must have a
            // ConnectClose method, and a null client makes the call throw. States is set to 0
            // before the call, so if the call throws, the catch reports failure while thisPlc
            // keeps its client references and the shared list entry is left as it was.
            Result result = new Result();
            try
            {
                thisPlc.States = 0;
                dynamic thisPlcClient = thisPlc.PlcClient;
                thisPlcClient.ConnectClose();
                thisPlc.PlcClient = null;
                thisPlc.readWriteNet = null;
                SetStates(thisPlc);
                result.Success = true;
                result.data = thisPlc.ToJsonString();
                result.msg = "通道【" + thisPlc.PlcName + "】已断开！";
            }
            catch (Exception err)
            {
                result.Success = false;
                result.msg = "通道【" + thisPlc.PlcName + "】断开失败:" + err.Message;
            }
            return result;
        }
        /// <summary>
        /// Copies States, PlcClient and readWriteNet from thisPlc into the BaseDataLib.ListPlc
        /// entry at position IndexID - 1, treating IndexID as a 1-based index into that list. Any
        /// exception, such as an index out of range or PlcInfo that is not valid JSON, is swallowed
        /// and leaves the remaining entries unchanged.
        /// </summary>
        private static void SetStates(PlcList thisPlc)
        {          
            try
            {
                // ModBus-RTU channels on the same serial port share one client, so every listed
                // channel whose PlcInfo has the same PortName, thisPlc's own entry included,
                // receives this channel's state and client.
                if (thisPlc.PlcType == "ModBus-RTU")
                {
                    JObject channelInfoJObject = JObject.Parse(thisPlc.PlcInfo);                   
                    string PortName = Convert.ToString(channelInfoJObject["PortName"]);                  
                    BaseDataLib.ListPlc.ForEach(item =>
                    {
                        JObject channelInfoJObject2 = JObject.Parse(item.PlcInfo);
                        string PortName2 = Convert.ToString(channelInfoJObject2["PortName"]);
                        if (PortName2 == PortName)
                        {
                            BaseDataLib.ListPlc[item.IndexID - 1].States = thisPlc.States;
                            BaseDataLib.ListPlc[item.IndexID - 1].PlcClient = thisPlc.PlcClient;
                            BaseDataLib.ListPlc[item.IndexID - 1].readWriteNet = thisPlc.readWriteNet;
                        }
                    });
                }
                else
                {
                    BaseDataLib.ListPlc[thisPlc.IndexID - 1].States = thisPlc.States;
                    BaseDataLib.ListPlc[thisPlc.IndexID - 1].PlcClient = thisPlc.PlcClient;
                    BaseDataLib.ListPlc[thisPlc.IndexID - 1].readWriteNet = thisPlc.readWriteNet;
                }                               
            }
            catch
            { }
        }
        //PLC通道读取指定点位数据
        public async Task<string> ReadSinglePointAsync(PlcList thisPlc, string Address, string PtDataType)
        {
            // Reads one value from the device at Address, using the typed read chosen by
            // PtDataType, and returns it as text.
            string value = "";
            // Returns an empty string when the channel is not connected, the read fails or
            // PtDataType is not one of the listed types.
            if (thisPlc.readWriteNet != null)
            {               
                switch (PtDataType)
                {
                    case "int":
                        value = ModbusDataLib.ReadText(await thisPlc.readWriteNet.ReadInt32Async(Address));
                        break;
                    case "short":
                        value = ModbusDataLib.ReadText(await thisPlc.readWriteNet.ReadInt16Async(Address));
                        break;
                    case "long":
                        value = ModbusDataLib.ReadText(await thisPlc.readWriteNet.ReadInt64Async(Address));
                        break;
                    case "uint":
                        value = ModbusDataLib.ReadText(await thisPlc.readWriteNet.ReadUInt32Async(Address));
                        break;
                    case "ulong":
                        value = ModbusDataLib.ReadText(await thisPlc.readWriteNet.ReadUInt64Async(Address));
                        break;
                    case "ushort":
                        value = ModbusDataLib.ReadText(await thisPlc.readWriteNet.ReadUInt16Async(Address));
                        break;
                    case "float":
                        value = ModbusDataLib.ReadText(await thisPlc.readWriteNet.ReadFloatAsync(Address));
                        break;
                    case "double":
                        value = ModbusDataLib.ReadText(await thisPlc.readWriteNet.ReadDoubleAsync(Address));
                        break;
                    // Strings are read with a length of 10 and UTF-8 encoding, and any NUL
                    // characters in the text are removed, so a shorter string comes back without
                    // zero padding.
                    case "string":                       
                            value = ModbusDataLib.ReadText(await thisPlc.readWriteNet.ReadStringAsync(Address, 10, Encoding.UTF8))
                               .Replace("\0", "");
                        break;
                    case "bool":
                        value = ModbusDataLib.ReadText(await thisPlc.readWriteNet.ReadBoolAsync(Address));
                        break;
                }
            }
            return value;
        }
        //解析多个sql定义的点位
        public static string ReadMultiPoint(byte[] databyte, PlcList thisPlc, PlcPoint pt)
        {
            // Decodes one point from databyte, the buffer ReadData builds from consecutive
            // register blocks. thisPlc.DataFormat must name a DataFormat member, or Enum.Parse
            // throws. The byte offset treats MsgStart as a 1-based register index with two bytes
            // per register: MsgStart 1 gives offset 0 and MsgStart 3 gives offset 4.
            DataFormat dataFormat = (DataFormat)Enum.Parse(typeof(DataFormat), thisPlc.DataFormat);
            string value = "";
            //偏移量
            int offset = (pt.MsgStart - 1) * 2;
            switch (pt.PtDataType)
            {
                case "int":
                    value = IntLib.GetIntFromByteArray(databyte, offset, dataFormat).ToString();
                    break;
                case "short":
                    value = ShortLib.GetShortFromByteArray(databyte, offset, dataFormat).ToString();
                    break;
                case "long":
                    value = LongLib.GetLongFromByteArray(databyte, offset, dataFormat).ToString();
                    break;
                case "uint":
                    value = UIntLib.GetUIntFromByteArray(databyte, offset, dataFormat).ToString();
                    break;
                case "ulong":
                    value = ULongLib.GetULongFromByteArray(databyte, offset, dataFormat).ToString();
                    break;
                case "ushort":
                    value = UShortLib.GetUShortFromByteArray(databyte, offset, dataFormat).ToString();
                    break;
                case "float":
                    value = FloatLib.GetFloatFromByteArray(databyte, offset, dataFormat).ToString();
                    break;
                case "double":
                    value = DoubleLib.GetDoubleFromByteArray(databyte, offset, dataFormat).ToString();
                    break;
                case "string":
                    // The length passed is AddressEnd - AddressStart + 1; for example,
                    // AddressStart 10 and AddressEnd 14 give 5.
                    value = StringLib.GetStringFromByteArrayByEncoding(databyte, offset, pt.AddressEnd - pt.AddressStart + 1, System.Text.Encoding.UTF8);
                    break;
                // MsgStart to MsgEnd gives the number of registers holding the bit, BitStart / 8
                // picks the byte, and BitEnd % 8 picks the bit within it. Example: MsgStart 5,
                // MsgEnd 6, BitStart 10 and BitEnd 10 give offset 8, ByteCount 4, byte index 1 and
                // bit 2 of the four bytes taken in dataFormat order.
                case "bit":                   
                    int ByteCount = (pt.MsgEnd - pt.MsgStart + 1) * 2;
                    int BitArrIndex = pt.BitStart / 8;
                    int BitIndex = pt.BitEnd % 8;
                    // Only spans of 2, 4 or 8 bytes yield a value; any other length leaves the
                    // value empty.
                    switch (ByteCount)
                    {
                        case 2:
                            byte[] offsetBytes2 = ByteArrayLib.Get2BytesFromByteArray(databyte, offset, dataFormat);                           
                            value = BitLib.GetBitFromByte(offsetBytes2[BitArrIndex], BitIndex).ToString();
                            break;
                        case 4:
                            byte[] offsetBytes4 = ByteArrayLib.Get4BytesFromByteArray(databyte, offset, dataFormat);                          
                            value = BitLib.GetBitFromByte(offsetBytes4[BitArrIndex], BitIndex).ToString();
                            break;
                        case 8:
                            byte[] offsetBytes8 = ByteArrayLib.Get8BytesFromByteArray(databyte, offset, dataFormat);                         
                            value = BitLib.GetBitFromByte(offsetBytes8[BitArrIndex], BitIndex).ToString();
                            break;
                    }
                    break;
                case "bool":                   
                    // Unlike the other types, this reads the device directly at AddressStart
                    // instead of taking bytes from databyte. A failed read gives an empty string.
                    value = ModbusDataLib.ReadText(thisPlc.readWriteNet.ReadBool(pt.AddressStart.ToString()));
                    if (value == null)
                    {
                        value = "";
                        break;
                    }
                    break;                   
            }
            return value;
        }
        //按地址批量读取数据
        public static async Task<Result> ReadData(PlcList thisPlc,DateTime dt, bool IsRedisStore, Action<PlcList, PlcPoint, DateTime, bool> action = null)
        {
            // Reads every message block configured for the channel in BaseDataLib.ListMsg and
            // copies the bytes back to back into one buffer sized at two bytes per register of the
            // total LenMsg. Example: blocks of 10 and 5 registers give a 30-byte buffer, with the
            // second block starting at byte 20. The work runs on a thread-pool task; dt and
            // IsRedisStore are only passed through to action.
            Result result = new Result();
            await Task.Run(() =>
            {
                try
                {
                    // Blocks are sorted by startIndex converted to an integer, so a startIndex
                    // that does not convert throws, and the catch reports it as a conversion
                    // error.
                    List<PlcMsg> list = BaseDataLib.ListMsg.Where(x => x.Id == thisPlc.Id).OrderBy(x => Convert.ToInt32(x.startIndex)).ToList();
                    int LenMsg = list.Sum(x => x.LenMsg);
                    byte[] totalBytes = new byte[LenMsg * 2];
                    int readBytesLen = 0;
                    foreach (PlcMsg item in list)
                    {
                        // Reads are synchronous and run in block order; the first failed block
                        // ends the whole lambda with Success false, so in that pass no point of
                        // this channel gets a new value.
                        OperateResult<byte[]> oper = thisPlc.readWriteNet.Read(item.startIndex, item.LenMsg);
                        if (oper.IsSuccess)
                        {
                            oper.Content.CopyTo(totalBytes, readBytesLen);
                            readBytesLen += oper.Content.Length;
                            //通道链接正常，重试链接修改回始值
                            if (BaseDataLib.ListPlc[thisPlc.IndexID - 1].RetryLink != 1)
                            {
                                BaseDataLib.ListPlc[thisPlc.IndexID - 1].RetryLink = 1;
                            }
                        }
                        else
                        {
                            result.Success = false;
                            result.msg = "通道("+ thisPlc.PlcName + ")读取错误：" + oper.ToMessageShowString();
                            return;
                        }
                    }
                    // Every point whose DevId matches the channel Id is decoded from the same
                    // buffer in list order; an exception on any point stops the remaining points
                    // and makes the result a failure.
                    List<PlcPoint> points = BaseDataLib.ListPoint.Where(t => t.DevId == thisPlc.Id).ToList();
                    for (int i = 0; i < points.Count; i++)
                    {
                        PlcPoint pt = points[i];
                        string value = ModbusDataLib.ReadMultiPoint(totalBytes, thisPlc, pt);
                        pt.PtVal = value;                       
                        // Each point is handed to action, when given, right after its PtVal is set.
                        action?.Invoke(thisPlc, pt, dt, IsRedisStore);
                    }
                    result.Success = true;
                    result.msg = "通道【" + thisPlc.PlcName + "】生成成功！";
                }
                catch (Exception ex)
                {
                    result.Success = false;
                    result.msg = "通道【" + thisPlc.PlcName + "】数据转换错误：" + ex.Message;
                }
            });
            return result;
        }
        //通过点位标识写入设备数据
        public static async Task<Result> PlcWriteByTag(SqlSugarScope dbcontext, string PtTag, string value, string id)
        {         
            // Writes a value to the device point whose PtTag matches. It loads all PlcPoint rows
            // from the database and searches them in memory, so the first match wins. The result
            // starts as a failure with code 400, which is kept when the point or its channel is
            // not found. Code 200 means the device accepted the write; 404 means the device
            // refused it, or parsing or the write threw. The channel is found in
            // BaseDataLib.ListPlc by the point's DevId, and result.data carries the point with
            // PtRealVal set to the requested text.
            PlcPoint thispt = new PlcPoint();
            Result resultdata = new Result()
            {
                Id = id,
                Success = false,
                code = "400",
                data = thispt.ToJsonString()
            };          
            try
            {
                thispt = dbcontext.Queryable<PlcPoint>().ToList().Find(x => x.PtTag == PtTag);
                if (thispt == null)
                {
                    resultdata.msg = "点位" + PtTag + "写入失败,原因：系统找不到采集点！";
                    return resultdata;
                }
                thispt.PtRealVal = value;
                resultdata.data = thispt.ToJsonString();
                PlcList thisPlc = BaseDataLib.ListPlc.Find(x => x.Id == thispt.DevId);
                if (thisPlc == null)
                {
                    resultdata.msg = "点位" + PtTag + "写入失败,原因：系统找不到对应的采集通道！";
                    return resultdata;
                }
                string address = thispt.AddressStart.ToString();
                OperateResult result = null;
                // The value is parsed as the type named by PtDataType, so text such as "abc" for
                // an int throws and ends in the 404 branch. A PtDataType not listed here leaves
                // result null, and the IsSuccess check then throws into the same branch.
                switch (thispt.PtDataType)
                {
                    case "int":
                        result = await thisPlc.readWriteNet.WriteAsync(address, int.Parse(value));
                        break;
                    case "short":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToInt16(value));
                        break;
                    case "long":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToInt64(value));
                        break;
                    case "uint":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToUInt32(value));
                        break;
                    case "ulong":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToUInt64(value));
                        break;
                    case "ushort":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToUInt16(value));
                        break;
                    case "float":
                        result = await thisPlc.readWriteNet.WriteAsync(address, float.Parse(value));
                        break;
                    case "double":
                        result = await thisPlc.readWriteNet.WriteAsync(address, double.Parse(value));
                        break;
                    case "string":                       
                            // Strings are written with a length of 10 and UTF-8, the same length
                            // and encoding ReadSinglePointAsync reads with.
                            result = await thisPlc.readWriteNet.WriteAsync(address, value, 10, Encoding.UTF8);
                        break;
                    case "bool":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToBoolean(value));
                        break;
                    case "bit":
                        // Sets one bit by read-modify-write at AddressStart. BitArrIndex swaps the
                        // two bytes of the word: BitStart 3 gives byte 1, bit 3, and BitStart 12
                        // gives byte 0, bit 4. In the content written back, only the changed byte
                        // differs from what was read.
                        string realAddress = thispt.AddressStart.ToString();
                        int BitArrIndex = Math.Abs(thispt.BitStart / 8 - 1);
                        int BitIndex = thispt.BitStart % 8;
                        bool realVal = Convert.ToBoolean(value);

                        OperateResult<byte[]> oper = thisPlc.readWriteNet.Read(realAddress, 1);
                        oper.Content[BitArrIndex] = SetbitValue(oper.Content[BitArrIndex], BitIndex, realVal);
                        result = await thisPlc.readWriteNet.WriteAsync(realAddress, oper.Content);
                        break;
                }
                if (result.IsSuccess)
                {
                    resultdata.Success = true;
                    resultdata.code = "200";
                    resultdata.msg = "点位" + PtTag + "写入成功！";                   
                    return resultdata;
                }
                else
                {
                    resultdata.code = "404";
                    resultdata.msg = "点位" + PtTag + "写入失败,原因：" + result.Message;                   
                    return resultdata;
                }
            }
            catch (Exception err)
            {
                resultdata.code = "404";
                resultdata.msg = "点位" + PtTag + "写入失败,原因：" + err.Message;
                return resultdata;
            }            
        }

        //写入plc数据
        public static async Task<string> PlcWrite(PlcList thisPlc,string address, string PtDataType, string value)
        {
            // Writes the value at a raw address and returns a JSON object: code 200 on success, or
            // 404 with a message on any failure, including parse errors and a missing client. For
            // "bit", the address must have the form "register.bit"; for example, "100.9" becomes
            // register "100", byte 0 and bit 1, under the same byte mapping as PlcWriteByTag.
            try
            {
                OperateResult result = null;
                switch (PtDataType)
                {
                    case "int":
                        result = await thisPlc.readWriteNet.WriteAsync(address, int.Parse(value));
                        break;
                    case "short":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToInt16(value));
                        break;
                    case "long":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToInt64(value));
                        break;
                    case "uint":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToUInt32(value));
                        break;
                    case "ulong":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToUInt64(value));
                        break;
                    case "ushort":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToUInt16(value));
                        break;
                    case "float":
                        result = await thisPlc.readWriteNet.WriteAsync(address, float.Parse(value));
                        break;
                    case "double":
                        result = await thisPlc.readWriteNet.WriteAsync(address, double.Parse(value));
                        break;
                    case "string":
                            result = await thisPlc.readWriteNet.WriteAsync(address, value, 10, Encoding.UTF8);
                        break;
                    case "bool":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToBoolean(value));
                        break;
                    case "bit":
                        string[] a_address = address.Split('.');
                        // An address with anything other than exactly one dot, such as "100" or
                        // "100.2.1", returns a 404 address error without touching the device.
                        if (a_address.Length != 2)
                        {
                            var data = new
                            {
                                code = 404,
                                msg = "寄存器地址：" + address + " 客户端写入 " + PtDataType + " 类型的值 " + value + " 失败。失败原因：地址错误！"
                            };
                            return data.ToJsonString();
                        }
                        string realAddress = a_address[0];
                        int BitStart = Convert.ToInt32(a_address[1]);
                        int BitArrIndex = Math.Abs(BitStart / 8 - 1);
                        int BitIndex = BitStart % 8;
                        bool realVal = Convert.ToBoolean(value);

                        // Reads a length of 1 at the register, changes one bit in the returned
                        // bytes and writes all of them back; any exception along the way ends in
                        // the catch with code 404.
                        OperateResult<byte[]> oper = thisPlc.readWriteNet.Read(realAddress, 1);
                        oper.Content[BitArrIndex] = SetbitValue(oper.Content[BitArrIndex], BitIndex, realVal);
                        result = await thisPlc.readWriteNet.WriteAsync(realAddress, oper.Content);
                        break;
                }
                if (result.IsSuccess)
                {                                      
                    var data = new
                    {
                        code = 200,
                        msg = "寄存器地址：" + address + " 客户端写入 " + PtDataType + " 类型的值 " + value + " 成功"
                    };
                    return data.ToJsonString();
                }              
                else
                {
                    var data = new
                    {
                        code = 404,
                        msg = "寄存器地址：" + address + " 客户端写入 " + PtDataType + " 类型的值 " + value + " 失败。失败原因：" + result.Message
                    };
                    return data.ToJsonString();                  
                }               
            }
            catch (Exception err)
            {
                var data = new
                {
                    code = 404,
                    msg = err.Message
                };
                return data.ToJsonString();                               
            }
        }
        /// <summary>
        /// Returns data with the bit at index (0 is the least significant, 7 the most) set or
        /// cleared. After index++, bitwise is 1 for index 0 and 2 &lt;&lt; (index - 2) otherwise,
        /// which equals 1 shifted left by the original index: index 0 gives 1, index 3 gives 8 and
        /// index 7 gives 128. An index outside 0 to 7 throws ArgumentOutOfRangeException.
        /// </summary>
        public static byte SetbitValue(byte data, int index, bool flag)
        {
            index++;
            if (index > 8 || index < 1) throw new ArgumentOutOfRangeException();
            int bitwise = (index < 2) ? index : 2 << index - 2;
            return flag == true ? (byte)(data | bitwise) : (byte)(data & ~bitwise);
        }
    }
}
