/*
 * Connects Modbus channels, reads their registers into point values and writes values back, using
 * HslCommunication clients for Modbus TCP and Modbus RTU over a serial port. A connect method
 * parses the channel's PlcInfo JSON, opens a client and stores it in both PlcClient and
 * readWriteNet. SetStates then copies the state and client into the shared BaseDataLib.ListPlc, to
 * every channel on the same port when the channel is RTU. ReadData and the read and write methods
 * work only after a connect has set readWriteNet. ReadData reads the channel's message blocks from
 * BaseDataLib.ListMsg into one byte buffer and decodes each point of BaseDataLib.ListPoint from it
 * through ReadMultiPoint.
 */
using HslCommunication;
using HslCommunication.ModBus;
using QuaroZo;
using Newtonsoft.Json.Linq;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using HslCommunication.Core;

namespace QuaviRix
{
    /// <summary>
    /// Keeps no state of its own: all shared state lives in BaseDataLib lists and on the PlcList
    /// objects passed in. Only ReadSinglePointAsync needs an instance.
    /// </summary>
    public class ModbusDataLib
    {
        public ModbusDataLib()
        {

        }
        /// <summary>
        /// 根据从通道表中获取的对象集合循环连接各个采集通道
        /// </summary>
        /// <param name="thisPlc"></param>
        /// <returns></returns>
        public static async Task<Result> ConnectionModbusTcpNet(PlcList thisPlc)
        {
            Result result = new Result();
            try
            {
                // Missing keys convert to defaults rather than failing: Port becomes 0,
                // StartWithZero false and IP an empty string. Invalid JSON throws into the catch
                // below and is reported as a failed connection.
                JObject info = JObject.Parse(thisPlc.PlcInfo); //需要转换成Json类型的数据
                string StationNum = Convert.ToString(info["StationNum"]);
                byte station;
                // The station must parse as a byte, 0 to 255: "1" passes, while "256" or "" fails
                // without any connect attempt.
                if (byte.TryParse(StationNum, out station))//强制类型转换
                {
                    //实例化类赋值
                    string IP = Convert.ToString(info["IP"]);
                    int Port = Convert.ToInt32(info["Port"]);
                    bool StartWithZero = Convert.ToBoolean(info["StartWithZero"]);
                    string DataFormat = thisPlc.DataFormat;
                    ModbusTcpNet thisTcpClient = new ModbusTcpNet(IP, Port, station);
                    thisTcpClient.AddressStartWithZero = StartWithZero;//设置地址基准0对应地址0
                    thisTcpClient.DataFormat = BaseDataLib.GetDataFormat(DataFormat);
                    var connection = await thisTcpClient.ConnectServerAsync();
                    if (connection.IsSuccess)
                    {
                        // PlcClient and readWriteNet hold the same object. CloseChannel closes
                        // through PlcClient, and every read and write goes through readWriteNet.
                        thisTcpClient.SetPersistentConnection(); //长连接
                        thisPlc.PlcClient = thisTcpClient;
                        thisPlc.readWriteNet = thisTcpClient;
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
            // A failed attempt clears both client fields and sets States to 0, so
            // ReadSinglePointAsync sees a null readWriteNet and returns an empty string.
            if(!result.Success)
            {
                thisPlc.PlcClient = null;
                thisPlc.readWriteNet = null;
                thisPlc.States = 0;
            }
            // Runs after success and after failure, so ListPlc always mirrors the outcome of this
            // attempt.
            SetStates(thisPlc);
            return result;
        }
        public static Result ConnectionModbusComNet(PlcList thisPlc)
        {
            Result result = new Result();
            // These parses run before the try, so bad JSON or a station that is not a byte throws
            // to the caller. In that case thisPlc is left unchanged and SetStates does not run.
            JObject info = JObject.Parse(thisPlc.PlcInfo); //需要转换成Json类型的数据
            string StationNum = Convert.ToString(info["StationNum"]);
            string PortName = Convert.ToString(info["PortName"]);
            int BaudRate = Convert.ToInt32(info["BaudRate"]);
            int DataBits = Convert.ToInt32(info["DataBits"]);
            int StopBits = Convert.ToInt32(info["StopBits"]);
            int Parity = Convert.ToInt32(info["Parity"]);
            bool StartWithZero = Convert.ToBoolean(info["StartWithZero"]);
            string DataFormat = thisPlc.DataFormat;
            ModbusRtu client = new ModbusRtu(byte.Parse(StationNum));
            client.AddressStartWithZero = StartWithZero;//设置地址基准0对应地址0
            client.IsClearCacheBeforeRead = false;
            client.IsStringReverse = false;
            client.DataFormat = BaseDataLib.GetDataFormat(DataFormat);
            try
            {
                client.SerialPortInni(sp =>
                {
                    sp.PortName = PortName; //串口名
                    sp.BaudRate = BaudRate; //波特率
                    sp.DataBits = DataBits; //数据位大小
                    // Any value other than 0 or 1 maps to Two, not only 2.
                    sp.StopBits = StopBits == 0 ? System.IO.Ports.StopBits.None : (StopBits == 1 ? System.IO.Ports.StopBits.One : System.IO.Ports.StopBits.Two);//停止位为0，实际串口对象StopBits属性设置值为StopBits.None,为1则表示为System.IO.Ports.StopBits.One，为2则表示为System.IO.Ports.StopBits.Two
                    // As with the stop bits, any value other than 0 or 1, for example 3, gives
                    // Even.
                    sp.Parity = Parity == 0 ? System.IO.Ports.Parity.None : (Parity == 1 ? System.IO.Ports.Parity.Odd : System.IO.Ports.Parity.Even);//校验位，为0时表示无，为1表示奇校验，为2表示偶校验
                });
                client.RtsEnable = true;
                // If Open throws, the catch reports the port name with the error, and the block
                // after it clears the client fields.
                client.Open();
                thisPlc.States = 1;
                thisPlc.PlcClient = client;
                thisPlc.readWriteNet = client;
                result.Success = true;
                result.msg = "串行端口" + PortName + "：打开成功！";
                result.data = thisPlc.ToJsonString();
            }
            catch (Exception err)
            {
                result.Success = false;
                result.msg = "串行端口" + PortName + "：打开失败:" + err.Message;
            }
            if (!result.Success)
            {
                thisPlc.PlcClient = null;
                thisPlc.readWriteNet = null;
                thisPlc.States = 0;
            }
            SetStates(thisPlc);
            return result;
        }
        /// <summary>
        /// 关闭单个客户端连接
        /// </summary>
        /// <param name="thisPlc"></param>
        /// <returns></returns>
        public static Result CloseChannel(PlcList thisPlc)
        {
            Result result = new Result();
            try
            {
                // States is set to 0 before closing. If PlcClient is null or has no ConnectClose,
                // the dynamic call throws and the catch reports failure. thisPlc then keeps States
                // 0, but SetStates is skipped, so ListPlc keeps its old state and client. For an
                // RTU channel, a successful close clears the client on every channel of that port.
                thisPlc.States = 0;
                ((dynamic)thisPlc.PlcClient).ConnectClose();//关闭对象连接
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
        /// The address prefix, such as "s=2;", that sends a request to this channel's own station:
        /// RTU channels on one serial port share one client. Other channels need none.
        /// </summary>
        private static string Station(PlcList thisPlc)
        {
            // With StationNum 2 in PlcInfo this gives "s=2;", so a read of "100" is sent as
            // "s=2;100". A TCP channel keeps its plain address.
            return thisPlc.PlcType == "ModBus-RTU" ? "s=" + Convert.ToString(JObject.Parse(thisPlc.PlcInfo)["StationNum"]) + ";" : "";
        }
        /// <summary>
        /// The value read as text, or an empty string when the read failed.
        /// </summary>
        internal static string ReadText<T>(OperateResult<T> read)
        {
            return read.IsSuccess ? read.Content.ToString() : "";
        }
        private static void SetStates(PlcList thisPlc)
        {
            try
            {
                // Several RTU stations can share one serial port, so every channel with the same
                // PortName takes this channel's state and client. Opening or closing one of them
                // changes them all. Each request names its channel's station (see Station).
                if(thisPlc.PlcType== "ModBus-RTU")//为串口的时候
                {
                    JObject jObject = JObject.Parse(thisPlc.PlcInfo); //需要转换成Json类型的数据
                    string PortName = Convert.ToString(jObject["PortName"]);
                    BaseDataLib.ListPlc.ForEach(item =>
                    {
                        JObject info = JObject.Parse(item.PlcInfo); //需要转换成Json类型的数据
                        string portName = Convert.ToString(info["PortName"]);
                        if(portName==PortName)
                        {
                            // Entries are written at IndexID - 1, so each channel's IndexID must
                            // be its 1-based position in ListPlc. An index outside the list
                            // throws, and the empty catch drops it, so the remaining items are not
                            // updated.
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
            {

            }
        }

        /// <summary>
        /// 按照不同的数据类型来读取数据
        /// </summary>
        /// <param name="Address">点位地址</param>
        /// <param name="PtDataType">点位的数据类型</param>
        /// <returns></returns>
        public async Task<string> ReadSinglePointAsync(PlcList thisPlc, string Address, string PtDataType)
        {
            string result = "";
            // Returns an empty string when there is no open client, the read fails or the type
            // name is unknown.
            if (thisPlc.readWriteNet != null)
            {
                // The station prefix is added once here, before the type decides which typed read
                // to use.
                Address = Station(thisPlc) + Address;
                switch (PtDataType)
                {
                    case "int":
                        result = ReadText(await thisPlc.readWriteNet.ReadInt32Async(Address));
                        break;
                    case "short":
                        result = ReadText(await thisPlc.readWriteNet.ReadInt16Async(Address));
                        break;
                    case "long":
                        result = ReadText(await thisPlc.readWriteNet.ReadInt64Async(Address));
                        break;
                    case "uint":
                        result = ReadText(await thisPlc.readWriteNet.ReadUInt32Async(Address));
                        break;
                    case "ulong":
                        result = ReadText(await thisPlc.readWriteNet.ReadUInt64Async(Address));
                        break;
                    case "ushort":
                        result = ReadText(await thisPlc.readWriteNet.ReadUInt16Async(Address));
                        break;
                    case "float":
                        result = ReadText(await thisPlc.readWriteNet.ReadFloatAsync(Address));
                        break;
                    case "double":
                        result = ReadText(await thisPlc.readWriteNet.ReadDoubleAsync(Address));
                        break;
                    case "string":
                        // Reads a fixed length of 10 with UTF-8 and removes NUL characters, so
                        // text shorter than the stored length comes back without its zero padding.
                        result = ReadText(await thisPlc.readWriteNet.ReadStringAsync(Address, 10, System.Text.Encoding.UTF8)).Replace("\0", "");//存储IP地址等字符串
                        break;
                    case "bool":
                        result = ReadText(await thisPlc.readWriteNet.ReadBoolAsync(Address));
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// 按照不同的数据类型解析数据
        /// </summary>
        /// <param name="databyte">之前读取的byte数组对象</param>
        /// <param name="thisPlc">对象集合</param>
        /// <param name="pt"></param>
        /// <returns></returns>
        public static string ReadMultiPoint(byte[] databyte, PlcList thisPlc, PlcPoint pt)
        {
            // The channel's DataFormat string must match a member name of HslCommunication's
            // DataFormat enum, otherwise Enum.Parse throws. In ReadData that is caught and
            // reported as a conversion error.
            DataFormat format = (DataFormat)Enum.Parse(typeof(DataFormat), thisPlc.DataFormat);//数据格式
            string value = "";
            // MsgStart is a 1-based register index into the combined buffer that ReadData builds,
            // and each register is two bytes: register 3 starts at byte offset 4.
            int MsgStart = (pt.MsgStart - 1) * 2;
            switch (pt.PtDataType)
            {
                case "int":
                    value = (IntLib.GetIntFromByteArray(databyte, MsgStart, format)).ToString();
                    break;
                case "short":
                    value = (ShortLib.GetShortFromByteArray(databyte, MsgStart, format)).ToString();
                    break;
                case "long":
                    value = LongLib.GetLongFromByteArray(databyte, MsgStart, format).ToString();
                    break;
                case "uint":
                    value = UIntLib.GetUIntFromByteArray(databyte, MsgStart, format).ToString();
                    break;
                case "ulong":
                    value = (ULongLib.GetULongFromByteArray(databyte, MsgStart, format)).ToString();
                    break;
                case "ushort":
                    value = (UShortLib.GetUShortFromByteArray(databyte, MsgStart, format)).ToString();
                    break;
                case "float":
                    value = (FloatLib.GetFloatFromByteArray(databyte, MsgStart, format)).ToString();
                    break;
                case "double":
                    value = (DoubleLib.GetDoubleFromByteArray(databyte, MsgStart, format)).ToString();
                    break;
                case "string":
                    // The length passed is the point's address span: AddressStart 100 and
                    // AddressEnd 104 pass 5.
                    value = StringLib.GetStringFromByteArrayByEncoding(databyte, MsgStart, pt.AddressEnd - pt.AddressStart + 1, System.Text.Encoding.UTF8);//存储IP地址等字符串
                    break;
                case "bool":
                    // Bool points are not taken from the buffer. Each one is a separate device
                    // request at AddressStart with the station prefix, and a failed read gives an
                    // empty string.
                    value = ReadText(thisPlc.readWriteNet.ReadBool(Station(thisPlc) + pt.AddressStart.ToString()));
                    break;
                case "bit":
                    // The bit container size comes from the register span: MsgStart 5 and MsgEnd 6
                    // give 2 registers, so 4 bytes. The byte is chosen by BitStart / 8 and the bit
                    // within it by BitEnd % 8, so BitStart 9 and BitEnd 9 select byte 1, bit 1.
                    int ByteCount = (pt.MsgEnd - pt.MsgStart + 1) * 2;
                    int BitArrIndex = pt.BitStart / 8;
                    int BitIndex = pt.BitEnd % 8;
                    // Only containers of 2, 4 or 8 bytes are decoded. Any other span, and any
                    // unknown PtDataType, returns an empty string.
                    switch (ByteCount)
                    {
                        case 2:
                        {
                            byte[] a2byte = ByteArrayLib.Get2BytesFromByteArray(databyte, MsgStart, format);
                            value = BitLib.GetBitFromByte(a2byte[BitArrIndex], BitIndex).ToString();
                            break;
                        }
                        case 4:
                        {
                            byte[] a4byte = ByteArrayLib.Get4BytesFromByteArray(databyte, MsgStart, format);
                            value = BitLib.GetBitFromByte(a4byte[BitArrIndex], BitIndex).ToString();
                            break;
                        }
                        case 8:
                        {
                            byte[] a8byte = ByteArrayLib.Get8BytesFromByteArray(databyte, MsgStart, format);
                            value = BitLib.GetBitFromByte(a8byte[BitArrIndex], BitIndex).ToString();
                            break;
                        }
                    }
                    break;
            }
            return value;
        }
        /// <summary>
        /// 开始解析采集数据
        /// </summary>
        /// <param name="thisPlc"></param>
        /// <returns></returns>
        public static async Task<Result> ReadData(PlcList thisPlc, DateTime dt,bool IsRedisStore, Action<PlcList, PlcPoint, DateTime,bool> action = null)
        {
            Result result = new Result();
            await Task.Run(() =>
            {
                try
                {
                    // startIndex is converted to an int for ordering, so blocks are read in
                    // ascending register order, not in string order.
                    var SameIdData = BaseDataLib.ListMsg.Where(x => x.Id == thisPlc.Id).OrderBy(x => Convert.ToInt32(x.startIndex)).ToList();//获取相同的报文集合  
                    int MsgSumCount = SameIdData.Sum(x => x.LenMsg);//获取相同报文的总数
                    // Each register is two bytes: blocks with LenMsg 10 and 20 give a 60-byte
                    // buffer.
                    byte[] bytes = new byte[MsgSumCount * 2];
                    int Count = 0;
                    string station = Station(thisPlc);
                    foreach (var item in SameIdData)
                    {
                        // Reads run synchronously inside Task.Run, one request per block. The
                        // station prefix is put in front of the block's start address.
                        var res = thisPlc.readWriteNet.Read(station + item.startIndex, (ushort)item.LenMsg);
                        if (res.IsSuccess)
                        {
                            // Each block is copied at the running offset, so the buffer joins the
                            // blocks in order. Point MsgStart values index this buffer, not device
                            // addresses.
                            res.Content.CopyTo(bytes, Count);
                            Count += res.Content.Length;
                            // Each successful block read puts RetryLink for this channel back to 1
                            // in ListPlc.
                            if (BaseDataLib.ListPlc[thisPlc.IndexID - 1].RetryLink != 1)
                            {
                                BaseDataLib.ListPlc[thisPlc.IndexID - 1].RetryLink = 1;
                            }
                        }
                        else
                        {
                            result.Success = false;
                            result.msg = "通道(" + thisPlc.PlcName + ")读取错误：" + res.ToMessageShowString();
                            // Leaves the lambda at the first failed block. The remaining blocks
                            // are skipped, and no point values are updated in this cycle.
                            return;
                        }
                    }
                    // Points are decoded in list order. An exception from one point, such as a
                    // buffer offset out of range, stops the loop, so later points keep their old
                    // values.
                    List<PlcPoint> ThisPointData = BaseDataLib.ListPoint.Where(t => t.DevId == thisPlc.Id).ToList();//获取对应采集点
                    for (int k = 0; k < ThisPointData.Count; k++)
                    {
                        var pt = ThisPointData[k];
                        string data = ModbusDataLib.ReadMultiPoint(bytes, thisPlc, pt);
                        pt.PtVal = data;//赋实时值
                        // Called, when given, once per point, after PtVal holds the new value.
                        action?.Invoke(thisPlc, pt, dt,IsRedisStore);
                    }
                    result.Success = true;
                    result.msg = "通道【" + thisPlc.PlcName + "】生成成功！";
                }
                catch (Exception err)
                {
                    result.Success = false;
                    result.msg = "通道【" + thisPlc.PlcName + "】数据转换错误：" + err.Message;
                }
            });
            return result;
        }
      

    /// <summary>
    /// 通过数据库的DBContext上下文写入值
    /// </summary>
    /// <param name="dbcontext">数据的上下文</param>
    /// <param name="PtTag">点位标签</param>
    /// <param name="value">写入值</param>
    /// <param name="id">流id</param>
    /// <returns></returns>
    public static async Task<Result> PlcWriteByTag(SqlSugarScope dbcontext, string PtTag,string value, string id)
        {
            // Until a point is found, the reply carries code 400 and the JSON of an empty point.
            PlcPoint thispt = new PlcPoint();
            Result resultdata = new Result
            {
                Id = id,
                Success = false,
                code = "400",
                data = thispt.ToJsonString()
            };
            try
            {
                // Loads the whole PlcPoint table and takes the first point whose PtTag matches,
                // comparing in memory.
                thispt = dbcontext.Queryable<PlcPoint>().ToList().Find(x => x.PtTag == PtTag);//获取与地址匹配的采集点
                if (thispt == null)
                {
                    resultdata.msg = "点位" + PtTag + "写入失败,原因：系统找不到采集点！";
                    return resultdata;
                }
                // PtRealVal is set on this loaded copy before any write, so the reply data shows
                // the requested value even when the write later fails.
                thispt.PtRealVal = value;
                resultdata.data = thispt.ToJsonString();
                // The channel comes from the in-memory ListPlc, so it has a client only after a
                // successful connect.
                PlcList thisPlc = BaseDataLib.ListPlc.Find(x => x.Id == thispt.DevId);//获取通道
                if (thisPlc == null)
                {
                    resultdata.msg = "点位" + PtTag + "写入失败,原因：系统找不到对应的采集通道！";
                    return resultdata;
                }
                // An unknown PtDataType leaves result null, so the IsSuccess check throws. A null
                // readWriteNet or unparsable value text also throws. In each case the catch
                // answers with code 404.
                OperateResult result = null;
                var address = Station(thisPlc) + thispt.AddressStart.ToString();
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
                        result = await thisPlc.readWriteNet.WriteAsync(address, value, 10, System.Text.Encoding.UTF8);
                        break;
                    case "bool":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToBoolean(value));
                        break;
                    case "bit":
                        // Picks the byte of the register from BitStart. For BitStart 3: 3 / 8 = 0,
                        // 0 - 1 = -1, so byte 1, bit 3. For BitStart 12: 12 / 8 = 1, 1 - 1 = 0, so
                        // byte 0, bit 4.
                        int BitArrIndex = Math.Abs(thispt.BitStart / 8-1);
                        int BitIndex = thispt.BitStart % 8;
                        bool realVal = Convert.ToBoolean(value);
                        // Reads one register, two bytes, changes a single bit and writes both
                        // bytes back, so the other bits keep the values just read. A failed read
                        // leaves Content null, and indexing it throws into the catch.
                        var read = thisPlc.readWriteNet.Read(address, 1);
                        read.Content[BitArrIndex]=SetbitValue(read.Content[BitArrIndex], BitIndex, realVal);
                        result = await thisPlc.readWriteNet.WriteAsync(address, read.Content);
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
                    // Code 404 covers both device errors and exceptions. Code 400 is returned only
                    // when the point or the channel is not found.
                    resultdata.code = "404";
                    resultdata.msg = "点位" + PtTag + "写入失败,原因：" + result.Message;
                    return resultdata;
                }
            }
            catch (Exception ex)
            {
                resultdata.code = "404";
                resultdata.msg = "点位" + PtTag + "写入失败,原因：" + ex.Message;
                return resultdata;
            }
        }
        /// <summary>
        /// 按照数据类型写入值
        /// </summary>
        /// <param name="thisPlc">对象集合</param>
        /// <param name="address">寄存器地址</param>
        /// <param name="PtDataType">点位类型</param>
        /// <param name="value">值</param>
        /// <returns></returns>
        public static async Task<string> PlcWrite(PlcList thisPlc, string address,string PtDataType,string value)
        {
            try
            {
                // The prefix is added before the switch, so the bit case splits an address such as
                // "s=2;100.3".
                address = Station(thisPlc) + address;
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
                        result = await thisPlc.readWriteNet.WriteAsync(address, value, 10, System.Text.Encoding.UTF8);
                        break;
                    case "bool":
                        result = await thisPlc.readWriteNet.WriteAsync(address, Convert.ToBoolean(value));
                        break;
                    case "bit":
                        // "s=2;100.3" splits into "s=2;100" and "3". An address without a dot, or
                        // with more than one, returns code 404 without touching the device.
                        string[] a_address = address.Split('.');//直接按.地址前面的寄存器地址，后面就是bit位
                        if (a_address.Length != 2)
                        {
                            var data4 = new
                            {
                                code = 404,
                                msg = "寄存器地址：" + address + " 客户端写入 " + PtDataType + " 类型的值 " + value + " 失败。失败原因：地址错误！"
                            };
                            return data4.ToJsonString();
                        }
                        string realAddress = a_address[0];
                        int BitStart = Convert.ToInt32(a_address[1]);
                        // Same byte choice as PlcWriteByTag: BitStart 3 gives byte 1, bit 3, and
                        // BitStart 12 gives byte 0, bit 4.
                        int BitArrIndex = Math.Abs(BitStart / 8 - 1);
                        int BitIndex = BitStart % 8;
                        bool realVal = Convert.ToBoolean(value);
                        var read = thisPlc.readWriteNet.Read(realAddress, 1);
                        read.Content[BitArrIndex] = SetbitValue(read.Content[BitArrIndex], BitIndex, realVal);
                        result = await thisPlc.readWriteNet.WriteAsync(realAddress, read.Content);
                        break;
                }
                if (result.IsSuccess)
                {
                    var data = new
                    {
                        code = 200,
                        msg = "寄存器地址：" + address + " 客户端写入 " + PtDataType + " 类型的值 " + value + " 成功"
                    };
                    // Replies are JSON text of an anonymous object with code and msg, not a Result
                    // as in PlcWriteByTag.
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
            catch (Exception ex)
            {
                // An exception, including a parse error in the value or a null result from an
                // unknown type, returns code 404 with only the exception message.
                var data = new
                {
                    code = 404,
                    msg = ex.Message
                };
                return data.ToJsonString();
            }
        }
        /// <summary>
        /// Sets or clears bit index, counted from 0 at the least significant bit, in data and
        /// returns the new byte. An index outside 0 to 7 throws ArgumentOutOfRangeException.
        /// </summary>
        public static byte SetbitValue(byte data, int index, bool flag)
        {
            index += 1;
            if (index > 8 || index < 1) throw new ArgumentOutOfRangeException();
            // After the increment, index 0 becomes 1 and gives mask 1, and index 3 becomes 4 and
            // gives 2 << 2 = 8. So the mask equals 1 << index as originally passed.
            var val = index < 2 ? index : (2 << (index - 2));
            return flag ? (byte)(data | val) : (byte)(data & ~val);
        }

    }
}
