using System;
using System.Configuration;
using System.Web;

namespace ObmeTo.Models
{
    /// <summary>
    /// Sports alert menus. Each leaf option looks up a campaign by the id held in configuration and
    /// subscribes the caller at that campaign's AccessURL. The session is then released.
    /// </summary>
    public class SportsUssd
    {
        /// <summary>
        /// The field is public and not readonly, so callers can replace the repository after
        /// construction.
        /// </summary>
        public IUssdRepository UssdRepository;
        public readonly Operations Ops = new Operations();
        public SportsUssd()
        {
            UssdRepository = new UssdRepository();
        }
        #region --Processes--
        //First User Interface
        public string GetTopMenu()
        {
            // The eight placeholders {0} to {7} must match the eight arguments below. Option 8,
            // "My Team", opens the team list instead of subscribing.
            string topMenu = "Welcome. Please select a service:" + Environment.NewLine +
                             "1. {0}" + Environment.NewLine + "2. {1}" + Environment.NewLine +
                             "3. {2}" + Environment.NewLine +
                             "4. {3}" + Environment.NewLine + "5. {4}" + Environment.NewLine
                             + "6. {5}" + Environment.NewLine + "7. {6}" + Environment.NewLine + "8. {7}";
            string sports = string.Format(topMenu, "All Sports", "EPL", "La Liga", "Serie A",
                "Bundesliga", "GH Players Abroad",
                "Local League", "My Team");

            return sports;
        }
        //Second Level
        public string TeamsOne()
        {
            // There are ten slots. Option 10, "More", leads to TeamsTwo. Those teams are numbered
            // from 1 again, so replies on that page are handled by a different overload.
            string topMenu = "1. {0}" + Environment.NewLine + "2. {1}" + Environment.NewLine +
                             "3. {2}" + Environment.NewLine + "4. {3}" + Environment.NewLine + "5. {4}"
                             + Environment.NewLine + "6. {5}" + Environment.NewLine + "7. {6}" + Environment.NewLine + "8. {7}" + Environment.NewLine + "9. {8}" + Environment.NewLine + "10. {9}";
            string teams = string.Format(topMenu, "Man United", "Barcelona", "Real Madrid", "Chelsea",
                "Arsenal",
                "Liverpool",
                "AC Milan", "Bayern Munich", "Juventus", "More");
            return teams;
        }
        public string TeamsTwo()
        {
            // "0. Go back" has no case in the third-level processor. It is handled by the
            // second-level processor, where "0" shows TeamsOne again.
            string topMenu = "1. {0}" + Environment.NewLine + "2. {1}" + Environment.NewLine +
                             "3. {2}" + Environment.NewLine + "4. {3}" + Environment.NewLine + "5. {4}"
                             + Environment.NewLine + "6. {5}" + Environment.NewLine + "7. {6}" + Environment.NewLine + "0. {7}";
            string teams = string.Format(topMenu, "Man City", "Tottenham", "Inter Milan", "Dortmund",
                "Schalke 04",
                "Athletico Madrid",
                "Valencia", "Go back");

            return teams;
        }
        #endregion
        #region --First Processor--
        /// <summary>
        /// Handles a reply to the top menu. int.Parse throws if a jf_* setting is missing or not
        /// numeric. FindByCampaignId returning null would throw at AccessURL. Neither is caught
        /// here.
        /// </summary>
        public UssdResponse ProcessRequest(UssdRequest request)
        {
            var ussdResponse = new UssdResponse();
            switch (request.Message)
            {
                case "1":
                    // key is declared in the first case and reused by the later ones. A C# switch
                    // shares one scope, so the later cases assign it without redeclaring it.
                    int key = int.Parse(ConfigurationManager.AppSettings["jf_AllSports"]);
                    var na = UssdRepository.FindByCampaignId(key);
                    var nacUrl = na.AccessURL;
                    // The second argument to GetSubscriptionObject is a fixed service tag, such as
                    // "sports" here. It differs from the configuration key name and must stay in
                    // step with whatever SubscribeUser expects.
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl,
                                Ops.GetSubscriptionObject(request.Mobile, "sports", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "2":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_EPL"]);
                    var na1 = UssdRepository.FindByCampaignId(key);
                    var nacUrl1 = na1.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl1,
                                Ops.GetSubscriptionObject(request.Mobile, "epl", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "3":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_LaLiga"]);
                    var na2 = UssdRepository.FindByCampaignId(key);
                    var nacUrl2 = na2.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl2,
                                Ops.GetSubscriptionObject(request.Mobile, "laliga", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "4":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_SerieA"]);
                    var na3 = UssdRepository.FindByCampaignId(key);
                    var nacUrl3 = na3.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl3,
                                Ops.GetSubscriptionObject(request.Mobile, "serieA", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "5":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Bundesliga"]);
                    var na4 = UssdRepository.FindByCampaignId(key);
                    var nacUrl4 = na4.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl4,
                                Ops.GetSubscriptionObject(request.Mobile, "bundesliga", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];;
                    break;
                case "6":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_GhAbroad"]);
                    var na5 = UssdRepository.FindByCampaignId(key);
                    var nacUrl5 = na5.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl5,
                                Ops.GetSubscriptionObject(request.Mobile, "gpa", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "7":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_LocalLeague"]);
                    var na6 = UssdRepository.FindByCampaignId(key);
                    var nacUrl6 = na6.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl6,
                                Ops.GetSubscriptionObject(request.Mobile, "gsn", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                // This is the only top-level choice that continues the session. Every other choice
                // is final and sends a release.
                case "8":
                    ussdResponse.Message = TeamsOne();
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                

            }

            return ussdResponse;
        }
        #endregion
        #region --Second Processor--
        /// <summary>
        /// This handles the first team page. firstLevel is not read, because the menu choice alone
        /// decides the club. Unknown input returns an empty response.
        /// </summary>
        public UssdResponse ProcessRequest(string firstLevel, UssdRequest request)
        {
            var ussdResponse = new UssdResponse();

            switch (request.Message)
            {
                case "0":
                    ussdResponse.Message = TeamsOne();
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                case "1":
                    int key = int.Parse(ConfigurationManager.AppSettings["jf_ManUtd"]);
                    var na = UssdRepository.FindByCampaignId(key);
                    var nacUrl = na.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl,
                                Ops.GetSubscriptionObject(request.Mobile, "manu", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "2":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Barca"]);
                    var na1 = UssdRepository.FindByCampaignId(key);
                    var nacUrl1 = na1.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl1,
                                Ops.GetSubscriptionObject(request.Mobile, "barcelona", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "3":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_RealMadrid"]);
                    var na2 = UssdRepository.FindByCampaignId(key);
                    var nacUrl2 = na2.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl2,
                                Ops.GetSubscriptionObject(request.Mobile, "realmadrid", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "4":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Chelsea"]);
                    var na3 = UssdRepository.FindByCampaignId(key);
                    var nacUrl3 = na3.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl3,
                                Ops.GetSubscriptionObject(request.Mobile, "chelsea", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "5":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Arsenal"]);
                    var na4 = UssdRepository.FindByCampaignId(key);
                    var nacUrl4 = na4.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl4,
                                Ops.GetSubscriptionObject(request.Mobile, "arsenal", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];;
                    break;
                case "6":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Liverpool"]);
                    var na5 = UssdRepository.FindByCampaignId(key);
                    var nacUrl5 = na5.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl5,
                                Ops.GetSubscriptionObject(request.Mobile, "liverpool", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "7":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_AcMilan"]);
                    var na6 = UssdRepository.FindByCampaignId(key);
                    var nacUrl6 = na6.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl6,
                                Ops.GetSubscriptionObject(request.Mobile, "acmilan", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "8":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Bayern"]);
                    var na7 = UssdRepository.FindByCampaignId(key);
                    var nacUrl7 = na7.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl7,
                                Ops.GetSubscriptionObject(request.Mobile, "bayern", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "9":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Juventus"]);
                    var na8 = UssdRepository.FindByCampaignId(key);
                    var nacUrl8 = na8.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl8,
                                Ops.GetSubscriptionObject(request.Mobile, "juventus", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                // "10" opens the second team page and keeps the session open. Its numbers 1 to 7
                // are then dispatched by the three-argument overload.
                case "10":
                    ussdResponse.Message = TeamsTwo();
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                

            }

            return ussdResponse;
        }

        /// <summary>
        /// This handles the second team page, so reply "1" here means Man City, not Man United.
        /// Only 1 to 7 subscribe. Any other reply, including "0", returns an empty response.
        /// </summary>
        public UssdResponse ProcessRequest(string firstLevel, string secondLevel,UssdRequest request)
        {
            var ussdResponse = new UssdResponse();
            switch (request.Message)
            {
                
                case "1":
                    int key = int.Parse(ConfigurationManager.AppSettings["jf_ManCity"]);
                    var na = UssdRepository.FindByCampaignId(key);
                    var nacUrl = na.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl,
                                Ops.GetSubscriptionObject(request.Mobile, "mancity", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"]; ;
                    break;
                case "2":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Tottenham"]);
                    var na1 = UssdRepository.FindByCampaignId(key);
                    var nacUrl1 = na1.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl1,
                                Ops.GetSubscriptionObject(request.Mobile, "tottenham", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"]; ;
                    break;
                case "3":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_InterMilan"]);
                    var na2 = UssdRepository.FindByCampaignId(key);
                    var nacUrl2 = na2.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl2,
                                Ops.GetSubscriptionObject(request.Mobile, "intermilan", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "4":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Dortmund"]);
                    var na3 = UssdRepository.FindByCampaignId(key);
                    var nacUrl3 = na3.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl3,
                                Ops.GetSubscriptionObject(request.Mobile, "dortmund", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "5":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Schalke"]);
                    var na4 = UssdRepository.FindByCampaignId(key);
                    var nacUrl4 = na4.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl4,
                                Ops.GetSubscriptionObject(request.Mobile, "schalke", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "6":
                    // The configuration key and the tag both use the spelling "Athletico". They
                    // must match the stored campaign setting exactly as written.
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Athletico"]);
                    var na5 = UssdRepository.FindByCampaignId(key);
                    var nacUrl5 = na5.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl5,
                                Ops.GetSubscriptionObject(request.Mobile, "athleticomadrid", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];;
                    break;
                case "7":
                    key = int.Parse(ConfigurationManager.AppSettings["jf_Valencia"]);
                    var na6 = UssdRepository.FindByCampaignId(key);
                    var nacUrl6 = na6.AccessURL;
                    ussdResponse.Message = Ops.SubscribeUser(nacUrl6,
                                Ops.GetSubscriptionObject(request.Mobile, "valencia", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];;
                    break;
                
            }

            return ussdResponse;
        }
        #endregion
    }
}
