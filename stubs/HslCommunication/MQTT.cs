// Stand-in MQTT client: MQTT 3.1.1 over TCP (CONNECT, SUBSCRIBE, PUBLISH received at QoS 0 and 1,
// PINGREQ keep-alive, DISCONNECT).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using HslCommunication.LogNet;

namespace HslCommunication.MQTT
{
    public class MqttCredential
    {
        public MqttCredential(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; set; }

        public string Password { get; set; }
    }

    public class MqttConnectionOptions
    {
        public string ClientId { get; set; }

        public string IpAddress { get; set; }

        public int Port { get; set; } = 1883;

        public MqttCredential Credentials { get; set; }
    }

    public class MqttApplicationMessage
    {
        public string Topic { get; set; }

        public byte[] Payload { get; set; }
    }

    public class MqttSession
    {
    }

    public delegate void MqttMessageReceiveDelegate(MqttClient client, MqttApplicationMessage message);

    public class MqttClient
    {
        const int KeepAliveSeconds = 60;
        readonly object sendLock = new object();
        readonly AutoResetEvent subscribeAck = new AutoResetEvent(false);
        TcpClient tcp;
        Stream stream;
        Timer keepAlive;
        ushort packetId;

        public MqttClient(MqttConnectionOptions options)
        {
            ConnectionOptions = options;
        }

        public event MqttMessageReceiveDelegate OnMqttMessageReceived;

        public MqttConnectionOptions ConnectionOptions { get; }

        /// <summary>
        /// Nothing in this stub writes to this log, whereas the library's client records its
        /// connection activity in it.
        /// </summary>
        public LogNetSingle LogNet { get; set; }

        public bool IsConnected { get; private set; }

        public List<string> SubcribeTopics { get; } = new List<string>();

        static byte[] Text(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            return new[] { (byte)(bytes.Length >> 8), (byte)bytes.Length }.Concat(bytes).ToArray();
        }

        void SendPacket(byte type, byte[] body)
        {
            var packet = new List<byte> { type };
            int length = body.Length;
            do
            {
                byte digit = (byte)(length % 128);
                length /= 128;
                packet.Add(length > 0 ? (byte)(digit | 0x80) : digit);
            } while (length > 0);
            packet.AddRange(body);
            lock (sendLock)
            {
                stream.Write(packet.ToArray(), 0, packet.Count);
            }
        }

        byte[] ReadPacket(out byte type)
        {
            type = ReadExact(1)[0];
            int length = 0;
            for (int multiplier = 1; ; multiplier *= 128)
            {
                byte digit = ReadExact(1)[0];
                length += (digit & 0x7F) * multiplier;
                if ((digit & 0x80) == 0)
                {
                    break;
                }
            }
            return ReadExact(length);
        }

        byte[] ReadExact(int count)
        {
            byte[] buffer = new byte[count];
            for (int done = 0; done < count;)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read == 0)
                {
                    throw new IOException("连接已关闭");
                }
                done += read;
            }
            return buffer;
        }

        /// <summary>CONNECT with the client id and credentials; fails when the broker refuses or can't be reached.</summary>
        public OperateResult ConnectServer()
        {
            try
            {
                tcp = new TcpClient(ConnectionOptions.IpAddress, ConnectionOptions.Port);
                stream = tcp.GetStream();
                stream.ReadTimeout = 5000;
                MqttCredential credential = ConnectionOptions.Credentials;
                bool hasUser = !string.IsNullOrEmpty(credential?.UserName);
                var body = new List<byte>();
                body.AddRange(Text("MQTT"));
                body.Add(4);
                body.Add((byte)(0x02 | (hasUser ? 0xC0 : 0)));
                body.Add(0);
                body.Add(KeepAliveSeconds);
                body.AddRange(Text(ConnectionOptions.ClientId));
                if (hasUser)
                {
                    body.AddRange(Text(credential.UserName));
                    body.AddRange(Text(credential.Password));
                }
                SendPacket(0x10, body.ToArray());
                byte[] ack = ReadPacket(out byte type);
                if (type != 0x20 || ack.Length < 2 || ack[1] != 0)
                {
                    tcp.Close();
                    return new OperateResult("MQTT服务器拒绝连接，返回码：" + (ack.Length > 1 ? ack[1] : -1));
                }
                stream.ReadTimeout = Timeout.Infinite;
                IsConnected = true;
                new Thread(Receive) { IsBackground = true }.Start();
                keepAlive = new Timer(_ => Ping(), null, KeepAliveSeconds * 500, KeepAliveSeconds * 500);
                return OperateResult.CreateSuccessResult();
            }
            catch (Exception ex)
            {
                tcp?.Close();
                return new OperateResult("MQTT连接失败：" + ex.Message);
            }
        }

        void Ping()
        {
            try
            {
                SendPacket(0xC0, new byte[0]);
            }
            catch
            {
                IsConnected = false;
            }
        }

        /// <summary>SUBSCRIBE at QoS 1, waiting for the broker's SUBACK.</summary>
        public OperateResult SubscribeMessage(string topic)
        {
            try
            {
                packetId++;
                SendPacket(0x82, new[] { (byte)(packetId >> 8), (byte)packetId }.Concat(Text(topic)).Concat(new byte[] { 1 }).ToArray());
                if (!subscribeAck.WaitOne(5000))
                {
                    return new OperateResult("订阅" + topic + "超时");
                }
                SubcribeTopics.Add(topic);
                return OperateResult.CreateSuccessResult();
            }
            catch (Exception ex)
            {
                return new OperateResult("订阅" + topic + "失败：" + ex.Message);
            }
        }

        void Receive()
        {
            try
            {
                while (IsConnected)
                {
                    byte[] body = ReadPacket(out byte type);
                    if ((type & 0xF0) == 0x90)
                    {
                        subscribeAck.Set();
                    }
                    else if ((type & 0xF0) == 0x30)
                    {
                        int qos = (type >> 1) & 3;
                        int topicLength = (body[0] << 8) | body[1];
                        int payloadStart = 2 + topicLength + (qos > 0 ? 2 : 0);
                        // Only QoS 1 is acknowledged. A QoS 2 message is still handed to
                        // OnMqttMessageReceived, but without the PUBREC reply that MQTT 3.1.1
                        // requires and the library sends.
                        if (qos == 1)
                        {
                            SendPacket(0x40, new[] { body[2 + topicLength], body[3 + topicLength] });
                        }
                        OnMqttMessageReceived?.Invoke(this, new MqttApplicationMessage
                        {
                            Topic = Encoding.UTF8.GetString(body, 2, topicLength),
                            Payload = body.Skip(payloadStart).ToArray()
                        });
                    }
                }
            }
            catch
            {
                IsConnected = false;
            }
        }

        public OperateResult ConnectClose()
        {
            try
            {
                if (IsConnected)
                {
                    IsConnected = false;
                    SendPacket(0xE0, new byte[0]);
                }
                keepAlive?.Dispose();
                tcp?.Close();
                return OperateResult.CreateSuccessResult();
            }
            catch (Exception ex)
            {
                return new OperateResult(ex.Message);
            }
        }
    }
}
