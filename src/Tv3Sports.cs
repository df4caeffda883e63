/*
 * Serves a one-step USSD sports menu as an ASP.NET HTTP handler. It uses the same request handling
 * and session storage as Tv3Services, but Tv3SportsUssd builds the replies. Initiation stores a
 * UssdSession row whose FirstLevel is the mainMenu marker. Only the next request is handed to
 * Tv3SportsUssd, and the user's input is then written to level 1. Failures go to ELMAH with the
 * raw body and return 500.
 */
using System;
using System.Configuration;
using System.Net;
using System.Web;
using log4net;
using ServiceStack;
using ServiceStack.Text;
using ObmeTo.Models;
using Elmah;

namespace ObmeTo
{
    public class Tv3Sports : IHttpHandler
    {
        private readonly ILog log;
        private readonly IUssdRepository ussdRepository;
        /// <summary>
        /// Here GetTopMenu and ProcessRequest are both called on this instance.
        /// </summary>
        private readonly Tv3SportsUssd task = new Tv3SportsUssd();

        public Tv3Sports()
        {
            ussdRepository = new UssdRepository();
            log = LogManager.GetLogger("Tv3SportsLogger");
            if (log == null)
            {
                throw new ApplicationException("log4net seems not to be configured correctly.");
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            if (context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
                context.Response.AppendHeader("Allow", "POST");

                return;
            }

            // The body is kept outside the try block so the catch can include it in the error
            // report.
            var body = context.Request.InputStream.ReadFully().FromUtf8Bytes();

            var ussdRequest = body.FromJson<UssdRequest>();

            try
            {
                var ussdResponse = new UssdResponse();
                var session = ussdRepository.FindByUserSession(ussdRequest.SessionId);

                // The dialog ends with a bare Release reply; the stored row is not removed.
                if (ussdRequest.Type.Equals("Release", StringComparison.OrdinalIgnoreCase) || ussdRequest.Type.Equals("Timeout", StringComparison.OrdinalIgnoreCase))
                {
                    ussdResponse.Type = "Release";
                    context.Response.ContentType = "application/json";
                    context.Response.Write(ussdResponse.ToJson());
                    return;
                }

                if (ussdRequest.Type.Equals("Initiation", StringComparison.OrdinalIgnoreCase))
                {
                    // A leftover row for a new session id is deleted and saved before the request
                    // fails with 500.
                    if (session != null)
                    {
                        ussdRepository.Delete(session.SessionId);
                        ussdRepository.Save();
                        log.Error("Session id: " + ussdRequest.SessionId + " should not exist at this point");
                        throw new ApplicationException(string.Format("Session {0} is NOT supposed to exist.", ussdRequest.SessionId));
                    }

                    ussdRepository.InsertString(new UssdString() { Date = DateTime.Now, UserSession = ussdRequest.SessionId, Phone = ussdRequest.Mobile, UssdCode = ussdRequest.Message });

                    // Stored as FirstLevel to mark the dialog as sitting at the top menu.
                    var mainMenu = ConfigurationManager.AppSettings["mainMenu"];

                    ussdResponse.Type = "Response";
                    ussdResponse.Message = task.GetTopMenu();
                    ussdRepository.Insert(new UssdSession() { FirstLevel = mainMenu, UserSession = ussdRequest.SessionId });
                    ussdRepository.Save();
                    
                }
                else
                {
                    // Continuing a dialog that has no stored row fails with 500.
                    if (session == null)
                    {
                        log.Error("Session id: " + ussdRequest.SessionId + " is suppose to exist but does not exist");
                        throw new ApplicationException(string.Format("Session {0} is supposed to exist but DOES NOT.", ussdRequest.SessionId));
                    }

                    // This is the only continuation state handled. After level 1 is overwritten
                    // with the user's input, FirstLevel no longer equals the marker unless the
                    // input happens to equal it, so any later request gets the unmodified
                    // UssdResponse.
                    if (session.FirstLevel == ConfigurationManager.AppSettings["mainMenu"])
                    {
                        var response = task.ProcessRequest(ussdRequest);
                        ussdResponse.Type = response.Type;
                        ussdResponse.Message = response.Message;

                        ussdRepository.Update(ussdRequest.SessionId, 1, ussdRequest.Message);
                        ussdRepository.Save();
                    }
                }

                context.Response.ContentType = "application/json";
                context.Response.Write(ussdResponse.ToJson());
            }
            catch (Exception ex)
            {
                // The request body is wrapped with the exception and raised through ELMAH for the
                // current context.
                CustomException myException = new CustomException(body, ex);

                ErrorSignal.FromCurrentContext().Raise(myException);
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }
        }

        /// <summary>
        /// False makes ASP.NET create a new handler, with its own repository and Tv3SportsUssd, for
        /// each request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }
    }
}
