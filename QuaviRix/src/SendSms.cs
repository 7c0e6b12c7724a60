/*
 * Sends a templated SMS by form-posting the sender, receiver, template id and template values to a
 * batch-send endpoint, authenticating with a WSSE UsernameToken header built from the app key and
 * secret. The endpoint is a fixed URL unless SMS_API_URL is set. Send returns JSON with code 200
 * and the response status whenever a response arrives, and code 100 with the exception message
 * when the call throws.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using HslCommunication;
using Newtonsoft.Json;

namespace QuaviRix
{
    public class SendSms
    {
        public string Send(string appKey, string appSecret, string sender, string templateId, string receiver, string Paras)
        {
            //URL，环境变量SMS_API_URL可改为其他地址
            string url = Environment.GetEnvironmentVariable("SMS_API_URL") ?? "https://smsapi.cn-north-4.myhuaweicloud.com:443/sms/batchSendSms/v1";
            // 状态报告接收
            string statusCallBack = "";
            // 模板变量
            string[] paras_arr = Paras.Split(',');
            // Turns the comma-separated Paras into a JSON array. For example, "a,b" becomes
            // ["a","b"] and an empty Paras becomes [""]. Each value is written as an escaped JSON
            // string. The split runs outside the try, so a null Paras throws instead of returning
            // error JSON.
            var templateParas = "[";
            for (int i = 0; i < paras_arr.Length; i++)
            {
                if (i == (paras_arr.Length - 1))
                {
                    templateParas = templateParas + JsonConvert.ToString(paras_arr[i]) + "]";
                }
                else
                {
                    templateParas = templateParas + JsonConvert.ToString(paras_arr[i]) + ",";
                }
            }

            try
            {
                using var client = new HttpClient();
                //增加请求header
                client.DefaultRequestHeaders.Add("Authorization", "WSSE realm=\"SDP\",profile=\"UsernameToken\",type=\"Appkey\"");
                client.DefaultRequestHeaders.Add("X-WSSE", BuildWSSEHeader(appKey, appSecret));
                //发送的参数
                var dict = new Dictionary<string, string>
                                {
                                    {"from", sender},
                                    {"to", receiver},
                                    {"templateId", templateId},
                                    {"templateParas", templateParas},
                                    {"statusCallback", statusCallBack}
                                };
                var content = new FormUrlEncodedContent(dict);
                // Blocks on the task. A failed request surfaces as an AggregateException, whose
                // message becomes Msg.
                using var response = client.PostAsync(url, content).Result;
                var result = response.Content.ReadAsStringAsync().Result;
                // Code 200 depends only on a response arriving: a 4xx or 5xx status still returns
                // code 200, with that status in StatusCode.
                return new { code = 200, StatusCode = response.StatusCode, Msg = "发送成功！" }.ToJsonString();
            }
            catch (Exception ex)
            {
                return new { code = 100, StatusCode = "", Msg = ex.Message }.ToJsonString();
            }
        }
        /// <summary>
        /// Builds a fresh nonce and UTC timestamp on each call and puts both in the header beside
        /// the digest. The digest is SHA-256 over the UTF-8 bytes of nonce + Created + appSecret,
        /// written as 64 uppercase hex characters. Those characters, not the raw 32 hash bytes, are
        /// Base64-encoded, giving 88 characters.
        /// </summary>
        public string BuildWSSEHeader(string appKey, string appSecret)
        {
            // 'T' and 'Z' are not format specifiers and are copied as literal characters; seconds
            // are the finest unit.
            var now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            var nonce = Guid.NewGuid().ToString().Replace("-", "");
            var bytes = Encoding.UTF8.GetBytes(nonce + now + appSecret);
            byte[] hash = SHA256.Create().ComputeHash(bytes);
            var digest = BitConverter.ToString(hash).Replace("-", "");
            var passwordDigest = Convert.ToBase64String(Encoding.UTF8.GetBytes(digest));
            return string.Format("UsernameToken Username=\"{0}\",PasswordDigest=\"{1}\",Nonce=\"{2}\",Created=\"{3}\"", appKey, passwordDigest, nonce, now);
        }
    }
}
