using HslCommunication.MQTT;

namespace QuaroZo
{
    /// <summary>
    /// Text message to publish to one MQTT client session on one topic.
    /// </summary>
    public class SendMqttTopic
    {
        /// <summary>
        /// 需要发送数据的客户端
        /// </summary>
        public MqttSession session { get; set; }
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
