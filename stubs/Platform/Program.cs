// Stand-in for the outside services that the back end calls, served on 127.0.0.1 by one
// HttpListener: the subscription platform at the campaigns' AccessURL (POST /subscribe/{campaign}
// with a SubscriptionModel as JSON). What it receives is recorded, a line a request, in the folder
// given as second argument, where tests read it.
// Usage: mono Platform.exe http://127.0.0.1:8090/ RECORDS_FOLDER
using System;
using System.IO;
using System.Net;
using System.Text;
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

        public static void Main(string[] args)
        {
            records = args[1];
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
            var body = new StreamReader(context.Request.InputStream).ReadToEnd();
            if (path.StartsWith("/subscribe/"))
            {
                var model = body.FromJson<Subscription>();
                Record("subscriptions", model.Phone, model.Text, model.Smsc, path);
                Answer(context, 200, string.Format("Thank you. {0} is now subscribed to {1}.", model.Phone, model.Text));
            }
            else
            {
                Answer(context, 404, "Not found");
            }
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
