// Stand-in Modbus clients: Modbus TCP and Modbus RTU (CRC-16 frames over System.IO.Ports.SerialPort).
// Holding registers carry the numbers, strings and raw reads, coils the bools.
using System;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using HslCommunication.Core;

namespace HslCommunication.ModBus
{
    /// <summary>The requests both clients share; a subclass carries the protocol data unit to the device.</summary>
    public abstract class ModbusNet : IReadWriteNet
    {
        protected ModbusNet(byte station)
        {
            Station = station;
        }

        public byte Station { get; set; }

        /// <summary>false: the address the caller passes is one more than the register number.</summary>
        public bool AddressStartWithZero { get; set; } = true;

        public DataFormat DataFormat { get; set; } = DataFormat.ABCD;

        /// <summary>The protocol data unit to the station, its answer's data unit back.</summary>
        internal abstract OperateResult<byte[]> Request(byte station, byte[] pdu);

        OperateResult<ushort> Address(string address)
        {
            bool parsed = int.TryParse(address.Split(';').Last(), out int number);
            int register = number - (AddressStartWithZero ? 0 : 1);
            if (!parsed || register < 0 || register > 65535)
            {
                return new OperateResult<ushort>("地址格式错误：" + address);
            }
            return OperateResult.CreateSuccessResult((ushort)register);
        }

        /// <summary>
        /// One request for the register or coil at the address plus offset; the answer's data unit.
        /// An address "s=2;100" goes to station 2, any other to Station.
        /// </summary>
        OperateResult<byte[]> Send(string address, int offset, byte function, params byte[] data)
        {
            // Only a first segment of the form s=n picks the station, and Address keeps just the
            // number after the last semicolon. HslCommunication also reads an x= segment to choose
            // the function code, x=4 for input registers. This stub ignores it, so such an address
            // still uses the function its caller passes.
            string prefix = address.Contains(";") ? address.Split(';')[0] : "";
            byte station = prefix.StartsWith("s=") && byte.TryParse(prefix.Substring(2), out byte number) ? number : Station;
            var start = Address(address);
            if (!start.IsSuccess)
            {
                return new OperateResult<byte[]>(start.Message);
            }
            byte[] pdu = new[] { function }.Concat(Word(start.Content + offset)).Concat(data).ToArray();
            var response = Request(station, pdu);
            if (!response.IsSuccess)
            {
                return response;
            }
            if (response.Content.Length < 2 || response.Content[0] != function)
            {
                return new OperateResult<byte[]>(response.Content.Length > 1 && response.Content[0] == (function | 0x80)
                    ? "Modbus异常码：" + response.Content[1] : "Modbus应答格式错误");
            }
            return response;
        }

        static byte[] Word(int value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        /// <summary>Puts the bytes of a value in the order DataFormat gives, or back to ABCD: it is its own inverse.</summary>
        static byte[] Reorder(byte[] bytes, DataFormat format)
        {
            byte[] result = (byte[])bytes.Clone();
            if (format == DataFormat.BADC || format == DataFormat.DCBA)
            {
                for (int i = 0; i + 1 < result.Length; i += 2)
                {
                    result[i] = bytes[i + 1];
                    result[i + 1] = bytes[i];
                }
            }
            if (format == DataFormat.CDAB || format == DataFormat.DCBA)
            {
                byte[] words = (byte[])result.Clone();
                for (int i = 0; i + 1 < result.Length; i += 2)
                {
                    result[i] = words[result.Length - 2 - i];
                    result[i + 1] = words[result.Length - 1 - i];
                }
            }
            return result;
        }

        /// <summary>Holding registers, their bytes as the device sends them; long reads go in blocks of 120.</summary>
        public OperateResult<byte[]> Read(string address, ushort length)
        {
            var bytes = new System.Collections.Generic.List<byte>();
            for (int done = 0; done < length; done += 120)
            {
                int count = Math.Min(120, length - done);
                var block = Send(address, done, 0x03, Word(count));
                if (!block.IsSuccess)
                {
                    return block;
                }
                bytes.AddRange(block.Content.Skip(2).Take(count * 2));
            }
            return OperateResult.CreateSuccessResult(bytes.ToArray());
        }

        public OperateResult<bool> ReadBool(string address)
        {
            var response = Send(address, 0, 0x01, Word(1));
            return response.IsSuccess ? OperateResult.CreateSuccessResult((response.Content[2] & 1) == 1) : new OperateResult<bool>(response.Message);
        }

        Task<OperateResult<T>> ReadValue<T>(string address, ushort registers, Func<byte[], T> convert)
        {
            return Task.Run(() =>
            {
                var read = Read(address, registers);
                return read.IsSuccess ? OperateResult.CreateSuccessResult(convert(read.Content)) : new OperateResult<T>(read.Message);
            });
        }

        /// <summary>The value's bytes in ABCD order, reversed for BitConverter on a little-endian machine.</summary>
        byte[] Ordered(byte[] bytes)
        {
            byte[] ordered = Reorder(bytes, DataFormat);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(ordered);
            }
            return ordered;
        }

