/*
 * Drives a chat and dating USSD menu tree. The parameterless builders return fixed menu texts. The
 * ProcessHukupReg and ProcessRequest families each have overloads that take a lone reply, one or
 * more stored level strings, or the whole UssdSession, and each picks the next screen from those
 * choices. Every handler returns a new UssdResponse. Its Type comes from the UssdResponse app
 * setting on screens that await another reply, and from UssdRelease on the closing step. Closing
 * steps look up the stored user session through the repository and hand it, with the request, to
 * the shared Operations instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Web;

namespace ObmeTo.Models
{
    public class HukUpUssd
    {
        /// <summary>
        /// Created with the object; the session-based handlers use it to map a request's SessionId
        /// to its stored user session and to read the user's first stored entry.
        /// </summary>
        public readonly IUssdRepository UssdRepository = new UssdRepository();
         /// <summary>
         /// Shared Operations instance that builds most Huk-Up screens and performs the closing
         /// ProcessHukup and ProcessHukupSingles steps.
         /// </summary>
         readonly Operations ops = new Operations();
         /// <summary>
         /// Options 1 and 2 here are the firstLevel values that later overloads compare to choose
         /// the male or female description lists.
         /// </summary>
         public string HukupReg()
         {
             return string.Format("Welcome. Let's chat; tell us a bit about yourself. You are? {0}{1}{2}{3}", Environment.NewLine,
                 "1. I am a guy",
                 Environment.NewLine,
                 "2. I am a lady");
         } 
         /// <summary>
         /// First page of male descriptions; its numbers match the keys of GetMaleDescription, and
         /// reply 5 pages on to HukupRegMaleDescMore.
         /// </summary>
         public string HukupRegMaleDesc()
         {
             // The format has ten slots alternating newline and option text, and it needs one
             // argument per slot; an index with no matching argument makes string.Format throw a
             // FormatException.
             return string.Format("Choose what best describes you/press 0 to go back. {0}{1}{2}{3}{4}{5}{6}{7}{8}{9}", Environment.NewLine,
                 "1. Short, dark, attractive",
                 Environment.NewLine,
                 "2. Short, fair, attractive",
                 Environment.NewLine,
                 "3. Average height, dark",
                 Environment.NewLine,
                 "4. Average height, fair",
                 Environment.NewLine,
                 "5. More");
         }
         public string HukupRegFemaleDesc()
         {
             return string.Format("Choose what best describes you/press 0 to go back. {0}{1}{2}{3}{4}{5}{6}{7}{8}{9}", Environment.NewLine,
                 "1. Short, dark, gorgeous",
                 Environment.NewLine,
                 "2. Short, fair, gorgeous",
                 Environment.NewLine,
                 "3. Average height, dark",
                 Environment.NewLine,
                 "4. Average height, fair",
                 Environment.NewLine,
                  "5. More");
         }
        /// <summary>
        /// Plain concatenation puts a newline between every entry, giving eleven numbered places
        /// and 0 to go back.
        /// </summary>
        public string HukUpLoc()
         {

             return "Great! Where do you live?" + Environment.NewLine + "1. Accra"+ Environment.NewLine + "2. Tema"+ Environment.NewLine + "3. Ashanti"+ Environment.NewLine + "4. Western"+ Environment.NewLine + "5. Eastern"+ Environment.NewLine + "6. Brong-Ahafo" + Environment.NewLine + "7. Volta" + Environment.NewLine + "8. Central" + Environment.NewLine + "9. Northern" + Environment.NewLine + "10. Upper East" + Environment.NewLine + "11. Upper West" + Environment.NewLine + "0. Go back";
         }
        /// <summary>
        /// Numbered 6 to 10 so that it continues the first page's 1 to 4, with 5 taken by the
        /// paging option.
        /// </summary>
        public string HukupRegMaleDescMore()
         {
             return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", "6. Dark and muscular",
                  Environment.NewLine,
                  "7. Fair and muscular",
                  Environment.NewLine,
                  "8. Slim tall, fair",
                  Environment.NewLine,
                  "9. Slim, tall, elegant",
                  Environment.NewLine,
                  "10. Slim and handsome");
        }
        public string HukupRegFemaleDescMore()
         {
             return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", "6. Dark and curvy",
                  Environment.NewLine,
                  "7. Fair and curvy",
                  Environment.NewLine,
                  "8. Slim tall, fair",
                  Environment.NewLine,
                  "9. Slim, tall, pretty",
                  Environment.NewLine,
                  "10. Slim and lovely");
        }
        /// <summary>
        /// Maps a male description number to its text, with 1 to 4 from the first page and 6 to 10
        /// from the second; both tables are rebuilt on every call. For example, key 7 fails the
        /// first test, passes the second and returns "Fair and muscular".
        /// </summary>
        public static string GetMaleDescription(int key)
        {
            string desc = null;
            Dictionary<int, string> descriptions = new Dictionary<int, string>()
        {
            {1,"Short, dark, attractive"},
            {2,"Short, fair, attractive"},
            {3,"Average height, dark"},
            {4, "Average height, fair"}

        };
            Dictionary<int, string> moreDescriptions = new Dictionary<int, string>()
        {
            {6,"Dark and muscular"},
            {7,"Fair and muscular"},
            {8,"Slim, tall, fair"},
            {9, "Slim tall, elegant"},
            {10, "Slim and handsome"}
        };
            // Numbers below 5 read the first-page table and numbers above 5 the second; 5 is the
            // paging option, passes neither test and leaves desc null.
            if (key < 5)
            {
                // When no key matches, SingleOrDefault yields a default KeyValuePair whose Value
                // is null, so an unknown number such as 0 returns null instead of throwing.
                desc = descriptions.SingleOrDefault(x => x.Key == key).Value;
            }
            else if (key > 5)
            {
                desc = moreDescriptions.SingleOrDefault(x => x.Key == key).Value;

            }

            return desc;
        }
        /// <summary>
        /// Same number ranges and same null result for 5 or an unknown number as
        /// GetMaleDescription.
        /// </summary>
        public static string GetFemaleDescription(int key)
        {
            string desc = null;
            Dictionary<int, string> descriptions = new Dictionary<int, string>()
        {
            {1,"Short, dark, gorgeous"},
            {2,"Short, fair, gorgeous"},
            {3,"Average height, dark"},
            {4, "Average height, fair"}

        };
            Dictionary<int, string> moreDescriptions = new Dictionary<int, string>()
        {
            {6,"Dark and curvy"},
            {7,"Fair and curvy"},
            {8,"Slim tall, fair"},
            {9, "Slim, tall, pretty"},
            {10, "Slim and lovely"}
        };
            if (key < 5)
            {
                desc = descriptions.SingleOrDefault(x => x.Key == key).Value;
            }
            else if (key > 5)
            {
                desc = moreDescriptions.SingleOrDefault(x => x.Key == key).Value;

            }

            return desc;
        }
        /// <summary>
        /// Reply 0 shows the gender prompt again and 1 or 2 gets the age question; any other reply
        /// returns the response as created, with nothing set here.
        /// </summary>
        public UssdResponse ProcessHukupReg(string message)
        {
            var ussdResponse = new UssdResponse();
            switch (message)
            {
                case "0":
                    ussdResponse.Message = HukupReg();
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                case "1":
                    // Both gender choices get identical text, and later overloads tell them apart
                    // only through firstLevel.
                    ussdResponse.Message = string.Format("You are one step closer. How old are you? Reply with your age (eg: 25) or press 0 to return to the previous menu.");
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                case "2":
                    ussdResponse.Message = string.Format("You are one step closer. How old are you? Reply with your age (eg: 25) or press 0 to return to the previous menu.");
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                 
            }

            return ussdResponse;
        }
        /// <summary>
        /// With one stored level, either gender gets the location menu, and any other firstLevel
        /// returns the empty response.
        /// </summary>
        public UssdResponse ProcessHukupReg(string firstLevel, UssdRequest request)
        {
            var ussdResponse = new UssdResponse();

            if (firstLevel == "1" || firstLevel == "2")
            {
                ussdResponse.Message = HukUpLoc();
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;
            }

            return ussdResponse;
        }
        public UssdResponse ProcessHukupReg(string firstLevel, string secondLevel,string thirdLevel, UssdRequest request)
        {
            var ussdResponse = new UssdResponse();
            // The second and third levels must be non-empty; Equals is called on firstLevel, so a
            // null firstLevel throws a NullReferenceException.
            if (firstLevel.Equals("1") && !string.IsNullOrEmpty(secondLevel) && !string.IsNullOrEmpty(thirdLevel))
            {
                ussdResponse.Message = HukupRegMaleDesc();
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;

            }
            if (firstLevel.Equals("2") && !string.IsNullOrEmpty(secondLevel) && !string.IsNullOrEmpty(thirdLevel))
            {
                ussdResponse.Message = HukupRegFemaleDesc();
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;
            }
            
            return ussdResponse;
        }
        /// <summary>
        /// Branch order matters. When ThirdLevel is set and the reply is anything but 5, the
        /// description is final: the user session found by SessionId goes with the request to
        /// ProcessHukup, and the result is sent with the release type. When ThirdLevel is empty,
        /// first level 1 or 2 gets page one of the descriptions.
        /// </summary>
        public UssdResponse ProcessHukupReg(UssdSession session, UssdRequest request)
        {
            var ussdResponse = new UssdResponse();
            if (!string.IsNullOrEmpty(session.ThirdLevel) && request.Message != "5")
            {
                String userSession = UssdRepository.FindByUserSession(request.SessionId).UserSession;
                ussdResponse.Message = ops.ProcessHukup(userSession, request).Message;
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                return ussdResponse;
            }
            else if (string.IsNullOrEmpty(session.ThirdLevel) && session.FirstLevel == "1")
            {
                ussdResponse.Message = HukupRegMaleDesc();
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;
            }
            else if (string.IsNullOrEmpty(session.ThirdLevel) && session.FirstLevel == "2")
            {
                ussdResponse.Message = HukupRegFemaleDesc();
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;
            }
            else if (string.IsNullOrEmpty(session.FourthLevel) && session.FirstLevel == "1" && request.Message == "5")
            {
                // Sessions with an empty ThirdLevel and first level 1 or 2 are caught above, so
                // this branch needs ThirdLevel set and reply 5. Example: FirstLevel 1, ThirdLevel
                // set, FourthLevel empty and reply 5 fails the first test because of the 5 and
                // lands here.
                ussdResponse.Message = HukupRegMaleDescMore();
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;
            }
            else if (string.IsNullOrEmpty(session.FourthLevel) && session.FirstLevel == "2" && request.Message == "5")
            {
                ussdResponse.Message = HukupRegFemaleDescMore();
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;
            }

            // When no branch matches, such as when ThirdLevel and FourthLevel are both set and the
            // reply is 5, the response comes back as created.
            return ussdResponse;
        }
        //Process Huk Up 1st Level
        public string HukupOne()
        {
            // Option 1 leads to the registration path and option 2 to the singles path, and these
            // digits become the firstLevel tested by the later ProcessRequest overloads.
            return "Welcome to Huk-Up; a fun way to meet people, find love/make friends. Only for over 18's. Select option below:" + Environment.NewLine + "1. Tell us about yourself" + Environment.NewLine +"2.  Meet  singles";
        }
        /// <summary>
        /// Reply 0 repeats the entry menu and 1 or 2 opens the first Operations screen of that
        /// path; other replies get an unset response.
        /// </summary>
        public UssdResponse ProcessRequest(string message)
        {
            var ussdResponse = new UssdResponse();
            switch (message)
            {
                case "0":
                    ussdResponse.Message = HukupOne();
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                case "1":
                    ussdResponse.Message = ops.HukupTwo();
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                case "2":
                    ussdResponse.Message = ops.HukUpSinglesOne();
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                 
            }

            return ussdResponse;
        }
        public UssdResponse ProcessRequest(string firstLevel, UssdRequest request)
        {
            var ussdResponse = new UssdResponse();

            if (firstLevel == "1")
            {
                ussdResponse.Message = ops.HukUpThree();
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;
            }
            if (firstLevel == "2")
            {
                ussdResponse.Message = ops.HukUpSinglesTwo();
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;
            }
            
            return ussdResponse;
        }
        /// <summary>
        /// Each path moves to its third screen only when secondLevel holds a value.
        /// </summary>
        public UssdResponse ProcessRequest(string firstLevel, string secondLevel,  UssdRequest request)
        {
            var ussdResponse = new UssdResponse();
            if (firstLevel == "1" && !string.IsNullOrEmpty(secondLevel))
            {
                ussdResponse.Message = ops.HukUpFour();
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;
                
            }
            if (firstLevel == "2" && !string.IsNullOrEmpty(secondLevel))
            {
                ussdResponse.Message = ops.HukUpSinglesThree();
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;
                 
            }
            return ussdResponse;
        }
        /// <summary>
        /// Tested in order. While FourthLevel is empty, gender is read from the first stored entry
        /// of the user session: path 1 passes it to HukUpFive, and path 2 picks the male or female
        /// singles list. Once FourthLevel is set but FifthLevel is empty, the user session found by
        /// SessionId goes to the path's closing Operations call, with the release type.
        /// </summary>
        public UssdResponse ProcessRequest(UssdSession session, UssdRequest request)
        {
            var ussdResponse = new UssdResponse();
            if (session.FirstLevel == "1" && string.IsNullOrEmpty(session.FourthLevel))
            {
                String gender = UssdRepository.FindUssdEntry(session.UserSession).EntryOne;
                // Only the exact strings Man and Woman set a message; any other stored value
                // leaves Message unset, while Type is still assigned below.
                switch (gender)
                {
                    case "Man":
                        ussdResponse.Message = ops.HukUpFive(gender);
                        break;
                    case "Woman":
                        ussdResponse.Message = ops.HukUpFive(gender);
                        break;
                    
                }
                
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;
            }
            // Reached only with FourthLevel set, since the branch above returns for every path-1
            // session where it is empty.
            if (session.FirstLevel == "1" && string.IsNullOrEmpty(session.FifthLevel))
            {
                String userSession = UssdRepository.FindByUserSession(request.SessionId).UserSession;
                ussdResponse.Message = ops.ProcessHukup(userSession, request).Message;
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                return ussdResponse;
            }
            if (session.FirstLevel == "2" && string.IsNullOrEmpty(session.FourthLevel))
            {
                String gender = UssdRepository.FindUssdEntry(session.UserSession).EntryOne;
                switch (gender)
                {
                    case "Man":
                        ussdResponse.Message = ops.HukUpSinglesMaleDescription();
                        break;
                    case "Woman":
                        ussdResponse.Message = ops.HukUpSinglesFemaleDescription();
                        break;

                }

                ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                return ussdResponse;
            }
            if (session.FirstLevel == "2" && string.IsNullOrEmpty(session.FifthLevel))
            {
                String userSession = UssdRepository.FindByUserSession(request.SessionId).UserSession;
                ussdResponse.Message = ops.ProcessHukupSingles(userSession, request).Message;
                ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                return ussdResponse;
            }

            // A FirstLevel other than 1 or 2, or a session with both FourthLevel and FifthLevel
            // set, returns the response as created.
            return ussdResponse;
        }

    }
}
