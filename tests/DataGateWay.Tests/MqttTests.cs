/*
 * Runs a gateway channel against a local MQTT broker and checks that each received message becomes
 * point values. Published messages are turned into Taskdata events, one per matching point, and
 * the test records them in order. A second test points a channel at a port with no broker, and a
 * third checks the JSON flattening that point matching is built on. Taskdata is static, so the
 * recording handler is removed in a finally block whether or not the assertions pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using HslCommunication.MQTT;
using Newtonsoft.Json;
using QuaroZo;
using QuaviRix;
using Xunit;

namespace DataGateWay.Tests
{
    /// <summary>Against the mosquitto broker on loopback, port 1883.</summary>
    public class MqttTests
    {
        /// <summary>
        /// Runs mosquitto_pub at QoS 1 and waits up to ten seconds for it to exit, so the message
        /// has reached the broker before the caller starts polling.
        /// </summary>
        static void Publish(string topic, string message)
        {
            Processes.Start("mosquitto_pub", $"-h localhost -q 1 -t {topic} -m '{message}'").WaitForExit(10000);
        }

        [Fact]
        public void SubscribesAndTurnsEachMessageIntoPointValues()
        {
            Gateway.Open();
            // A fresh id keeps the channel name and topics apart from other runs that share the
            // broker.
            string id = Guid.NewGuid().ToString("N");
            // SubTopic holds two topics joined by a comma, and the client is expected to subscribe
            // to each one separately.
            PlcList plc = Gateway.AddChannel("Q" + id, "MQTT", JsonConvert.SerializeObject(new PlcMQTT { IP = "localhost", Port = 1883, SubTopic = $"dgw/{id}/a,dgw/{id}/b" }));
            // T1 is found by matching the element whose name is "T1" in the data array and taking
            // its value, so for the sample message T1 = 21.5. RUN is read straight from
            // status.run. The T0 element matches no point and raises no event.
            PlcPoint keyed = Gateway.Point(plc.Id, "T1", "float", 1), plain = Gateway.Point(plc.Id, "RUN", "bool", 2);
            (keyed.ExternalKey, keyed.ExternalVal, plain.ExternalVal) = ("data[*].name", "data[*].value", "status.run");
            Gateway.Insert(keyed, plain);
            BaseDataLib.InitPoint(0);
            var seen = new List<string>();
            // Events arrive on the client's thread while the test thread polls Count, so the list
            // is locked. Each entry reads tag=value:store.
            MqttDataLib.TaskdataEventHandler handler = (p, pt, dt, store) => { lock (seen) seen.Add(pt.PtTag + "=" + pt.PtVal + ":" + store); };
            MqttDataLib.Taskdata += handler;
            try
            {
                Result res = MqttDataLib.ConnectChannel(plc);
                MqttClient client = (MqttClient)plc.PlcClient;
                Assert.True(res.Success, res.msg);
                Assert.Equal(new[] { $"dgw/{id}/a", $"dgw/{id}/b" }, client.SubcribeTopics);
                // Connecting an already connected channel must keep the same client and not open a
                // second one.
                MqttDataLib.ConnectChannel(plc);
                Assert.Same(client, plc.PlcClient);

                string message = "{\"data\":[{\"name\":\"T0\",\"value\":1},{\"name\":\"T1\",\"value\":21.5}],\"status\":{\"run\":true}}";
                Publish($"dgw/{id}/b", message);
                // One message raises one event for each matching point, so two events mark it as
                // handled.
                Processes.WaitFor(() => seen.Count == 2, "the first message");
                // This topic is not subscribed. If it were delivered, T1=9 would show up in the
                // recorded list.
                Publish($"dgw/{id}/other", message.Replace("21.5", "9"));
                // Both values here match the previous message, so these events carry False as
                // their last argument where the first message carried True.
                Publish($"dgw/{id}/a", message);
                Processes.WaitFor(() => seen.Count == 4, "the repeated message");

                Assert.Equal(new[] { "T1=21.5:True", "RUN=True:True", "T1=21.5:False", "RUN=True:False" }, seen);

                // A message that is not JSON is dropped, and its error written out.
                var log = new StringWriter();
                // Console.Out is restored in the finally block so a timeout cannot leave later
                // tests writing into this buffer.
                TextWriter stdout = Console.Out;
                Console.SetOut(log);
                try
                {
                    Publish($"dgw/{id}/a", "not json");
                    // The reported error must name the topic the bad message came on.
                    Processes.WaitFor(() => log.ToString().Contains($"dgw/{id}/a"), "the reported error");
                }
                finally
                {
                    Console.SetOut(stdout);
                }
                Assert.True(MqttDataLib.CloseChannel(plc).Success);
                Assert.False(client.IsConnected);
                // This reads the first entry of BaseDataLib.ListPlc, so it relies on this channel
                // being the first one registered after Gateway.Open.
                Assert.Null(BaseDataLib.ListPlc[0].PlcClient);
            }
            finally
            {
                MqttDataLib.Taskdata -= handler;
            }
        }

        [Fact]
        public void AChannelThatCannotReachItsBrokerFails()
        {
            Gateway.Open();
            // FreePort returns a port that nothing listens on, so connecting is refused straight
            // away.
            PlcList plc = Gateway.AddChannel("Q" + Guid.NewGuid().ToString("N"), "MQTT", JsonConvert.SerializeObject(new PlcMQTT { IP = "localhost", Port = Processes.FreePort(), SubTopic = "x" }));

            Result res = MqttDataLib.ConnectChannel(plc);

            Assert.False(res.Success);
            Assert.Contains("连接失败", res.msg);
            // A failed connect must leave States at 0.
            Assert.Equal(0, plc.States);
        }

        [Fact]
        public void FlattensADocumentIntoPaths()
        {
            // Each leaf is given a real path (Path), a pattern path (PathT) and an index. Only an
            // index into an array of objects becomes [*] in PathT, and Index keeps the innermost
            // such position. Arrays of numbers keep their indices. For example, m[0].n[0].v
            // becomes m[0].n[*].v with Index 0. Whole numbers come back as long, which is how
            // Json.NET reads integers, and a JSON null stays null.
            List<jxmodel> values = JsonTools.ExtractAllValues("{\"a\":1,\"list\":[{\"name\":\"x\"},{\"name\":\"y\"}],\"arr\":[5,6],\"o\":{\"p\":{\"q\":null}},\"m\":[{\"n\":[{\"v\":7}]}]}");

            Assert.Equal(new[] { "a", "list[0].name", "list[1].name", "arr[0]", "arr[1]", "o.p.q", "m[0].n[0].v" }, values.Select(x => x.Path));
            Assert.Equal(new[] { "a", "list[*].name", "list[*].name", "arr[0]", "arr[1]", "o.p.q", "m[0].n[*].v" }, values.Select(x => x.PathT));
            Assert.Equal(new int?[] { null, 0, 1, null, null, null, 0 }, values.Select(x => x.Index));
            Assert.Equal(new object[] { 1L, "x", "y", 5L, 6L, null, 7L }, values.Select(x => x.Value));
        }
    }
}
