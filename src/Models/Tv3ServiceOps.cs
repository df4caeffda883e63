/*
 * Turns USSD menu choices into text screens and service subscriptions. The single-argument
 * ProcessRequest maps a top-level choice of 1, 2 or 3 to one of three submenus. The two-argument
 * overload uses the levels stored on a UssdSession to decide which submenu handler gets the new
 * choice. Each subscription choice reads a numeric campaign id from app settings and looks up that
 * campaign's access URL through the repository. It then passes the URL and a keyword-bearing
 * subscription object to Operations.SubscribeUser, and the returned text becomes the reply. Menu
 * screens and final subscription replies take their Type from two different app settings.
 */
using System;
using System.Configuration;

namespace ObmeTo.Models
{
    public class Tv3ServiceOps
    {
        /// <summary>
        /// Set to a new UssdRepository by the constructor; it is public and not readonly, so a
        /// caller can swap in another IUssdRepository before any request is processed.
        /// </summary>
        public IUssdRepository UssdRepository;
        /// <summary>
        /// Supplies GetSubscriptionObject and SubscribeUser to every subscription branch below; one
        /// Operations object serves the whole instance.
        /// </summary>
        public readonly Operations Ops = new Operations();
   
        public Tv3ServiceOps()
        {
            UssdRepository = new UssdRepository();
        }

        #region Utility Methods

        /// <summary>
        /// The three numbered options match the "1", "2" and "3" cases of the single-argument
        /// ProcessRequest; the option labels fill the {0} to {2} placeholders in order.
        /// </summary>
        public static string GetTopMenu()
        {
            return string.Format("Welcome to JALDATIX Mobile Services. Select a number to continue" + Environment.NewLine +
                                        "1. {0}" + Environment.NewLine +
                                        "2. {1}" + Environment.NewLine +
                                        "3. {2}",
                    "Xcite Your Fon", "Adults Only", "Mobi Style");
        }

        /// <summary>
        /// Handles the reply to the top menu. Any message other than "1", "2" or "3", including
        /// null or "0", matches no case and yields a UssdResponse whose Message and Type keep their
        /// defaults.
        /// </summary>
        public UssdResponse ProcessRequest(UssdRequest request)
        {
            var response = new UssdResponse();
            switch (request.Message)
            {
                case "1":
                    response.Message = GetXciteMenu();
                    // All three branches lead to another menu rather than a finished subscription,
                    // so Type comes from the UssdResponse setting instead of UssdRelease.
                    response.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                case "2":
                    response.Message = GetAdultMenu();
                    response.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                case "3":
                    response.Message = GetMobiMenuStyle();
                    response.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
            }
            return response;
        }

        /// <summary>
        /// Options 1 to 3 line up with the cases in ProcessXcite; ProcessXcite has no case for the
        /// listed 0 option and returns an empty response for it.
        /// </summary>
        private static string GetXciteMenu()
        {
            var message = @"Select a number to continue" + Environment.NewLine +
                                  @"1. {0}" + Environment.NewLine +
                                  @"2. {1}" + Environment.NewLine +
                                  @"3. {2}" + Environment.NewLine +
                                  @"0. {3}";
            return string.Format(message, "Hot New Music", "VideoTube",
                                 "Screensavers", "Go back");
        }

        /// <summary>
        /// Options 1 to 4 line up with ProcessAdult's cases; option 3 leads to a name prompt
        /// instead of a subscription.
        /// </summary>
        private static string GetAdultMenu()
        {
            var message = @"Tickle your partners fancy. Select a number" + Environment.NewLine +
                                  @"1. {0}" + Environment.NewLine +
                                  @"2. {1}" + Environment.NewLine +
                                  @"3. {2}" + Environment.NewLine +
                                  @"4. {3}" + Environment.NewLine +
                                  @"0. {4}";
            return string.Format(message, "Adult Chat Room", "Love Poems", "Love Calculator",
                "Relationships", "Go back");
        }

