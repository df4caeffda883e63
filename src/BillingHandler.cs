/*
 * Passes the request body to an ApbProcessor method chosen by the "method" query value, then
 * replies with the text "OK: 200" whatever method was given.
 */
using System.Web;
using ServiceStack;
using ServiceStack.Text;
using ObmeTo.Models;

namespace ObmeTo
{
    public class BillingHandler : IHttpHandler
    {
        public BillingHandler()
        {
        }

        /// <summary>
        /// A new processor per handler instance, since IsReusable is false.
        /// </summary>
        public ApbProcessor Task = new ApbProcessor();

        public void ProcessRequest(HttpContext context)
        {
            var method = context.Request.QueryString["method"];
            var input = context.Request.InputStream.ReadFully().FromUtf8Bytes();

            // The const strings below serve as case labels. A missing or unknown method matches no
            // case, so nothing is processed, but the OK text is still written.
            switch (method)
            {
                case GetNews:
                    Task.ProcessNews(input,method);
                    break;
                case GetHeadlines:
                    Task.ProcessHeadlines(input,method);
                    break;
                case GetMatches:
                    // Only getMatches ignores the body.
                    Task.ProcessMatches(method);
                    break;
                case GetEvents:
                    Task.ProcessEvents(input,method);
                    break;
                case GetComments:
                    Task.ProcessComments(input,method);
                    break;
                case GetPictures:
                    Task.ProcessPictures(input,method);
                    break;
            }

            context.Response.Write("OK: 200");
        }

        public const string GetNews = "getNews";
        public const string GetHeadlines = "getHeadlines";
        public const string GetMatches = "getMatches";
        public const string GetCompetitionStats = "getCompetitionStats";
        public const string GetEvents = "getEvents";
        public const string GetComments = "getComments";
        public const string GetPictures = "getPictures";

        public bool IsReusable
        {
            get { return false; }
        }
    }
}
