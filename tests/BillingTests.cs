/*
 * Posts feed documents to BillingHandler with Site.Bill and checks three results. These are the
 * texts the SMS gateway service logged in its sms record file, the rows written to ApbMatches and
 * ApbContent, and the lines in the site log. BillAccepted switches the gateway to accept for a
 * single call, so any other call bills against a gateway answering unpaid. The event, comment and
 * picture tests bill getMatches first so that matches 9001 and 9002 are stored, and items for
 * match 1234, which is never stored, are expected to send nothing.
 */
using System.Linq;
using Xunit;

namespace ObmeTo.Tests
{
    [Collection("site")]
    public class BillingTests
    {
        /// <summary>
        /// The texts that the SMS gateway received with the text, as "campaign status" counts.
        /// </summary>
        private static string[] Sent(string text)
        {
            // Fields 3 and 4 of each record are joined and counted: eleven records of "4200" and
            // "accepted" give "4200 accepted x11". Sorting makes the result independent of the
            // order of sending.
            return Site.Records("sms").Where(f => f[2] == text).GroupBy(f => f[3] + " " + f[4])
                .Select(g => g.Key + " x" + g.Count()).OrderBy(x => x).ToArray();
        }

        /// <summary>
        /// Bills with the SMS gateway stand-in set to accept, and sets it back to unpaid.
        /// </summary>
        private static void BillAccepted(string method, string document)
        {
            // The finally block puts the gateway back to unpaid even when Bill throws, so a failed
            // test cannot leave later tests billing as accepted.
            Site.Gateway("accept");
            try
            {
                Site.Bill(method, document);
            }
            finally
            {
                Site.Gateway("unpaid");
            }
        }

        private static string[] Content(int itemId, string method)
        {
            // ItemDesc holds the feed method name, so the same id under two feeds never mixes.
            return Site.Rows("SELECT Data FROM ApbContent WHERE ItemId = @p0 AND ItemDesc = @p1", itemId, method).Select(r => (string)r["Data"]).ToArray();
        }

        [Fact]
        public void GetMatchesStoresTheComingMatchesOnce()
        {
            // The posted body is empty, so the matches stored come from somewhere other than the
            // document. A second identical call must still leave exactly two rows.
            Assert.Equal("OK: 200", Site.Bill("getMatches", ""));
            Site.Bill("getMatches", "");

            var matches = Site.Rows("SELECT MatchId, HomeTeam, AwayTeam, Venue FROM ApbMatches ORDER BY MatchId")
                .Select(r => string.Join("|", r.Values)).ToArray();
            Assert.Equal(new[] { "9001|Arsenal|Chelsea|Emirates Stadium", "9002|Barcelona|Valencia|Camp Nou" }, matches);
        }

        [Fact]
        public void GetNewsBillsLeagueGossipAndClubSubscribers()
        {
            // The leading upper-case place word is dropped and the next letter is capitalised, so
            // "LONDON arsenal sign..." is sent as "Arsenal sign...". Competition 99 is expected to
            // send nothing.
            BillAccepted("getNews", "<news><newsItem id=\"101\"><description>LONDON arsenal sign a new striker</description><competition id=\"1\" /><team id=\"170\" /></newsItem>" +
                                     "<newsItem id=\"102\"><description>GLASGOW Not our league</description><competition id=\"99\" /></newsItem></news>");

            Assert.Equal(new[] { "1606 accepted x11", "4001 accepted x11", "4200 accepted x11" }, Sent("Arsenal sign a new striker"));
            Assert.Empty(Sent("Not our league"));
            // Distinct lets item 101 have more than one stored row, as long as every row holds the
            // same text.
            Assert.Equal(new[] { "Arsenal sign a new striker" }, Content(101, "getNews").Distinct());
            Assert.Empty(Content(102, "getNews"));
        }

        [Fact]
        public void GetHeadlinesBillsGossipSubscribersButNoTweets()
        {
            // longText is 210 characters, and "ACCRA " in front of it is dropped from the text
            // that is sent.
            var longText = "the squad " + new string('x', 200);
            BillAccepted("getHeadlines", "<headlines><headline id=\"201\"><text>ACCRA black Stars name their squad</text><type>news</type></headline>" +
                                          "<headline id=\"202\"><text>ACCRA a tweet</text><type>tweet</type></headline>" +
                                          "<headline id=\"204\"><text>ACCRA " + longText + "</text><type>news</type></headline></headlines>");

            Assert.Equal(new[] { "4200 accepted x11" }, Sent("Black Stars name their squad"));
            // Over 160 characters: cut to 160 with the " ..." suffix.
            Assert.Equal(new[] { "4200 accepted x11" }, Sent("The squad " + new string('x', 146) + " ..."));
            // Headlines of type tweet are not sent at all.
            Assert.Empty(Sent("A tweet"));
            Assert.Equal(new[] { "Black Stars name their squad" }, Content(201, "getHeadlines"));
        }

