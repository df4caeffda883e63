/*
 * Drives the AppHandler USSD endpoint through whole dialogues with Site.Dialogue and checks each
 * reply by its index: index 0 answers the dial and each later index answers one menu choice. After
 * a dialogue the tests read back what the running site left behind. That means UssdSession and
 * UssdEntry rows, UssdFootprint campaign ids and the lines the subscription service recorded for
 * the caller. Each test makes a fresh mobile and session so that rows from other tests never
 * match. The "site" collection shares one running site across all test classes, and xUnit runs the
 * tests of one collection one after another.
 */
using Xunit;

namespace ObmeTo.Tests
{
    [Collection("site")]
    public class AppHandlerTests
    {
        [Fact]
        public void SportsAlertFromTheTopMenu()
        {
            var mobile = Site.NewMobile();
            // replies[0] is the top menu, replies[1] the sports menu reached with "1", and
            // replies[2] the answer to "2", which ends the session and subscribes.
            var replies = Site.Dialogue("AppHandler", Site.NewSession(), mobile, "*714#", "1", "2");

            Assert.StartsWith("Welcome. Please select a service:", replies[1].Message);
            Assert.Equal("Release", replies[2].Type);
            Assert.Equal("Thank you. " + mobile + " is now subscribed to epl.", replies[2].Message);
            // Each subscription record holds keyword, operator and path after the mobile; the path
            // ends in campaign 1002, the same id the footprint holds.
            Assert.Equal(new[] { "epl", "mtn", "/subscribe/1002" }, Site.Subscriptions(mobile)[0]);
            Assert.Equal(new long[] { 1002 }, Site.Footprints(mobile));
        }

        [Fact]
        public void SportsAlertForATeamOnEachTeamPage()
        {
            var first = Site.NewMobile();
            // "8" in the sports menu opens a list of teams, so replies[2] is that list and "3"
            // picks its third team.
            var replies = Site.Dialogue("AppHandler", Site.NewSession(), first, "*714#", "1", "8", "3");
            Assert.StartsWith("1. Man United", replies[2].Message);
            Assert.Equal("Release", replies[3].Type);
            Assert.Equal("realmadrid", Site.Subscriptions(first)[0][0]);

            var second = Site.NewMobile();
            var session = Site.NewSession();
            // "10" on the first team page opens a second page whose numbering restarts at 1, so
            // "2" there picks the second team of that page.
            replies = Site.Dialogue("AppHandler", session, second, "*714#", "1", "8", "10", "2");
            Assert.StartsWith("1. Man City", replies[3].Message);
            Assert.Equal("Release", replies[4].Type);
            Assert.Equal(new[] { "tottenham", "mtn", "/subscribe/1022" }, Site.Subscriptions(second)[0]);
            // Each answer is kept in its own level column: "1", "8", "10", then "2" lands in
            // FourthLevel.
            Assert.Equal("2", Site.Session(session)["FourthLevel"]);
        }

        [Fact]
        public void HoroscopeByDateOfBirth()
        {
            var mobile = Site.NewMobile();
            // The date is typed day first; 12/04/1990 is expected to give Aries under campaign
            // 5001.
            var replies = Site.Dialogue("AppHandler", Site.NewSession(), mobile, "*714#", "2", "12/04/1990");

            Assert.Contains("date of birth", replies[1].Message);
            Assert.Equal("Release", replies[2].Type);
            Assert.Equal(new[] { "Aries", "mtn", "/subscribe/5001" }, Site.Subscriptions(mobile)[0]);
            Assert.Equal(new long[] { 5001 }, Site.Footprints(mobile));

            var leap = Site.NewMobile();
            // A leap day must parse as a date and end the session with Release instead of being
            // refused.
            Assert.Equal("Release", Site.Dialogue("AppHandler", Site.NewSession(), leap, "*714#", "2", "29/02/1992")[2].Type);
            Assert.Equal("Pisces", Site.Subscriptions(leap)[0][0]);
        }

        [Fact]
        public void HoroscopeAcrossTheNewYearIsCapricorn()
        {
            var late = Site.NewMobile();
            // The two dates fall on either side of the year's end, so a sign range that wraps from
            // December into January is checked from both sides.
            Site.Dialogue("AppHandler", Site.NewSession(), late, "*714#", "2", "28/12/1990");
            var early = Site.NewMobile();
            Site.Dialogue("AppHandler", Site.NewSession(), early, "*714#", "2", "05/01/1990");

            Assert.Equal("Capricorn", Site.Subscriptions(late)[0][0]);
            Assert.Equal("Capricorn", Site.Subscriptions(early)[0][0]);
        }

