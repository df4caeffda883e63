/*
 * Answers USSD requests that are posted as JSON. The handler reads the body into a UssdRequest and
 * loads the stored UssdSession for its session id. It then picks a branch by finding the first of
 * the session's level fields that is still empty. Each branch gets the reply text and type from
 * NewObmeTo or Operations, stores the subscriber's reply at that level through the repository and
 * calls Save, and the result is written back as a JSON UssdResponse. When FirstLevel is "2",
 * answers are also written into the session's UssdEntry row by entry number (gender, age,
 * location, descriptions). Any exception inside the try block is raised to Elmah together with the
 * raw body, and the client gets a 500 status.
 */
using System;
using System.Net;
using System.Web;
using ObmeTo.Models;
using log4net;
using System.Configuration;
using ServiceStack;
using ServiceStack.Text;
using Elmah;

namespace ObmeTo
{
    /// <summary>
    /// Melletia handler for ussd requests
    /// </summary>
    public class NewMelleTia : IHttpHandler
    {

        /// <summary>
        /// logger
        /// </summary>
        private readonly ILog log;

        /// <summary>
        /// our ussd repository abstraction
        /// </summary>
        private readonly IUssdRepository ussdRepository;

        /// <summary>
        /// common melletia operations
        /// </summary>
        private readonly Operations ops = new Operations();

        /// <summary>
        /// all melletia related tasks should be here
        /// </summary>
        private readonly NewObmeTo task = new NewObmeTo();


        /// <summary>
        /// constructor for NewMelleTia class which initializes various variables
        /// </summary>
        public NewMelleTia()
        {
            // The repository is created per handler instance. IsReusable returns false, so each
            // request works with its own repository object.
            ussdRepository = new UssdRepository();
            log = LogManager.GetLogger("NewMelleTiaLogger");
            // If this check throws, the handler is never constructed, so no request reaches
            // ProcessRequest.
            if (log == null) // ensure we have a log
            {
                throw new ApplicationException("log4net seems not to be configured correctly.");
            }
        }

        /// <summary>
        /// this method processes incoming ussd requests
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            // Plain text only applies to the 405 reply and the error path. Every branch that
            // writes a body switches the content type to JSON first.
            context.Response.ContentType = "text/plain";
          
            // Reject non post request
            if (context.Request.HttpMethod != "POST")
            {
                // A request other than POST gets a 405 with an Allow header and an empty body.
                // Nothing is read or stored.
                context.Response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
                context.Response.AppendHeader("Allow", "POST");
              
                return; 
            }

            var stream = context.Request.InputStream;

            // The whole body is read into memory and decoded as UTF-8. These lines and the JSON
            // parse below sit outside the try block, so an exception here is not handled by the
            // catch at the end of the method.
            var data = stream.ReadFully().FromUtf8Bytes(); // N.B: developerException happens
           
            UssdRequest request = data.FromJson<UssdRequest>();
           
