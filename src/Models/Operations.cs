using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using ServiceStack;

namespace ObmeTo.Models
{
    /// <summary>
    /// The main menu of AppHandler (sports alerts, horoscope, Huk-Up), the Huk-Up steps that the
    /// handlers share, and the subscription of a caller to a campaign. Each ProcessRequest overload
    /// handles one level, chosen by how many stored levels the caller passes in.
    /// </summary>
    public class Operations
    {
        public IUssdRepository UssdRepository;

        public Operations()
        {
            UssdRepository = new UssdRepository();
        }

        #region Subscriptions

        public SubscriptionModel GetSubscriptionObject(string mobile, string keyword, string smsc)
        {
            return new SubscriptionModel { Phone = mobile, Text = keyword, Smsc = smsc };
        }

        /// <summary>
        /// Posts the model as JSON to the campaign's access URL, records the caller's footprint and
        /// returns the platform's reply, which the menus show the caller.
        /// </summary>
        public string SubscribeUser(string accessUrl, SubscriptionModel model, int campaignId)
        {
            string reply;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                reply = client.UploadString(accessUrl, model.ToJson());
            }

            UssdRepository.NewFootPrint(new UssdFootprint { Mobile = model.Phone, CampaignId = campaignId, EntryDate = DateTime.Now });
            UssdRepository.Save();
            return reply;
        }

        /// <summary>
        /// The campaign id of a dialled code such as *714*12#: the number before the final #.
        /// </summary>
        public static string RegexUtil(string code)
        {
            return Regex.Match(code, @"\*(\d+)#$").Groups[1].Value;
        }

        /// <summary>
        /// Subscribes the caller to the campaign of a dialled code, with its name as keyword.
        /// </summary>
        public UssdResponse QuickSubscribe(UssdRequest request, int campaignId)
        {
            var service = UssdRepository.FindByCampaignId(campaignId);
            var response = new UssdResponse();
            response.Message = SubscribeUser(service.AccessURL, GetSubscriptionObject(request.Mobile, service.CampaignName, request.Operator), campaignId);
            response.Type = ConfigurationManager.AppSettings["UssdRelease"];
            return response;
        }

        #endregion

        #region Menus

        public static string GetTopMenu()
        {
            return string.Format("Welcome. Select a number to continue" + Environment.NewLine +
                                 "1. {0}" + Environment.NewLine +
                                 "2. {1}" + Environment.NewLine +
                                 "3. {2}",
                "Sports Alerts", "Horoscope", "Chat and Dating");
        }

        public string GetDobMenu()
        {
            return "Enter your date of birth, day first (eg: 25/03/1990)";
        }

        /// <summary>
        /// The menu behind a top-menu choice; "0" is the top menu itself.
        /// </summary>
        private UssdResponse GetMenu(string choice)
        {
            var response = new UssdResponse();
            switch (choice)
            {
                case "0":
                    response.Message = GetTopMenu();
                    break;
                case "1":
                    response.Message = new SportsUssd().GetTopMenu();
                    break;
                case "2":
                    response.Message = GetDobMenu();
                    break;
                case "3":
                    response.Message = "Chat and Dating" + Environment.NewLine + "1. Huk-Up" + Environment.NewLine + "0. Go back";
                    break;
                default:
                    return response;
            }
            response.Type = ConfigurationManager.AppSettings["UssdResponse"];
            return response;
        }

        /// <summary>
        /// Reads the date of birth day first and subscribes the caller to that sign's campaign.
        /// </summary>
        public UssdResponse ProcessHoroscope(UssdRequest request)
        {
            var horoscope = UssdRepository.FindHoroscope(DateTime.Parse(request.Message));
            var accessUrl = UssdRepository.FindByCampaignId(horoscope.CampaignID).AccessURL;
            var response = new UssdResponse();
            response.Message = SubscribeUser(accessUrl, GetSubscriptionObject(request.Mobile, horoscope.ZodiacSign, request.Operator), horoscope.CampaignID);
            response.Type = ConfigurationManager.AppSettings["UssdRelease"];
            return response;
        }

        #endregion

        #region Process Ussd Requests

        public UssdResponse ProcessRequest(UssdRequest request)
        {
            return GetMenu(request.Message);
        }

