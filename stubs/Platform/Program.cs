// Stand-in for the outside services that the back end calls, served on 127.0.0.1 by one
// HttpListener:
// - the subscription platform at the campaigns' AccessURL (POST /subscribe/{campaign} with a
//   SubscriptionModel as JSON);
// - the SMS gateway at the networks' BillingURL (GET /sms?from=&to=&text=&id=). It is a billing
//   service, so it answers unpaid (402) unless a test's own call (POST /sms/mode, body "accept" or
//   "unpaid") has set it to accept;
// - the sports feed (GET /api.php?api_key=&method=&tbsec=), which checks the signature made from
//   Web.config's ApbKey and ApbSecret and serves FEED_FOLDER/{method}.xml;
// - the URL shortener (POST /shorten with {"longUrl": ...}), which answers {"id": a short URL}.
// What it receives is recorded, a line a request, in RECORDS_FOLDER, where tests read it.
// Usage: mono Platform.exe http://127.0.0.1:8090/ RECORDS_FOLDER WEB_CONFIG FEED_FOLDER
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using ServiceStack;
using ServiceStack.Text;

namespace Platform
{
    public class Subscription
    {
        public string Phone { get; set; }
        public string Text { get; set; }
        public string Smsc { get; set; }
    }

    public static class Program
    {
        private static string records;
        private static string prefix;
        private static string apiKey;
        private static string secret;
        private static string feed;
        private static bool accept;
        private static readonly List<string> shortened = new List<string>();

        public static void Main(string[] args)
        {
            prefix = args[0];
            records = args[1];
            var settings = XDocument.Load(args[2]).Descendants("appSettings").Elements("add")
                .ToDictionary(x => (string)x.Attribute("key"), x => (string)x.Attribute("value"));
            apiKey = settings["ApbKey"];
            secret = settings["ApbSecret"];
            feed = args[3];
            Directory.CreateDirectory(records);
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Answer(context, 500, e.Message);
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            var query = context.Request.QueryString;
            var body = new StreamReader(context.Request.InputStream).ReadToEnd();
            if (path.StartsWith("/subscribe/"))
            {
                var model = body.FromJson<Subscription>();
                Record("subscriptions", model.Phone, model.Text, model.Smsc, path);
                Answer(context, 200, string.Format("Thank you. {0} is now subscribed to {1}.", model.Phone, model.Text));
            }
            else if (path == "/sms")
            {
                Record("sms", query["from"], query["to"], query["text"], query["id"], accept ? "accepted" : "unpaid");
                Answer(context, accept ? 200 : 402, accept ? "accepted" : "unpaid");
            }
            else if (path == "/sms/mode")
            {
                accept = body == "accept";
                Answer(context, 200, accept ? "accept" : "unpaid");
            }
            else if (path == "/api.php")
            {
                var method = query["method"];
                var expected = Md5(string.Format("api_key={0}&method={1}&tbsec={2}", apiKey, method, secret));
                if (query["api_key"] != apiKey || query["tbsec"] != expected)
                    Answer(context, 403, "Bad signature");
                else
                    Answer(context, 200, File.ReadAllText(Path.Combine(feed, Path.GetFileName(method) + ".xml")));
            }
            else if (path == "/shorten")
            {
                var longUrl = body.FromJson<Dictionary<string, string>>()["longUrl"];
                if (!shortened.Contains(longUrl))
                    shortened.Add(longUrl);
                Answer(context, 200, new Dictionary<string, string> { { "id", prefix + "s/" + (shortened.IndexOf(longUrl) + 1) } }.ToJson());
            }
            else
            {
                Answer(context, 404, "Not found");
            }
        }

        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        private static void Record(string name, params string[] fields)
        {
            File.AppendAllText(Path.Combine(records, name + ".txt"), string.Join("\t", fields) + "\n");
        }

        private static void Answer(HttpListenerContext context, int status, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
