/*
 * Serves a multi-step USSD menu over HTTP POST. Each JSON body becomes a UssdRequest, which is
 * matched by session id to a stored UssdSession and answered with a JSON UssdResponse. The session
 * row holds one slot per menu depth. The handler runs the branch for the first empty slot, asks
 * Operations for the reply text, and records the user's reply at that depth, so consecutive
 * requests walk down the menu. A reply of "0" steps back, either directly or through GoBack. Under
 * menu path 3 then 1, levels four to eight also fill a UssdEntry field by field, and any exception
 * is reported through Elmah as a 500.
 */
using System;
using System.Net;
using System.Configuration;
using System.Web;
using ServiceStack;
using ServiceStack.Text;
using ObmeTo.Models;
using log4net;

namespace ObmeTo
{
    /// <summary>
    /// IsReusable is false, so ASP.NET builds a new instance per request and no repository or
    /// Operations object is shared between requests.
    /// </summary>
    public class AppHandler : IHttpHandler
    {

        private readonly ILog log;
        /// <summary>
        /// Created in the constructor; the branches below follow their Update calls with Save.
        /// </summary>
        private readonly IUssdRepository ussdRepository;
        private readonly Operations ops = new Operations();

        public AppHandler()
        {
          ussdRepository = new UssdRepository();
          log = LogManager.GetLogger("AppHandlerLogger");

          // A null logger aborts construction with an ApplicationException.
          if (log == null)
          {
            throw new ApplicationException("log4net seems not to be configured correctly.");
          }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            // Only POST is served; other methods get 405, an Allow header naming POST, and no
            // body.
            if (context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
                context.Response.AppendHeader("Allow", "POST");
                return;
            }

            // The whole body is kept in input so the catch block can attach it to the reported
            // error.
            var input = context.Request.InputStream.ReadFully().FromUtf8Bytes();
            var ussdRequest = input.FromJson<UssdRequest>();

            try
            {
                var response = new UssdResponse();
                var ussdSession = ussdRepository.FindByUserSession(ussdRequest.SessionId);
                // Release and Timeout end the exchange at once with a bare Release reply; Message
                // stays null and no session data is touched.
                if (ussdRequest.Type.Equals("Release", StringComparison.OrdinalIgnoreCase) || ussdRequest.Type.Equals("Timeout", StringComparison.OrdinalIgnoreCase))
                {
                    response.Type = "Release";
                    context.Response.ContentType = "application/json";
                    context.Response.Write(response.ToJson());
                    return;
                }
                if (ussdRequest.Type.Equals("Initiation", StringComparison.OrdinalIgnoreCase))
                {
                  // A fresh Initiation must not find a row. The stale row is deleted and saved
                  // before throwing, so this request answers 500 but a retry with the same session
                  // id starts clean.
                  if (ussdSession != null)
                  {
                    //remove the hanging session
                    ussdRepository.Delete(ussdSession.SessionId);
                    ussdRepository.Save();
                    log.Error("Session id: " + ussdRequest.SessionId + " should not exist at this point");

                    throw new ApplicationException(string.Format("Session {0} is NOT supposed to exist.", ussdRequest.SessionId));
                  }

                  ussdRepository.InsertString(new UssdString() { Date = DateTime.Now, UserSession = ussdRequest.SessionId, Phone = ussdRequest.Mobile, UssdCode = ussdRequest.Message });
                  // Equals is exact and case-sensitive: only *714# and *711# open the menu; any
                  // other code is treated as a direct subscription.
                  if (!ussdRequest.Message.Equals(@"*714#") && !ussdRequest.Message.Equals(@"*711#"))
                  {
                    // Whatever RegexUtil returns must parse as an int, or int.Parse throws and the
                    // request ends in 500. This path inserts no UssdSession, so a later
                    // non-Initiation request for the same session id hits the missing-session
                    // error below.
                    var campaignId = Operations.RegexUtil(ussdRequest.Message);
                    UssdResponse subscribeResponse = ops.QuickSubscribe(ussdRequest, int.Parse(campaignId));
                    response.Type = subscribeResponse.Type;
                    response.Message = subscribeResponse.Message;
                  }
                  else {
                    var mainMenu = ConfigurationManager.AppSettings["mainMenu"];
                    response.Type = "Response";
                    response.Message = Operations.GetTopMenu();
                    // FirstLevel starts as the mainMenu setting, the marker the first branch of
                    // the non-Initiation path compares against.
                    ussdRepository.Insert(new UssdSession() { FirstLevel = mainMenu, UserSession = ussdRequest.SessionId });
                    ussdRepository.Save();
                  }
                }
                else 
                {
                  // Every later request needs the session row created at Initiation; without it
                  // the request is logged and ends in 500.
                  if (ussdSession == null)
                  {
                      log.Error("Session id: " + ussdRequest.SessionId + " is suppose to exist but does not exist");

                    throw new ApplicationException(string.Format("Session {0} is supposed to exist but DOES NOT.", ussdRequest.SessionId));
                  }

                  // The branches form one chain keyed on the first empty level, so the stored
                  // depth decides which step runs. Example: after *714#, replies 3, 1 and 2 are
                  // recorded at levels 1, 2 and 3, and the fourth reply lands in the FourthLevel
                  // branch.
                  if (ussdSession.FirstLevel == ConfigurationManager.AppSettings["mainMenu"])
                  {
                    UssdResponse secondResponse = ops.ProcessRequest(ussdRequest);
                    response.Type = secondResponse.Type;
                    response.Message = secondResponse.Message;
                    

                    // Recorded at level 1, the chosen option takes the place of the mainMenu
                    // marker, so the next request falls through to the SecondLevel check.
                    ussdRepository.Update(ussdRequest.SessionId, 1, ussdRequest.Message);
                    ussdRepository.Save();
                  }
                    else if (string.IsNullOrEmpty(ussdSession.SecondLevel))
                    {
                      // At depth two, "0" redisplays the top menu and writes the mainMenu marker
                      // back to level 1, returning the session to the first branch.
                      if (ussdRequest.Message == "0")
                      {
                         var mainMenu = ConfigurationManager.AppSettings["mainMenu"];
                         response.Type = "Response";
                         response.Message = Operations.GetTopMenu();
                         ussdRepository.Update(ussdRequest.SessionId, 1, mainMenu);
                         ussdRepository.Save();
                       }
                       else {
                          UssdResponse secondResponse = ops.ProcessRequest(ussdSession.FirstLevel, ussdRequest);
                          response.Type = secondResponse.Type;
                          response.Message = secondResponse.Message;

                          ussdRepository.Update(ussdRequest.SessionId, 2, ussdRequest.Message);
                          ussdRepository.Save();
                    }
                }

                else if (string.IsNullOrEmpty(ussdSession.ThirdLevel))
                {
                    // At depth three, "0" rebuilds the first-level submenu and clears level 2 with
                    // null, so the next reply is handled by the SecondLevel branch again.
                    if (ussdRequest.Message == "0")
                    {
                       UssdResponse firstResponse = ops.ProcessRequest(ussdSession.FirstLevel, ussdRequest);
                       response.Type = firstResponse.Type;
                       response.Message = firstResponse.Message;

                       //delete seond level
                       ussdRepository.Update(ussdRequest.SessionId, 2, null);
                       ussdRepository.Save();
                    }
                    else
                    {
                       UssdResponse thirdResponse = ops.ProcessRequest(ussdSession.FirstLevel, ussdSession.SecondLevel, ussdRequest.Message, ussdRequest);
                       response.Type = thirdResponse.Type;
                       response.Message = thirdResponse.Message;
                       ussdRepository.Update(ussdRequest.SessionId, 3, ussdRequest.Message);
                       ussdRepository.Save();
                     }
                 }
                 else if (string.IsNullOrEmpty(ussdSession.FourthLevel))
                 {
                     // From depth four on, "0" goes through GoBack rather than clearing a single
                     // level.
                     if (ussdRequest.Message == "0")
                     {
                        var lastResponse = GoBack(ussdSession,ussdRequest);
                        response.Type = lastResponse.Type;
                        response.Message = lastResponse.Message;
                      }
                      else
                      {
                        UssdResponse fourthResponse = ops.ProcessRequest(ussdSession.FirstLevel, ussdSession.SecondLevel, ussdSession.ThirdLevel, ussdRequest.Message, ussdRequest);
                        // Menu path 3 then 1 starts a UssdEntry. Reply "1" stores Man under the
                        // hukupTwo campaign id; any other reply stores Woman under hukup. The
                        // hukup setting is parsed in both cases, so a missing or non-numeric value
                        // throws and yields 500.
                        if(ussdSession.FirstLevel =="3" && ussdSession.SecondLevel == "1")
                        {
                          int hukup = int.Parse(ConfigurationManager.AppSettings["hukup"]);
                          if(ussdRequest.Message =="1")
                          { 
                            hukup = int.Parse(ConfigurationManager.AppSettings["hukupTwo"]);
                            ussdRepository.InsertUssdEntry(new UssdEntry(){UserSession= ussdSession.UserSession,CampaignId = hukup, EntryOne= "Man",DateEntered = DateTime.Now});                                                     
                          }
                          else
                             ussdRepository.InsertUssdEntry(new UssdEntry(){UserSession= ussdSession.UserSession,CampaignId = hukup, EntryOne= "Woman",DateEntered = DateTime.Now});
                        }                        
                        response.Type = fourthResponse.Type;
                        response.Message = fourthResponse.Message;

                        ussdRepository.Update(ussdRequest.SessionId, 4, ussdRequest.Message);
                        ussdRepository.Save();
                      }
                }
                else if (string.IsNullOrEmpty(ussdSession.FifthLevel))
                {
                    if (ussdRequest.Message == "0")
                    {
                      var lastResponse = GoBack(ussdSession,ussdRequest);
                      response.Type = lastResponse.Type;
                      response.Message = lastResponse.Message;
                    }
                    else
                    {
                      UssdResponse fifthResponse = ops.ProcessRequest(ussdSession.FirstLevel, ussdSession.SecondLevel, ussdSession.ThirdLevel, ussdSession.FourthLevel, ussdRequest.Message, ussdRequest);
                      if(ussdSession.FirstLevel =="3" && ussdSession.SecondLevel == "1")
                      {
                        // Field 2 gets the raw reply when level 3 was "1", otherwise the age text
                        // GetAge maps from the parsed choice.
                        ussdRepository.UpdateEntry(ussdSession.UserSession, ussdSession.ThirdLevel=="1" ? ussdRequest.Message: Operations.GetAge(Operations.ParseChoice(ussdRequest.Message)), 2);
                      }
                      response.Type = fifthResponse.Type;
                      response.Message = fifthResponse.Message;
                      ussdRepository.Update(ussdRequest.SessionId, 5, ussdRequest.Message);
                      ussdRepository.Save();
                    }
                } else if (string.IsNullOrEmpty(ussdSession.SixthLevel))
                {
                    if (ussdRequest.Message == "0")
                    {
                      var lastResponse = GoBack(ussdSession,ussdRequest);
                      response.Type = lastResponse.Type;
                      response.Message = lastResponse.Message;
                    }
                    else
                    {
                      UssdResponse sixthResponse = ops.ProcessRequest(ussdSession.FirstLevel, ussdSession.SecondLevel, ussdSession.ThirdLevel, ussdSession.FourthLevel, ussdSession.FifthLevel, ussdRequest.Message, ussdSession.SixthLevel, ussdSession.SeventhLevel, ussdRequest,ussdSession);
                      if(ussdSession.FirstLevel =="3" && ussdSession.SecondLevel == "1")
                      {
                        // Field 3 gets the location text mapped from the parsed choice.
                        ussdRepository.UpdateEntry(ussdSession.UserSession, Operations.GetLocation(Operations.ParseChoice(ussdRequest.Message)), 3);                        
                      }
                      response.Type = sixthResponse.Type;
                      response.Message = sixthResponse.Message;
                      ussdRepository.Update(ussdRequest.SessionId, 6, ussdRequest.Message);
                      ussdRepository.Save();
                    }
               } else if (string.IsNullOrEmpty(ussdSession.SeventhLevel))
                {
                    if (ussdRequest.Message == "0")
                    {
                      var lastResponse = GoBack(ussdSession,ussdRequest);
                      response.Type = lastResponse.Type;
                      response.Message = lastResponse.Message;
                    }
                    else
                    {
                      // Here the entry is updated before the reply is built. Field 4 gets a male
                      // or female description, chosen by the EntryOne stored at level four; any
                      // other EntryOne writes nothing.
                      if(ussdSession.FirstLevel =="3" && ussdSession.SecondLevel == "1")
                      {
                         var entryOne = ussdRepository.FindUssdEntry(ussdSession.UserSession).EntryOne ;
                         if(entryOne.Equals("Man", StringComparison.OrdinalIgnoreCase))
                         {
                            ussdRepository.UpdateEntry(ussdSession.UserSession, HukUpUssd.GetMaleDescription(Operations.ParseChoice(ussdRequest.Message)), 4);
                         }
                         else if(entryOne.Equals("Woman", StringComparison.OrdinalIgnoreCase)) {
                            ussdRepository.UpdateEntry(ussdSession.UserSession, HukUpUssd.GetFemaleDescription(Operations.ParseChoice(ussdRequest.Message)), 4);
                         }
                      }

                      UssdResponse seventhResponse = ops.ProcessRequest(ussdSession.FirstLevel, ussdSession.SecondLevel, ussdSession.ThirdLevel, ussdSession.FourthLevel, ussdSession.FifthLevel, ussdRequest.Message, ussdSession.SixthLevel, ussdSession.SeventhLevel, ussdRequest, ussdSession);
                      response.Type = seventhResponse.Type;
                      response.Message = seventhResponse.Message;

                      ussdRepository.Update(ussdRequest.SessionId, 7, ussdRequest.Message);
                      ussdRepository.Save();
                  }
              } else if (string.IsNullOrEmpty(ussdSession.EightLevel))
                {
                    if (ussdRequest.Message == "0")
                    {
                      var lastResponse = GoBack(ussdSession,ussdRequest);
                      response.Type = lastResponse.Type;
                      response.Message = lastResponse.Message;
                    }
                    else
                    {

                      var hukupEntry = ussdRepository.FindUssdEntry(ussdSession.UserSession);
                      // A description is added only when level 7 was "5". It goes to field 4 if
                      // EntryFour is still empty, otherwise to field 5. Example: EntryFour was set
                      // at level seven, so entryNumber is 5.
                      if(ussdSession.FirstLevel =="3" && ussdSession.SecondLevel == "1" && ussdSession.SeventhLevel == "5")
                      {
                        var entryNumber = string.IsNullOrEmpty(hukupEntry.EntryFour)? 4 : 5;
                        var entryOne = ussdRepository.FindUssdEntry(ussdSession.UserSession).EntryOne;
                         if( entryOne.Equals("Man", StringComparison.OrdinalIgnoreCase))
                         {                           
                            ussdRepository.UpdateEntry(ussdSession.UserSession, HukUpUssd.GetMaleDescription(Operations.ParseChoice(ussdRequest.Message)),entryNumber);
                         }else if( entryOne.Equals("Woman", StringComparison.OrdinalIgnoreCase))
                         {                           
                            ussdRepository.UpdateEntry(ussdSession.UserSession, HukUpUssd.GetFemaleDescription(Operations.ParseChoice(ussdRequest.Message)),entryNumber);
                         }
                      }

                      // Level 3 "2" selects the singles processing; any other value takes
                      // ProcessHukup.
                      UssdResponse hukup = ussdSession.ThirdLevel == "2" ? ops.ProcessHukupSingles(ussdSession.UserSession, ussdRequest) : ops.ProcessHukup(ussdSession.UserSession,ussdRequest);
                      response.Type = hukup.Type;
                      response.Message = hukup.Message;
                      // Once level 8 is filled, no branch of the chain matches, so later requests
                      // are answered with an empty UssdResponse.
                      ussdRepository.Update(ussdRequest.SessionId, 8, ussdRequest.Message);
                      ussdRepository.Save();
                    }
                }
              
              }
              
                context.Response.ContentType = "application/json";
                context.Response.Write(response.ToJson());
            }

            catch (Exception ex)
            {
                // The raw request body becomes the exception message, so the Elmah report shows
                // the input that failed. The error is not rethrown, and the client only sees 500.
                var wrappedEx = new CustomException(input, ex);
                Elmah.ErrorSignal.FromCurrentContext().Raise(wrappedEx);                
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }
        }

