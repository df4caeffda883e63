/*
 * Starts the whole site once for the "site" collection by running start.sh on a deleted database
 * and an emptied records folder, then polls until AppHandler answers. Site gives tests three kinds
 * of access: it posts USSD JSON to handlers over HTTP, queries the SQLite database file directly,
 * and reads the tab-separated record files and the log that the running services write. Every path
 * is built from Top, the first folder at or above the test binaries that holds start.sh.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;
using ServiceStack;
using ServiceStack.Text;
using Xunit;

namespace ObmeTo.Tests
{
    public class Reply
    {
        public string Type { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Starts the site as the README does (./start.sh), on a fresh database, and stops it after
    /// the tests.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public static readonly string Top = FindTop();
        private readonly Process start;

        public SiteFixture()
        {
            // Starting from an empty database and no records means Single() lookups and record
            // counts see only what this run wrote.
            File.Delete(Path.Combine(Top, "src/App_Data/ObmeTo.sdf"));
            if (Directory.Exists(Path.Combine(Top, ".run/records")))
                Directory.Delete(Path.Combine(Top, ".run/records"), true);
            // setsid gives start.sh its own process group whose id is this process id, so Dispose
            // can signal every process it started.
            start = Process.Start(new ProcessStartInfo("setsid", "./start.sh") { WorkingDirectory = Top, UseShellExecute = false });
            // 240 tries 500 ms apart allow about two minutes; a WebException means the site is not
            // listening yet and the loop retries.
            for (var i = 0; i < 240; i++)
            {
                try
                {
                    if (Site.Post("AppHandler", "warm-up", "Release", "").Type == "Release")
                        return;
                }
                catch (WebException)
                {
                }
                Thread.Sleep(500);
            }
            throw new TimeoutException("The site did not start.");
        }

        public void Dispose()
        {
            // The negative pid sends TERM to the whole process group; the fixture then waits up to
            // 10 seconds for start.sh to exit.
            Process.Start("kill", "-TERM -- -" + start.Id).WaitForExit();
            start.WaitForExit(10000);
        }

        private static string FindTop()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "start.sh")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }

    /// <summary>
    /// What a test sends to the running site and reads back: replies, rows and what the stand-ins
    /// recorded.
    /// </summary>
    public static class Site
    {
        /// <summary>
        /// A random start under 1,000,000 keeps the numbers of different runs apart, and the
        /// increment is atomic.
        /// </summary>
        private static int next = new Random().Next(1000000);

        public static string NewMobile()
        {
            // D7 pads the counter to seven digits: a counter of 42 gives "233240000042".
            return "23324" + Interlocked.Increment(ref next).ToString("D7");
        }

        public static string NewSession()
        {
            // The N format gives 32 hex digits with no hyphens.
            return Guid.NewGuid().ToString("N");
        }

        public static string Send(string handler, string body, string method = "POST")
        {
            // A handler that already names its .ashx page, with a query string as Bill passes, is
            // used as given.
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:8080/" + (handler.Contains(".ashx") ? handler : handler + ".ashx"));
            request.Method = method;
            // Only a POST writes a body, so GET callers can pass a null body.
            if (method == "POST")
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            // GetResponse throws WebException for any error status, which the rule tests catch.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// Posts a feed document to BillingHandler.ashx for the method.
        /// </summary>
        public static string Bill(string method, string document)
        {
            return Send("BillingHandler.ashx?method=" + method, document);
        }

        /// <summary>
        /// Sets the SMS gateway stand-in to "accept" or back to "unpaid".
        /// </summary>
        public static void Gateway(string mode)
        {
            new WebClient().UploadString("http://127.0.0.1:8090/sms/mode", mode);
        }

        public static Reply Post(string handler, string sessionId, string type, string message, string mobile = "233240000000")
        {
            // Operator is always "mtn", and the subscription records echo it back as their second
            // field.
            var body = new Dictionary<string, string> { { "Mobile", mobile }, { "SessionId", sessionId }, { "Type", type }, { "Message", message }, { "Operator", "mtn" } };
            var text = Send(handler, body.ToJson());
            // An empty reply body gives null instead of a Reply.
            return text == "" ? null : text.FromJson<Reply>();
        }

        /// <summary>
        /// An Initiation with the dialled code, then a Response for each message; the replies in
        /// order.
        /// </summary>
        public static List<Reply> Dialogue(string handler, string sessionId, string mobile, string code, params string[] messages)
        {
            var replies = new List<Reply> { Post(handler, sessionId, "Initiation", code, mobile) };
            // AddRange enumerates the messages at once, so every Response is posted in order
            // before the list is returned.
            replies.AddRange(messages.Select(m => Post(handler, sessionId, "Response", m, mobile)));
            return replies;
        }

        public static List<Dictionary<string, object>> Rows(string sql, params object[] values)
        {
            var rows = new List<Dictionary<string, object>>();
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(SiteFixture.Top, "src/App_Data/ObmeTo.sdf")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = sql;
                for (var i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => reader.IsDBNull(i) ? null : reader.GetValue(i)));
            }
            return rows;
        }

        public static Dictionary<string, object> Session(string sessionId)
        {
            // Single throws when the row is missing or duplicated, so a test that expects a
            // deleted session queries Rows instead.
            return Rows("SELECT * FROM UssdSession WHERE UserSession = @p0", sessionId).Single();
        }

        public static Dictionary<string, object> Entry(string sessionId)
        {
            return Rows("SELECT * FROM UssdEntry WHERE UserSession = @p0", sessionId).Single();
        }

        /// <summary>
        /// The campaign and the first four answers on the session's UssdEntry.
        /// </summary>
        public static object[] Answers(string sessionId)
        {
            var entry = Entry(sessionId);
            // Values keep the provider's types, which is why the tests expect the campaign as a
            // long, such as 3002L.
            return new[] { entry["CampaignId"], entry["EntryOne"], entry["EntryTwo"], entry["EntryThree"], entry["EntryFour"] };
        }

        /// <summary>
        /// The campaign ids of the caller's footprints.
        /// </summary>
        public static List<long> Footprints(string mobile)
        {
            return Rows("SELECT CampaignId FROM UssdFootprint WHERE Mobile = @p0", mobile).Select(r => (long)r["CampaignId"]).ToList();
        }

        /// <summary>
        /// What the subscription stand-in received for the number: keyword, smsc and path.
        /// </summary>
        public static List<string[]> Subscriptions(string mobile)
        {
            // A record line is mobile, keyword, operator and path; Skip(1) drops the mobile that
            // was just matched.
            return Records("subscriptions").Where(f => f[0] == mobile).Select(f => f.Skip(1).ToArray()).ToList();
        }

        public static List<string[]> Records(string name)
        {
            var path = Path.Combine(SiteFixture.Top, ".run/records", name + ".txt");
            // A missing file reads as no records, so checks made before anything was sent see an
            // empty list.
            return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t')).ToList() : new List<string[]>();
        }

        public static string Log()
        {
            // FileShare.ReadWrite lets the log be read while the site still holds it open for
            // writing.
            using (var stream = new FileStream(Path.Combine(SiteFixture.Top, "src/App_Data/site.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }
}
