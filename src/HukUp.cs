/*
 * Runs a standalone USSD questionnaire that builds a UssdEntry step by step. It uses the same POST
 * check, session chain and error path as the general menu handler, but HukUpUssd produces most of
 * the menu text. Initiation always opens the HukupOne menu. Each later request is routed by the
 * first empty level of the stored session and records the reply there. Most entry writes match
 * those of the general handler's path 3 then 1, two levels shallower: level 2 sets gender and
 * campaign, level 3 field 2, level 4 location, level 5 description, and level 6 calls ProcessHukup
 * or ProcessHukupSingles.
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
    /// Built per request because IsReusable is false, each with its own repository, Operations and
    /// HukUpUssd instances.
    /// </summary>
    public class HukUp : IHttpHandler
    {

        private readonly ILog log;
        private readonly IUssdRepository ussdRepository;
        private readonly Operations ops = new Operations();
        /// <summary>
        /// Supplies the opening menu and the replies for levels one to five.
        /// </summary>
        private readonly HukUpUssd task = new HukUpUssd();

        public HukUp()
        {
          ussdRepository = new UssdRepository();
          log = LogManager.GetLogger("HukUpLogger");

          if (log == null)
          {
            throw new ApplicationException("log4net seems not to be configured correctly.");
          }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            // Non-POST requests get 405 and an Allow header naming POST.
            if (context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
                context.Response.AppendHeader("Allow", "POST");
                return;
            }

            // The body is kept in input for the error report in the catch block.
            var input = context.Request.InputStream.ReadFully().FromUtf8Bytes();
            var ussdRequest = input.FromJson<UssdRequest>();

            try
            {
                var response = new UssdResponse();
                var ussdSession = ussdRepository.FindByUserSession(ussdRequest.SessionId);
                // Release and Timeout end the session with a bare Release reply before any session
                // check.
                if (ussdRequest.Type.Equals("Release", StringComparison.OrdinalIgnoreCase) || ussdRequest.Type.Equals("Timeout", StringComparison.OrdinalIgnoreCase))
                {
                    response.Type = "Release";
                    context.Response.ContentType = "application/json";
                    context.Response.Write(response.ToJson());
                    return;
                }
                if (ussdRequest.Type.Equals("Initiation", StringComparison.OrdinalIgnoreCase))
                {
                  // As in the general handler, a leftover row is deleted and saved before the 500,
                  // so a retry with this session id can start over.
                  if (ussdSession != null)
                  {
                    //remove the hanging session
                    ussdRepository.Delete(ussdSession.SessionId);
                    ussdRepository.Save();
                    log.Error("Session id: " + ussdRequest.SessionId + " should not exist at this point");

                    throw new ApplicationException(string.Format("Session {0} is NOT supposed to exist.", ussdRequest.SessionId));
                  }

                  // There is no short-code check: every Initiation is logged as a UssdString and
                  // opens HukupOne, with FirstLevel set to the mainMenu marker.
                  ussdRepository.InsertString(new UssdString() { Date = DateTime.Now, UserSession = ussdRequest.SessionId, Phone = ussdRequest.Mobile, UssdCode = ussdRequest.Message });
                    var mainMenu = ConfigurationManager.AppSettings["mainMenu"];
                    response.Type = "Response";
                    response.Message = task.HukupOne();
                    ussdRepository.Insert(new UssdSession() { FirstLevel = mainMenu, UserSession = ussdRequest.SessionId });
                    ussdRepository.Save();
                }
                else 
                {
                  // A later request without a session row is logged and ends in 500.
                  if (ussdSession == null)
                  {
                      log.Error("Session id: " + ussdRequest.SessionId + " is suppose to exist but does not exist");

                    throw new ApplicationException(string.Format("Session {0} is supposed to exist but DOES NOT.", ussdRequest.SessionId));
                  }

                  // The first choice goes straight to HukUpUssd and is recorded at level 1,
                  // replacing the mainMenu marker.
                  if (ussdSession.FirstLevel == ConfigurationManager.AppSettings["mainMenu"])
                  {
                    UssdResponse secondResponse = task.ProcessRequest(ussdRequest.Message);
                    response.Type = secondResponse.Type;
                    response.Message = secondResponse.Message;
                    

                    ussdRepository.Update(ussdRequest.SessionId, 1, ussdRequest.Message);
                    ussdRepository.Save();
                  }
                    else if (string.IsNullOrEmpty(ussdSession.SecondLevel))
                    {
                      // At depth two, "0" redisplays HukupOne and writes the marker back to level
                      // 1.
                      if (ussdRequest.Message == "0")
                      {
                         var mainMenu = ConfigurationManager.AppSettings["mainMenu"];
                         response.Type = "Response";
                         response.Message = task.HukupOne();
                         ussdRepository.Update(ussdRequest.SessionId, 1, mainMenu);
                         ussdRepository.Save();
                       }
                       else {
                          UssdResponse secondResponse = task.ProcessRequest(ussdSession.FirstLevel, ussdRequest);
                          response.Type = secondResponse.Type;
                          response.Message = secondResponse.Message;

                          // The campaign depends on the level-1 choice, not on the reply: option
                          // "1" uses hukupTwo, any other option uses hukup. The hukup setting is
                          // parsed first in every case, so a missing or non-numeric value throws
                          // even on the hukupTwo path. Reply "1" stores Man, any other reply
                          // Woman. Example: choices 2 then 1 give the hukup campaign and Man.
                          int hukup = int.Parse(ConfigurationManager.AppSettings["hukup"]);
                        if(ussdSession.FirstLevel =="1")
                        { 
                          hukup = int.Parse(ConfigurationManager.AppSettings["hukupTwo"]);
                          if(ussdRequest.Message =="1")                          
                              ussdRepository.InsertUssdEntry(new UssdEntry(){UserSession= ussdSession.UserSession,CampaignId = hukup, EntryOne= "Man",DateEntered = DateTime.Now});                              
                            else
                                ussdRepository.InsertUssdEntry(new UssdEntry(){UserSession= ussdSession.UserSession,CampaignId = hukup, EntryOne= "Woman",DateEntered = DateTime.Now});                              
                        }else{
                          if(ussdRequest.Message =="1")                              
                              ussdRepository.InsertUssdEntry(new UssdEntry(){UserSession= ussdSession.UserSession,CampaignId = hukup, EntryOne= "Man",DateEntered = DateTime.Now});                              
                            else
                              ussdRepository.InsertUssdEntry(new UssdEntry(){UserSession= ussdSession.UserSession,CampaignId = hukup, EntryOne= "Woman",DateEntered = DateTime.Now});                              
                        }

                          ussdRepository.Update(ussdRequest.SessionId, 2, ussdRequest.Message);
                          ussdRepository.Save();
                    }
                }

                else if (string.IsNullOrEmpty(ussdSession.ThirdLevel))
                {
                    // From depth three on, "0" goes through GoBack.
                    if (ussdRequest.Message == "0")
                    {
                      var lastResponse = GoBack(ussdSession,ussdRequest);
                      response.Type = lastResponse.Type;
                      response.Message = lastResponse.Message;
                    }
                    else
                    {
                       UssdResponse thirdResponse = task.ProcessRequest(ussdSession.FirstLevel, ussdSession.SecondLevel, ussdRequest);
                          response.Type = thirdResponse.Type;
                          response.Message = thirdResponse.Message;
                      // Field 2 gets the raw reply under option 1, otherwise the age text mapped
                      // from the parsed choice.
                      ussdRepository.UpdateEntry(ussdSession.UserSession, ussdSession.FirstLevel=="1" ? ussdRequest.Message : Operations.GetAge(Operations.ParseChoice(ussdRequest.Message)), 2);

                          ussdRepository.Update(ussdRequest.SessionId, 3, ussdRequest.Message);
                          ussdRepository.Save();
                       }
                 }
                 else if (string.IsNullOrEmpty(ussdSession.FourthLevel))
                 {
                     if (ussdRequest.Message == "0")
                     {
                      var lastResponse = GoBack(ussdSession,ussdRequest);
                      response.Type = lastResponse.Type;
                      response.Message = lastResponse.Message;
                    }
                      else
                      {
                        
                        // Levels four and five both pass the whole session object to the same
                        // HukUpUssd overload.
                        UssdResponse fourthResponse = task.ProcessRequest(ussdSession,ussdRequest);
                        response.Type = fourthResponse.Type;
                        response.Message = fourthResponse.Message;
                        // Field 3 gets the location text mapped from the parsed choice.
                        ussdRepository.UpdateEntry(ussdSession.UserSession, Operations.GetLocation(Operations.ParseChoice(ussdRequest.Message)), 3);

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
                      // The stored EntryOne picks a male or female description for field 4; any
                      // other value writes nothing. This happens before the reply is built.
                      var entryOne = ussdRepository.FindUssdEntry(ussdSession.UserSession).EntryOne ;
                         if(entryOne.Equals("Man", StringComparison.OrdinalIgnoreCase))
                         {
                            ussdRepository.UpdateEntry(ussdSession.UserSession, HukUpUssd.GetMaleDescription(Operations.ParseChoice(ussdRequest.Message)), 4);
                         }
                         else if(entryOne.Equals("Woman", StringComparison.OrdinalIgnoreCase)) {
                            ussdRepository.UpdateEntry(ussdSession.UserSession, HukUpUssd.GetFemaleDescription(Operations.ParseChoice(ussdRequest.Message)), 4);
                         }

                      UssdResponse fifthResponse = task.ProcessRequest(ussdSession,ussdRequest);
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
                      // Option "2" at level 1 selects the singles processing; any other option
                      // takes ProcessHukup. After level 6 is filled no branch matches, so later
                      // requests get an empty UssdResponse.
                      UssdResponse hukup = ussdSession.FirstLevel == "2" ? ops.ProcessHukupSingles(ussdSession.UserSession, ussdRequest) : ops.ProcessHukup(ussdSession.UserSession,ussdRequest);
                      response.Type = hukup.Type;
                      response.Message = hukup.Message;
                      ussdRepository.Update(ussdRequest.SessionId, 6, ussdRequest.Message);
                      ussdRepository.Save();
                    }
                }
              
              }
              
                context.Response.ContentType = "application/json";
                context.Response.Write(response.ToJson());
            }

            catch (Exception ex)
            {
                // Same error path as the general handler: the raw body is reported through Elmah
                // and the client sees only 500.
                var wrappedEx = new CustomException(input, ex);
                Elmah.ErrorSignal.FromCurrentContext().Raise(wrappedEx);                
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }
        }

        /// <summary>
        /// Handles "0" at depth three and deeper. The reply is rebuilt through the level-1 overload
        /// with "0" as the choice; UpdateMany then changes the session's levels, the change is
        /// saved, and DeleteEntry is called for the session.
        /// </summary>
        public UssdResponse GoBack(UssdSession ussdSession, UssdRequest ussdRequest)
        {
          var firstResponse = task.ProcessRequest(ussdRequest.Message);

          var response = new UssdResponse() { Type = firstResponse.Type, Message=firstResponse.Message};

          ussdRepository.UpdateMany(ussdRequest.SessionId);
          ussdRepository.Save();
          ussdRepository.DeleteEntry(ussdRequest.SessionId);

          return response;

        }

        /// <summary>
        /// False means a new handler, and so a new repository, for every request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }


    }
}
