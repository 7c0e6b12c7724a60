/*
 * Wraps one StackExchange.Redis connection and one selected database behind helpers for lists,
 * sorted sets, hashes, plain string keys and key expiry. The constructor connects and picks a
 * database into the shared _db field, and nearly every helper then talks to _db directly. A
 * reconnect happens only inside GetConnection, which is reached through GetDatabase, so only the
 * constructor and ListClear can trigger it. Values go in as JSON, except in HashSetAsync, and most
 * synchronous helpers catch any error and return false, zero or an empty collection.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using StackExchange.Redis;

namespace QuaviRix
{
    public class RedisLib
    {
        /// <summary>
        /// This instance's own connection string, which a reconnect uses again.
        /// </summary>
        string ConnectionString = "";
        /// <summary>
        /// Volatile so that the unlocked first check in GetConnection reads the latest connection
        /// another thread may have swapped in.
        /// </summary>
        volatile IConnectionMultiplexer _connection;
        /// <summary>
        /// The database nearly every helper uses; GetConnection replaces it whenever it rebuilds
        /// the connection.
        /// </summary>
        IDatabase _db;
        /// <summary>
        /// Serialises reconnects so that only one thread disposes and replaces the connection at a
        /// time.
        /// </summary>
        readonly object _lock = new object();

        /// <summary>
        /// A null db becomes -1 in GetDatabase, which StackExchange.Redis treats as the
        /// connection's default database.
        /// </summary>
        public RedisLib(string _ConnectionString, int? db = null)
        {
            ConnectionString = _ConnectionString;

            _connection = ConnectionMultiplexer.Connect(ConnectionString);
            _db = GetDatabase(db);
        }

        /// <summary>
        /// Double-checked locking: the fast path returns a live connection without locking, and the
        /// check is repeated inside the lock so that threads queued behind a reconnect reuse the
        /// new connection instead of building another.
        /// </summary>
        protected IConnectionMultiplexer GetConnection()
        {
            if (_connection != null && _connection.IsConnected)
            {
                return _connection;
            }
            lock (_lock)
            {
                if (_connection != null && _connection.IsConnected)
                {
                    return _connection;
                }

                if (_connection != null)
                {
                    _connection.Dispose();
                }

                _connection = ConnectionMultiplexer.Connect(ConnectionString);
                // The database chosen before now lies on the new connection.
                _db = _connection.GetDatabase(_db == null ? -1 : _db.Database);
            }

            return _connection;
        }

        /// <summary>
        /// 选择具体某一个数据库 
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        public IDatabase GetDatabase(int? db = null)
        {
            // Goes through GetConnection, so a dropped connection is rebuilt here before the
            // database handle is taken.
            return GetConnection().GetDatabase(db ?? -1);
        }

        /// <summary>
        /// 向list中添加自定义对象
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        public virtual async void ListRightPushAsync(string key, Object data)
        {
            if (data == null) return;

            string json = JsonConvert.SerializeObject(data);
            await _db.ListRightPushAsync(key, json);
        }
        /// <summary>
        /// 向list插入一个自定义对象
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        public virtual async void ListLeftPushAsync(string key, object data)
        {
            if (data == null) return;
            string json = JsonConvert.SerializeObject(data);
            await _db.ListLeftPushAsync(key, json);
        }

        /// <summary>
        /// 清空列表
        /// </summary>
        /// <param name="redisKey"></param>
        /// <param name="db"></param>
        public void ListClear(string redisKey, int db = -1)
        {
            var database = GetDatabase(db);
            // Trimming to start 1, stop 0 keeps an empty range because start is past stop, so
            // Redis removes every element and with them the key.
            database.ListTrim(redisKey, 1, 0);//清空ReidsList
        }
        #region 公用


        /// <summary>
        /// 给key设置有效期 
        /// </summary>
        /// <param name="redisKey"></param>
        /// <param name="cacheTime">时间/分钟</param>
        public void KeyExpire(string redisKey, int cacheTime)
        {
            // cacheTime is in minutes, for example 30 gives a TimeSpan of 30 minutes.
            var expiry = TimeSpan.FromMinutes(cacheTime);
            _db.KeyExpire(redisKey, expiry);
        }
        /// <summary>
        /// 将当前Key 设置成永久有效 
        /// </summary>
        /// <param name="redisKey"></param>
        public void KeyPersist(string redisKey)
        {
            _db.KeyPersist(redisKey);
        }
        #endregion

        #region 有序集合(SortedSorted)

        /// <summary>
        /// 向有序集合添加 异步
        /// </summary>
        /// <param name="redisKey"></param>
        /// <param name="member"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        public Task<bool> ZSAddAsync(string redisKey, RedisValue member, double score)
        {
            try
            {
                return _db.SortedSetAddAsync(redisKey, member, score);
            }
            catch { return Task.FromResult(false); }
        }

        public bool ZSAdd(string redisKey, string member, double score)
        {
            try
            {
                // Returns true only when the member is new; updating the score of an existing
                // member gives false, as does any error.
                return _db.SortedSetAdd(redisKey, member, score);
            }
            catch { return false; }
        }

        /// <summary>
        /// 有序集合元素
        /// </summary>
        /// <param name="redisKey"></param>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        /// <returns></returns>
        public string[] ZSRangeByScore(string redisKey, double start, double stop)
        {
            try
            {
                // Both bounds are inclusive, so with scores 1, 5 and 10, a start of 1 and a stop
                // of 5 return the first two members in ascending score order.
                var res = _db.SortedSetRangeByScore(redisKey, start, stop);
                return res.Select(x => x.ToString()).ToArray();
            }
            catch { return new string[] { }; }
        }

        public Dictionary<string, double> ZSRangeByScoreWithScores(string redisKey, double start, double stop)
        {
            try
            {
                var res = _db.SortedSetRangeByScoreWithScores(redisKey, start, stop);
                // Members are unique within a sorted set, so each maps to exactly one score in the
                // dictionary.
                return res.ToStringDictionary();
            }
            catch { return new Dictionary<string, double>(); }
        }
        /// <summary>
        /// 删除有序集合中对应的元素
        /// </summary>
        /// <param name="redisKey"></param>
        /// <param name="member"></param>
        /// <returns></returns>
        public bool ZSRemove(string redisKey, string member)
        {
            try
            {
                return _db.SortedSetRemove(redisKey, member);
            }
            catch { return false; }
        }
        public long ZSRemoveRangeByScore(string redisKey, double start, double stop)
        {
            try
            {
                // Returns how many members were removed, so 0 means either nothing in range or an
                // error.
                return _db.SortedSetRemoveRangeByScore(redisKey, start, stop);
            }
            catch { return 0; }
        }

            

        #endregion


        #region 列表(List)

        public IEnumerable<string> ListRange(string redisKey, int start, int stop)
        {
            // Redis indexes allow negatives counted from the tail, so start 0 and stop -1 return
            // the whole list; the string conversion itself is deferred until the result is
            // enumerated.
            var values = _db.ListRange(redisKey, start, stop);
            return values.Select(o => o.ToString());
        }

        public long ListLeftPush(string redisKey, string Fields)
        {
            try
            {
                // Returns the list's length after the push, or 0 on error.
                return _db.ListLeftPush(redisKey, Fields);
            }
            catch { return 0; }
        }
        
        #endregion
        public bool SetAddAsync(string redisKey, string Fields)
        {
            try
            {
                // Blocks on the task; a failure surfaces wrapped in an AggregateException, which
                // the catch turns into false.
                return _db.SetAddAsync(redisKey, Fields).Result;
            }
            catch { return false; }
        }


        #region Hash操作

        /// <summary>
        /// 存储数据到hash表(防止异步线程操作Cache,闪退)
        /// </summary>
        /// <param name="key"></param>
        /// <param name="filedName"></param>
        /// <param name="data"></param>
        public virtual async void HashSetAsync(string key, string filedName, object data)
        {
            if (data == null) return;
            // The value is stored as its ToString text rather than as JSON.
            string json = data.ToString();
            await _db.HashSetAsync(key, filedName, json);
        }

        /// <summary>
        /// 获取hash表中指定字段的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="filedName"></param>
        /// <returns></returns>
        public virtual async Task<T> HashGetAsync<T>(string key, string filedName)
        {
            var rValue = await _db.HashGetAsync(key, filedName);
            if (!rValue.HasValue) return default(T); //为空直接返回默认值
            // The RedisValue converts to a string before being parsed as JSON into T.
            return JsonConvert.DeserializeObject<T>(rValue);
        }

        /// <summary>
        /// 获取hashkey所有Redis key
        /// </summary>
        /// <param name="redisKey"></param>
        /// <returns></returns>
        public Dictionary<string, string> HashGetAllAsync(string redisKey)
        {
            try
            {
                // Blocks until the whole hash is fetched; field names become keys and values
                // become strings.
                return _db.HashGetAllAsync(redisKey).Result.ToStringDictionary();
            }
            catch { return new Dictionary<string, string>(); }
        }


        public bool HashDeleteAsync(string redisKey, string hashFields)
        {
            try
            {
                // True only when the field existed and was deleted.
                return _db.HashDeleteAsync(redisKey, hashFields).Result;
            }
            catch { return false; }
        }

        public long HashDeleteAsync(string redisKey, RedisValue[] hashFields)
        {
            try
            {
                // Returns how many of the given fields were removed.
                return _db.HashDeleteAsync(redisKey, hashFields).Result;
            }
            catch { return 0; }
        }
        #endregion


        #region 字符串操作(key-value)

        /// <summary>
        /// 保存单个key value
        /// </summary>
        /// <param name="key">Redis Key</param>
        /// <param name="data">保存的数据</param>
        /// <param name="cacheTime">过期时间(不生效,永久有效)</param>
        /// <returns></returns>
        public virtual void StringSet(string key, object data, int cacheTime = 0)
        {
            if (data == null)
                return;

            // Stored as the UTF-8 bytes of the JSON text, which Deserialize reverses in StringGet.
            byte[] serializer = Serialize(data);//转成二进制数组
            _db.StringSet(key, serializer);
        }

        /// <summary>
        /// 单个key value 获取
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual T StringGet<T>(string key) 
        {
            var value = _db.StringGet(key);
            if (!value.HasValue)
                return default(T); //为空直接返回默认值

            // The RedisValue converts implicitly to the byte array that Deserialize expects.
            return Deserialize<T>(value);
        }

        /// <summary>
        /// 核心反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="serializedObject"></param>
        /// <returns></returns>
        protected virtual T Deserialize<T>(byte[] serializedObject)
        {
            if (serializedObject == null)
                return default(T);

            // Mirrors Serialize: bytes back to UTF-8 JSON text, then parsed into T.
            string jsonString = System.Text.Encoding.UTF8.GetString(serializedObject);

            return JsonConvert.DeserializeObject<T>(jsonString);
        }
        /// <summary>
        /// 验证某个key 是否存在
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual bool IsSet(string key)
        {
            return _db.KeyExists(key);
        }
        

        #endregion

        #region 数据序列

        /// <summary>
        /// 序列化方法
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private byte[] Serialize(object data)
        {
            string strdata = JsonConvert.SerializeObject(data);
            return System.Text.Encoding.UTF8.GetBytes(strdata);
        }
        #endregion

        #region 定时任务
        /// <summary>
        /// Treats each sorted-set member in the score range as the name of another key, deletes
        /// those keys, then drops the members from the set.
        /// </summary>
        public Result deleteData(string redisKey, double start, double stop)
        {
            Result res = new Result();
            try
            {
                // Members must be read before the range is removed, otherwise the names of the
                // keys to delete would already be gone.
                var values = _db.SortedSetRangeByScore(redisKey, start, stop);
                foreach (var item in values)
                {
                    _db.KeyDelete(item.ToString());
                }
                // If a deletion above throws, this step is skipped, so the sorted set keeps every
                // member while some keys may already be gone, and the result reports the exception
                // message.
                _db.SortedSetRemoveRangeByScore(redisKey, start, stop);
                res.Success = true;
                res.msg = "ok";
            }
            catch (Exception ex) { res.Success = false; res.msg = ex.Message; }

            return res;


        }
        #endregion

    }
}
