using HslCommunication.WebSocket;

namespace QuaroZo
{
    /// <summary>
    /// Same shape as SendMqttTopic, but the target is a WebSocket client session.
    /// </summary>
    public class SendWebSocketTopic
    {
        /// <summary>
        /// 需要发送数据的客户端
        /// </summary>
        public WebSocketSession session { get; set; }
        /// <summary>
        /// 需要发送消息的TOPic
        /// </summary>
        public string Tocpic { get; set; }
        /// <summary>
        /// 需要发送信息本身
        /// </summary>
        public string Msg { get; set; }
    }
}