        /// <summary>
        /// Options 1 to 5 line up with the cases in ProcessMobiStyle, which likewise has no case
        /// for 0.
        /// </summary>
        private static string GetMobiMenuStyle()
        {
            var message = @"Select number to continue" + Environment.NewLine +
                                   @"1. {0}" + Environment.NewLine +
                                   @"2. {1}" + Environment.NewLine +
                                   @"3. {2}" + Environment.NewLine +
                                   @"4. {3}" + Environment.NewLine +
                                   @"5. {4}" + Environment.NewLine +
                                   @"0. {5}";
            return string.Format(message, "Breaking News", "Juicy Gossip", "Sports",
                        "Islam", "Daily Word", "Go back");
        }

        #endregion

        #region Process Ussd Requests For First Level
        /// <summary>
        /// Routes a follow-up reply by the levels stored on the session. The conditions exclude one
        /// another, so at most one handler runs. FirstLevel "1" or "3" with no SecondLevel goes to
        /// the matching submenu handler. FirstLevel "2" goes to ProcessAdult while SecondLevel is
        /// empty, and to ProcessLoveCalc once SecondLevel is set but ThirdLevel is not. Any other
        /// state, such as FirstLevel "0" after DeleteStates, returns an empty response.
        /// </summary>
        public UssdResponse ProcessRequest(UssdSession session, UssdRequest request)
        {
            var response = new UssdResponse();
            if (session.FirstLevel == "1" && string.IsNullOrEmpty(session.SecondLevel))
                response = ProcessXcite(request);

            if (session.FirstLevel == "2" && string.IsNullOrEmpty(session.SecondLevel))
                response = ProcessAdult(request);

            if (session.FirstLevel == "2" && !string.IsNullOrEmpty(session.SecondLevel) &&
                string.IsNullOrEmpty(session.ThirdLevel))
                response = ProcessLoveCalc(request);

            if (session.FirstLevel == "3" && string.IsNullOrEmpty(session.SecondLevel))
                response = ProcessMobiStyle(request);

            return response;
        }
        #endregion

        #region Process Ussd Requests

        /// <summary>
        /// The names typed in request.Message are not read here: the user is subscribed to the
        /// campaign in the Jaldatix_LoveCalculator setting using only the mobile number and
        /// operator.
        /// </summary>
        private UssdResponse ProcessLoveCalc(UssdRequest request)
        {
            var response = new UssdResponse ();
            // int.Parse throws if the setting is missing or not numeric, and reading AccessURL
            // throws if no MelleTiaService row has that campaign id; the same holds in every
            // subscription branch below.
            var campaignId = int.Parse(ConfigurationManager.AppSettings["Jaldatix_LoveCalculator"]);
            var accessUrl = UssdRepository.FindByCampaignId(campaignId).AccessURL;
            // The keyword string passed to GetSubscriptionObject differs per campaign, and
            // SubscribeUser also receives the campaign id with the access URL.
            response.Message = Ops.SubscribeUser(accessUrl, Ops.GetSubscriptionObject(request.Mobile, "soul", request.Operator), campaignId);
            // A subscription ends the menu flow here, so Type comes from UssdRelease rather than
            // UssdResponse.
            response.Type = ConfigurationManager.AppSettings["UssdRelease"];
            return response;
        }

        private UssdResponse ProcessMobiStyle(UssdRequest request)
        {
            int campaignId;
            var response = new UssdResponse ();
            // The cases differ only in the settings key and the keyword; a message outside "1" to
            // "5", including "0", returns an empty response.
            switch (request.Message)
            {
                case "1":
                    campaignId = int.Parse(ConfigurationManager.AppSettings["jaldatix_BreakingNews"]);
                    var accessUrl1 = UssdRepository.FindByCampaignId(campaignId).AccessURL;
                    response.Message = Ops.SubscribeUser(accessUrl1, Ops.GetSubscriptionObject(request.Mobile, "news", request.Operator),campaignId);
                    response.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "2":
                    campaignId = int.Parse(ConfigurationManager.AppSettings["jaldatix_JuicyGossip"]);
                    var accessUrl2 = UssdRepository.FindByCampaignId(campaignId).AccessURL;
                    response.Message = Ops.SubscribeUser(accessUrl2, Ops.GetSubscriptionObject(request.Mobile, "hg", request.Operator), campaignId);
                    response.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "3":
                    campaignId = int.Parse(ConfigurationManager.AppSettings["jaldatix_Sports"]);
                    var accessUrl3 = UssdRepository.FindByCampaignId(campaignId).AccessURL;
                    response.Message = Ops.SubscribeUser(accessUrl3, Ops.GetSubscriptionObject(request.Mobile, "sports", request.Operator), campaignId);
                    response.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "4":
                    campaignId = int.Parse(ConfigurationManager.AppSettings["jaldatix_Islam"]);
                    var accessUrl4 = UssdRepository.FindByCampaignId(campaignId).AccessURL;
                    response.Message = Ops.SubscribeUser(accessUrl4, Ops.GetSubscriptionObject(request.Mobile, "islam", request.Operator), campaignId);
                    response.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "5":
                    campaignId = int.Parse(ConfigurationManager.AppSettings["jaldatix_DailyWord"]);
                    var accessUrl5 = UssdRepository.FindByCampaignId(campaignId).AccessURL;
                    response.Message = Ops.SubscribeUser(accessUrl5, Ops.GetSubscriptionObject(request.Mobile, "bb3", request.Operator), campaignId);
                    response.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
            }
            return response;
        }