        /// <summary>
        /// Handles "0" at depth four and deeper. The reply comes from the same Operations overload
        /// the depth-three step uses, with "0" passed as the third-level choice; the session's
        /// levels and entry are then changed through the repository.
        /// </summary>
        public UssdResponse GoBack(UssdSession ussdSession, UssdRequest ussdRequest)
        {
          var firstResponse = ops.ProcessRequest(ussdSession.FirstLevel,ussdSession.SecondLevel, ussdRequest.Message, ussdRequest);

          var response = new UssdResponse() { Type = firstResponse.Type, Message=firstResponse.Message};

          // UpdateMany's change is saved before DeleteEntry is called for the same session id.
          ussdRepository.UpdateMany(ussdRequest.SessionId);
          ussdRepository.Save();
          ussdRepository.DeleteEntry(ussdRequest.SessionId);

          return response;

        }

        public bool IsReusable
        {
            get { return false; }
        }


    }

    /// <summary>
    /// Serialized with ToJson as the reply body. Type holds values such as "Response" or "Release"
    /// set by the handlers; Message holds the menu text.
    /// </summary>
    public class UssdResponse
    {
        public string Type { get; set; }
        public string Message { get; set; }
    }

     
        /// <summary>
        /// Wraps a failure with the raw request body as its message; it adds nothing beyond the
        /// base constructor.
        /// </summary>
        public class CustomException : Exception
        {
            public CustomException(string message, Exception innerException)
                : base(message, innerException)
            {
            }
        }
}