        public Task<OperateResult<int>> ReadInt32Async(string address) => ReadValue(address, 2, b => BitConverter.ToInt32(Ordered(b), 0));
        public Task<OperateResult<short>> ReadInt16Async(string address) => ReadValue(address, 1, b => BitConverter.ToInt16(Ordered(b), 0));
        public Task<OperateResult<long>> ReadInt64Async(string address) => ReadValue(address, 4, b => BitConverter.ToInt64(Ordered(b), 0));
        public Task<OperateResult<uint>> ReadUInt32Async(string address) => ReadValue(address, 2, b => BitConverter.ToUInt32(Ordered(b), 0));
        public Task<OperateResult<ulong>> ReadUInt64Async(string address) => ReadValue(address, 4, b => BitConverter.ToUInt64(Ordered(b), 0));
        public Task<OperateResult<ushort>> ReadUInt16Async(string address) => ReadValue(address, 1, b => BitConverter.ToUInt16(Ordered(b), 0));
        public Task<OperateResult<float>> ReadFloatAsync(string address) => ReadValue(address, 2, b => BitConverter.ToSingle(Ordered(b), 0));
        public Task<OperateResult<double>> ReadDoubleAsync(string address) => ReadValue(address, 4, b => BitConverter.ToDouble(Ordered(b), 0));

        /// <summary>length counts registers, two bytes each.</summary>
        public Task<OperateResult<string>> ReadStringAsync(string address, ushort length, Encoding encoding)
        {
            return ReadValue(address, length, b => encoding.GetString(IsStringReverse ? Reorder(b, DataFormat.BADC) : b));
        }

        public Task<OperateResult<bool>> ReadBoolAsync(string address)
        {
            return Task.Run(() => ReadBool(address));
        }

        /// <summary>Strings with their bytes swapped within each register.</summary>
        public bool IsStringReverse { get; set; }

        Task<OperateResult> WriteValue(string address, byte[] bigEndian)
        {
            return WriteAsync(address, Reorder(bigEndian, DataFormat));
        }

        static byte[] BigEndian(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }

        public Task<OperateResult> WriteAsync(string address, int value) => WriteValue(address, BigEndian(BitConverter.GetBytes(value)));
        public Task<OperateResult> WriteAsync(string address, short value) => WriteValue(address, BigEndian(BitConverter.GetBytes(value)));
        public Task<OperateResult> WriteAsync(string address, long value) => WriteValue(address, BigEndian(BitConverter.GetBytes(value)));
        public Task<OperateResult> WriteAsync(string address, uint value) => WriteValue(address, BigEndian(BitConverter.GetBytes(value)));
        public Task<OperateResult> WriteAsync(string address, ulong value) => WriteValue(address, BigEndian(BitConverter.GetBytes(value)));
        public Task<OperateResult> WriteAsync(string address, ushort value) => WriteValue(address, BigEndian(BitConverter.GetBytes(value)));
        public Task<OperateResult> WriteAsync(string address, float value) => WriteValue(address, BigEndian(BitConverter.GetBytes(value)));
        public Task<OperateResult> WriteAsync(string address, double value) => WriteValue(address, BigEndian(BitConverter.GetBytes(value)));

        /// <summary>A single coil.</summary>
        public Task<OperateResult> WriteAsync(string address, bool value)
        {
            return Task.Run(() => (OperateResult)Send(address, 0, 0x05, value ? (byte)0xFF : (byte)0x00, 0x00));
        }

        /// <summary>Holding registers from their bytes, as the device keeps them.</summary>
        public Task<OperateResult> WriteAsync(string address, byte[] value)
        {
            return Task.Run(() =>
            {
                byte[] data = value.Length % 2 == 0 ? value : value.Concat(new byte[1]).ToArray();
                return (OperateResult)Send(address, 0, 0x10, Word(data.Length / 2).Concat(new[] { (byte)data.Length }).Concat(data).ToArray());
            });
        }

        /// <summary>length counts registers: the text is cut or padded with zero bytes to fill them.</summary>
        public Task<OperateResult> WriteAsync(string address, string value, int length, Encoding encoding)
        {
            byte[] data = new byte[length * 2];
            byte[] text = encoding.GetBytes(value);
            Array.Copy(text, data, Math.Min(text.Length, data.Length));
            return WriteAsync(address, IsStringReverse ? Reorder(data, DataFormat.BADC) : data);
        }
    }

    public class ModbusTcpNet : ModbusNet
    {
        readonly object sync = new object();
        TcpClient client;
        bool persistent;
        ushort transaction;

        public ModbusTcpNet(string ipAddress, int port = 502, byte station = 1) : base(station)
        {
            IpAddress = ipAddress;
            Port = port;
        }

        public string IpAddress { get; set; }

        public int Port { get; set; }

