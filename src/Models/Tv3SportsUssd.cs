/*
 * Offers four alert services on a single screen and subscribes the caller as soon as one is
 * picked, so there is no second level. Each choice parses its campaign id from an app setting,
 * looks the campaign up for its AccessURL and passes it, with a tagged subscription object and the
 * id, to Operations.SubscribeUser.
 */
using System;
using System.Configuration;
using System.Web;

namespace ObmeTo.Models
{
    /// <summary>
    /// Football alert menu for a single branded service. It uses the same subscribe pattern as
    /// SportsUssd, but its campaign ids come from the jaldatix_* settings.
    /// </summary>
    public class Tv3SportsUssd
    {
        /// <summary>
        /// Public and assignable, so code holding the instance can replace the repository the
        /// constructor sets.
        /// </summary>
        public IUssdRepository UssdRepository;
        public readonly Operations Ops = new Operations();

        public Tv3SportsUssd()
        {
            UssdRepository = new UssdRepository();
        }

        #region --Processes--

        //First User Interface
        public string GetTopMenu()
        {
            string topMenu = "Welcome to JALDATIX Football Alerts. Please select a service to continue:" + Environment.NewLine +
                             "1. {0}" + Environment.NewLine + "2. {1}" + Environment.NewLine +
                             "3. {2}" + Environment.NewLine +
                             "4. {3}";
            // The four labels fill slots {0} to {3} in order, and their positions are the replies
            // ProcessRequest accepts.
            return string.Format(topMenu, "English League", "UEFA Champions League", "All Sports", "Breaking News");
        }
        #endregion
        #region --First Processor--
        /// <summary>
        /// Replies 1 to 4 subscribe and close with the UssdRelease type; any other reply returns
        /// the response as created, with nothing set here.
        /// </summary>
        public UssdResponse ProcessRequest(UssdRequest request)
        {
            var ussdResponse = new UssdResponse();
            switch (request.Message)
            {
                case "1":
                    // A missing or non-numeric setting makes int.Parse throw before any lookup;
                    // key is declared once here because all cases share the switch scope.
                    int key = int.Parse(ConfigurationManager.AppSettings["jaldatix_EPL"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "epl", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "2":
                    key = int.Parse(ConfigurationManager.AppSettings["jaldatix_ChampsLge"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "uefa", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "3":
                    key = int.Parse(ConfigurationManager.AppSettings["jaldatix_AllSports"]);
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "sports", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
                case "4":
                    key = int.Parse(ConfigurationManager.AppSettings["jaldatix_OtherNews"]);
                    // The "Breaking News" item reads the jaldatix_OtherNews setting and is tagged
                    // "news".
                    ussdResponse.Message = Ops.SubscribeUser(UssdRepository.FindByCampaignId(key).AccessURL,
                                Ops.GetSubscriptionObject(request.Mobile, "news", request.Operator),
                                key);
                    ussdResponse.Type = ConfigurationManager.AppSettings["UssdRelease"];
                    break;
               

            }

            return ussdResponse;
        }
        #endregion
    }
}
