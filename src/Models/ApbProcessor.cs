/*
 * Turns football feed XML into short text messages and sends each one to the subscribers of
 * configured campaigns, with one HTTP GET per subscriber. Each Process method parses its feed and
 * drops items it cannot use: competitions outside Compets, matches not stored, or content already
 * stored for the same id and method. It then hands a list of NewsObject to one or more Bill
 * methods. Events, comments and pictures are only taken for matches that FindMatch returns, so
 * ProcessMatches must have stored a match first. The Bill methods call BillUser per subscriber and
 * store an item through AddContent only after more than ten successful sends.
 */
namespace ObmeTo.Models
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Xml.Linq;

    using log4net;

    /// <summary>
    /// Processes USSD requests
    /// </summary>
    public class ApbProcessor
    {
        #region Fields (3) 

        /// <summary>
        /// Competiton Ids
        /// </summary>
        public IDictionary<int, string> Compets;

        /// <summary>
        /// The log.
        /// </summary>
        private readonly ILog log;

        /// <summary>
        /// The ussd repository.
        /// </summary>
        private readonly IUssdRepository ussdRepository;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Constructor
        /// </summary>
        public ApbProcessor()
        {
            // The repository is created here rather than passed in, so every instance works
            // against the concrete UssdRepository.
            this.ussdRepository = new UssdRepository();
            this.log = LogManager.GetLogger("ApbProcessorLogger");

            // Make sure we are initialized correctly. This is to prevent
            // messed up configuration that may lead to excessively verbose
            // logging, which is somewhat hard to disable.
            if (this.log == null)
            {
                throw new ApplicationException("log4net seems not to be configured correctly.");
            }

           // CompetId - Use this to show compet
            this.Compets = new Dictionary<int, string>
                               {
                                   {1, "English Barclays Premier League"}, {9, "Champions Leauge"}, {10, "Spanish La Liga"}, {8, "Italian Serie A"}, 
                                   {7, "German Bundesliga"}, {15, "French Ligue 1"}, {16, "Dutch Eredivise"}
                               };
        }

        #endregion Constructors 

        #region Methods (20) 

        /// <summary>
        /// Processes the news.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="method">The method.</param>
        public void ProcessNews(String data, string method)
        {
            // XElement.Parse throws on malformed XML, so one bad payload aborts the whole batch
            // before anything is billed.
            var doc = XElement.Parse(data);
            var results = from x in doc.Descendants("newsItem") select x;

            var billList = new List<NewsObject>();
            foreach (var res in results)
            {
                int? team = null;
                // The explicit int cast on an XAttribute throws when the attribute is missing and
                // throws FormatException when the value is not an integer, while the string cast
                // on a missing element just yields null.
                var newsId = (int)res.Attribute("id");
                var desc = (string)res.Element("description");

                var competition = res.Element("competition");
                if (competition != null)
                {
                    //Competition
                    var competId = (int)competition.Attribute("id");
                    // Only the first team element is read. An item without one keeps team null and
                    // is later skipped by club billing. The competition id must be a key of
                    // Compets, such as 1 or 9, or the loop moves on to the next item.
                    var teams = res.Element("team");
                    if (teams != null)
                    {
                        team = (int)teams.Attribute("id");
                    }

                    // Not in our Competition List
                    if (this.Compets.All(x => x.Key != competId))
                    {
                        continue;
                    }

                    // An item is billed only when no content is stored for this news id and
                    // method. AddContent later stores the same pair as ItemId and ItemDesc.
                    var ctn = this.ussdRepository.FindApbContent(newsId, method);

                    if (ctn == null)
                    {
                        // FormatMessage runs here, so the description must be present and hold
                        // text after its first word, or FormatMessage throws and stops the whole
                        // run.
                        var bill = new NewsObject { CompetitionId = competId, NewsId = newsId, TeamId = team, Method = method, NewsItem = FormatMessage(desc) };
                        billList.Add(bill);
                    }
                }
            }

            // The same list goes to three billers in turn, so one item can reach league, gossip
            // and club subscribers. Each biller applies its own success count, so AddContent can
            // be called more than once for one item.
            this.BillEuroLeagues(billList);
            this.BillHotGossipNews(billList);
            this.BillClubNews(billList);
        }

        /// <summary>
        /// Processes the headlines.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="method">The method.</param>
        public void ProcessHeadlines(String data, string method)
        {
            var doc = XElement.Parse(data);
            var results = from x in doc.Descendants("headline") select x;

            var billList = new List<NewsObject>();
            foreach (var res in results)
            {
                var newsId = (int)res.Attribute("id");
                var text = (string)res.Element("text");
                var type = (string)res.Element("type");

                // Headlines with no text element, or whose type is "tweet" in any letter case, are
                // dropped.
                if ((text != null) && !type.Equals("tweet", StringComparison.OrdinalIgnoreCase))
                {
                    var bill = new NewsObject { NewsItem = FormatMessage(text), NewsId = newsId, Method = method };
                    billList.Add(bill);
                }
            }

            // Headlines go only to hot-and-gossip subscribers.
            this.BillHotGossipNews(billList);
        }

        /// <summary>
        /// Processes the matches.
        /// </summary>
        /// <param name="method">The method.</param>
        public void ProcessMatches(string method)
        {
            // Make API Call
            HttpWebResponse res = ApbCall(method);

            // Parse XML
            XElement doc = XElement.Load(res.GetResponseStream());
            // Load has already read the whole stream into memory, so the response can be closed
            // before the matches are walked.
            res.Close();

            // Add Matches
            var results = from x in doc.Descendants("match") select x;
            foreach (var result in results)
            {
                // Each match must carry a competition element with an id attribute; if either is
                // missing, the code throws rather than skipping the match.
                var competId = (int)result.Element("competition").Attribute("id");
                if (this.Compets.All(x => x.Key != competId))
                {
                    continue;
                }
                
                var type = (string)result.Attribute("type");

                // Only upcoming ("future") matches are stored, each once. Events and comments are
                // later accepted only for matches found through FindMatch.
                if (type.Equals("future", StringComparison.OrdinalIgnoreCase))
                {
                    var id = (int)result.Attribute("id");
                    if (this.ussdRepository.FindMatch(id) != null)
                    {
                        continue;
                    }

                    // Each name is the name child of the first homeTeam, awayTeam or venue
                    // descendant; First throws when that element is absent.
                    var homeName = (string)result.Descendants("homeTeam").Select(x => x.Element(XName.Get("name"))).First();
                    var awayName = (string)result.Descendants("awayTeam").Select(x => x.Element(XName.Get("name"))).First();
                    var venue = (string)result.Descendants("venue").Select(x => x.Element(XName.Get("name"))).First();

                    // Kick-off comes from the started attribute and is parsed with the current
                    // culture; DateEntered is local time.
                    string start = (string)result.Attribute("started");
                    
                    var apb = new ApbMatch { DateEntered = DateTime.Now, AwayTeam = awayName, HomeTeam = homeName, KickOff = DateTime.Parse(start), Venue = venue, MatchId = id };
                    this.ussdRepository.AddMatch(apb);
                }
            }
        }

        /// <summary>
        /// Processes the events.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="method">The method.</param>
        public void ProcessEvents(string data, string method)
        {
            var doc = XElement.Parse(data);
            var results = from x in doc.Descendants("event") select x;

            var billList = new List<NewsObject>();
            foreach (var res in results)
            {
                // Get Match
                var match = this.ussdRepository.FindMatch((int)res.Parent.Attribute("matchId"));
                // Events are read as children of an element that carries matchId, matchType and,
                // for goals, the team names and scores. Only events of stored matches whose
                // matchType is "current" are handled.
                if (match != null)
                {
                    var id = (int)res.Parent.Attribute("matchId");
                    var resultType = (string)res.Attribute("eventType");
                    var matchType = (string)res.Parent.Attribute("matchType");

                    if (matchType.Equals("current", StringComparison.OrdinalIgnoreCase))
                    {
                        // Check to see if its a new msg
                        var comment = this.ussdRepository.FindApbContent(id, method);

                        // The stored-content lookup uses the match id, not an event id. Once
                        // content is stored for this match and method, later events of that match
                        // under the same method are not billed.
                        if (comment == null)
                        {
                            string msg = null;
                            // Only "goal" and "booking" produce a message. Any other eventType
                            // leaves msg null and the event is dropped.
                            switch (resultType)
                            {
                                case "goal":
                                    msg = GetGoalMsg(res, res.Parent);
                                    break;
                                case "booking":
                                    msg = GetBookingMsg(res);
                                    break;
                            }

                            if (msg != null)
                            {
                                var bill = new NewsObject { Method = method, NewsId = id, NewsItem = FormatMessage(msg) };
                                billList.Add(bill);
                            }
                        }
                    }
                }
            }

            this.BillLiveEvents(billList);
        }

        /// <summary>
        /// Processes the comments.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="method">The method.</param>
        public void ProcessComments(string data, string method)
        {
            var doc = XElement.Parse(data);
            var results = from x in doc.Descendants("comment") select x;

            var billList = new List<NewsObject>();
            foreach (var res in results)
            {
                // The comment's parent element supplies matchId, while the comment's own id is
                // what gets checked against stored content.
                var matchid = (int)res.Parent.Attribute("matchId");
                var match = this.ussdRepository.FindMatch(matchid);

                // Valid match
                if (match != null)
                {
                    var id = (int)res.Attribute("id");

                    // Check to see if its a new msg
                    var comment = this.ussdRepository.FindApbContent(id, method);

                    if (comment == null)
                    {
                        // The content element must hold text past its first word, since
                        // FormatMessage reads the first character of what remains.
                        var msg = (string)res.Element("content");
                        
                        var bill = new NewsObject { NewsItem = FormatMessage(msg), NewsId = id, Method = method };
                        billList.Add(bill);
                    }
                }
            }

            this.BillLiveEvents(billList);
        }

        /// <summary>
        /// Processes the pictures.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="method">The method.</param>
        public void ProcessPictures(String data, string method)
        {
            // Pictures without a matchId attribute, or of a match not stored, are ignored.
            XElement doc = XElement.Parse(data);
            var results = from x in doc.Descendants("picture") select x;

            var billList = new List<NewsObject>();
            foreach (var res in results)
            {
                if (res.Attribute("matchId") != null)
                {
                    var matchid = (int)res.Attribute("matchId");
                    if (this.ussdRepository.FindMatch(matchid) == null)
                    {
                        continue;
                    }

                    var id = (int)res.Attribute("id");
                    
                    var ctn = this.ussdRepository.FindApbContent(id, method);
                    if (ctn == null)
                    {
                        // The caption is the description under the first media descendant. The URL
                        // is the text of the last file under the last resources element. First and
                        // Last both throw when nothing matches.
                        var caption = (string)res.Descendants("media").Select(x => x.Element("description")).First();
                        var publicUrl = (string)res.Descendants("resources").Select(x => x.Descendants("file").Last()).Last();

                        // The pixMsg template supplies the [text] and [url] placeholders. Shorten
                        // makes a network call for every new picture before any billing starts.
                        string msg = ConfigurationManager.AppSettings["pixMsg"];
                        msg = msg.Replace("[text]", FormatMessage(caption));
                        msg = msg.Replace("[url]", Shorten(publicUrl));

                        var bill = new NewsObject
                                       {
                                           NewsItem = msg,
                                           NewsId = id,
                                           Method = method
                                       };
                        billList.Add(bill);
                    }
                }
            }

            // Pictures go to the same live campaigns as events and comments.
            this.BillLiveEvents(billList);
        }

        /// <summary>
        /// Processes the competition stats.
        /// </summary>
        /// <param name="data">The data.</param>
        public void ProcessCompetitionStats(string data)
        {
        }

        /// <summary>
        /// Bills users
        /// </summary>
        /// <param name="data">News objects</param>
        public void BillClubNews(List<NewsObject> data)
        {
            // Maps a feed team id (key) to a club campaign id (value); only teams listed here have
            // a club campaign.
            var clubs = new Dictionary<int, int>
                                {
                                    {170, 1606}, // Arsenal
                                    {166, 1607}, // Aston Villa
                                    {20, 1608}, // Blackburn
                                    {9, 1609}, // Bolton 
                                    {19, 1610}, // Chelsea
                                    {17, 1611}, // Everton
                                    {168, 1612}, // Fulham
                                    {169, 1613}, // Liverpool
                                    {215, 1614}, // Manchester city
                                    {244, 1615}, // Manchester utd
                                    {4, 1616}, // Newcastle
                                    {255, 1617}, // Portsmouth
                                    {18, 1618}, // Stoke
                                    {1, 1619}, // Sunderland
                                    {165, 1620}, // Tottenham
                                    {25, 1621}, // West ham
                                    {263, 1622}, // West Brom 
                                    {212, 1623} // Wigan
                                };

            foreach (NewsObject item in data)
            {
                // Find content with particular clubId
                if (item.TeamId.HasValue)
                {
                    // For a team not in the map, SingleOrDefault returns the default pair, so
                    // keyCamp is 0 and campaign 0 is queried. A mapped team, for example 170,
                    // gives 1606.
                    int keyCamp = clubs.SingleOrDefault(x => x.Key == item.TeamId).Value;

                    IQueryable<MTBillingAccount> users = this.ussdRepository.FindUsersByCampaign(keyCamp);

                    int totalCount = 0;
                    foreach (MTBillingAccount user in users)
                    {
                        // Bill Users
                        var obj = new OutboundObject
                        {
                            ClientId = keyCamp.ToString(CultureInfo.InvariantCulture),
                            Message = item.NewsItem,
                            NetworkId = user.NetworkID,
                            PhoneNumber = user.PhoneNumber,
                            SenderId = this.ussdRepository.FindCampaign(keyCamp).SenderID
                        };

                        // Only successful sends are counted. The item is stored only when more
                        // than ten succeed: 11 of 50 stores it, 10 of 10 does not. A campaign with
                        // ten or fewer subscribers therefore never stores an item.
                        if (this.BillUser(obj))
                        {
                            totalCount = totalCount + 1;
                        }
                    }

                    // Billing succesfull
                    if (totalCount > 10)
                    {
                        // Save Bullet news to DB
                        this.ussdRepository.AddContent(new ApbContent { Data = item.NewsItem, DateEntered = DateTime.Now, ItemDesc = item.Method, ItemId = item.NewsId });
                    }
                }
            }
        }

        /// <summary>
        /// Bills users
        /// </summary>
        /// <param name="data">News objects</param>
        public void BillEuroLeagues(List<NewsObject> data)
        {
            // Get users who subscribed to an EuroLeague
            var euroLeagues = new List<int> { int.Parse(ConfigurationManager.AppSettings["epl"]),
                                                int.Parse(ConfigurationManager.AppSettings["champsLeague"]),
                                                int.Parse(ConfigurationManager.AppSettings["champsLeague"]),
                                                int.Parse(ConfigurationManager.AppSettings["laLiga"]),
                                                int.Parse(ConfigurationManager.AppSettings["serieA"]),
                                                int.Parse(ConfigurationManager.AppSettings["bundesliga"]),
                                                int.Parse(ConfigurationManager.AppSettings["ligueOne"]),
                                                int.Parse(ConfigurationManager.AppSettings["eredivise"])
                                              };
            
            // Every item is sent to the subscribers of every listed league campaign, whatever its
            // CompetitionId. A missing or non-numeric setting makes int.Parse throw before
            // anything is sent.
            foreach (var euroLeague in euroLeagues)
            {
                var users = this.ussdRepository.FindUsersByCampaign(euroLeague);

                foreach (var item in data)
                {
                    // The count resets for each item within each campaign. The more-than-ten rule
                    // is therefore applied per campaign, and a single item can be stored once for
                    // each campaign that passes it.
                    int totalCount = 0;
                    foreach (var user in users)
                    {
                        // Bill Users
                        var obj = new OutboundObject
                        {
                            ClientId = euroLeague.ToString(CultureInfo.InvariantCulture),
                            Message = item.NewsItem,
                            NetworkId = user.NetworkID,
                            PhoneNumber = user.PhoneNumber,
                            SenderId = this.ussdRepository.FindCampaign(euroLeague).SenderID
                        };

                        if (this.BillUser(obj))
                        {
                            totalCount = totalCount + 1;
                        }
                    }

                    // Billing succesfull
                    if (totalCount > 10)
                    {
                        // Save Bullet news to DB
                        this.ussdRepository.AddContent(new ApbContent { Data = item.NewsItem, DateEntered = DateTime.Now, ItemDesc = item.Method, ItemId = item.NewsId });
                    }
                }
            }
        }

        /// <summary>
        /// Bills live events
        /// </summary>
        /// <param name="data">News objects</param>
        public void BillLiveEvents(List<NewsObject> data)
        {
            // The campaign ids are read from appSettings on every call; a missing or non-numeric
            // key throws before any send.
            var campaigns = new List<int> { int.Parse(ConfigurationManager.AppSettings["eplLive"]),
                                                int.Parse(ConfigurationManager.AppSettings["champsLeagueLive"]),
                                                int.Parse(ConfigurationManager.AppSettings["champsLeagueLive"]),
                                                int.Parse(ConfigurationManager.AppSettings["laLigaLive"]),
                                                int.Parse(ConfigurationManager.AppSettings["serieALive"]),
                                                int.Parse(ConfigurationManager.AppSettings["bundesligaLive"]),
                                                int.Parse(ConfigurationManager.AppSettings["ligueOneLive"]),
                                                int.Parse(ConfigurationManager.AppSettings["erediviseLive"]),
                                                int.Parse(ConfigurationManager.AppSettings["otherLive"])
                                              };
            
            // Each item in the list is offered to the subscribers of each campaign, with
            // FindCampaign queried again for every subscriber to fill SenderId.
            foreach (var campaign in campaigns)
            {
                // Get users who subscribed to the live campaign
                var users = this.ussdRepository.FindUsersByCampaign(campaign);

                foreach (var item in data)
                {
                    int totalCount = 0;
                    foreach (var user in users)
                    {
                        // Bill Users
                        var obj = new OutboundObject
                        {
                            ClientId = campaign.ToString(CultureInfo.InvariantCulture),
                            Message = item.NewsItem,
                            NetworkId = user.NetworkID,
                            PhoneNumber = user.PhoneNumber,
                            SenderId = this.ussdRepository.FindCampaign(campaign).SenderID
                        };

                        if (this.BillUser(obj))
                        {
                            totalCount = totalCount + 1;
                        }
                    }

                    // Billing succesfull
                    if (totalCount > 10)
                    {
                        // Save Bullet news to DB
                        this.ussdRepository.AddContent(new ApbContent { Data = item.NewsItem, DateEntered = DateTime.Now, ItemDesc = item.Method, ItemId = item.NewsId });
                    }
                }
            }
        }

        /// <summary>
        /// Bills hot and gossip news
        /// </summary>
        /// <param name="data">News objects</param>
        public void BillHotGossipNews(List<NewsObject> data)
        {
            // Bill all users subscribed to Hot and Gossip news
            string campaign = ConfigurationManager.AppSettings["HotNewsAndGossip"];

            // Get all users
            var users = this.ussdRepository.FindUsersByCampaign(int.Parse(campaign));

            // The raw setting string serves as ClientId, while its parsed value is used for the
            // repository lookups.
            foreach (var item in data)
            {
                int totalCount = 0;
                foreach (var user in users)
                {
                    // Bill Users
                    var obj = new OutboundObject
                    {
                        ClientId = campaign,
                        Message = item.NewsItem,
                        NetworkId = user.NetworkID,
                        PhoneNumber = user.PhoneNumber,
                        SenderId = this.ussdRepository.FindCampaign(int.Parse(campaign)).SenderID
                    };

                    if (this.BillUser(obj))
                    {
                        totalCount = totalCount + 1;
                    }
                }

                // Billing succesfull
                if (totalCount > 10)
                {
                    // Save Bullet news to DB
                    this.ussdRepository.AddContent(new ApbContent { Data = item.NewsItem, DateEntered = DateTime.Now, ItemDesc = item.Method, ItemId = item.NewsId });
                }
            }
        }

        /// <summary>
        /// Bills the user.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool BillUser(OutboundObject obj)
        {
            // The network settings are reloaded and keyed by NetworkID on every call, which means
            // once per subscriber. ToDictionary throws ArgumentException if two settings share a
            // NetworkID.
            Dictionary<int, string> settings = this.ussdRepository.GetNetworkSettings().ToDictionary(x => x.NetworkID, x => x.BillingURL);

            bool successful = false;
            string urlString;
            // A network with no entry, or with an empty BillingURL, leaves urlString null or
            // empty. No request is made and false is returned.
            settings.TryGetValue(obj.NetworkId, out urlString);

            if (!string.IsNullOrEmpty(urlString))
            {
                // Each value is URL-encoded before it replaces its @@from@@, @@to@@, @@text@@ or
                // @@id@@ placeholder. A placeholder missing from the template simply leaves that
                // value out.
                string phone = HttpUtility.UrlEncode(obj.PhoneNumber);
                string msg = HttpUtility.UrlEncode(obj.Message);
                string sender = HttpUtility.UrlEncode(obj.SenderId);
                string clientId = HttpUtility.UrlEncode(obj.ClientId);
                
                urlString = urlString.Replace("@@from@@", sender);
                urlString = urlString.Replace("@@to@@", phone);
                urlString = urlString.Replace("@@text@@", msg);
                urlString = urlString.Replace("@@id@@", clientId);

                try
                {
                    var req = new WebClient();
                    // Any response that raises no WebException counts as success, and the body is
                    // not inspected. Exceptions other than WebException are not caught; they
                    // propagate and stop the calling billing loop.
                    req.DownloadData(urlString);

                    successful = true;
                }
                catch (WebException e)
                {
                    string responseText = e.Message;
                    if (e.Response != null)
                    {
                        using (var reader = new StreamReader(e.Response.GetResponseStream()))
                        {
                            responseText = reader.ReadToEnd();
                        }
                    }

                    // The full request URL and the server's response body, or the exception
                    // message when there is no response, are raised to Elmah. The method then
                    // returns false.
                    Elmah.ErrorSignal.FromCurrentContext().Raise(new Exception(string.Format("GET: <{0}> - Response: <{1}>", urlString, responseText)));
                }
            }

            return successful;
        }

        /// <summary>
        /// Formats the message.
        /// Strips CITY or StadiumName from the message
        /// and limit it to 160 chars
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string FormatMessage(string message)
        {
            // Remove CITY or STADIUMNAME
            message = Regex.Replace(message, @"^(\w+)", " ");
            // The anchored regex replaces the leading run of word characters with a space. For
            // example, "MADRID the coach said" becomes "  the coach said", Trim gives "the coach
            // said", and the next step makes it "The coach said". Text starting with a non-word
            // character, such as "- text", is left unchanged by the regex.
            message = message.Trim();

            // Capitalize first char
            message = char.ToUpper(message[0]) + message.Substring(1);

            // 160 char limit
            // Only messages over 160 characters, one standard SMS segment, are cut and get the "
            // ..." suffix, to 160 characters with it.
            if (message.Length > 160)
            {
                // A 200-character message keeps 156 characters plus " ...", giving exactly 160; a
                // 161-character one is cut the same way. Empty text after trimming makes the
                // capitalizing step throw IndexOutOfRangeException.
                message = message.Substring(0, 156);
                message = message + " ...";
            }

            return message.Trim();
        }

        /// <summary>
        /// Shortens a Url through the shortener at the ShortenUrl setting
        /// </summary>
        /// <param name="url">
        /// URL to shorten
        /// </param>
        /// <returns>
        /// string containing shortend URL
        /// </returns>
        public static string Shorten(string url)
        {
            string Api = ConfigurationManager.AppSettings["ShortenUrl"];

            // The JSON body carries the long URL in a longUrl field and is posted to the endpoint
            // named by the ShortenUrl setting.
            var request = "{\"longUrl\": \"" + url + "\"}";
            string shortenedUrl = url;

            var req = (HttpWebRequest)WebRequest.Create(Api);
            try
            {
                // Expect100Continue is turned off so the body is sent at once, without waiting for
                // a 100-Continue reply.
                req.ServicePoint.Expect100Continue = false;
                req.Method = "POST";
                // ContentLength is the character count, which matches the byte count written below
                // because ASCII encoding gives one byte per character.
                req.ContentLength = request.Length;
                req.ContentType = "application/json";
                req.Headers.Add("Cache-Control", "no-cache");

                using (var stream = req.GetRequestStream())
                {
                    var byteContent = Encoding.ASCII.GetBytes(request);
                    stream.Write(byteContent, 0, byteContent.Length);
                }

                using (var response = (HttpWebResponse)req.GetResponse())
                {
                    using (var stream = response.GetResponseStream())
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            string result = reader.ReadToEnd();
                            // The shortened address is taken from the response's "id" field by
                            // regex, allowing an optional space after the colon.
                            shortenedUrl = Regex.Match(result, "\"id\": ?\"(?<id>.+)\"").Groups["id"].Value;
                            
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            
            // If anything throws, including an error status from GetResponse, the original URL is
            // returned because the catch block is empty.
            return shortenedUrl;
        }

        /// <summary>
        /// Extracts data from XML
        /// </summary>
        /// <param name="data">XML Node</param>
        /// <returns>Formatted message</returns>
        public static string GetSubstitutionMsg(XElement data)
        {
            // A missing element gives null, and Replace with a null value removes that placeholder
            // from the template.
            var firstPlayer = (string)data.Element("firstPlayer");
            var secondPlayer = (string)data.Element("secondPlayer");
            var reason = (string)data.Element("reason");
            // The team name is the name child of the first team descendant; First throws when
            // there is none.
            var team = (string)data.Descendants("team").Select(x => x.Element("name")).First();

            // The subMsg template fills [type] from the reason element, which is a different
            // mapping from the booking template.
            string msg = ConfigurationManager.AppSettings["subMsg"];
            msg = msg.Replace("[type]", reason);
            msg = msg.Replace("[firstPlayer]", firstPlayer);
            msg = msg.Replace("[secondPlayer]", secondPlayer);
            msg = msg.Replace("[team]", team);

            return msg;
        }

        /// <summary>
        /// The get booking msg.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetBookingMsg(XElement data)
        {
            var firstPlayer = (string)data.Element("firstPlayer");
            var reason = (string)data.Element("reason");
            var team = (string)data.Descendants("team").Select(x => x.Element("name")).First();
            var type = (string)data.Element("type");

            // The bookingMsg template takes reason, player, card type and team name; a missing
            // setting leaves msg null and Replace throws.
            string msg = ConfigurationManager.AppSettings["bookingMsg"];
            msg = msg.Replace("[reason]", reason);
            msg = msg.Replace("[firstPlayer]", firstPlayer);
            msg = msg.Replace("[type]", type);
            msg = msg.Replace("[team]", team);

            return msg;
        }

        /// <summary>
        /// The get goal msg.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetGoalMsg(XElement data, XElement parentNode)
        {
            var player = (string)data.Element("firstPlayer");
            var team = (string)data.Descendants("team").Select(x => x.Element("name")).First();
            // The team names and scores come from attributes of the parent match element as plain
            // strings, so the score reflects whatever the feed reports at that moment.
            var homeTeamName = (string)parentNode.Attribute("homeTeamName");
            var homeTeamScore = (string)parentNode.Attribute("homeTeamScore");
            var awayTeamName = (string)parentNode.Attribute("awayTeamName");
            var awayTeamScore = (string)parentNode.Attribute("awayTeamScore");

            string msg = ConfigurationManager.AppSettings["goalMsg"];
            msg = msg.Replace("[player]", player);
            msg = msg.Replace("[team]", team);
            msg = msg.Replace("[homeTeamName]", homeTeamName);
            msg = msg.Replace("[homeTeamScore]", homeTeamScore);
            msg = msg.Replace("[awayTeamName]", awayTeamName);
            msg = msg.Replace("[awayTeamScore]", awayTeamScore);

            return msg;
        }

        /// <summary>
        /// The get pix msg.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <returns>Formatted message.</returns>
        public static string GetPixMsg(XElement data, XElement parentNode)
        {
            var player = (string)data.Element("firstPlayer");
            var team = (string)data.Descendants("team").Select(x => x.Element("name")).First();

            // Fills pixMsg's [text] with the player and [url] with the team name.
            string msg = ConfigurationManager.AppSettings["pixMsg"];
            msg = msg.Replace("[text]", player);
            msg = msg.Replace("[url]", team);

            return msg;
        }

        /// <summary>
        /// The apb call.
        /// </summary>
        /// <param name="method">
        /// The method.
        /// </param>
        /// <returns>
        /// The <see cref="HttpWebResponse"/>.
        /// </returns>
        public static HttpWebResponse ApbCall(string method)
        {
            string apiKey = ConfigurationManager.AppSettings["ApbKey"];
            string sec = ConfigurationManager.AppSettings["ApbSecret"];

            var url = ConfigurationManager.AppSettings["ApbUrl"];
            // The signature input is the query with the secret as tbsec. Its MD5, in lower-case
            // hex, then replaces the secret in the URL that is actually sent.
            var pathStr = string.Format("api_key={0}&method={1}&tbsec={2}", apiKey, method, sec);

            // Create Sig
            string md5Sig;

            using (MD5 md5Hash = MD5.Create())
            {
                md5Sig = GetMd5Hash(md5Hash, pathStr.Trim());
            }

            url = string.Format("{0}?api_key={1}&method={2}&tbsec={3}", url, apiKey, method, md5Sig.ToLower());

            var apbCall = (HttpWebRequest)WebRequest.Create(url);
            // GetResponse throws WebException on an error status; the caller owns the returned
            // response and must close it.
            return (HttpWebResponse)apbCall.GetResponse();
        }

        /// <summary>
        /// The get md 5 hash.
        /// </summary>
        /// <param name="md5Hash">
        /// The md 5 hash.
        /// </param>
        /// <param name="input">
        /// The input.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetMd5Hash(MD5 md5Hash, string input)
        {
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            var sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "X2" gives two upper-case hex digits per byte, so MD5's 16 bytes become 32
                // characters; ApbCall lower-cases them.
                sBuilder.Append(data[i].ToString("X2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        #endregion Methods 
    }
}
