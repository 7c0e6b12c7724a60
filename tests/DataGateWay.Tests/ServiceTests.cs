/*
 * Runs the gateway's service helpers against real endpoints: Redis on localhost:6379, an HTTP echo
 * listener, an SMS test server, RSA, DES and MD5 helpers, and a JSON settings file. Each Redis
 * test works under a unique key prefix, deletes its keys, and disposes the multiplexer at the end.
 * Many RedisLib "Async" calls return before the write lands, so the tests poll with
 * Processes.WaitFor before asserting. HTTP and SMS calls go to listeners on free loopback ports,
 * and the SMS test clears its environment variable in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaviRix;
using SmsService;
using StackExchange.Redis;
using Xunit;

namespace DataGateWay.Tests
{
    /// <summary>Redis (redis-server on loopback), HTTP, the SMS stand-in, crypto and JSON files.</summary>
    public class ServiceTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own key prefix on the
        /// shared Redis.
        /// </summary>
        readonly string key = "dgw:" + Guid.NewGuid().ToString("N");

        [Fact]
        public void RedisListsAndKeyExpiry()
        {
            var redis = new RedisLib("localhost:6379");
            // These pushes are not awaited, so the test waits until the list holds both items.
            redis.ListRightPushAsync(key, new { a = 1 });
            redis.ListLeftPushAsync(key, "first");
            Processes.WaitFor(() => redis.ListRange(key, 0, -1).Count() == 2, "the pushes");
            Assert.Equal(3, redis.ListLeftPush(key, "zero"));
            // The awaited-later pushes store JSON, so "first" keeps its quotes, while ListLeftPush
            // stores "zero" as it is. The returned 3 is the list's new length.
            Assert.Equal(new[] { "zero", "\"first\"", "{\"a\":1}" }, redis.ListRange(key, 0, -1));

            redis.KeyExpire(key, 90);
            // A TTL between 89 and 90 minutes shows that KeyExpire counts its argument in minutes.
            Assert.InRange(redis.GetDatabase().KeyTimeToLive(key).Value.TotalMinutes, 89, 90);
            redis.KeyPersist(key);
            Assert.Null(redis.GetDatabase().KeyTimeToLive(key));
            redis.ListClear(key);
            Assert.False(redis.IsSet(key));

            // A dropped connection is made again from this instance's own connection string.
            var other = new RedisLib("localhost:6379,defaultDatabase=1");
            // Disposing the shared multiplexer forces the next GetDatabase to reconnect. Database
            // 0 shows it used this instance's own string and not the defaultDatabase=1 string of
            // the instance made later.
            redis.GetDatabase().Multiplexer.Dispose();
            Assert.Equal(0, redis.GetDatabase().Database);
            Assert.False(redis.IsSet(key));
            other.GetDatabase().Multiplexer.Dispose();
            redis.GetDatabase().Multiplexer.Dispose();
        }

        [Fact]
        public async Task RedisSortedSetsAndTheTimedDelete()
        {
            var redis = new RedisLib("localhost:6379");
            Assert.True(redis.ZSAdd(key, key + ":a", 1));
            Assert.True(await redis.ZSAddAsync(key, key + ":b", 2));
            redis.ZSAdd(key, key + ":c", 3);
            // Adding an existing member returns false, yet its score is still updated to 4.
            Assert.False(redis.ZSAdd(key, key + ":c", 4));
            Assert.Equal(new[] { key + ":a", key + ":b" }, redis.ZSRangeByScore(key, 1, 2));
            Assert.Equal(4, redis.ZSRangeByScoreWithScores(key, 0, 10)[key + ":c"]);
            Assert.True(redis.ZSRemove(key, key + ":a"));
            redis.StringSet(key + ":b", 1);
            redis.StringSet(key + ":c", 2);

            // Members scored 0 to 2 (only b, since a is gone) are removed from the set, and the
            // string keys named by them are deleted. So b's key goes, and c, with score 4, keeps
            // both its key and its membership.
            Result res = redis.deleteData(key, 0, 2);

            Assert.True(res.Success);
            Assert.False(redis.IsSet(key + ":b"));
            Assert.True(redis.IsSet(key + ":c"));
            Assert.Equal(new[] { key + ":c" }, redis.ZSRangeByScore(key, 0, 10));
            Assert.Equal(1, redis.ZSRemoveRangeByScore(key, 0, 10));
            redis.GetDatabase().KeyDelete(key + ":c");
            redis.GetDatabase().Multiplexer.Dispose();
            // With the multiplexer disposed, the add must finish within ten seconds and report
            // false instead of throwing.
            Task<bool> closed = redis.ZSAddAsync(key, key + ":d", 5);
            Assert.Same(closed, await Task.WhenAny(closed, Task.Delay(10000)));
            Assert.False(await closed);
        }

        [Fact]
        public async Task RedisSetsHashesAndStrings()
        {
            var redis = new RedisLib("localhost:6379");
            // Returns a bool right away: true when the member is new, false for the duplicate.
            Assert.True(redis.SetAddAsync(key + ":set", "x"));
            Assert.False(redis.SetAddAsync(key + ":set", "x"));
            redis.HashSetAsync(key, "n", 123);
            redis.HashSetAsync(key, "s", "\"text\"");
            redis.HashSetAsync(key, "t", "[1,2]");
            // The hash writes are not awaited, so the test polls until all three fields exist.
            Processes.WaitFor(() => redis.HashGetAllAsync(key).Count == 3, "the hash fields");

            Assert.Equal(123, await redis.HashGetAsync<int>(key, "n"));
            // HashGetAsync<T> parses the stored JSON, so "\"text\"" comes back as text, and a
            // missing field gives null.
            Assert.Equal("text", await redis.HashGetAsync<string>(key, "s"));
            Assert.Null(await redis.HashGetAsync<string>(key, "none"));
            Assert.Equal("[1,2]", redis.HashGetAllAsync(key)["t"]);
            Assert.True(redis.HashDeleteAsync(key, "n"));
            // Only s and t exist, so two fields are deleted.
            Assert.Equal(2, redis.HashDeleteAsync(key, new RedisValue[] { "s", "t", "none" }));

            // StringSet stores the object as JSON, and StringGet<T> parses it back. A missing key
            // gives null.
            redis.StringSet(key, new Dictionary<string, int> { { "v", 7 } });
            Assert.Equal(7, redis.StringGet<Dictionary<string, int>>(key)["v"]);
            Assert.Null(redis.StringGet<string>(key + ":none"));
            Assert.True(redis.IsSet(key));
            redis.GetDatabase().KeyDelete(new RedisKey[] { key, key + ":set" });
            redis.GetDatabase().Multiplexer.Dispose();
        }

        /// <summary>An HTTP listener on loopback that answers each request with its method, Authorization header and body.</summary>
        static HttpListener Echo(out string url)
        {
            // HttpListener needs prefixes that end in a slash.
            url = "http://127.0.0.1:" + Processes.FreePort() + "/api/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // A background thread, so it cannot keep the test process alive. Once the listener is
            // disposed, GetContext throws, the catch swallows it, and the loop ends because
            // IsListening is false.
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        byte[] answer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
                        {
                            method = context.Request.HttpMethod, auth = context.Request.Headers["Authorization"], type = context.Request.ContentType, body
                        }));
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        [Fact]
        public void SendsGetAndThePostForms()
        {
            var request = new RequestHelper();
            using (Echo(out string url))
            {
                // The second argument of ReqGetApi is sent as the Authorization header exactly as
                // given.
                JObject get = JObject.Parse(request.ReqGetApi(url, "Bearer t1"));
                JObject post = JObject.Parse(request.ReqPostApi(url, new { id = "1", name = "张三" }));
                JObject json = JObject.Parse(request.PostJson(url, new { id = 2 }, "t2"));
                JObject raw = JObject.Parse(request.Post("{\"id\":3}", url));
                JObject form = JObject.Parse(request.Post("id=4", url, "application/x-www-form-urlencoded"));

                Assert.Equal(("GET", "Bearer t1"), ((string)get["method"], (string)get["auth"]));
                Assert.Equal(("POST", "{\"id\":\"1\",\"name\":\"张三\"}"), ((string)post["method"], (string)post["body"]));
                // PostJson sends its token as the Authorization header without a prefix.
                Assert.Equal((2, "t2"), ((int)JObject.Parse((string)json["body"])["id"], (string)json["auth"]));
                // Post defaults to application/json, and a given content type has ";
                // charset=UTF-8" added to it.
                Assert.Equal(("{\"id\":3}", "application/json; charset=UTF-8"), ((string)raw["body"], (string)raw["type"]));
                Assert.Equal(("id=4", "application/x-www-form-urlencoded; charset=UTF-8"), ((string)form["body"], (string)form["type"]));
            }
            // A refused connection does not throw. ReqGetApi returns JSON with ErrCode "1" and
            // Success false.
            JObject refused = JObject.Parse(request.ReqGetApi("http://127.0.0.1:" + Processes.FreePort() + "/"));
            Assert.Equal(("1", false), ((string)refused["ErrCode"], (bool)refused["Success"]));
        }

        [Fact]
        public void SendsTemplatedSmsThatTheServiceAccepts()
        {
            int port = Processes.FreePort();
            try
            {
                using (var service = new SmsServer(port, "app-key", "app-secret"))
                {
                    // SendSms takes its endpoint from SMS_API_URL, so the variable is set before
                    // each Send.
                    Environment.SetEnvironmentVariable("SMS_API_URL", "http://127.0.0.1:" + port + "/sms/batchSendSms/v1");
                    JObject sent = JObject.Parse(new SendSms().Send("app-key", "app-secret", "csms100", "tpl1", "+8613800000000", "a,b"));
                    JObject refused = JObject.Parse(new SendSms().Send("app-key", "wrong", "csms100", "tpl1", "+8613800000000", "c"));

                    Assert.Equal((200, 200), ((int)sent["code"], (int)sent["StatusCode"]));
                    Assert.Equal(401, (int)refused["StatusCode"]);
                    var message = service.Messages.Single();
                    // Only the accepted request is recorded, and the comma-separated parameters
                    // are sent as a JSON array.
                    Assert.Equal(("csms100", "+8613800000000", "tpl1", "[\"a\",\"b\"]"), (message["from"], message["to"], message["templateId"], message["templateParas"]));
                }
                Environment.SetEnvironmentVariable("SMS_API_URL", "http://127.0.0.1:" + port + "/sms/batchSendSms/v1");
                // After the server is disposed, the same URL yields code 100.
                Assert.Equal(100, (int)JObject.Parse(new SendSms().Send("k", "s", "f", "t", "r", "p"))["code"]);
            }
            finally
            {
                // Cleared even on failure so later tests do not pick up the old endpoint.
                Environment.SetEnvironmentVariable("SMS_API_URL", null);
            }
        }

        [Fact]
        public void EncryptsAndDecryptsWithRsaDesAndMd5()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            // Writes PublicKey.xml and PrivateKey.xml into the folder, and the RSA calls below
            // read them back.
            new SecretkeyLib().GetKey(folder);
            string text = string.Concat(Enumerable.Repeat("数据网关DataGateWay", 8));

            Result xml = SecretkeyLib.EncryptByRSAXML(folder, "机器码");
            Assert.Equal("机器码", SecretkeyLib.DecryptByRSAXML(folder, xml.data).data);
            Result rsa = SecretkeyLib.EncryptByRSA(text, File.ReadAllText(folder + "PublicKey.xml"));
            // 172 is the base64 length of 128 bytes, so this length stands for three such blocks
            // joined together.
            Assert.Equal(172 * 3, rsa.data.Length);
            Assert.Equal(text, SecretkeyLib.DecryptByRSA(rsa.data, File.ReadAllText(folder + "PrivateKey.xml")).data);
            // Decrypting with the public key must report failure instead of throwing.
            Assert.False(SecretkeyLib.DecryptByRSA(rsa.data, File.ReadAllText(folder + "PublicKey.xml")).Success);
            Result des = SecretkeyLib.EncryptByDES("2026-12-31");
            // DES output is uppercase hex.
            Assert.Matches("^[0-9A-F]+$", des.data);
            Assert.Equal("2026-12-31", SecretkeyLib.DecryptByDES(des.data).data);
            Assert.Equal("90DAD17FCFF9DC007EECF3757E79146E", SecretkeyLib.Encrypt32ByMD5("abc"));
            // The 16-character form is the middle of the 32-character hex digest (characters 8 to
            // 23), and the base64 form encodes the same 16 raw bytes.
            Assert.Equal("3C08941968B087E2", SecretkeyLib.Encrypt16ByMD5("abc"));
            Assert.Equal("kAHHuPzBC9QOgt10VAS/im==", SecretkeyLib.Encrypt64ByMD5("abc"));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TheLicenceCheckRefusesHere()
        {
            string unreadable = SecretkeyLib.EncryptByDES("{\"MachineCode\":\"abc\",\"EffectiveDate\":\"def\"}").data;
            string dateOnly = SecretkeyLib.EncryptByDES("{\"MachineCode\":\"\",\"EffectiveDate\":\"def\"}").data;

            // Empty input, text that is not valid DES, and a payload whose fields cannot be used
            // each get their own message. An empty machine code must fail as well.
            Assert.Equal("系统监未测到授权信息！", SecretkeyLib.CheckRegister("").msg);
            Assert.Equal("系统无效的授权码！", SecretkeyLib.CheckRegister("not DES text").msg);
            Assert.Equal("系统无效的授权码！", SecretkeyLib.CheckRegister(unreadable).msg);
            Assert.False(SecretkeyLib.CheckRegister(dateOnly).Success);
        }

        [Fact]
        public void ReadsAndWritesAKeyOfAJsonFile()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "{\"other\":1}");

            // Adds the key and keeps the existing "other" key.
            JSONHelper.WriteJSON(file, "port", "1883");

            Assert.Equal("1883", JSONHelper.ReadJSON<string>(file, "port"));
            Assert.Equal(1, JSONHelper.ReadJSON<int>(file, "other"));
            // A missing file gives "0" for a string, and a missing key gives the type's default.
            Assert.Equal("0", JSONHelper.ReadJSON<string>(file + ".missing", "port"));
            Assert.Equal(0, JSONHelper.ReadJSON<int>(file, "missing"));
            File.Delete(file);
        }
    }
}