        [Fact]
        public void GetEventsBillsGoalsAndBookingsOfCurrentMatches()
        {
            Site.Bill("getMatches", "");
            // The first two matches are among those stored by getMatches. A goal text carries
            // scorer, team and score, and a booking text carries card type and reason.
            BillAccepted("getEvents", "<events>" +
                    "<match matchId=\"9001\" matchType=\"current\" homeTeamName=\"Arsenal\" homeTeamScore=\"1\" awayTeamName=\"Chelsea\" awayTeamScore=\"0\">" +
                    "<event id=\"1\" eventType=\"goal\"><firstPlayer>Saka</firstPlayer><team><name>Arsenal</name></team></event></match>" +
                    "<match matchId=\"9002\" matchType=\"current\" homeTeamName=\"Barcelona\" homeTeamScore=\"0\" awayTeamName=\"Valencia\" awayTeamScore=\"0\">" +
                    "<event id=\"2\" eventType=\"booking\"><firstPlayer>Gaya</firstPlayer><type>Yellow</type><reason>foul</reason><team><name>Valencia</name></team></event></match>" +
                    "<match matchId=\"1234\" matchType=\"current\" homeTeamName=\"A\" homeTeamScore=\"1\" awayTeamName=\"B\" awayTeamScore=\"0\">" +
                    "<event id=\"3\" eventType=\"goal\"><firstPlayer>Nobody</firstPlayer><team><name>A</name></team></event></match></events>");

            Assert.Equal(new[] { "4101 accepted x11" }, Sent("*GOAL* Saka (Arsenal) Arsenal 1-0 Chelsea"));
            Assert.Equal(new[] { "4101 accepted x11" }, Sent("*BOOKING* Gaya (Valencia) Yellow card: foul"));
            Assert.DoesNotContain(Site.Records("sms"), f => f[2].Contains("Nobody"));
            // getEvents content is keyed by the match id, not by the event id.
            Assert.Equal(new[] { "*GOAL* Saka (Arsenal) Arsenal 1-0 Chelsea" }, Content(9001, "getEvents"));
        }

        [Fact]
        public void GetCommentsBillsCommentsOfStoredMatches()
        {
            Site.Bill("getMatches", "");
            BillAccepted("getComments", "<comments><match matchId=\"9001\"><comment id=\"301\"><content>LONDON great save by Raya</content></comment></match>" +
                                         "<match matchId=\"1234\"><comment id=\"302\"><content>LONDON no such match</content></comment></match></comments>");

            Assert.Equal(new[] { "4101 accepted x11" }, Sent("Great save by Raya"));
            Assert.Empty(Sent("No such match"));
            // getComments content is keyed by the comment id.
            Assert.Equal(new[] { "Great save by Raya" }, Content(301, "getComments"));
        }

        [Fact]
        public void GetPicturesBillsTheCaptionAndAShortUrl()
        {
            Site.Bill("getMatches", "");
            BillAccepted("getPictures", "<pictures><picture id=\"401\" matchId=\"9001\"><media><description>LONDON saka celebrates</description></media>" +
                                         "<resources><file>http://img.invalid/401-small.jpg</file><file>http://img.invalid/401-large.jpg</file></resources></picture>" +
                                         "<picture id=\"402\" matchId=\"1234\"><media><description>LONDON unknown match</description></media>" +
                                         "<resources><file>http://img.invalid/402.jpg</file></resources></picture></pictures>");

            var text = Content(401, "getPictures").Single();
            // The caption drops its place word, and the image files are replaced by a short link
            // under /s/ followed by digits.
            Assert.Matches(@"^Saka celebrates http://127\.0\.0\.1:8090/s/\d+$", text);
            // The text sent by SMS is the same string that was stored as content.
            Assert.Equal(new[] { "4101 accepted x11" }, Sent(text));
            Assert.DoesNotContain(Site.Records("sms"), f => f[2].StartsWith("Unknown match"));
        }

        [Fact]
        public void UnpaidGatewayRecordsNothingAndLogsTheFailure()
        {
            // No BillAccepted here, so the gateway answers unpaid.
            Site.Bill("getHeadlines", "<headlines><headline id=\"203\"><text>ACCRA nobody paid</text><type>news</type></headline></headlines>");

            Assert.Equal(new[] { "4200 unpaid x11" }, Sent("Nobody paid"));
            // A text the gateway did not accept is not stored as content.
            Assert.Empty(Content(203, "getHeadlines"));
            // The log keeps the full gateway GET with its from, to, text and id fields, next to
            // the response body.
            Assert.Contains("GET: <http://127.0.0.1:8090/sms?from=APB5&to=233209800001&text=Nobody+paid&id=4200> - Response: <unpaid>", Site.Log());
        }
    }
}
