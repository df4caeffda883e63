/*
 * Runs a USSD menu dialog as an ASP.NET HTTP handler. Each POSTed JSON UssdRequest is matched to a
 * UssdSession row through IUssdRepository, Tv3ServiceOps builds the menu text, and the reply is
 * written as a JSON UssdResponse. Initiation creates the row with FirstLevel set to the mainMenu
 * app setting. Later requests branch on which level fields are filled, then store the user's input
 * at the next level. Release and Timeout end the dialog without touching storage, and any
 * exception is sent to ELMAH together with the raw body and answered with status 500.
 */
using System;
using System.Net;
using System.Web;
using System.Configuration;
using log4net;
using log4net.Config;
using ServiceStack;
using ServiceStack.Text;
using ObmeTo.Models;
using Elmah;

namespace ObmeTo
{
	public class Tv3Services : IHttpHandler
	{
		private readonly ILog log;
        private readonly IUssdRepository ussdRepository;
		/// <summary>
		/// Created once per handler instance; since IsReusable is false, ASP.NET builds a new
		/// handler, with its own repository and ops object, for each request.
		/// </summary>
		private readonly Tv3ServiceOps task = new Tv3ServiceOps();

		public Tv3Services()
		{
			ussdRepository = new UssdRepository();
			log = LogManager.GetLogger("Tv3ServicesLogger");
			if (log == null)
			{
				throw new ApplicationException("log4net seems not to be configured correctly.");
			}
		}

		public void ProcessRequest(HttpContext context)
		{
			context.Response.ContentType = "text/plain";

			// Any other verb gets 405 with an Allow header, and the body is never read.
			if (context.Request.HttpMethod != "POST")
			{
				context.Response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
				context.Response.AppendHeader("Allow", "POST");

				return;
			}

			// The raw body is read before the try block so the catch can attach it to the error
			// report.
			var body = context.Request.InputStream.ReadFully().FromUtf8Bytes();

			var ussdRequest = body.FromJson<UssdRequest>();

			try
			{
				var ussdResponse = new UssdResponse();
                // The lookup runs before the Type check, so Release and Timeout requests also
                // query storage.
                var session = ussdRepository.FindByUserSession(ussdRequest.SessionId);

                // The reply carries only Type "Release", and the stored session row is left in
                // place.
                if (ussdRequest.Type.Equals("Release", StringComparison.OrdinalIgnoreCase) || ussdRequest.Type.Equals("Timeout", StringComparison.OrdinalIgnoreCase))
                {
                    ussdResponse.Type = "Release";
                    context.Response.ContentType = "application/json";
                    context.Response.Write(ussdResponse.ToJson());
                    return;
                }

                if (ussdRequest.Type.Equals("Initiation", StringComparison.OrdinalIgnoreCase))
                {
                    // A row for a brand-new session id is deleted and saved first, and the throw
                    // then ends the request in the catch with a 500.
                    if (session != null)
                    {
                        ussdRepository.Delete(session.SessionId);
                        ussdRepository.Save();
                        log.Error("Session id: " + ussdRequest.SessionId + " should not exist at this point");
                        throw new ApplicationException(string.Format("Session {0} is NOT supposed to exist.", ussdRequest.SessionId));
                    }

                    ussdRepository.InsertString(new UssdString() { Date = DateTime.Now, UserSession = ussdRequest.SessionId, Phone = ussdRequest.Mobile, UssdCode = ussdRequest.Message });
                    
                        // This setting is stored in FirstLevel as the marker for "at the top
                        // menu"; the comparison further down tests for it.
                        var mainMenu = ConfigurationManager.AppSettings["mainMenu"];

                        ussdResponse.Type = "Response";
                        ussdResponse.Message = Tv3ServiceOps.GetTopMenu();
                        ussdRepository.Insert(new UssdSession() { FirstLevel = mainMenu, UserSession = ussdRequest.SessionId });
                        ussdRepository.Save();
                }
                else
                {
                    // A non-initiation request with no stored row means the dialog state is lost,
                    // so the request fails with 500.
                    if (session == null)
                    {
                        log.Error("Session id: " + ussdRequest.SessionId + " is suppose to exist but does not exist");
                        throw new ApplicationException(string.Format("Session {0} is supposed to exist but DOES NOT.", ussdRequest.SessionId));
                    }

                    // Only the first choice after Initiation matches here. Ops handles it from the
                    // request alone, then level 1 is overwritten with the user's input. For
                    // example, after Initiation FirstLevel holds the mainMenu value; the user
                    // sends "2", so FirstLevel becomes "2" and the next request goes to the else
                    // branch.
                    if (session.FirstLevel == ConfigurationManager.AppSettings["mainMenu"])
                    {
                        var response = task.ProcessRequest(ussdRequest);
                        ussdResponse.Type = response.Type;
                        ussdResponse.Message = response.Message;

                        ussdRepository.Update(ussdRequest.SessionId, 1, ussdRequest.Message);
                        ussdRepository.Save();
                    }
                    else
                    {
                        //check here second and third level to see whether they are empty of populated
                        if (string.IsNullOrEmpty(session.SecondLevel))
                        {
                            // "0" goes back home by writing the mainMenu marker into level 1, so
                            // the next request matches the top-menu branch again.
                            if (ussdRequest.Message == "0")
                            {
                                var mainMenu = ConfigurationManager.AppSettings["mainMenu"];
                                ussdResponse.Type = "Response";
                                ussdResponse.Message = Tv3ServiceOps.GetTopMenu();
                                ussdRepository.Update(ussdRequest.SessionId, 1, mainMenu);
                                ussdRepository.Save();
                            }
                            else
                            {
                                // Ops receives the stored session with the earlier choices plus
                                // the new request; the input is then recorded at level 2.
                                var response = task.ProcessRequest(session, ussdRequest);
                                ussdResponse.Type = response.Type;
                                ussdResponse.Message = response.Message;

                                ussdRepository.Update(ussdRequest.SessionId, 2, ussdRequest.Message);
                                ussdRepository.Save();
                            }
                        }
                        else if (string.IsNullOrEmpty(session.ThirdLevel))
                        {
                            if (ussdRequest.Message == "0")
                            {
                                var mainMenu = ConfigurationManager.AppSettings["mainMenu"];
                                ussdResponse.Type = "Response";
                                ussdResponse.Message = Tv3ServiceOps.GetTopMenu();
                                ussdRepository.Update(ussdRequest.SessionId, 1, mainMenu);
                                ussdRepository.Save();
                            }
                            else
                            {
                                var response = task.ProcessRequest(session, ussdRequest);
                                ussdResponse.Type = response.Type;
                                ussdResponse.Message = response.Message;

                                ussdRepository.Update(ussdRequest.SessionId, 3, ussdRequest.Message);
                                ussdRepository.Save();
                            }
                        }
                    }
                }

                // The JSON content type is set only on success; the error path keeps text/plain
                // along with the 500.
                context.Response.ContentType = "application/json";
                context.Response.Write(ussdResponse.ToJson());
            }
            catch (Exception ex)
            {
                // The exception is wrapped with the request body and raised through ELMAH's
                // ErrorSignal for the current HTTP context.
                CustomException myException = new CustomException(body,ex);

                ErrorSignal.FromCurrentContext().Raise(myException);
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }
		}

		public bool IsReusable
		{
			get { return false; }
		}
    }
}
