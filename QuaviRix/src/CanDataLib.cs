/*
 * Wraps a native CAN adapter library (controlcan.dll) through P/Invoke and uses it to open, close,
 * read and write CAN channels described by PlcList records. Each public method parses the
 * channel's PlcInfo JSON for DevType, DevIndex and CanIndex, which select the device and channel
 * in every native call. ConnectChannel opens, configures and starts the channel that ReadData and
 * PlcWriteByGroup later read from and write to, and CloseChannel clears, resets and closes it.
 * ReadData decodes received frames into the PlcPoint entries whose PtGroup equals the frame ID,
 * while PlcWriteByGroup packs a group's points into one 8-byte frame. Each method catches
 * exceptions from its work and reports them through a Result, and the connect and close paths
 * mirror state into the States field of the matching BaseDataLib.ListPlc entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using QuaroZo;
using HslCommunication;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaviRix
{
  public  class CanDataLib
    {
        //CAN TCP设置指令类
        public enum TCPTYPE:int
        {
            TCP_CLIENT = 0,
            TCP_SERVER = 1
        }

        public enum CMD:int
        {
            CMD_DESIP = 0,
            CMD_DESPORT = 1,
            CMD_CHGDESIPANDPORT = 2,
            CMD_SRCPORT = 2,
            CMD_TCP_TYPE = 4

        }

        public enum DataDevType : int
        {
            VCI_PCI5121 = 1,
            VCI_PCI9810 = 2,
            VCI_USBCAN1 = 3,
            VCI_USBCAN2 = 4,
            VCI_PCI9820 = 5,
            VCI_CAN232 = 6,
            VCI_PCI5110 = 7,
            VCI_CANLITE = 8,
            VCI_ISA9620 = 9,
            VCI_ISA5420 = 10,
            VCI_PC104CAN = 11,
            VCI_CANETE = 12,
            VCI_DNP9810 = 13,
            VCI_PCI9840 = 14,
            VCI_PCI9820I = 16,
            VCI_CANET_TCP = 17,
            VCI_PEC_9920 = 18,
            VCI_PCIE_9220 = 18,//分体适配器
            VCI_PCI_5010_U = 19,
            VCI_USBCAN_E_U = 20,
            VCI_USBCAN_2E_U = 21,
            VCI_PCI_5020_U = 22,
            VCI_EG20T_CAN = 23,
            VCI_PCIE_9221 = 24,
            VCI_CANWIFI_TCP = 25,
            VCI_CANWIFI_UDP = 26,
            VCI_PCIe_9120I = 27,
            VCI_PCIe_9110I = 28,
            VCI_PCIe_9140I = 29,
            VCI_USBCAN_4E_U = 31,
            VCI_CANDTU = 32,
            VCI_USBCAN_8E_U = 34,
            VCI_CANDTU_NET = 36
        }

     
        //设备类与报文结构体
        public struct Device
        {
            /// <summary>
            /// Every extern returns a native status as a uint and takes DeviceType and DeviceInd,
            /// with channel-level calls adding CANInd: the three numbers the methods below read
            /// from PlcInfo.
            /// </summary>
            [DllImport("controlcan.dll")]
            public static extern uint VCI_OpenDevice(uint DeviceType, uint DeviceInd, uint Reserved);  //打开设备
            [DllImport("controlcan.dll")]
            public static extern uint VCI_CloseDevice(uint DeviceType, uint DeviceInd);
            [DllImport("controlcan.dll")]
            public static extern uint VCI_InitCAN(
                uint DeviceType, uint DeviceInd, uint CANInd, ref VCI_INIT_CONFIG pInitConfig);
            [DllImport("controlcan.dll")]
            public static extern uint VCI_ReadBoardInfo(uint DeviceType, uint DeviceInd, ref VCI_BOARD_INFO pInfo);
            [DllImport("controlcan.dll")]
            public static extern uint VCI_ReadErrInfo(uint DeviceType, uint DeviceInd, uint CANInd, ref VCI_ERR_INFO pErrInfo);
            [DllImport("controlcan.dll")]
            public static extern uint VCI_ReadCANStatus(uint DeviceType, uint DeviceInd, uint CANInd, ref VCI_CAN_STATUS pCANStatus);
            [DllImport("controlcan.dll")]
            public static extern uint VCI_GetReference(uint DeviceType, uint DeviceInd, uint CANInd, uint RefType, ref byte pData);
            [DllImport("controlcan.dll")]
            public static extern uint VCI_SetReference(uint DeviceType, uint DeviceInd, uint CANInd, uint RefType, ref byte pData);
            /// <summary>
            /// This overload takes an unmanaged pointer instead of a ref byte; ConnectChannel uses
            /// it to hand over a 4-byte integer that it allocates and frees around the call.
            /// </summary>
            [DllImport("ControlCAN.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern UInt32 VCI_SetReference(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd, UInt32 RefType, IntPtr pData);
            [DllImport("controlcan.dll")]
            public static extern UInt32 VCI_GetReceiveNum(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);
            [DllImport("controlcan.dll")]
            public static extern UInt32 VCI_ClearBuffer(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);
            [DllImport("controlcan.dll")]
            public static extern uint VCI_StartCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);
            [DllImport("controlcan.dll")]
            public static extern uint VCI_ResetCAN(UInt32 DeviceType, UInt32 DeviceInd, UInt32 CANInd);
            /// <summary>
            /// Takes a managed array of frames that the runtime marshals; Len is how many of them
            /// to send, and PlcWriteByGroup treats a returned 0 as failure.
            /// </summary>
            [DllImport("controlcan.dll")]
            public static extern uint VCI_Transmit(
                uint DeviceType, uint DeviceInd, uint CANInd, VCI_CAN_OBJ[] pSend, uint Len);
            /// <summary>
            /// Fills caller-owned unmanaged memory with up to Len VCI_CAN_OBJ records and returns
            /// how many were written; ReadData allocates that buffer, walks it by struct size and
            /// frees it.
            /// </summary>
            [DllImport("controlcan.dll", CharSet = CharSet.Ansi)]
            public static extern uint VCI_Receive(
                uint DeviceType, uint DeviceInd, uint CANInd, IntPtr pReceive, uint Len, int WaitTime);

        }

        /// <summary>
        /// Pack = 1 lays the fields out with no padding between them, so the arrays must hold
        /// exactly the SizeConst lengths.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CHGDESIPANDPORT
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] szpwd;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] szdesip;
            public int desport;
            /// <summary>
            /// Allocates both arrays at exactly their SizeConst lengths, as ByValArray marshalling
            /// expects; call it before filling or passing the struct.
            /// </summary>
            public void Init()
            {
                szpwd = new Byte[10];
                szdesip = new Byte[20];
            }
        };

        #region"CAN Struct"
        /// <summary>
        /// Filled by VCI_ReadBoardInfo; each byte array is a fixed-length field sized by its
        /// SizeConst.
        /// </summary>
        public struct VCI_BOARD_INFO
        {
            public UInt16 hw_Version;
            public UInt16 fw_Version;
            public UInt16 dr_Version;
            public UInt16 in_Version;
            public UInt16 irq_Num;
            public byte can_Num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] str_Serial_Num;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] str_hw_Type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Reserved;
        }

        /// <summary>
        /// ConnectChannel fills every field but Reserved: AccCode and AccMask from the hex text
        /// CheckCode and MaskCode, Timing0 and Timing1 from the baud table, and Filter and Mode
        /// from integers in PlcInfo.
        /// </summary>
        public struct VCI_INIT_CONFIG
        {
            public UInt32 AccCode;
            public UInt32 AccMask;
            public UInt32 Reserved;
            public byte Filter;
            public byte Timing0;
            public byte Timing1;
            public byte Mode;
        };

        /// <summary>
        /// One CAN frame as the native calls exchange it; ReadData decodes all eight Data bytes
        /// whatever DataLen says, and PlcWriteByGroup always sends DataLen 8.
        /// </summary>
        public struct VCI_CAN_OBJ
        {
            /// <summary>
            /// ReadData compares ID with a point's PtGroup as decimal text, and PlcWriteByGroup
            /// sets it from PtGroup, flagging IDs above 0x7FF as extended.
            /// </summary>
            public uint ID;
            public uint TimeStamp;
            public byte TimeFlag;
            public byte SendType;
            public byte RemoteFlag;//是否是远程帧
            public byte ExternFlag;//是否是扩展帧
            public byte DataLen;
            /// <summary>
            /// Must be exactly 8 bytes when marshalled to native code, which is why PlcWriteByGroup
            /// assigns new byte[8] before filling it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Data;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] Reserved;


        }

        /// <summary>
        /// Filled by VCI_ReadCANStatus; Reserved must be 4 bytes long when marshalled.
        /// </summary>
        public struct VCI_CAN_STATUS
        {
            public byte ErrInterrupt;//中断记录
            public byte regMode;
            public byte regStatus;
            public byte regALCapture;
            public byte regECCapture;
            public byte regEWLimit;
            public byte regRECounter;
            public byte regTECounter;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] Reserved;
        }

        /// <summary>
        /// Filled by VCI_ReadErrInfo for one channel.
        /// </summary>
        public struct VCI_ERR_INFO
        {
            public UInt32 ErrCode;
            public byte Passive_ErrData1;
            public byte Passive_ErrData2;
            public byte Passive_ErrData3;
            public byte ArLost_ErrData;
        }

        public enum DeviceSendType:int { 正常发送 = 0, 单次正常发送 = 1, 自发自收 = 2, 单次自发自收 = 3 };
        public enum DeviceRunMode : int { 正常 = 0, 只听 = 1 };
        public enum DeviceFilteringWay : int { 双滤波 = 0, 单滤波 = 1 };


        public enum REF
        {
            REFERENCE_BAUD = 0x01,
            REFERENCE_SET_TRANSMIT_TIMEOUT = 0x02,
            REFERENCE_ADD_FILTER = 0x03,
            REFERENCE_SET_FILTER = 0x04
        }

        /// <summary>
        /// Native return codes are compared with these values: ConnectChannel treats 0 from
        /// VCI_OpenDevice as failure and requires 1 from VCI_InitCAN and VCI_StartCAN.
        /// </summary>
        public enum  STATUS
        {
            STATUS_OK = 0x01,
            STATUS_ERR = 0X00
        }
        #endregion

        /// <summary>
        /// Reads the channel settings from PlcInfo, opens the device, clears its receive buffer,
        /// passes the baud value to the adapter, then initialises and starts the channel. Each
        /// failing step returns early with Success false and a message naming the channel. The
        /// cached entry is marked connected only after StartCAN succeeds, so States 1 means the
        /// whole sequence passed.
        /// </summary>
        public static Result ConnectChannel(PlcList thisPlc)
        {
            Result result = new Result();
            try
            {
                //总线=波特率,波特率段1,波特率段2
                //CAN总线波特率是靠两个寄存器组控制的：
                //（1）bit timing register 0 
                //（2）bit timing register 1. 
                //数据表据说相当于CAN适配卡的语言，那是我们和卡说话的语言
                string[,] IniReg = new string[17, 4] {{"10","0x1C00E0","0x31","0x1C"},
                                                     {"20","0x1600B3","0x18","0x1C"},
                                                     {"40","0x1C0037","0x87","0xFF"},
                                                     {"50","0x1C002C","0x09","0x1C"},
                                                     {"80","0x60031","0x83","0xFF"},
                                                     {"100","0x160023","0x04","0x1C"},
                                                     {"125","0x1C0011","0x03","0x1C"},
                                                     {"200","0x60013","0x81","0xFA"},
                                                     {"250","0x1C0008","0x01","0x1C"},
                                                     {"400","0x60009","0x1C","0xFA"},
                                                     {"500","0x060007","0x00","0x1c"},
                                                     {"666","0x60005","0x80","0xB6"},
                                                     {"800","0x60004","0x00","0x16"},
                                                     {"1000","0x060003","0x00","0x14"},
                                                     {"33.33","0x60077","0x09","0x6F"},
                                                     {"66.66","0x6003B","0x04","0x6F"},
                                                     {"83.33","0x6002F","0x03","0x6F"}};

                // PlcInfo must be a JSON object with DevType, DevIndex and CanIndex, BaudRate as
                // text such as "250Kbps", CheckCode and MaskCode as hex text, and FilteringWay and
                // RunMode as integers; a malformed value throws and lands in the catch.
                JObject PlcInfo = JObject.Parse(thisPlc.PlcInfo);
                uint DevType = Convert.ToUInt32(PlcInfo["DevType"]);
                uint DevIndex = Convert.ToUInt32(PlcInfo["DevIndex"]);
                uint CanIndex = Convert.ToUInt32(PlcInfo["CanIndex"]);
                string BaudRate = Convert.ToString(PlcInfo["BaudRate"]);
                string CheckCode = Convert.ToString(PlcInfo["CheckCode"]);
                string MaskCode = Convert.ToString(PlcInfo["MaskCode"]);
                int FilteringWay = Convert.ToInt32(PlcInfo["FilteringWay"]);
                int RunMode = Convert.ToInt32(PlcInfo["RunMode"]);
                // VCI_OpenDevice is checked for failure (STATUS_ERR), while InitCAN and StartCAN
                // below are checked for success (STATUS_OK).
                if (Device.VCI_OpenDevice(DevType, DevIndex, 0) == (uint)STATUS.STATUS_ERR)//打开设备USBCAN
                {
                    result.Success = false;
                    result.msg = $"通道【{thisPlc.PlcName}】({thisPlc.PlcTag})打开失败！";
                    return result;
                }
                // Drops any frames already queued on the channel before it is configured.
                Device.VCI_ClearBuffer(DevType, DevIndex, CanIndex);

                int nTmpBaud = 0;//兼容外面版的CAN分析软件的波特率数值
                string strTmp0 = "";
                string strTmp1 = "";
                // Each IniReg row holds a label, a hex value for VCI_SetReference, Timing0 and
                // Timing1. The loop takes the row whose label plus "Kbps" equals BaudRate exactly,
                // so "500Kbps" gives nTmpBaud 0x060007, Timing0 "0x00" and Timing1 "0x1c".
                // IniReg.Length counts all 68 cells, so dividing by 4 walks the 17 rows. When no
                // row matches, nTmpBaud stays 0 and both timing strings stay empty.
                for(int j=0;j<IniReg.Length/4;j++)
                {
                    if(IniReg[j,0]+"Kbps"==BaudRate)
                    {
                        string strBaudRate = IniReg[j, 1];
                        nTmpBaud = Convert.ToInt32(strBaudRate, 16);
                        strTmp0 = IniReg[j, 2];
                        strTmp1 = IniReg[j, 3];
                        break;
                    }
                }

                // The integer reaches the native call through 4 bytes of unmanaged memory, which
                // are freed as soon as the call returns.
                IntPtr pWriteStrBufTmp = Marshal.AllocHGlobal(Marshal.SizeOf(nTmpBaud));
                Marshal.WriteInt32(pWriteStrBufTmp, nTmpBaud);
                Device.VCI_SetReference(DevType, DevIndex, CanIndex, 0, pWriteStrBufTmp);
                Marshal.FreeHGlobal(pWriteStrBufTmp);
             
                VCI_INIT_CONFIG config = new VCI_INIT_CONFIG();
                // Base-16 parsing accepts the text with or without a "0x" prefix, so "FFFFFFFF"
                // and "0xFFFFFFFF" both give 4294967295.
                config.AccCode = Convert.ToUInt32(CheckCode, 16);
                config.AccMask = Convert.ToUInt32(MaskCode, 16);
                config.Timing0 = Convert.ToByte(strTmp0, 16);
                config.Timing1 = Convert.ToByte(strTmp1, 16);
                // Both integers are cast to a byte, so only their low 8 bits reach the adapter.
                config.Filter = (byte)FilteringWay;
                config.Mode = (byte)RunMode;

                //配置CAN
                uint Status = Device.VCI_InitCAN(DevType, DevIndex, CanIndex, ref config);
                if (Status != (uint)STATUS.STATUS_OK)//初始化 can1
                {
                    result.Success = false;
                    result.msg = $"通道【{thisPlc.PlcName}】({thisPlc.PlcTag})初始化CAN失败！";
                    return result;
                }

                //启动CAN
                uint rStatus = Device.VCI_StartCAN(DevType, DevIndex, CanIndex);
                if (rStatus != (uint)STATUS.STATUS_OK)
                {
                    result.Success = false;
                    result.msg = $"通道【{thisPlc.PlcName}】({thisPlc.PlcTag})启动CAN失败！";
                    return result;
                }
                // The state change goes to the cached entry found by Id, not to thisPlc, so a
                // caller holding a different object sees no change. A missing entry is skipped
                // without error.
                PlcList cachedPlc = BaseDataLib.ListPlc.Find(x => x.Id == thisPlc.Id);
                if (cachedPlc != null)
                {
                    cachedPlc.States = 1;
                }
                result.Success = true;
                // Returns the channel record as indented JSON text in data.
                result.data = HslCommunication.HslExtension.ToJsonString(thisPlc, Newtonsoft.Json.Formatting.Indented);
                result.msg = $"通道【{thisPlc.PlcName}】({thisPlc.PlcTag})打开成功！";
            }
            catch (Exception exc)
            {
                // Reached by any exception thrown during connection, such as one from malformed
                // PlcInfo or a bad hex code; the message is appended to the channel text.
                result.Success = false;
                result.msg = $"通道【{thisPlc.PlcName}】({thisPlc.PlcTag})打开失败:" + exc.Message;
            }
            return result;
        }

        /// <summary>
        /// Clears the receive buffer, resets the channel and closes the device, in that order, then
        /// marks the cached entry with States 0. No native return code is inspected here, so
        /// Success only means that no exception occurred.
        /// </summary>
        public static Result CloseChannel(PlcList thisPlc)
        {
            Result result = new Result();
            try
            {
                JObject PlcInfo = JObject.Parse(thisPlc.PlcInfo);
                uint DevType = Convert.ToUInt32(PlcInfo["DevType"]);
                uint DevIndex = Convert.ToUInt32(PlcInfo["DevIndex"]);
                uint CanIndex = Convert.ToUInt32(PlcInfo["CanIndex"]);
                Device.VCI_ClearBuffer(DevType, DevIndex, CanIndex);
                Device.VCI_ResetCAN(DevType, DevIndex, CanIndex);
                Device.VCI_CloseDevice(DevType, DevIndex);
                PlcList cachedPlc = BaseDataLib.ListPlc.Find(x => x.Id == thisPlc.Id);
                if (cachedPlc != null)
                {
                    cachedPlc.States = 0;
                }
                result.Success = true;
                result.data = HslCommunication.HslExtension.ToJsonString(thisPlc, Newtonsoft.Json.Formatting.Indented);
                result.msg = $"通道【{thisPlc.PlcName}】({thisPlc.PlcTag})已断开！";
            }
            catch (Exception exc)
            {
                result.Success = false;
                result.msg = $"通道【{thisPlc.PlcName}】({thisPlc.PlcTag})断开失败:" + exc.Message;
            }
            return result;
        }

        /// <summary>
        /// Runs one polling pass on a thread-pool thread, so the blocking native receive does not
        /// run on the caller's thread, and returns once the pass ends. dt and IsRedisStore are only
        /// passed unchanged to action for each decoded point.
        /// </summary>
        public static async Task<Result> ReadData(PlcList thisPlc, DateTime dt, bool IsRedisStore, Action<PlcList, PlcPoint, DateTime, bool> action=null)
        {
            Result result = new Result();
            await Task.Run(() =>
            {
                // Holds the PtTag of the point being decoded, so an error message names the point
                // where decoding stopped; it stays empty if the failure happens before any point.
                string tag = "";
                try
                {
                    JObject PlcInfo = JObject.Parse(thisPlc.PlcInfo);
                    uint DevType = Convert.ToUInt32(PlcInfo["DevType"]);
                    uint DevIndex = Convert.ToUInt32(PlcInfo["DevIndex"]);
                    uint CanIndex = Convert.ToUInt32(PlcInfo["CanIndex"]);

                    //5.读取数据
                    uint nRetNum = 0;
                    uint nRetLen;
                    // With no queued frames, decoding is skipped and the pass still counts as a
                    // successful read.
                    nRetNum = Device.VCI_GetReceiveNum(DevType, DevIndex, CanIndex);
                    if (nRetNum != 0)
                    {
                        // thisPlc.DataFormat must name a DataFormat member, or Enum.Parse throws
                        // and the pass fails.
                        DataFormat DataFormat = (DataFormat)System.Enum.Parse(typeof(DataFormat), thisPlc.DataFormat);
                        // The buffer holds 50 VCI_CAN_OBJ (50 × 24 = 1200 bytes), so at most 50
                        // frames are taken per call. The wait handed to VCI_Receive is 1000.
                        uint FrameCount = 50;
                        IntPtr pReceiveStr1 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VCI_CAN_OBJ)) * (int)FrameCount);
                        try
                        {
                            nRetLen = Device.VCI_Receive(DevType, DevIndex, CanIndex, pReceiveStr1, FrameCount, 1000);
                            // The adapter reports an error as 0xFFFFFFFF, not as a frame count.
                            if (nRetLen == 0xFFFFFFFF)
                            {
                                throw new Exception("接收数据失败！");
                            }
                            for (uint i = 0; i < nRetLen; i++)
                            {
                                // Frame i starts at buffer + i × SizeOf(VCI_CAN_OBJ), so frame 2
                                // starts at offset 48.
                                VCI_CAN_OBJ GStruct = (VCI_CAN_OBJ)Marshal.PtrToStructure((IntPtr)(((long)pReceiveStr1) + i * Marshal.SizeOf(typeof(VCI_CAN_OBJ))), typeof(VCI_CAN_OBJ));

                                // Point offsets below apply to the bytes returned by
                                // Get8BytesFromByteArray for the channel's DataFormat, not to the
                                // raw received bytes.
                                GStruct.Data = ByteArrayLib.Get8BytesFromByteArray(GStruct.Data, 0, DataFormat);
                                // Points are matched per frame by channel Id and by PtGroup equal
                                // to the frame ID in decimal, so ID 0x181 matches PtGroup "385".
                                List<PlcPoint> ListPoint = BaseDataLib.ListPoint.FindAll(x => x.DevId == thisPlc.Id && x.PtGroup == GStruct.ID.ToString());
                                for (int k = 0; k < ListPoint.Count; k++)
                                {
                                    PlcPoint thisitem = ListPoint[k];
                                    tag = thisitem.PtTag;
                                    // Bit positions run across the 8 data bytes, from 0 to 63. The
                                    // width decides the decoding, and StartByte is BitStart / 8:
                                    // BitStart 16 and BitEnd 31 give width 16 and StartByte 2.
                                    int bitLen = thisitem.BitEnd - thisitem.BitStart + 1;
                                    int StartByte = thisitem.BitStart / 8;
                                    string val = "";
                                    switch (bitLen)
                                    {
                                        case 1:
                                            // For a single bit BitStart equals BitEnd, so BitEnd %
                                            // 8 is its position inside StartByte: bit 13 is bit 5
                                            // of byte 1.
                                            int StartBit = thisitem.BitEnd % 8;
                                            val = BitLib.GetBitFromByte(GStruct.Data[StartByte], StartBit).ToString();
                                            break;
                                        case 8://即输入字节128-128共1个字节
                                            byte[] newByte0 = ByteArrayLib.GetByteArrayFromByteArray(GStruct.Data, StartByte, 1);
                                            // The hex round trip gives the byte's unsigned value:
                                            // 0xC8 becomes "c8" and then 200.
                                            val = (Convert.ToInt32(Convert.ToString(newByte0[0], 16), 16)).ToString();
                                            break;
                                        case 16://即输入字节128-143共2个字节
                                            // 16- and 32-bit values are signed and follow the
                                            // machine's byte order through BitConverter, so on
                                            // little-endian hardware bytes 0x34,0x12 read as 4660.
                                            // The low byte sits at StartByte, which is the layout
                                            // PlcWriteByGroup produces.
                                            val = (BitConverter.ToInt16(ByteArrayLib.GetByteArrayFromByteArray(GStruct.Data, StartByte, 2), 0)).ToString();
                                            break;
                                        case 32://即输入字节128-159共4个字节
                                            val = BitConverter.ToInt32(ByteArrayLib.GetByteArrayFromByteArray(GStruct.Data, StartByte, 4), 0).ToString();
                                            break;
                                        case 64://即数据为GStruct.Data
                                            // A 64-bit point always reads all eight bytes from
                                            // offset 0, whatever its BitStart.
                                            val = BitConverter.ToInt64(GStruct.Data, 0).ToString();
                                            break;
                                        // Any other width leaves val as "", which is still stored
                                        // in PtVal and passed to action.
                                        default:

                                            break;
                                    }
                                    thisitem.PtVal = val;
                                    // PtVal is set before the callback runs, so action sees the
                                    // fresh value; a null action is skipped.
                                    action?.Invoke(thisPlc, thisitem, dt, IsRedisStore);
                                }
                            }
                            // Drops whatever is still queued, including any frames beyond the 50
                            // taken in this pass.
                            Device.VCI_ClearBuffer(DevType, DevIndex, CanIndex);
                        }
                        finally
                        {
                            // Freed on every path, an exception while decoding included.
                            Marshal.FreeHGlobal(pReceiveStr1);
                        }
                    }
                    // IndexID is used as a 1-based position in BaseDataLib.ListPlc. RetryLink
                    // becomes 1 after any pass that throws nothing, even one that found no frames.
                    if (BaseDataLib.ListPlc[thisPlc.IndexID - 1].RetryLink != 1)
                    {
                        BaseDataLib.ListPlc[thisPlc.IndexID - 1].RetryLink = 1;
                    }
                    result.Success = true;
                    result.msg = $"通道【{thisPlc.PlcName}】读取成功！";
                }
                catch (Exception exc)
                {
                    result.Success = false;
                    result.msg = $"通道【{thisPlc.PlcName}】({tag})读取错误：" + exc.Message;
                }
            });
            return result;
        }
        /// <summary>
        /// Packs every point of this channel in group PtGroup into one 8-byte frame with ID PtGroup
        /// and transmits it. value is a JSON object keyed by PtTag, e.g. {"T1":"1","P1":"250"}. code
        /// stays "400" when nothing is sent, becomes "200" on success and "404" on an exception.
        /// </summary>
        public static Result PlcWriteByGroup(PlcList thisPlc,int PtGroup, string value)
        {
            List<PlcPoint> points = new List<PlcPoint>();
            Result result = new Result {
                Success=false,
                code="400"
            };
            string strSend = "";
            // Holds the frame as eight two-digit hex strings, with index 0 as data byte 0; bytes
            // that no point covers stay "00".
            string[] Sendarr = new string[8] { "00", "00", "00", "00", "00", "00", "00", "00" };//操作前的累加器,先全部数据赋值为0
            try
            {
                // Matches this channel's points of the group in ListAllPoint, with PtGroup
                // compared as decimal text as in ReadData.
                points = BaseDataLib.ListAllPoint.Where(p=>p.DevId == thisPlc.Id && p.PtGroup==PtGroup.ToString()).OrderBy(x => x.BitStart).ToList();
               
                if (points.Count > 0)
                {
                    // value must be JSON text, and a malformed string makes the write fail with
                    // code "404". A point whose PtTag is absent is packed as "0" rather than
                    // skipped.
                    JObject RealProcess = JObject.Parse(value);
                    points.ForEach(item =>
                    {
                        int BitLen = item.BitEnd - item.BitStart + 1;//这个点的位数长
                        string strFormulaCalPara = "0";                
                        if (RealProcess[item.PtTag] != null)
                        {
                            string PlcRealVal= RealProcess[item.PtTag].ToString();
                            // With a FormulaFK, the raw value is converted by
                            // BaseCommLib.GetRealVal using SecPoint before packing, and the
                            // converted text is also stored in PtRealVal.
                            if (!string.IsNullOrEmpty(item.FormulaFK))
                            {
                                strFormulaCalPara = BaseCommLib.GetRealVal(PlcRealVal, item.FormulaFK, item.SecPoint);
                            }
                            else
                            {
                                strFormulaCalPara = PlcRealVal;
                            }
                            item.PtRealVal = strFormulaCalPara;
                        }
                        // nSendIndex is the byte holding BitEnd. Multi-byte values are written
                        // from there downward, so BitEnd must be the last bit of a byte-aligned
                        // field.
                        int nSendIndex = item.BitEnd / 8;
                        if (BitLen == 1)
                        {
                            int bitInByte = item.BitEnd % 8;//在第几个byte是bit4, 
                            // The byte becomes 8 binary digits with the most significant first, so
                            // bit n sits at character 7 − n. BitEnd 12 is bit 4 of byte 1:
                            // "00000000" becomes "000" + "1" + "0000" = "00010000", stored as
                            // "10". The value must be exactly "0" or "1" to keep 8 digits.
                            string strDestBit = Convert.ToString(Convert.ToUInt32(Sendarr[nSendIndex], 16), 2).PadLeft(8, '0');
                            switch (bitInByte)
                            {
                                case 0:
                                    strDestBit = strDestBit.Substring(0, 7) + strFormulaCalPara;
                                    break;
                                case 7:
                                    strDestBit = strFormulaCalPara + strDestBit.Substring(1);
                                    break;
                                default:
                                    strDestBit = strDestBit.Substring(0, 7 - bitInByte) + strFormulaCalPara + strDestBit.Substring(8 - bitInByte);
                                    break;
                            }
                            // Each bit point edits the byte's current text, so several bit points
                            // in one byte add up.
                            Sendarr[nSendIndex] = Convert.ToInt16(Convert.ToInt32(strDestBit, 2)).ToString("X").PadLeft(2, '0');
                        }
                        else//如果不是1个bit，那么就一定大于等于8位
                        {
                            // The value becomes 16 hex digits and only the last BitLen / 8 bytes
                            // are kept: BitLen 16 with value 250 gives "00000000000000FA" and then
                            // "00FA". A negative value keeps its two's-complement low bytes.
                            string tt = (Convert.ToInt64(strFormulaCalPara)).ToString("X16").Substring((8 - BitLen / 8) * 2);//得出16位16进制的值，截取  亿兆人兆万个十
                            for (int j = 0; j < BitLen / 8; j++)
                            {
                                // The most significant pair goes to nSendIndex and each next pair
                                // one byte lower. With BitStart 16 and BitEnd 31, the example
                                // stores "00" in byte 3 and "FA" in byte 2, low byte first, as
                                // ReadData decodes it.
                                Sendarr[nSendIndex - j] = tt.Substring(j * 2, 2);//前一位乘以2等于索引，根据每个字符串长度为2的特殊性
                            }
                        }
                    });

                    // Eight two-character entries joined by spaces always make 23 characters.
                    strSend = string.Join(" ", Sendarr);
                    //发送
                    UInt32 uSendType = 0;
                    UInt32 uRemoteFlag;
                    UInt32 uExternFlag;
                    uint res;
                    uint nFrameCount = 1;
                    uint ExternFlag = 0;

                    uRemoteFlag = 0;                              //0-数据帧   1-远程帧
                    // IDs above 0x7FF do not fit the 11-bit standard CAN identifier, so the frame
                    // is flagged as extended.
                    if (PtGroup > 0x7FF)
                    {
                        ExternFlag = 0x01;//扩展帧
                    }
                    uExternFlag = ExternFlag;                 //0-标准帧   1-扩展帧
                    

                    VCI_CAN_OBJ[] send = new VCI_CAN_OBJ[nFrameCount];
                    for (int nSend = 0; nSend < send.Length; ++nSend)
                    {
                        send[nSend].SendType = (byte)uSendType;           //发送方式
                        send[nSend].RemoteFlag = (byte)uRemoteFlag;       //远程帧或数据帧
                        send[nSend].ExternFlag = (byte)uExternFlag;       //是否扩展帧
                        send[nSend].ID = (uint)PtGroup;           //ID

                        // (23 + 1) / 3 = 8, so DataLen is always 8 here.
                        UInt32 nDateLen = (uint)((strSend.Length + 1) / 3);    //发送数据长度   加1-调整长度 以支持 "0102 0304"这种写法
                        send[nSend].DataLen = Convert.ToByte(nDateLen);
                        send[nSend].Data = new byte[8];                                      //初始化结构体成员Data的值为{0,0,0,0,0,0,0,0}

                        // i starts at −1 and each test compares before it increments. The eight
                        // lines therefore fill Data[0] to Data[7], each from the hex pair at i × 3
                        // in strSend.
                        int i = -1;
                        if (i++ < nDateLen - 1) send[nSend].Data[0] = Convert.ToByte("0x" + strSend.Substring(i * 3, 2), 16);//填入每个字节的值
                        if (i++ < nDateLen - 1) send[nSend].Data[1] = Convert.ToByte("0x" + strSend.Substring(i * 3, 2), 16);
                        if (i++ < nDateLen - 1) send[nSend].Data[2] = Convert.ToByte("0x" + strSend.Substring(i * 3, 2), 16);
                        if (i++ < nDateLen - 1) send[nSend].Data[3] = Convert.ToByte("0x" + strSend.Substring(i * 3, 2), 16);
                        if (i++ < nDateLen - 1) send[nSend].Data[4] = Convert.ToByte("0x" + strSend.Substring(i * 3, 2), 16);
                        if (i++ < nDateLen - 1) send[nSend].Data[5] = Convert.ToByte("0x" + strSend.Substring(i * 3, 2), 16);
                        if (i++ < nDateLen - 1) send[nSend].Data[6] = Convert.ToByte("0x" + strSend.Substring(i * 3, 2), 16);
                        if (i++ < nDateLen - 1) send[nSend].Data[7] = Convert.ToByte("0x" + strSend.Substring(i * 3, 2), 16);
                        // When BaseDataLib.Isfk is set, the bytes pass through
                        // Get8BytesFromByteArray with the channel's DataFormat, as ReadData does
                        // on receive.
                        if (BaseDataLib.Isfk)
                        {
                            DataFormat DataFormat = (DataFormat)System.Enum.Parse(typeof(DataFormat), thisPlc.DataFormat);
                            send[nSend].Data = ByteArrayLib.Get8BytesFromByteArray(send[nSend].Data, 0, DataFormat);
                        }
                    }
                    // Device settings are parsed only after packing, so malformed PlcInfo fails
                    // the write after the frame is built but before anything is sent.
                    JObject PlcInfo = JObject.Parse(thisPlc.PlcInfo);
                    uint DevType = Convert.ToUInt32(PlcInfo["DevType"]);
                    uint DevIndex = Convert.ToUInt32(PlcInfo["DevIndex"]);
                    uint CanIndex = Convert.ToUInt32(PlcInfo["CanIndex"]);
                    res = Device.VCI_Transmit(DevType, DevIndex, CanIndex, send, nFrameCount);
                    // A return of 0 leaves Success false and code "400"; any other value counts as
                    // success.
                    if (res == 0)
                    {
                        result.msg = $"报文ID：0x{ Convert.ToString(PtGroup, 16)}({ strSend})写入失败！";
                    }
                    else
                    {
                        result.Success = true;
                        result.code = "200";
                        result.msg = $"报文ID：0x{ Convert.ToString(PtGroup, 16)}({strSend})写入成功！";
                    }
                }
                else
                {
                    // No matching points means nothing is sent, and Success stays false.
                    result.msg = $"报文ID：0x{Convert.ToString(PtGroup, 16)}写入失败,原因：找到采集通道！";
                }
            }
            catch (Exception ex)
            {
                result.code = "404";
                result.msg = $"报文ID：0x{ Convert.ToString(PtGroup, 16)}({ strSend})写入失败,原因：{ex.Message}";
            }
            return result;
        }
    }

   
}