        [Fact]
        public void HukUpRegisterWithTheMorePage()
        {
            var mobile = Site.NewMobile();
            var session = Site.NewSession();
            // The choices are "3" Chat and Dating, "1" Huk-Up, "1" register, "1" Man, "25" age and
            // "1" Accra. On the first description page "5" opens the page that starts at 6, and
            // "7" then picks the seventh description.
            var replies = Site.Dialogue("AppHandler", session, mobile, "*714#", "3", "1", "1", "1", "25", "1", "5", "7");

            Assert.StartsWith("Welcome to Huk-Up", replies[2].Message);
            Assert.Contains("You are?", replies[3].Message);
            Assert.Contains("How old are you?", replies[4].Message);
            Assert.Contains("Where do you live?", replies[5].Message);
            Assert.Contains("1. Short, dark, attractive", replies[6].Message);
            Assert.StartsWith("6. Dark and muscular", replies[7].Message);
            Assert.Equal("Release", replies[8].Type);
            Assert.Equal(new object[] { 3002L, "Man", "25", "Accra", "Fair and muscular" }, Site.Answers(session));
            // The keyword is the campaign's prefix followed by the four answers, each separated by
            // one space.
            Assert.Equal(new[] { "Huk-Up Guys reg Man 25 Accra Fair and muscular", "mtn", "/subscribe/3002" }, Site.Subscriptions(mobile)[0]);
            Assert.Equal(new long[] { 3002 }, Site.Footprints(mobile));
        }

        [Fact]
        public void HukUpSinglesSearch()
        {
            var mobile = Site.NewMobile();
            var session = Site.NewSession();
            // After the Huk-Up welcome, "2" starts a search, and "2", "2", "3", "3" pick Woman,
            // 26-35, Ashanti and the third description.
            var replies = Site.Dialogue("AppHandler", session, mobile, "*714#", "3", "1", "2", "2", "2", "3", "3");

            Assert.Contains("Who are you looking for?", replies[3].Message);
            Assert.Contains("Which age range?", replies[4].Message);
            Assert.Contains("Where should they live?", replies[5].Message);
            Assert.Contains("describes her", replies[6].Message);
            Assert.Equal("Release", replies[7].Type);
            Assert.Equal(new object[] { 3001L, "Woman", "26-35", "Ashanti", "Average height, dark" }, Site.Answers(session));
            Assert.Equal("Huk-Up find Woman 26-35 Ashanti Average height, dark", Site.Subscriptions(mobile)[0][0]);

            // Words where a number is asked name no age range, region or description.
            mobile = Site.NewMobile();
            // session is reassigned inline so that Answers below reads the second dialogue's
            // entry.
            replies = Site.Dialogue("AppHandler", session = Site.NewSession(), mobile, "*714#", "3", "1", "2", "2", "old", "far", "tall");
            Assert.Contains("Where should they live?", replies[5].Message);
            Assert.Equal("Release", replies[7].Type);
            // The gender answer is still stored, and the dialogue still advances to Release even
            // though the later answers are null.
            Assert.Equal(new object[] { 3001L, "Woman", null, null, null }, Site.Answers(session));
        }

        [Fact]
        public void QuickDialSubscribesToTheCampaignOfTheCode()
        {
            var mobile = Site.NewMobile();
            var session = Site.NewSession();
            // A code that carries a campaign id subscribes within the single Initiation, with no
            // menu steps.
            var reply = Site.Post("AppHandler", session, "Initiation", "*714*1013#", mobile);

            Assert.Equal("Release", reply.Type);
            Assert.Equal(new[] { "Real Madrid", "mtn", "/subscribe/1013" }, Site.Subscriptions(mobile)[0]);
            Assert.Equal(new long[] { 1013 }, Site.Footprints(mobile));
            // The dialled string is kept per session in UssdString.
            Assert.Equal("*714*1013#", Site.Rows("SELECT UssdCode FROM UssdString WHERE UserSession = @p0", session)[0]["UssdCode"]);
        }

        [Fact]
        public void ZeroGoesBack()
        {
            var session = Site.NewSession();
            // "0" given at the age question returns to the Chat and Dating menu reached with "3".
            var replies = Site.Dialogue("AppHandler", session, Site.NewMobile(), "*714#", "3", "1", "1", "1", "0");

            Assert.StartsWith("Chat and Dating", replies[5].Message);
            var row = Site.Session(session);
            Assert.Equal("3", row["FirstLevel"]);
            Assert.Null(row["SecondLevel"]);
            // Going back discards the half-filled UssdEntry row for the session.
            Assert.Empty(Site.Rows("SELECT * FROM UssdEntry WHERE UserSession = @p0", session));

            // Two zeros step from a team list back to the sports menu and then to the top menu.
            replies = Site.Dialogue("AppHandler", session = Site.NewSession(), Site.NewMobile(), "*714#", "1", "8", "0", "0");
            Assert.StartsWith("Welcome. Please select a service:", replies[3].Message);
            Assert.StartsWith("Welcome. Select a number", replies[4].Message);
            // After the second zero the top level column holds the "0" itself.
            Assert.Equal("0", Site.Session(session)["FirstLevel"]);
        }
    }
}