        public UssdResponse ProcessRequest(string firstLevel, UssdRequest request)
        {
            if (request.Message == "0")
                return GetMenu(firstLevel);

            var response = new UssdResponse();
            switch (firstLevel)
            {
                case "1":
                    return new SportsUssd().ProcessRequest(request);
                case "2":
                    return ProcessHoroscope(request);
                case "3":
                    if (request.Message == "1")
                    {
                        response.Message = new HukUpUssd().HukupOne();
                        response.Type = ConfigurationManager.AppSettings["UssdResponse"];
                    }
                    break;
            }
            return response;
        }

        public UssdResponse ProcessRequest(string firstLevel, string secondLevel, string message, UssdRequest request)
        {
            if (message == "0")
                return GetMenu(firstLevel);

            if (firstLevel == "1")
                return new SportsUssd().ProcessRequest(secondLevel, request);

            var response = new UssdResponse();
            if (firstLevel == "3" && secondLevel == "1")
            {
                switch (message)
                {
                    case "1":
                        response.Message = HukupTwo();
                        break;
                    case "2":
                        response.Message = HukUpSinglesOne();
                        break;
                    default:
                        return response;
                }
                response.Type = ConfigurationManager.AppSettings["UssdResponse"];
            }
            return response;
        }

        /// <summary>
        /// The gender reply of Huk-Up, or a choice on the second team page.
        /// </summary>
        public UssdResponse ProcessRequest(string firstLevel, string secondLevel, string thirdLevel, string message, UssdRequest request)
        {
            if (firstLevel == "1")
                return new SportsUssd().ProcessRequest(secondLevel, thirdLevel, request);

            var response = new UssdResponse();
            if (firstLevel == "3" && secondLevel == "1")
            {
                response.Message = thirdLevel == "1" ? HukUpThree() : HukUpSinglesTwo();
                response.Type = ConfigurationManager.AppSettings["UssdResponse"];
            }
            return response;
        }

        /// <summary>
        /// The age reply of Huk-Up.
        /// </summary>
        public UssdResponse ProcessRequest(string firstLevel, string secondLevel, string thirdLevel, string fourthLevel, string message, UssdRequest request)
        {
            var response = new UssdResponse();
            if (firstLevel == "3" && secondLevel == "1")
            {
                response.Message = thirdLevel == "1" ? HukUpFour() : HukUpSinglesThree();
                response.Type = ConfigurationManager.AppSettings["UssdResponse"];
            }
            return response;
        }

        /// <summary>
        /// AppHandler's sixth and seventh levels of Huk-Up: the location reply (sixthLevel still
        /// empty) gives the description menu, the description reply finishes or, with "5", gives
        /// the More page. NewMelleTia (firstLevel "2") calls it after the More page to finish.
        /// </summary>
        public UssdResponse ProcessRequest(string firstLevel, string secondLevel, string thirdLevel, string fourthLevel, string fifthLevel,
            string message, string sixthLevel, string seventhLevel, UssdRequest request, UssdSession session)
        {
            if (firstLevel == "2")
                return secondLevel == "1" ? ProcessHukup(session.UserSession, request) : ProcessHukupSingles(session.UserSession, request);

            var response = new UssdResponse();
            if (firstLevel != "3" || secondLevel != "1")
                return response;

            if (string.IsNullOrEmpty(sixthLevel))
                response.Message = HukUpDescription(session.UserSession, thirdLevel == "2");
            else if (message == "5")
                response.Message = HukUpMore(session.UserSession);
            else
                return thirdLevel == "2" ? ProcessHukupSingles(session.UserSession, request) : ProcessHukup(session.UserSession, request);

            response.Type = ConfigurationManager.AppSettings["UssdResponse"];
            return response;
        }

        #endregion

        #region Huk-Up

        public string HukupTwo()
        {
            return new HukUpUssd().HukupReg();
        }

        public string HukUpThree()
        {
            return new HukUpUssd().ProcessHukupReg("1").Message;
        }

        public string HukUpFour()
        {
            return new HukUpUssd().HukUpLoc();
        }

        public string HukUpFive(string gender)
        {
            return gender == "Man" ? new HukUpUssd().HukupRegMaleDesc() : new HukUpUssd().HukupRegFemaleDesc();
        }

