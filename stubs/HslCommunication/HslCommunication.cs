// Stand-in for HslCommunication, which no registry serves here: only the members this tree
// calls, written from those callers. The Modbus clients are in ModBus.cs, the MQTT client in MQTT.cs.
using System;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace HslCommunication
{
    public class OperateResult
    {
        public OperateResult() { }

        internal OperateResult(string message)
        {
            Message = message;
        }

        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Shows the message alone, while the library's version also shows an error code; this
        /// stub's results carry no error code.
        /// </summary>
        public string ToMessageShowString()
        {
            return "错误信息：" + Message;
        }

        internal static OperateResult CreateSuccessResult()
        {
            return new OperateResult { IsSuccess = true, Message = "成功" };
        }

        internal static OperateResult<T> CreateSuccessResult<T>(T content)
        {
            return new OperateResult<T> { IsSuccess = true, Message = "成功", Content = content };
        }
    }

    public class OperateResult<T> : OperateResult
    {
        public OperateResult() { }

        internal OperateResult(string message) : base(message) { }

        public T Content { get; set; }
    }

    public static class HslExtension
    {
        public static string ToJsonString(this object obj, Formatting formatting = Formatting.Indented)
        {
            return JsonConvert.SerializeObject(obj, formatting);
        }
    }

    /// <summary>The library's licence check. This stand-in holds no licence, so it always refuses.</summary>
    public static class Authorization
    {
        public static bool SetAuthorizationCode(string code)
        {
            return false;
        }
    }
}

namespace HslCommunication.LogNet
{
    public class LogNetSingle
    {
        /// <summary>An empty path keeps the log in memory only; this stand-in writes no log.</summary>
        public LogNetSingle(string filePath)
        {
        }
    }
}

namespace HslCommunication.WebSocket
{
    public class WebSocketSession
    {
    }
}

namespace HslCommunication.Core
{
    /// <summary>Where the bytes of a multi-register value stand, taking ABCD as big-endian register order.</summary>
    public enum DataFormat
    {
        ABCD,
        BADC,
        CDAB,
        DCBA
    }

    public interface IReadWriteNet
    {
        OperateResult<byte[]> Read(string address, ushort length);
        OperateResult<bool> ReadBool(string address);
        Task<OperateResult<int>> ReadInt32Async(string address);
        Task<OperateResult<short>> ReadInt16Async(string address);
        Task<OperateResult<long>> ReadInt64Async(string address);
        Task<OperateResult<uint>> ReadUInt32Async(string address);
        Task<OperateResult<ulong>> ReadUInt64Async(string address);
        Task<OperateResult<ushort>> ReadUInt16Async(string address);
        Task<OperateResult<float>> ReadFloatAsync(string address);
        Task<OperateResult<double>> ReadDoubleAsync(string address);
        Task<OperateResult<string>> ReadStringAsync(string address, ushort length, Encoding encoding);
        Task<OperateResult<bool>> ReadBoolAsync(string address);
        Task<OperateResult> WriteAsync(string address, int value);
        Task<OperateResult> WriteAsync(string address, short value);
        Task<OperateResult> WriteAsync(string address, long value);
        Task<OperateResult> WriteAsync(string address, uint value);
        Task<OperateResult> WriteAsync(string address, ulong value);
        Task<OperateResult> WriteAsync(string address, ushort value);
        Task<OperateResult> WriteAsync(string address, float value);
        Task<OperateResult> WriteAsync(string address, double value);
        Task<OperateResult> WriteAsync(string address, bool value);
        Task<OperateResult> WriteAsync(string address, byte[] value);
        Task<OperateResult> WriteAsync(string address, string value, int length, Encoding encoding);
    }
}
