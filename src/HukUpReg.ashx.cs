/*
 * Runs a multi-step USSD registration dialogue as an HTTP handler. It accepts only POST, reads a
 * JSON UssdRequest from the body and answers with a JSON UssdResponse. A session row kept through
 * the repository records the caller's answers level by level, and the levels already filled decide
 * which branch handles the next reply. A parallel UssdEntry row gathers those answers as profile
 * fields. Release and Timeout end the dialogue at once, a reply of "0" at levels two to five goes
 * through GoBack, and any exception inside the try block is reported through Elmah and becomes a
 * 500 status.
 */
using System;
using System.Net;
using System.Web;
using ObmeTo.Models;
using ServiceStack;
using ServiceStack.Text;
using System.Configuration;
using log4net;

namespace ObmeTo
{
    public class HukUpReg : IHttpHandler
    {
        /// <summary>
        /// Used only to record session-state errors before the matching exception is thrown.
        /// </summary>
        private readonly log4net.ILog log;

        /// <summary>
        /// Every read and write of session, string and entry rows goes through this repository;
        /// changes are committed by the explicit Save calls.
        /// </summary>
        private readonly IUssdRepository ussdRepository;
        private readonly Operations ops = new Operations();

        /// <summary>
        /// Builds the menu text and processes most replies; the fifth level uses ops instead.
        /// </summary>
        private readonly HukUpUssd task = new HukUpUssd();

        /// <summary>
        /// A failed logger lookup stops construction with an exception, so no request is ever
        /// served without a logger.
        /// </summary>
        public HukUpReg()
        {
            ussdRepository = new UssdRepository();
            log = LogManager.GetLogger("HukUpLogger");
            if (null == log)
            {
                throw new ApplicationException("log4net seems not to be configured correctly.");
            }
        }