        public string HukUpSinglesOne()
        {
            return "Who are you looking for?" + Environment.NewLine + "1. A guy" + Environment.NewLine + "2. A lady";
        }

        public string HukUpSinglesTwo()
        {
            return "Which age range? Press 0 to go back." + Environment.NewLine + "1. 18-25" + Environment.NewLine + "2. 26-35" +
                   Environment.NewLine + "3. 36-45" + Environment.NewLine + "4. 46 and above";
        }

        public string HukUpSinglesThree()
        {
            return new HukUpUssd().HukUpLoc().Replace("Where do you live?", "Where should they live?");
        }

        public string HukUpSinglesMaleDescription()
        {
            return new HukUpUssd().HukupRegMaleDesc().Replace("describes you", "describes him");
        }

        public string HukUpSinglesFemaleDescription()
        {
            return new HukUpUssd().HukupRegFemaleDesc().Replace("describes you", "describes her");
        }

        /// <summary>
        /// The description menu for the gender stored on the caller's entry, with "5. More".
        /// </summary>
        public string HukUpDescription(string userSession, bool singles)
        {
            var gender = UssdRepository.FindUssdEntry(userSession).EntryOne;
            if (!singles)
                return HukUpFive(gender);
            return gender == "Man" ? HukUpSinglesMaleDescription() : HukUpSinglesFemaleDescription();
        }

        /// <summary>
        /// The More page of descriptions (6 to 10) for the gender stored on the caller's entry.
        /// </summary>
        public string HukUpMore(string userSession)
        {
            var gender = UssdRepository.FindUssdEntry(userSession).EntryOne;
            return gender == "Man" ? new HukUpUssd().HukupRegMaleDescMore() : new HukUpUssd().HukupRegFemaleDescMore();
        }

        /// <summary>
        /// The age range of a HukUpSinglesTwo choice; null for a number with no item.
        /// </summary>
        public static string GetAge(int key)
        {
            var ages = new[] { "18-25", "26-35", "36-45", "46 and above" };
            return key >= 1 && key <= ages.Length ? ages[key - 1] : null;
        }

        /// <summary>
        /// The region of a location choice, numbered as HukUpLoc numbers them; null for a number
        /// with no item.
        /// </summary>
        public static string GetLocation(int key)
        {
            var regions = new[] { "Accra", "Tema", "Ashanti", "Western", "Eastern", "Brong-Ahafo", "Volta", "Central", "Northern", "Upper East", "Upper West" };
            return key >= 1 && key <= regions.Length ? regions[key - 1] : null;
        }

        /// <summary>
        /// The number of a menu reply; 0, which no item has, for a reply that is not a number.
        /// </summary>
        public static int ParseChoice(string message)
        {
            int choice;
            return int.TryParse(message, out choice) ? choice : 0;
        }

        /// <summary>
        /// The caller's own profile is complete: subscribes it to the campaign held on the entry.
        /// </summary>
        public UssdResponse ProcessHukup(string userSession, UssdRequest request)
        {
            return SubscribeEntry(userSession, request, "reg");
        }

        /// <summary>
        /// The caller's search is complete: subscribes it to the campaign held on the entry.
        /// </summary>
        public UssdResponse ProcessHukupSingles(string userSession, UssdRequest request)
        {
            return SubscribeEntry(userSession, request, "find");
        }

        /// <summary>
        /// The keyword is the campaign's name, the action and the answers on the entry.
        /// </summary>
        private UssdResponse SubscribeEntry(string userSession, UssdRequest request, string action)
        {
            var entry = UssdRepository.FindUssdEntry(userSession);
            var service = UssdRepository.FindByCampaignId(entry.CampaignId);
            var keyword = string.Join(" ", new[] { service.CampaignName, action, entry.EntryOne, entry.EntryTwo, entry.EntryThree, entry.EntryFour, entry.EntryFive }
                .Where(x => !string.IsNullOrEmpty(x)));

            var response = new UssdResponse();
            response.Message = SubscribeUser(service.AccessURL, GetSubscriptionObject(request.Mobile, keyword, request.Operator), entry.CampaignId);
            response.Type = ConfigurationManager.AppSettings["UssdRelease"];
            return response;
        }

        #endregion
    }
}
