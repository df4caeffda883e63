/*
 * Serves a football alert USSD menu with up to three levels. GetTopMenu lists eight services: the
 * first seven subscribe the caller at once, and 8 opens a paged team list built by TeamsOne and
 * TeamsTwo. Every subscription follows one pattern. A campaign id is parsed from an app setting
 * and the repository finds that campaign. Its AccessURL, a subscription object built from the
 * caller's mobile number, a service tag and the operator, and the id go to
 * Operations.SubscribeUser, whose text becomes the reply. Menu screens take their type from the
 * UssdResponse setting and subscriptions from UssdRelease.
 */
using System;
using System.Configuration;
using System.Web;

namespace ObmeTo.Models
{
    public class SportsUssd
    {
        /// <summary>
        /// Public and not readonly, so code holding the instance can swap the repository after
        /// construction; every campaign lookup uses whatever the field holds at that moment.
        /// </summary>
        public IUssdRepository UssdRepository;
        /// <summary>
        /// Shared Operations instance that builds subscription objects and performs the subscribe
        /// call for every choice.
        /// </summary>
        public readonly Operations Ops = new Operations();
        public SportsUssd()
        {
            // Assigned here rather than at the declaration, so a new instance always starts with
            // this repository until something outside replaces it.
            UssdRepository = new UssdRepository();
        }
        #region --Processes--
        //First User Interface
        public string GetTopMenu()
        {
            // The template has eight numbered slots, {0} to {7}, that are filled by string.Format
            // below; the item numbers are the exact strings matched by the first-level switch.
            string topMenu = "Welcome. Please select a service:" + Environment.NewLine +
                             "1. {0}" + Environment.NewLine + "2. {1}" + Environment.NewLine +
                             "3. {2}" + Environment.NewLine +
                             "4. {3}" + Environment.NewLine + "5. {4}" + Environment.NewLine
                             + "6. {5}" + Environment.NewLine + "7. {6}" + Environment.NewLine + "8. {7}";
            // Argument order sets the numbering: the first label becomes item 1, so reordering
            // these labels changes which subscription each reply triggers.
            return string.Format(topMenu, "All Sports", "EPL", "La Liga", "Serie A",
                "Bundesliga", "GH Players Abroad",
                "Local League", "My Team");
        }
        //Second Level
        public string TeamsOne()
        {
            // Ten slots, where items 1 to 9 are teams handled by the second-level processor and
            // item 10 pages on to TeamsTwo.
            string teamMenu = "1. {0}" + Environment.NewLine + "2. {1}" + Environment.NewLine +
                             "3. {2}" + Environment.NewLine + "4. {3}" + Environment.NewLine + "5. {4}"
                             + Environment.NewLine + "6. {5}" + Environment.NewLine + "7. {6}" + Environment.NewLine + "8. {7}" + Environment.NewLine + "9. {8}" + Environment.NewLine + "10. {9}";
            return string.Format(teamMenu, "Man United", "Barcelona", "Real Madrid", "Chelsea",
                "Arsenal",
                "Liverpool",
                "AC Milan", "Bayern Munich", "Juventus", "More");
        }
        public string TeamsTwo()
        {
            // Seven teams answered by the third-level processor plus a go-back item numbered 0.
            string teamMenu = "1. {0}" + Environment.NewLine + "2. {1}" + Environment.NewLine +
                             "3. {2}" + Environment.NewLine + "4. {3}" + Environment.NewLine + "5. {4}"
                             + Environment.NewLine + "6. {5}" + Environment.NewLine + "7. {6}" + Environment.NewLine + "0. {7}";
            return string.Format(teamMenu, "Man City", "Tottenham", "Inter Milan", "Dortmund",
                "Schalke 04",
                "Athletico Madrid",
                "Valencia", "Go back");
        }
        #endregion
        #region --First Processor--
        /// <summary>
        /// Top-level handler. Replies 1 to 7 subscribe to a league or service and close with the
        /// release type. Reply 8 shows the first team page with the response type. Any other reply
        /// returns the response as created, with nothing set here.
        /// </summary>
        public UssdResponse ProcessRequest(UssdRequest request)
        {
            var ussdResponse = new UssdResponse();
            switch (request.Message)
            {
                case "1":
                    // A missing or non-numeric setting makes int.Parse throw, so the subscription
                    // is never attempted; key is declared in this case and reused below because a
                    // switch block shares one scope.
                    int key = int.Parse(ConfigurationManager.AppSettings["jf_AllSports"]);
                    // The campaign is found by the parsed id and its AccessURL is passed with the
                    // subscription object and the same id; the returned text is sent to the caller
                    // as is.
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "sports", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "2":
                    // Example: reply 2 reads jf_EPL, looks that campaign up, tags the subscription
                    // "epl" and releases the session.
                    key = int.Parse(ConfigurationManager.AppSettings["jf_EPL"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "epl", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "3":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_LaLiga"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "laliga", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "4":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_SerieA"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "serieA", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "5":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Bundesliga"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "bundesliga", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "6":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_GhAbroad"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "gpa", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "7":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_LocalLeague"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "gsn", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "8":
                    // The only top-level choice that keeps the exchange open, so the next reply
                    // reaches the second-level processor.
                    ussdResponse.Message = TeamsOne();
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                

            }

            // A reply outside 1 to 8 falls through every case and leaves Message and Type unset.
            return ussdResponse;
        }
        #endregion
        #region --Second Processor--
        /// <summary>
        /// Second level, reached after the top-level 8. Reply 0 redraws the first team page,
        /// replies 1 to 9 subscribe to a team and release, and 10 shows the second team page.
        /// </summary>
        public UssdResponse ProcessRequest(string firstLevel, UssdRequest request)
        {
            var ussdResponse = new UssdResponse();

            switch (request.Message)
            {
                // Redraws TeamsOne with the response type, so the caller stays on the same level.
                case "0":
                    ussdResponse.Message = TeamsOne();
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                case "1":
                    // Same subscribe pattern as the top level, with key again declared once and
                    // assigned in every later case.
                    int key = int.Parse(ConfigurationManager.AppSettings["jf_ManUtd"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "manu", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "2":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Barca"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "barcelona", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "3":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_RealMadrid"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "realmadrid", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "4":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Chelsea"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "chelsea", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "5":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Arsenal"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "arsenal", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "6":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Liverpool"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "liverpool", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "7":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_AcMilan"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "acmilan", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "8":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Bayern"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "bayern", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "9":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Juventus"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "juventus", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "10":
                    // Paging keeps the exchange open with the response type, so the next reply
                    // reaches the third-level processor.
                    ussdResponse.Message = TeamsTwo();
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                

            }

            // Replies other than 0 to 10 return the response as created.
            return ussdResponse;
        }

        /// <summary>
        /// Third level, answering TeamsTwo: replies 1 to 7 subscribe to the listed teams in menu
        /// order and close with the release type.
        /// </summary>
        public UssdResponse ProcessRequest(string firstLevel, string secondLevel,UssdRequest request)
        {
            var ussdResponse = new UssdResponse();
            switch (request.Message)
            {
                
                case "1":
                    // Example: reply 1 reads jf_ManCity, looks up that campaign's AccessURL and
                    // subscribes with the "mancity" tag.
                    int key = int.Parse(ConfigurationManager.AppSettings["jf_ManCity"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "mancity", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "2":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Tottenham"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "tottenham", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "3":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_InterMilan"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "intermilan", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "4":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Dortmund"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "dortmund", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "5":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Schalke"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "schalke", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "6":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Athletico"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "athleticomadrid", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "7":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Valencia"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "valencia", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                
            }

            // Any reply with no case here returns the response with nothing set.
            return ussdResponse;
        }
        #endregion
    }
}