        public async Task<OperateResult> ConnectServerAsync()
        {
            try
            {
                var tcp = new TcpClient();
                var connect = tcp.ConnectAsync(IpAddress, Port);
                if (await Task.WhenAny(connect, Task.Delay(5000)) != connect || connect.IsFaulted)
                {
                    tcp.Close();
                    return new OperateResult("连接" + IpAddress + ":" + Port + "失败：" + (connect.Exception?.GetBaseException().Message ?? "超时"));
                }
                lock (sync)
                {
                    client?.Close();
                    client = tcp;
                    persistent = true;
                }
                return OperateResult.CreateSuccessResult();
            }
            catch (Exception ex)
            {
                return new OperateResult("连接" + IpAddress + ":" + Port + "失败：" + ex.Message);
            }
        }

        /// <summary>Keeps the socket open between requests instead of one connection per request.</summary>
        public void SetPersistentConnection()
        {
            persistent = true;
        }

        public OperateResult ConnectClose()
        {
            lock (sync)
            {
                client?.Close();
                client = null;
            }
            return OperateResult.CreateSuccessResult();
        }

        internal override OperateResult<byte[]> Request(byte station, byte[] pdu)
        {
            lock (sync)
            {
                try
                {
                    if (client == null)
                    {
                        client = new TcpClient(IpAddress, Port);
                    }
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 5000;
                    transaction++;
                    byte[] header = { (byte)(transaction >> 8), (byte)transaction, 0, 0, (byte)((pdu.Length + 1) >> 8), (byte)(pdu.Length + 1), station };
                    byte[] frame = header.Concat(pdu).ToArray();
                    stream.Write(frame, 0, frame.Length);
                    byte[] answer = ReadExact(stream, 7);
                    byte[] body = ReadExact(stream, ((answer[4] << 8) | answer[5]) - 1);
                    if (!persistent)
                    {
                        ConnectClose();
                    }
                    return OperateResult.CreateSuccessResult(body);
                }
                catch (Exception ex)
                {
                    client?.Close();
                    client = null;
                    return new OperateResult<byte[]>("通讯失败：" + ex.Message);
                }
            }
        }

        static byte[] ReadExact(NetworkStream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int done = 0; done < count;)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read == 0)
                {
                    throw new SocketException((int)SocketError.ConnectionReset);
                }
                done += read;
            }
            return buffer;
        }
    }

    public class ModbusRtu : ModbusNet
    {
        readonly object sync = new object();
        readonly SerialPort serialPort = new SerialPort { ReadTimeout = 3000, WriteTimeout = 3000 };

        public ModbusRtu(byte station = 1) : base(station)
        {
        }

        public bool IsClearCacheBeforeRead { get; set; } = true;

        public bool RtsEnable
        {
            get { return serialPort.RtsEnable; }
            set { serialPort.RtsEnable = value; }
        }

        public void SerialPortInni(Action<SerialPort> initialize)
        {
            initialize(serialPort);
        }

        /// <summary>Opening a port that is missing or busy throws, as SerialPort.Open does.</summary>
        public OperateResult Open()
        {
            // This stub lets SerialPort.Open throw, including on a second call while the port is
            // already open. HslCommunication's Open skips an already open port and returns a
            // failed OperateResult with the exception's message.
            serialPort.Open();
            return OperateResult.CreateSuccessResult();
        }

        public OperateResult ConnectClose()
        {
            serialPort.Close();
            return OperateResult.CreateSuccessResult();
        }

        static ushort Crc16(byte[] data, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        internal override OperateResult<byte[]> Request(byte station, byte[] pdu)
        {
            lock (sync)
            {
                try
                {
                    byte[] frame = new byte[pdu.Length + 3];
                    frame[0] = station;
                    pdu.CopyTo(frame, 1);
                    ushort crc = Crc16(frame, pdu.Length + 1);
                    frame[frame.Length - 2] = (byte)crc;
                    frame[frame.Length - 1] = (byte)(crc >> 8);
                    if (IsClearCacheBeforeRead)
                    {
                        serialPort.DiscardInBuffer();
                    }
                    serialPort.Write(frame, 0, frame.Length);
                    byte[] head = ReadExact(3);
                    // exception: code then CRC; reads: byte count, data, CRC; writes: four bytes, CRC.
                    int rest = (head[1] & 0x80) != 0 ? 2 : head[1] <= 4 ? head[2] + 2 : 5;
                    byte[] answer = head.Concat(ReadExact(rest)).ToArray();
                    crc = Crc16(answer, answer.Length - 2);
                    if (answer[answer.Length - 2] != (byte)crc || answer[answer.Length - 1] != (byte)(crc >> 8))
                    {
                        return new OperateResult<byte[]>("CRC校验失败");
                    }
                    return OperateResult.CreateSuccessResult(answer.Skip(1).Take(answer.Length - 3).ToArray());
                }
                catch (Exception ex)
                {
                    return new OperateResult<byte[]>("通讯失败：" + ex.Message);
                }
            }
        }

        byte[] ReadExact(int count)
        {
            byte[] buffer = new byte[count];
            for (int done = 0; done < count;)
            {
                done += serialPort.Read(buffer, done, count - done);
            }
            return buffer;
        }
    }
}
