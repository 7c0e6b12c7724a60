// Stand-in for the SMS service that SendSms posts to, which can't be reached from here: an HTTP
// server on loopback that takes the batchSendSms form post, checks its X-WSSE header against the
// app key and secret it was started with, keeps the message and answers with a status.
// Run: SmsService PORT APPKEY APPSECRET, then point SendSms at it with
// SMS_API_URL=http://127.0.0.1:PORT/sms/batchSendSms/v1.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace SmsService
{
    public sealed class SmsServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string appKey, appSecret;

        public SmsServer(int port, string appKey, string appSecret)
        {
            this.appKey = appKey;
            this.appSecret = appSecret;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            listener.BeginGetContext(Handle, null);
        }

        /// <summary>The form fields of each message accepted.</summary>
        public List<NameValueCollection> Messages { get; } = new List<NameValueCollection>();

        /// <summary>PasswordDigest: Base64 of the upper-case hex SHA-256 of nonce + created + secret.</summary>
        bool Authentic(string wsse)
        {
            var fields = Regex.Matches(wsse ?? "", "(\\w+)=\"([^\"]*)\"").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            if (!fields.TryGetValue("Username", out string user) || user != appKey || !fields.ContainsKey("Nonce") || !fields.ContainsKey("Created") || !fields.ContainsKey("PasswordDigest"))
            {
                return false;
            }
            byte[] hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(fields["Nonce"] + fields["Created"] + appSecret));
            return fields["PasswordDigest"] == Convert.ToBase64String(Encoding.UTF8.GetBytes(BitConverter.ToString(hash).Replace("-", "")));
        }

        void Handle(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(Handle, null);
            }
            catch (Exception)
            {
                return;
            }
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd());
            string answer;
            if (context.Request.HttpMethod != "POST" || !context.Request.Url.AbsolutePath.EndsWith("/sms/batchSendSms/v1"))
            {
                context.Response.StatusCode = 404;
                answer = "{\"code\":\"E000404\",\"description\":\"Not found\"}";
            }
            else if (!Authentic(context.Request.Headers["X-WSSE"]))
            {
                context.Response.StatusCode = 401;
                answer = "{\"code\":\"E000004\",\"description\":\"Authentication failed\"}";
            }
            else if (string.IsNullOrEmpty(form["from"]) || string.IsNullOrEmpty(form["to"]) || string.IsNullOrEmpty(form["templateId"]))
            {
                context.Response.StatusCode = 400;
                answer = "{\"code\":\"E000400\",\"description\":\"Missing from, to or templateId\"}";
            }
            else
            {
                lock (Messages)
                {
                    Messages.Add(form);
                }
                // The form is only stored and printed. No text message goes out, whereas the real
                // service delivers to the numbers in "to".
                Console.WriteLine("to " + form["to"] + ", template " + form["templateId"] + ": " + form["templateParas"]);
                answer = "{\"code\":\"000000\",\"description\":\"Success\"}";
            }
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }

        static void Main(string[] args)
        {
            using (new SmsServer(int.Parse(args[0]), args[1], args[2]))
            {
                Console.WriteLine("SMS service on http://127.0.0.1:" + args[0] + "/sms/batchSendSms/v1; Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