        private UssdResponse ProcessAdult(UssdRequest request)
        {
            int campaignId;
            var response = new UssdResponse ();
            // Cases 1, 2 and 4 subscribe like ProcessMobiStyle; any message other than "1" to "4"
            // returns an empty response.
            switch (request.Message)
            {
                case "1":
                    campaignId = int.Parse(ConfigurationManager.AppSettings["Jaldatix_AdultChatRoom"]);
                    var accessUrl1 = UssdRepository.FindByCampaignId(campaignId).AccessURL;
                    response.Message = Ops.SubscribeUser(accessUrl1, Ops.GetSubscriptionObject(request.Mobile, "heart", request.Operator), campaignId);
                    response.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "2":
                    campaignId = int.Parse(ConfigurationManager.AppSettings["Jaldatix_LovePoems"]);
                    var accessUrl2 = UssdRepository.FindByCampaignId(campaignId).AccessURL;
                    response.Message = Ops.SubscribeUser(accessUrl2, Ops.GetSubscriptionObject(request.Mobile, "pm", request.Operator), campaignId);
                    response.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "3":
                    // Option 3 does not subscribe. It asks for two names and keeps the menu open
                    // with the UssdResponse type, so the next reply can reach ProcessLoveCalc
                    // through the two-argument ProcessRequest once SecondLevel is stored.
                    response.Message = "Enter your name and your partner's name e.g. Kofi and Ama";
                    response.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    break;
                case "4":
                    campaignId = int.Parse(ConfigurationManager.AppSettings["Jaldatix_Relationship"]);
                    var accessUrl4 = UssdRepository.FindByCampaignId(campaignId).AccessURL;
                    response.Message = Ops.SubscribeUser(accessUrl4, Ops.GetSubscriptionObject(request.Mobile, "honey", request.Operator), campaignId);
                    response.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
            }
            return response;
        }

        private UssdResponse ProcessXcite(UssdRequest request)
        {
            int campaignId;
            var response = new UssdResponse ();
            // Same pattern as the other submenu handlers; a message outside "1" to "3" returns an
            // empty response.
            switch (request.Message)
            {
                case "1":
                    campaignId = int.Parse(ConfigurationManager.AppSettings["jaldatix_HotNewMusic"]);
                    var accessUrl1 = UssdRepository.FindByCampaignId(campaignId).AccessURL;
                    response.Message = Ops.SubscribeUser(accessUrl1, Ops.GetSubscriptionObject(request.Mobile, "song", request.Operator), campaignId);
                    response.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "2":
                    campaignId = int.Parse(ConfigurationManager.AppSettings["jaldatix_VideoTube"]);
                    var accessUrl2 = UssdRepository.FindByCampaignId(campaignId).AccessURL;
                    response.Message = Ops.SubscribeUser(accessUrl2, Ops.GetSubscriptionObject(request.Mobile, "reel", request.Operator), campaignId);
                    response.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "3":
                    campaignId = int.Parse(ConfigurationManager.AppSettings["jaldatix_Screensavers"]);
                    var accessUrl3 = UssdRepository.FindByCampaignId(campaignId).AccessURL;
                    response.Message = Ops.SubscribeUser(accessUrl3, Ops.GetSubscriptionObject(request.Mobile, "view", request.Operator), campaignId);
                    response.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
            }
            return response;
        }
        #endregion
    }
}
