/*
 * Manages MQTT channels for configured devices. ConnectChannel builds one HslCommunication
 * MqttClient per device from the JSON in PlcInfo, connects it and subscribes to its
 * comma-separated topics, and CloseChannel closes the client and clears it. Messages from every
 * client go to one shared handler. The handler finds the device through ClientId, flattens the
 * JSON payload into path/value items and writes matching points in BaseDataLib.ListPoint. Each
 * updated point is passed to the static Taskdata event with a flag telling whether its value
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HslCommunication;
using Newtonsoft.Json;

namespace QuaviRix
{
    public class MqttDataLib
    {
        /// <summary>
        /// Subscribers get the device, the updated point, one receive time shared by all points of
        /// a message, and IsRedisStore, which is true only when the new value string differs from
        /// the previous PtVal.
        /// </summary>
        public delegate void TaskdataEventHandler(QuaroZo.PlcList thisPlc, QuaroZo.PlcPoint currentPt, DateTime dt, bool IsRedisStore);
        /// <summary>
        /// Static, so its subscribers receive point updates from every channel.
        /// </summary>
        public static event TaskdataEventHandler Taskdata; // 事件

        /// <summary>
        /// 连接MQTT服务器
        /// </summary>
        /// <param name="thisPlc"></param>
        /// <returns></returns>
        public static Result ConnectChannel(QuaroZo.PlcList thisPlc)
        {
            Result newResult = new Result();
            try
            {
                // The client is created only while PlcClient is null. Later calls reuse it and
                // only reconnect, so a changed PlcInfo takes effect only after CloseChannel has
                // cleared PlcClient.
                if (thisPlc.PlcClient == null)
                    {
                    QuaroZo.PlcMQTT thisConnect= JsonConvert.DeserializeObject<QuaroZo.PlcMQTT>(thisPlc.PlcInfo);
                    // ClientId is set to PlcCode; the message handler relies on this to find the
                    // device a message belongs to.
                    HslCommunication.MQTT.MqttConnectionOptions options = new HslCommunication.MQTT.MqttConnectionOptions
                    {
                        ClientId = thisPlc.PlcCode,
                        IpAddress = thisConnect.IP,
                        Port = thisConnect.Port,
                    };
                    options.Credentials = new HslCommunication.MQTT.MqttCredential(thisConnect.UserName, thisConnect.PassWord);

                    HslCommunication.MQTT.MqttClient mqttClient = new HslCommunication.MQTT.MqttClient(options);
                    mqttClient.LogNet = new HslCommunication.LogNet.LogNetSingle(string.Empty);

                        // Mqtt 检测到数据
                    mqttClient.OnMqttMessageReceived += MqttClient_OnMqttMessageReceived;
                        // 赋值
                        thisPlc.PlcClient = mqttClient;
                    }
                if (thisPlc.PlcClient!=null)
                {
                    // When the client is already connected nothing else runs, so newResult is
                    // returned as constructed and no topics are subscribed again.
                    if (!(((HslCommunication.MQTT.MqttClient)thisPlc.PlcClient).IsConnected))
                    {
                        // 连接
                        var connection = ((HslCommunication.MQTT.MqttClient)thisPlc.PlcClient).ConnectServer();
                        if (connection.IsSuccess)
                        {
                            // PlcInfo is parsed again because the earlier thisConnect exists only
                            // when the client was just created.
                            QuaroZo.PlcMQTT thisConnect = JsonConvert.DeserializeObject<QuaroZo.PlcMQTT>(thisPlc.PlcInfo);
                            // 订阅
                            if (!string.IsNullOrEmpty(thisConnect.SubTopic))
                            {
                                // Topics are split on commas without trimming, so "a, b"
                                // subscribes to "a" and " b".
                                List<string> Topics = thisConnect.SubTopic.Split(',').ToList();
                                foreach (string subtopic in Topics)
                                {
                                    ((HslCommunication.MQTT.MqttClient)thisPlc.PlcClient).SubscribeMessage(subtopic);
                                }
                            }

                            // 连接状态
                            thisPlc.States = 1;

                            newResult.Success = true;
                            newResult.data = thisPlc.ToJsonString();
                            newResult.msg = "MQTT通道【" + thisPlc.PlcName + "】连接成功:";
                        }
                        else
                        {
                            newResult.Success = false;
                            newResult.msg = "MQTT通道【" + thisPlc.PlcName + "】连接失败:";
                        }

                    }
                 
                }
                
            }
            catch (Exception ex)
            {
                newResult.Success = false;
                newResult.msg = "MQTT通道【" + thisPlc.PlcName + "】连接失败:"+ex.Message;
            }
            return newResult;
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        /// <param name="thisPlc"></param>
        /// <returns></returns>
        public static Result CloseChannel(QuaroZo.PlcList thisPlc)
        {
            Result newResult = new Result();
            // States is set to 0 before closing, so it stays 0 even when closing throws and the
            // failure result is returned.
            try
            {
                // 连接状态
                thisPlc.States = 0;

                // 关闭连接
                ((HslCommunication.MQTT.MqttClient)thisPlc.PlcClient).ConnectClose();
                thisPlc.PlcClient = null;
                // 本地
                QuaroZo.PlcList OldPlc = BaseDataLib.ListPlc.Find(x => x.Id == thisPlc.Id);
                // The caller's object may be a separate instance from the cached entry. States and
                // the now-null client are copied onto the ListPlc entry with the same Id, so
                // lookups there see the channel as closed.
                if (OldPlc != null)
                {
                    OldPlc.States = thisPlc.States;
                    OldPlc.PlcClient = thisPlc.PlcClient;
                }
                newResult.Success = true;
                newResult.data = thisPlc.ToJsonString();
                newResult.msg = "MQTT通道【" + thisPlc.PlcName + "】已断开！";

            }
            catch (Exception ex)
            {
                newResult.Success = false;
                newResult.msg = "MQTT通道【" + thisPlc.PlcName + "】断开失败:"+ex.Message;
            }
            return newResult;
        }

        private static void MqttClient_OnMqttMessageReceived(HslCommunication.MQTT.MqttClient client, HslCommunication.MQTT.MqttApplicationMessage message)
        {
            var payload = message.Payload;
            var topic = message.Topic;
            try
            {
                // The topic must equal a subscribed topic string; other messages are ignored.
                if (client.SubcribeTopics.Contains(topic))
                {
                    string payloadText = Encoding.UTF8.GetString(payload);
                    // 解析
                    List<jxmodel> values= JsonTools.ExtractAllValues(payloadText);
                    DateTime dt = DateTime.Now;
                    // Matches on ClientId, which ConnectChannel set to PlcCode.
                    QuaroZo.PlcList thisPlc = BaseDataLib.ListPlc.Find(x => x.PlcCode == client.ConnectionOptions.ClientId);
                    //解析数据
                    foreach (var item in values)
                    {
                        // 数组属性
                        if (item.Value != null)
                        {
                            // Keyed points are the device's points whose ExternalKey equals the
                            // item's path. The first of them whose PtTag or PtTagAlias equals the
                            // item's value is used, so the item works as a name field that marks
                            // which array element holds the point.
                            QuaroZo.PlcPoint thisPoint = BaseDataLib.ListPoint.FindAll(x => x.DevId == thisPlc.Id && !string.IsNullOrEmpty(x.ExternalKey) && x.ExternalKey == item.PathT).Find(x => x.PtTag == item.Value.ToString() || x.PtTagAlias==item.Value.ToString());
                            if (thisPoint != null)
                            {                              
                                // Example: ExternalVal "rows[*].val" with item.Index 3 gives
                                // "rows[3].val", the value in the same array element as the
                                // matching name.
                                string valuePath = thisPoint.ExternalVal.Replace("[*]",$"[{item.Index}]");
                                var valueItem = values.Find(x => x.Path == valuePath);
                                if (valueItem!=null)
                                {
                                    var paramValue = valueItem.Value == null ? "" : valueItem.Value.ToString();
                                    bool IsRedisStore = false;
                                    // PtVal and PtDateTime are updated whether or not the value
                                    // changed; only the flag depends on the change.
                                    if (thisPoint.PtVal != paramValue)
                                    {
                                        IsRedisStore = true;
                                    }
                                    thisPoint.PtVal = paramValue;
                                    thisPoint.PtDateTime = dt.ToString("yyyy-MM-dd HH:mm:ss.ff");
                                    // 执行
                                    Taskdata(thisPlc, thisPoint, dt, IsRedisStore);

                                }
                                    
                            }

                            // Points without an ExternalKey take the item's value directly when
                            // ExternalVal equals the item's path. One item can update both a keyed
                            // point and a plain point.
                            QuaroZo.PlcPoint plainPoint = BaseDataLib.ListPoint.FindAll(x => x.DevId == thisPlc.Id && string.IsNullOrEmpty(x.ExternalKey)).Find(x => x.ExternalVal == item.PathT);
                            if (plainPoint!=null)
                            {
                                var paramValue = item.Value == null ? "" : item.Value.ToString();
                                bool IsRedisStore = false;
                                if (plainPoint.PtVal != paramValue)
                                {
                                    IsRedisStore = true;
                                }
                                plainPoint.PtVal = paramValue;
                                plainPoint.PtDateTime = dt.ToString("yyyy-MM-dd HH:mm:ss.ff");
                                // 执行
                                Taskdata(thisPlc, plainPoint, dt, IsRedisStore);
                            }

                        }
                      
                    }
                }
            }
            catch (Exception ee)
            {
                // The rest of this message is dropped, and the error is written out with its topic.
                Console.WriteLine($"MQTT消息[{topic}]处理错误：{ee.Message}");
            }
        }
    }
}