        public void ProcessRequest(HttpContext context)
        {

            context.Response.ContentType = "text/plain";

            // Non-POST requests get 405 with an Allow header and an empty body, and nothing is
            // read or stored.
            if (context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
                context.Response.AppendHeader("Allow", "POST");
                return;
            }


            // The raw body is read before the try block so the catch handler can attach it to the
            // reported error.
            string body = context.Request.InputStream.ReadFully().FromUtf8Bytes();

            UssdRequest ussdRequest = body.FromJson<UssdRequest>();

            try
            {

                UssdResponse ussdResponse = new UssdResponse();
                // Looked up before any branching; null means no session row exists for this
                // session id.
                UssdSession ussdSession = ussdRepository.FindByUserSession(ussdRequest.SessionId);

                // Release and Timeout answer with Type "Release" and return before anything is
                // saved, so the stored session row is left untouched.
                if (ussdRequest.Type.Equals("Release", StringComparison.OrdinalIgnoreCase)
                    || ussdRequest.Type.Equals("Timeout", StringComparison.OrdinalIgnoreCase))
                {

                    ussdResponse.Type = "Release";
                    context.Response.ContentType = "application/json";
                    context.Response.Write(ussdResponse.ToJson());
                    return;
                }

                if (ussdRequest.Type.Equals("Initiation", StringComparison.OrdinalIgnoreCase))
                {

                    // An Initiation for a known session id deletes the old row and saves before
                    // throwing. The caller gets a 500, but a repeat Initiation with the same id
                    // finds no session and starts cleanly.
                    if (ussdSession != null)
                    {
                        ussdRepository.Delete(ussdSession.SessionId);
                        ussdRepository.Save();
                        log.Error("Session id: " + ussdRequest.SessionId + " should not exist at this point");
                        throw new ApplicationException(String.Format("Session {0} is NOT supposed to exist.", ussdRequest.SessionId));
                    }


                    // Records the dialled code, phone and time for every new session.
                    ussdRepository.InsertString(new UssdString
                    {
                        Date = DateTime.Now,
                        UserSession = ussdRequest.SessionId,
                        Phone = ussdRequest.Mobile,
                        UssdCode = ussdRequest.Message
                    });

                    // The mainMenu setting goes into FirstLevel as a marker; the branch at the
                    // first-level check matches the next reply against this same setting.
                    string mainMenu = ConfigurationManager.AppSettings["mainMenu"];

                    ussdResponse.Type = "Response";
                    ussdResponse.Message = task.HukupReg();

                    ussdRepository.Insert(new UssdSession { FirstLevel = mainMenu, UserSession = ussdRequest.SessionId });
                    ussdRepository.Save();

                }
                else
                {
                    // Any non-Initiation, non-ending request without a stored session is an error
                    // and ends in a 500.
                    if (ussdSession == null)
                    {
                        log.Error("Session id: " + ussdRequest.SessionId + " is suppose to exist but does not exist");
                        throw new ApplicationException(String.Format("Session {0} is supposed to exist but DOES NOT.",
                            ussdRequest.SessionId));
                    }

                    //FIRST LEVEL
                    if (ussdSession.FirstLevel == ConfigurationManager.AppSettings["mainMenu"])
                    {
                        UssdResponse response = task.ProcessHukupReg(ussdRequest.Message);
                        ussdResponse.Type = response.Type;
                        ussdResponse.Message = response.Message;

                        // A missing or non-numeric hukupTwo setting makes int.Parse throw, and the
                        // request ends in a 500.
                        var campaignId = int.Parse(ConfigurationManager.AppSettings["hukupTwo"]);
                        if (ussdRequest.Message == "1")
                        {
                            ussdRepository.InsertUssdEntry(new UssdEntry
                            {
                                UserSession = ussdSession.UserSession,
                                CampaignId = campaignId,
                                EntryOne = "Man",
                                DateEntered = DateTime.Now
                            });
                        }
                        else
                        {
                            ussdRepository.InsertUssdEntry(new UssdEntry
                            {
                                UserSession = ussdSession.UserSession,
                                CampaignId = campaignId,
                                EntryOne = "Woman",
                                DateEntered = DateTime.Now
                            });
                        }

                        // The level number passed to Update matches the branch: 1 here, up to 5 in
                        // the fifth-level branch.
                        ussdRepository.Update(ussdRequest.SessionId, 1, ussdRequest.Message);
                        ussdRepository.Save();

                    }
                    //SECOND LEVEL
                    else if (String.IsNullOrEmpty(ussdSession.SecondLevel))
                    {
                        // At levels two to five, "0" means go back and skips the normal processing
                        // and entry update.
                        if (ussdRequest.Message == "0")
                        {
                            UssdResponse goBack = GoBack(ussdSession, ussdRequest);
                            ussdResponse.Type = goBack.Type;
                            ussdResponse.Message = goBack.Message;
                        }
                        else
                        {

                            // This overload receives FirstLevel, the stored gender reply, so the
                            // next menu can depend on it.
                            UssdResponse response = task.ProcessHukupReg(ussdSession.FirstLevel, ussdRequest);
                            ussdResponse.Type = response.Type;
                            ussdResponse.Message = response.Message;

                            // Field 2 of the entry stores the raw reply text.
                            ussdRepository.UpdateEntry(ussdSession.UserSession, ussdRequest.Message, 2);
                            ussdRepository.Update(ussdRequest.SessionId, 2, ussdRequest.Message);
                            ussdRepository.Save();
                        }

                    }
                    //THIRD LEVEL
                    else if (String.IsNullOrEmpty(ussdSession.ThirdLevel))
                    {
                        if (ussdRequest.Message == "0")
                        {
                            UssdResponse goBack = GoBack(ussdSession, ussdRequest);
                            ussdResponse.Type = goBack.Type;
                            ussdResponse.Message = goBack.Message;
                        }
                        else
                        {
                            UssdResponse response = task.ProcessHukupReg(ussdSession, ussdRequest);
                            ussdResponse.Type = response.Type;
                            ussdResponse.Message = response.Message;

                            // A non-numeric reply is read as 0, which names no region.
                            ussdRepository.UpdateEntry(ussdSession.UserSession,Operations.GetLocation(Operations.ParseChoice(ussdRequest.Message)), 3);
                            // Only the raw reply is stored in the session, while the entry holds
                            // the mapped location from the previous line.
                            ussdRepository.Update(ussdRequest.SessionId, 3, ussdRequest.Message);
                            ussdRepository.Save();

                        }
                    }

                    //FOURTH LEVEL
                    else if (String.IsNullOrEmpty(ussdSession.FourthLevel))
                    {
                        if (ussdRequest.Message == "0")
                        {
                            UssdResponse goBack = GoBack(ussdSession, ussdRequest);
                            ussdResponse.Type = goBack.Type;
                            ussdResponse.Message = goBack.Message;
                        }
                        else
                        {
                            // A reply of "5" writes no description here. Otherwise FirstLevel "1"
                            // maps the choice through the male list and "2" through the female
                            // list. For example, FirstLevel "2" with reply "3" stores
                            // GetFemaleDescription(3) as field 4. Any other FirstLevel writes
                            // nothing.
                            if (ussdRequest.Message != "5" && ussdSession.FirstLevel == "1")
                            {
                                ussdRepository.UpdateEntry(ussdSession.UserSession,HukUpUssd.GetMaleDescription(Operations.ParseChoice(ussdRequest.Message)),4);
                            }
                            if (ussdRequest.Message != "5" && ussdSession.FirstLevel == "2")
                            {
                                ussdRepository.UpdateEntry(ussdSession.UserSession,HukUpUssd.GetFemaleDescription(Operations.ParseChoice(ussdRequest.Message)),4);
                            }
                            UssdResponse response = task.ProcessHukupReg(ussdSession, ussdRequest);
                            ussdResponse.Type = response.Type;
                            ussdResponse.Message = response.Message;
                            ussdRepository.Update(ussdRequest.SessionId, 4, ussdRequest.Message);
                            ussdRepository.Save();

                        }
                    }
                    //FIFTH LEVEL
                    else if (String.IsNullOrEmpty(ussdSession.FifthLevel))
                    {
                        if (ussdRequest.Message == "0")
                        {
                            UssdResponse goBack = GoBack(ussdSession, ussdRequest);
                            ussdResponse.Type = goBack.Type;
                            ussdResponse.Message = goBack.Message;
                        }
                        else
                        {
                            // When the stored fourth-level reply was "5", this reply supplies the
                            // field 4 description that the fourth level skipped, using the same
                            // gender split.
                            if (ussdSession.FourthLevel == "5" && ussdSession.FirstLevel == "1")
                            {
                                ussdRepository.UpdateEntry(ussdSession.UserSession,HukUpUssd.GetMaleDescription(Operations.ParseChoice(ussdRequest.Message)),4);
                            }
                            if (ussdSession.FourthLevel == "5" && ussdSession.FirstLevel == "2")
                            {
                                ussdRepository.UpdateEntry(ussdSession.UserSession,HukUpUssd.GetFemaleDescription(Operations.ParseChoice(ussdRequest.Message)),4);
                            }
                            // The final step is handed to Operations with the user session, not to
                            // task.
                            UssdResponse response = ops.ProcessHukup(ussdSession.UserSession, ussdRequest);
                            ussdResponse.Type = response.Type;
                            ussdResponse.Message = response.Message;

                            ussdRepository.Update(ussdRequest.SessionId, 5, ussdRequest.Message);
                            ussdRepository.Save();
                        }
                    }
                }


                // If all five levels are already filled, no branch runs and an empty UssdResponse
                // is written.
                context.Response.ContentType = "application/json";
                context.Response.Write(ussdResponse.ToJson());

            }
            catch (Exception ex)
            {
                // The exception is wrapped with the raw body so the Elmah record shows the request
                // that failed. The client sees a 500 with no response body.
                var customException = new CustomException(body, ex);
                Elmah.ErrorSignal.FromCurrentContext().Raise(customException);
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }

        }

        /// <summary>
        /// Produces the menu response from the reply itself, which is "0" at every call site, and
        /// then removes the stored states and entry for the session id. The response's Type and
        /// Message are copied into a new object before any deletion happens.
        /// </summary>
        public UssdResponse GoBack(UssdSession ussdSession, UssdRequest ussdRequest)
        {
            UssdResponse response = task.ProcessHukupReg(ussdRequest.Message);
            var ussdResponse = new UssdResponse { Type = response.Type, Message = response.Message };
            ussdRepository.DeleteStates(ussdRequest.SessionId);
            ussdRepository.Save();
            ussdRepository.DeleteEntry(ussdRequest.SessionId);
            return ussdResponse;

        }

        /// <summary>
        /// False keeps ASP.NET from reusing this instance, so each request gets its own repository
        /// and helpers.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
