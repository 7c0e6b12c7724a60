/*
 * Sends HTTP GET and POST requests with JSON bodies and returns the response body as a string.
 * ReqGetApi and ReqPostApi use WebClient and turn any failure into a JSON error string. PostJson
 * and Post write the body through HttpWebRequest: PostJson returns the exception text on failure,
 * while Post lets exceptions reach the caller. Each call builds its own client or request, so no
 * state is shared between calls.
 */
using HslCommunication;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace QuaviRix
{
    /// <summary>
    /// 创建对象
    /// var _request = new RequestHelper();
    /// 
    /// post测试实例
    /// var postparams = new
    /// {
    /// id = "1",
    /// name = "abc"
    /// };
    /// var _result = _request.ReqPostApi(urlstring, postparams);
    /// 
    /// get测试实例
    /// var _result = _request.ReqGetApi(urlstring);
    /// </summary>
    public class RequestHelper
    {
        /// <summary>
        /// 发送get请求
        /// </summary>
        /// <param name="url">请求url</param>
        /// <param name="token">token</param>
        /// <returns></returns>
        public string ReqGetApi(string url,string token=null)
        {            
            // Failures, including HTTP error statuses that make DownloadString throw a
            // WebException, come back as JSON with ErrMsg, ErrCode "1" and Success false rather
            // than as an exception.
            string result = "";
            try
            {
                //创建请求客户端                
                WebClient client = new WebClient();
                //设置请求编码格式为utf-8
                client.Encoding = System.Text.Encoding.UTF8;
                //设置请求头为json
                client.Headers.Add("Content-Type", "application/json");
                //判断验证是否存在
                if (token != null)
                {
                    // The token is sent as the whole Authorization value, so any scheme prefix
                    // must already be part of it.
                    client.Headers.Add("Authorization", token);
                }
                //发送请求，返回获取信息
                result = client.DownloadString(url);
            }
            catch (Exception ex)
            {
                result = JsonConvert.SerializeObject(new { ErrMsg = ex.Message, ErrCode = "1", Success = false });
            }
            return result;
        }
        /// <summary>
        /// 发送post请求
        /// </summary>
        /// <param name="url">请求url</param>
        /// <param name="Param">json格式参数</param>
        /// <param name="token">token</param>
        /// <returns></returns>
        public string ReqPostApi(string url, object Param,string token=null)
        {
           string result = "";
            try
            {
                //创建请求客户端                
                WebClient client = new WebClient();
                //设置请求编码格式为utf-8
                client.Encoding = System.Text.Encoding.UTF8;
                //设置请求头为json
                client.Headers.Add("Content-Type", "application/json");
                //判断验证是否存在
                if (token != null)
                {
                    client.Headers.Add("Authorization", token);
                }
                // Param is serialized with JsonConvert, so a null Param is sent as the text null.
                string body = JsonConvert.SerializeObject(Param);

                //发送请求，返回获取信息
                result = client.UploadString(url, body);
            }
            catch (Exception ex)
            {
                result = JsonConvert.SerializeObject(new { ErrMsg = ex.Message, ErrCode = "1", Success = false });
            }
            return result;
        }

        private void test()
        {
            var strURL = @"https://localhost:5001/api/Security/User/CheckUser";
            var param = new { Id = "string", Account = "zhangs", RealName = "张三" };

            var obj_param = Newtonsoft.Json.JsonConvert.SerializeObject(param);

            var result = Post(obj_param, strURL);
        }

        /// <summary>
        /// 发送post请求(json格式参数)
        /// </summary>
        /// <param name="PostUrl">请求url</param>
        /// <param name="Parameters">参数对象</param>
        /// <param name="token">token</param>
        /// <returns>返回内容或异常信息</returns>
        public string PostJson(string PostUrl, object Parameters, string token = null)
        {
            string backstr = string.Empty;
            try
            {
                // The body is serialized with the ToJsonString extension rather than JsonConvert.
                // Any exception from here on, including one for an HTTP error status, is caught
                // below.
                byte[] bPara = Encoding.UTF8.GetBytes(Parameters.ToJsonString());
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(PostUrl);
                req.Method = "post";
                req.ContentType = "application/json; charset=UTF-8";
                //判断验证是否存在
                if (token != null)
                {
                    req.Headers.Add("Authorization", token);
                }
                // ContentLength is the UTF-8 byte count, not the character count: an é is one
                // character but two bytes.
                req.ContentLength = bPara.Length;
                using Stream stream = req.GetRequestStream();
                stream.Write(bPara, 0, bPara.Length);
                stream.Close();

                using HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                Stream resStream = res.GetResponseStream();
                using StreamReader reader = new StreamReader(resStream, Encoding.UTF8);
                backstr = reader.ReadToEnd();
                reader.Close();
                res.Close();
            }
            catch (Exception ex)
            {
                // Returns the full exception text, including type and stack trace. Unlike the
                // failure strings of ReqGetApi and ReqPostApi, this text is not JSON.
                backstr = ex.ToString();
            }
            return backstr;
        }

        /// <summary>
        /// 分步发送请求
        /// </summary>
        public string Post(string parameterData, string serviceUrl, string ContentType= "application/json", string Accept = "application/json")
        {
            
            // Nothing in this method is caught, so request, network and HTTP-status errors reach
            // the caller as exceptions.
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(serviceUrl);
            byte[] bPara = Encoding.GetEncoding("UTF-8").GetBytes(parameterData);

            req.Method = "POST";
            // Lets a gzip-compressed response be read back as plain text.
            req.AutomaticDecompression = DecompressionMethods.GZip;
            req.Accept = Accept;
            // The body is always UTF-8 text, whatever ContentType names.
            req.ContentType = ContentType + "; charset=UTF-8";
            req.ContentLength = bPara.Length;
            // Allows at most one automatic redirect; a longer redirect chain makes GetResponse
            // throw.
            req.MaximumAutomaticRedirections = 1;
            req.AllowAutoRedirect = true;

            using Stream stream = req.GetRequestStream();

            stream.Write(bPara, 0, bPara.Length);
            stream.Close();

            using HttpWebResponse res = (HttpWebResponse)req.GetResponse();
            using StreamReader reader = new StreamReader(res.GetResponseStream(), Encoding.UTF8);
            string backstr = reader.ReadToEnd();
            reader.Close();
            res.Close();
            return backstr;
        }
    }
}
