using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using System;
using System.Runtime.CompilerServices;

namespace QuaviRix
{
    public class JSONHelper
    {
        /// <summary>
        /// 读取JSON文件：key:想要读取的Key值。
        /// </summary>
        public static T ReadJSON<T>(string path, string key)
        {
            try
            {
                //读取JSON文件
                using System.IO.StreamReader file = new System.IO.StreamReader(path);

                //用JsonConvert反序列化
                dynamic obj = JsonConvert.DeserializeObject(file.ReadToEnd());

                file.Close();

                // obj is a JObject, so this cast uses JToken's explicit conversions, and a missing
                // key yields null.
                return (T)obj[key];
            }
            catch
            {
                // Any failure, such as a missing file, key or unconvertible value, falls back to
                // the string "0" when T takes a string, and to default(T), such as 0, otherwise.
                object dy = "0";
                return dy is T ? (T)dy : default(T);
            }
        }
        /// <summary>
        /// 写入JSON文件
        /// </summary>
        public static void WriteJSON<T>(string path, string key, T value)
        {
            //读取JSON文件
            try
            {
                using System.IO.StreamReader file = new System.IO.StreamReader(path);

                dynamic obj = JsonConvert.DeserializeObject(file.ReadToEnd());
                //修改参数
                obj[key] = value;

                // The reader must close before WriteAllText, which needs write access to the same
                // file.
                file.Close();

                string output = JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented);

                System.IO.File.WriteAllText(path, output);
            }
            catch
            {
                // Failures are swallowed, and the file is unchanged unless WriteAllText was
                // reached.
            }
        }
    }
}