            try
            {
                var response = new UssdResponse();
               
                // The session is looked up before the type is checked, so every branch below can
                // use it. It is null when no row exists for the id.
                var session = ussdRepository.FindByUserSession(request.SessionId);

                // Release or Timeout ends the dialogue. The reply has Type "Release" and no
                // message, and no stored session or entry row is changed on this path.
                if ((request.Type.Equals("Release", StringComparison.OrdinalIgnoreCase)) ||
                    (request.Type.Equals("Timeout", StringComparison.OrdinalIgnoreCase)))
                {
                    response.Type = "Release";
                    context.Response.ContentType = "application/json";
                    context.Response.Write(response.ToJson());

                    return;
                }

                // An Initiation must start with no stored session. If one exists, it is deleted
                // and saved before the throw. The catch then answers 500, and a later Initiation
                // with the same id finds no session.
                if (request.Type.Equals("Initiation", StringComparison.OrdinalIgnoreCase))
                {
                    if (session != null)
                    {
                        ussdRepository.Delete(session.SessionId);
                        ussdRepository.Save();
                        log.Error("Session id: " + request.SessionId + " should not exist at this point");
                        throw new ApplicationException(string.Format("Session {0} is NOT supposed to exist.",request.SessionId));
                    }

                    // Records the dialled code, phone and time as a UssdString, separate from the
                    // menu-state session row.
                    ussdRepository.InsertString(new UssdString()
                                                    {
                                                        Date = DateTime.Now,
                                                        UserSession = request.SessionId,
                                                        Phone = request.Mobile,
                                                        UssdCode = request.Message
                                                    });

                    // FirstLevel is seeded with the mainMenu setting. Later requests compare
                    // FirstLevel against the same setting to know the subscriber is still at the
                    // top menu, so that setting must stay unchanged while sessions are open.
                    var mainMenu = ConfigurationManager.AppSettings["mainMenu"];

                    response.Type = "Response";
                    response.Message = NewObmeTo.GetTopMenu();
                    
                    ussdRepository.Insert(new UssdSession()
                                              {FirstLevel = mainMenu, UserSession = request.SessionId});
                    ussdRepository.Save();
                }
                else
                {
                    // Any type that is not Release, Timeout or Initiation needs an existing
                    // session. Without one, the request ends as a 500 through the catch.
                    if (session == null)
                    {
                        log.Error("Session id: " + request.SessionId + " is suppose to exist but does not exist");
                        throw new ApplicationException(string.Format("Session {0} is supposed to exist but DOES NOT.",request.SessionId));
                    }

                    // At the top menu, the reply is passed to the task as is and then stored as
                    // level 1. This top-menu branch has no "0" back check.
                    if (session.FirstLevel == ConfigurationManager.AppSettings["mainMenu"])
                    {
                        var ussdResponse = task.ProcessRequest(request);
                        response.Type = ussdResponse.Type;
                        response.Message = ussdResponse.Message;

                        ussdRepository.Update(request.SessionId,1,request.Message);
                        ussdRepository.Save();
                    }
                    else if (string.IsNullOrEmpty(session.SecondLevel))
                    {
                        // A "0" at the second menu shows the top menu again and resets level 1 to
                        // the mainMenu marker. The next request is then handled by the top-menu
                        // branch.
                        if (request.Message == "0")
                        {
                            var mainMenu = ConfigurationManager.AppSettings["mainMenu"];

                            response.Type = "Response";
                            response.Message = NewObmeTo.GetTopMenu();


                            ussdRepository.Update(request.SessionId, 1, mainMenu);
                            ussdRepository.Save();
                        }
                        else
                        {
                            // Any other reply is judged against the chosen first-level option and
                            // then stored as level 2.
                            var ussdResponse = task.ProcessRequest(session.FirstLevel, request);
                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;

                            ussdRepository.Update(request.SessionId, 2, request.Message);
                            ussdRepository.Save();
                        }
                    }
                    else if (string.IsNullOrEmpty(session.ThirdLevel))
                    {
                        if (request.Message == "0")
                        {
                            // The task builds the menu from the unchanged session. Level 2 is then
                            // set to null, so the next reply is again handled by the branch that
                            // fills level 2.
                            var ussdResponse = task.ProcessRequest(session, request); // down level...
                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;

                            ussdRepository.Update(request.SessionId, 2, null);
                            ussdRepository.Save();
                        }
                        else
                        {
                            var ussdResponse = task.ProcessRequest(session, request);

                            // For FirstLevel "2", the level-3 reply creates the session's
                            // UssdEntry with the gender in EntryOne. A "1" stores "Man" under the
                            // hukupTwo campaign, and any other reply stores "Woman" under the
                            // hukup campaign.
                            if (session.FirstLevel == "2")
                            {
                                // The hukup setting is parsed even when the reply is "1". Both
                                // settings must parse as integers, or int.Parse throws and the
                                // request ends as a 500.
                                var campaignId = int.Parse(ConfigurationManager.AppSettings["hukup"]);

                                if (request.Message == "1")
                                {
                                    campaignId = int.Parse(ConfigurationManager.AppSettings["hukupTwo"]);
                                    ussdRepository.InsertUssdEntry(new UssdEntry()
                                                        {
                                                            UserSession = session.UserSession,
                                                            CampaignId = campaignId,
                                                            EntryOne = "Man",
                                                            DateEntered = DateTime.Now
                                                        });
                                }
                                else
                                {
                                    ussdRepository.InsertUssdEntry(new UssdEntry()
                                    {
                                        UserSession = session.UserSession,
                                        CampaignId = campaignId,
                                        EntryOne = "Woman",
                                        DateEntered = DateTime.Now
                                    });
                                }
                            }

                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;

                            ussdRepository.Update(request.SessionId, 3, request.Message);
                            ussdRepository.Save();
                        }
                    }
                    else if (string.IsNullOrEmpty(session.FourthLevel))
                    {
                        if (request.Message == "0")
                        {
                            // From this level down, a "0" goes through GoBack. No level is written
                            // by Update here; GoBack makes the repository changes.
                            var ussdResponse = GoBack(session, request);
                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;
                        }
                        else
                        {
                            // now update session entry
                            var ussdResponse = task.ProcessRequest(session, request);

                            if (session.FirstLevel == "2")
                            {
                                // With SecondLevel "1" the reply is stored as typed; otherwise it
                                // is a menu index mapped through GetAge. A non-numeric reply
                                // names no age range.
                                var age = session.SecondLevel == "1" ? request.Message : Operations.GetAge(Operations.ParseChoice(request.Message));
                                // The age goes into entry slot 2 of the row whose gender was
                                // stored at the previous level.
                                ussdRepository.UpdateEntry(session.UserSession, age, 2);
                            }


                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;

                            ussdRepository.Update(request.SessionId, 4, request.Message);
                            ussdRepository.Save();
                        }
                    }
                    else if (string.IsNullOrEmpty(session.FifthLevel))
                    {
                        if (request.Message == "0")
                        {
                            var ussdResponse = GoBack(session, request);
                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;
                        }
                        else
                        {
                            var ussdResponse = task.ProcessRequest(session, request);

                            if (session.FirstLevel == "2")
                            {
                                // The location is written into entry slot 3, mapped from the
                                // numeric reply through GetLocation.
                                ussdRepository.UpdateEntry(session.UserSession, Operations.GetLocation(Operations.ParseChoice(request.Message)), 3);
                            }


                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;

                            ussdRepository.Update(request.SessionId, 5, request.Message);
                            ussdRepository.Save();
                        }
                    }
                    else if (string.IsNullOrEmpty(session.SixthLevel))
                    {
                        if (request.Message == "0")
                        {
                            var ussdResponse = GoBack(session, request);
                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;
                        }
                        else
                        {
                            // hukup, update initiator's gender
                            if (session.FirstLevel == "2")
                            {
                                // we don't need to do any checks please...
                                var initGender = ussdRepository.FindUssdEntry(session.UserSession).EntryOne;

                                // The gender stored in EntryOne selects the male or female
                                // description table. An EntryOne that matches neither "Man" nor
                                // "Woman" writes nothing. The description goes into slot 4.
                                if (initGender.Equals("Man", StringComparison.OrdinalIgnoreCase))
                                {
                                    ussdRepository.UpdateEntry(session.UserSession, HukUpUssd.GetMaleDescription(Operations.ParseChoice(request.Message)), 4);
                                }
                                else if (initGender.Equals("Woman", StringComparison.OrdinalIgnoreCase))
                                {
                                    ussdRepository.UpdateEntry(session.UserSession, HukUpUssd.GetFemaleDescription(Operations.ParseChoice(request.Message)), 4);
                                }
                            }

                            // SecondLevel "1" takes the register flow; any other value takes the
                            // search flow. Both are keyed by the session's UserSession.
                            var ussdResponse = session.SecondLevel == "1"
                                                   ? task.ProcessHukupRegister(session.UserSession,request)
                                                   : task.ProcessHukupSearch(session.UserSession,request);
                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;

                            ussdRepository.Update(request.SessionId, 6, request.Message);
                            ussdRepository.Save();
                        }
                    }
                    else if (string.IsNullOrEmpty(session.SeventhLevel))
                    {
                        if (request.Message == "0")
                        {
                            var ussdResponse = GoBack(session, request);
                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;
                        }
                        else
                        {
                            // hukup, update initiator's description or gender description
                            if (session.FirstLevel == "2" && session.SecondLevel == "1")
                            {
                                // we don't need to do any checks please...
                                var initGender = ussdRepository.FindUssdEntry(session.UserSession).EntryOne;

                                // This update runs only for the register path (SecondLevel "1")
                                // and writes slot 4 again. It replaces whatever the previous level
                                // stored there.
                                if (initGender.Equals("Man", StringComparison.OrdinalIgnoreCase))
                                {
                                    ussdRepository.UpdateEntry(session.UserSession, HukUpUssd.GetMaleDescription(Operations.ParseChoice(request.Message)), 4);
                                }
                                else if (initGender.Equals("Woman", StringComparison.OrdinalIgnoreCase))
                                {
                                    ussdRepository.UpdateEntry(session.UserSession, HukUpUssd.GetFemaleDescription(Operations.ParseChoice(request.Message)), 4);
                                }
                            }


                            // Operations receives all stored levels with the current reply placed
                            // among them. SeventhLevel is always null or empty here, because that
                            // condition selected this branch.
                            var ussdResponse = ops.ProcessRequest(session.FirstLevel,
                                                                     session.SecondLevel, session.ThirdLevel,
                                                                     session.FourthLevel, session.FifthLevel,
                                                                     request.Message, session.SixthLevel, session.SeventhLevel, request, session);

                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;

                            ussdRepository.Update(request.SessionId, 7, request.Message);
                            ussdRepository.Save();
                        }
                    }
                    else if (string.IsNullOrEmpty(session.EightLevel))
                    {
                        if (request.Message == "0")
                        {
                            var ussdResponse = GoBack(session, request);
                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;
                        }
                        else
                        {
                            // The entry is loaded once so that EntryFour can decide which slot the
                            // next description takes.
                            var ussdEntry = ussdRepository.FindUssdEntry(session.UserSession);

                            // hukup, update initiator's description or gender description
                            if ((session.FirstLevel == "2" ) && (session.SecondLevel == "1") && ( session.SeventhLevel == "5"))
                            {
                                // An empty EntryFour puts the description in slot 4; otherwise it
                                // goes to slot 5. For example, on the register path, slot 4 is
                                // usually filled by the two earlier levels, so this third
                                // description lands in slot 5.
                                var entryNumber = string.IsNullOrEmpty(ussdEntry.EntryFour) ? 4 : 5;

                                // This reloads the same entry by UserSession only to read the
                                // gender, just as the earlier levels do.
                                var initGender = ussdRepository.FindUssdEntry(session.UserSession).EntryOne;

                                if (initGender.Equals("Man", StringComparison.OrdinalIgnoreCase))
                                {
                                    ussdRepository.UpdateEntry(session.UserSession, HukUpUssd.GetMaleDescription(Operations.ParseChoice(request.Message)), entryNumber);
                                }
                                else if (initGender.Equals("Woman", StringComparison.OrdinalIgnoreCase))
                                {
                                    ussdRepository.UpdateEntry(session.UserSession, HukUpUssd.GetFemaleDescription(Operations.ParseChoice(request.Message)), entryNumber);
                                }

                            }

                            // ThirdLevel "2" routes to the singles flow; every other value goes to
                            // ProcessHukup.
                            var ussdResponse = session.ThirdLevel == "2"
                                                   ? ops.ProcessHukupSingles(session.UserSession, request)
                                                   : ops.ProcessHukup(session.UserSession, request);

                            response.Type = ussdResponse.Type;
                            response.Message = ussdResponse.Message;

                            // This is the deepest level the chain stores. Once EightLevel is
                            // filled, no branch above matches any later non-initiation request.
                            ussdRepository.Update(request.SessionId, 8, request.Message);
                            ussdRepository.Save();
                        }
                    }
                } // end else if release

                // When no branch matched (all eight levels filled), the UssdResponse created at
                // the top is written with its default Type and Message.
                context.Response.ContentType = "application/json";
                context.Response.Write(response.ToJson());
            }
            catch (Exception ex)
            {
              // The raw request body is attached to the exception for Elmah. The client gets a 500
              // with an empty body. Repository changes that were saved earlier in the same request
              // stay in place.
              var customException = new CustomException(data, ex);
              ErrorSignal.FromCurrentContext().Raise(customException);
              context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }
        }


        /// <summary>
        /// Provides logic to aid in going back one level
        /// </summary>
        /// <param name="ussdSession"></param>
        /// <param name="ussdRequest"></param>
        /// <returns></returns>
        public UssdResponse GoBack(UssdSession ussdSession, UssdRequest ussdRequest)
        {
            // The back menu is computed from the session as it stood before the repository changes
            // below.
            var ussdResponse = task.ProcessRequest(ussdSession, ussdRequest);
            var response = new UssdResponse() { Type = ussdResponse.Type, Message = ussdResponse.Message };

            // UpdateMany is saved straight away. DeleteEntry is called afterwards with the session
            // id, and no Save follows it in this method.
            ussdRepository.UpdateMany(ussdRequest.SessionId);
            ussdRepository.Save();
            // melletiad delete entry
            ussdRepository.DeleteEntry(ussdRequest.SessionId);

            return response;
        }


        /// <summary>
        /// <see cref="IHttpHandler.IsReusable"/> for details on why this property returns false
        /// </summary>
        public bool IsReusable
        {
            get
            {
                // Returning false makes ASP.NET create a new handler for every request, so the
                // repository, logger and task fields are never shared between requests.
                return false;
            }
        }
    }
}
