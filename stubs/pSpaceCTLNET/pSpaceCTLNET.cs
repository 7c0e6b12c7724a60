// Stand-in for pSpaceCTLNET, the client API of the pSpace real-time database, which can't be had
// here. Only the members this tree calls. The "server" is a JSON file that ServerName names:
// {"UserName": "...", "Password": "...", "Tags": [{"TagId": 1, "Value": 12.5}, ...]}; its tag tree
// is flat, so every path selects all its tags, and each snapshot reads the file's current values.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace pSpaceCTLNET
{
    /// <summary>
    /// Connect succeeds only after StartAPI has set Started, and it rereads the server file to
    /// compare both credentials. Snapshot refuses a connector until Connect has succeeded, and it
    /// rereads the file on every call. It appends the values of the vector's tags to the caller's
    /// set in file order, and it never clears that set. StopAPI and Disconnect only clear flags.
    /// </summary>
    public static class Common
    {
        internal static bool Started;

        public static void StartAPI()
        {
            Started = true;
        }

        public static void StopAPI()
        {
            Started = false;
        }
    }

    public class DbError
    {
        public bool HasErrors { get; internal set; }

        public string ErrorMessage { get; internal set; }
    }

    public class DbConnector
    {
        internal bool Connected;

        public string UserName { get; set; }

        public string Password { get; set; }

        public string ServerName { get; set; }

        public int TimeOut { get; set; }

        internal JObject Server()
        {
            return JObject.Parse(File.ReadAllText(ServerName));
        }

        public DbError Connect()
        {
            string error = null;
            if (!Common.Started)
            {
                error = "API未启动";
            }
            else if (string.IsNullOrEmpty(ServerName) || !File.Exists(ServerName))
            {
                error = "找不到服务器：" + ServerName;
            }
            else if ((string)Server()["UserName"] != UserName || (string)Server()["Password"] != Password)
            {
                error = "用户名或密码错误";
            }
            Connected = error == null;
            return new DbError { HasErrors = !Connected, ErrorMessage = error };
        }

        public void Disconnect()
        {
            Connected = false;
        }
    }

    public class TagTree
    {
        readonly DbConnector connector;

        TagTree(DbConnector connector)
        {
            this.connector = connector;
        }

        public static TagTree CreateInstance(DbConnector connector)
        {
            return new TagTree(connector);
        }

        public TagNode GetTreeRoot()
        {
            return new TagNode(connector);
        }
    }

    public class TagNode
    {
        readonly DbConnector connector;

        internal TagNode(DbConnector connector)
        {
            this.connector = connector;
        }

        public TagVector SelectNodes(string path)
        {
            var vector = new TagVector();
            vector.AddRange(connector.Server()["Tags"].Select(tag => (uint)tag["TagId"]));
            return vector;
        }
    }

    public class TagVector : List<uint>
    {
    }

    public class TagValue
    {
        public uint TagId { get; set; }

        public object Value { get; set; }
    }

    public class RealDataSet : List<TagValue>
    {
    }

    public static class DataIO
    {
        /// <summary>The current value of each tag of the vector.</summary>
        public static DbError Snapshot(DbConnector connector, TagVector vector, RealDataSet dataSet)
        {
            if (!connector.Connected)
            {
                return new DbError { HasErrors = true, ErrorMessage = "未连接服务器" };
            }
            foreach (JToken tag in connector.Server()["Tags"].Where(tag => vector.Contains((uint)tag["TagId"])))
            {
                dataSet.Add(new TagValue { TagId = (uint)tag["TagId"], Value = ((JValue)tag["Value"]).Value });
            }
            return new DbError();
        }
    }
}
