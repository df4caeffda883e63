/*
 * Runs short-code dialogues through Site with a fresh mobile and session, then checks the replies
 * and what Site has stored for that mobile: subscriptions, footprint campaign ids and session
 * values.
 */
using Xunit;

namespace ObmeTo.Tests
{
    /// <summary>
    /// xUnit runs tests in the same collection one after another, not in parallel.
    /// </summary>
    [Collection("site")]
    public class Tv3Tests
    {
        [Theory]
        [InlineData("1", "2", "reel", 2012)]
        [InlineData("2", "4", "honey", 2034)]
        [InlineData("3", "1", "news", 2021)]
        public void Tv3ServicesSubscriptionFromEachMenu(string menu, string item, string keyword, long campaignId)
        {
            var mobile = Site.NewMobile();
            var session = Site.NewSession();
            // Inputs follow the service name in order: short code, menu choice, item choice.
            // replies[0] answers the short code, so the closing reply is replies[2]. For example,
            // menu "1" with item "2" expects keyword reel and campaign 2012.
            var replies = Site.Dialogue("Tv3Services", session, mobile, "*710#", menu, item);

            Assert.StartsWith("Welcome to JALDATIX Mobile Services", replies[0].Message);
            Assert.Equal("Release", replies[2].Type);
            Assert.Equal(new[] { keyword, "mtn", "/subscribe/" + campaignId }, Site.Subscriptions(mobile)[0]);
            Assert.Equal(new[] { campaignId }, Site.Footprints(mobile));
            Assert.Equal(item, Site.Session(session)["SecondLevel"]);
        }

        [Fact]
        public void Tv3ServicesLoveCalculator()
        {
            var mobile = Site.NewMobile();
            // The third input answers a follow-up prompt. replies[2] is still a Response asking
            // for a name, and only replies[3] releases.
            var replies = Site.Dialogue("Tv3Services", Site.NewSession(), mobile, "*710#", "2", "3", "Kofi and Ama");

            Assert.Equal("Response", replies[2].Type);
            Assert.Contains("partner's name", replies[2].Message);
            Assert.Equal("Release", replies[3].Type);
            Assert.Equal(new[] { "soul", "mtn", "/subscribe/2033" }, Site.Subscriptions(mobile)[0]);
        }

        [Fact]
        public void Tv3SportsSubscription()
        {
            var mobile = Site.NewMobile();
            // With a single choice, replies[1] already ends the dialogue.
            var replies = Site.Dialogue("Tv3Sports", Site.NewSession(), mobile, "*709#", "2");

            Assert.StartsWith("Welcome to JALDATIX Football Alerts", replies[0].Message);
            Assert.Equal("Release", replies[1].Type);
            Assert.Equal("Thank you. " + mobile + " is now subscribed to uefa.", replies[1].Message);
            Assert.Equal(new long[] { 2002 }, Site.Footprints(mobile));
        }
    }
}
