/*
 * Runs dialogues against the NewMelleTia handler, dialled with *711#, whose top menu offers "1"
 * for horoscope and "2" for Huk-Up. Here register subscribes to 3001 with the "Huk-Up reg" keyword
 * and search to 3002 with "Huk-Up Guys find", the reverse of the campaigns AppHandler and HukUp
 * use. The zero test shows that going back from any Huk-Up question returns to the Huk-Up welcome,
 * and going back from there returns to the top menu.
 */
using Xunit;

namespace ObmeTo.Tests
{
    [Collection("site")]
    public class NewMelleTiaTests
    {
        [Fact]
        public void Horoscope()
        {
            var mobile = Site.NewMobile();
            // 15/08/1985 is expected to give Leo under campaign 5005.
            var replies = Site.Dialogue("NewMelleTia", Site.NewSession(), mobile, "*711#", "1", "15/08/1985");

            Assert.StartsWith("Welcome to MelleTia", replies[0].Message);
            Assert.Contains("date of birth", replies[1].Message);
            Assert.Equal("Release", replies[2].Type);
            Assert.Equal(new[] { "Leo", "mtn", "/subscribe/5005" }, Site.Subscriptions(mobile)[0]);
            Assert.Equal(new long[] { 5005 }, Site.Footprints(mobile));
        }

        [Fact]
        public void HukUpRegisterWithTheMorePage()
        {
            var mobile = Site.NewMobile();
            var session = Site.NewSession();
            // The choices are "2" Huk-Up, "1" register, "2" Woman, "30" and "3" Ashanti. "5" opens
            // the second description page, and "8" picks "Slim tall, fair".
            var replies = Site.Dialogue("NewMelleTia", session, mobile, "*711#", "2", "1", "2", "30", "3", "5", "8");

            Assert.StartsWith("Welcome to Huk-Up", replies[1].Message);
            Assert.Contains("You are?", replies[2].Message);
            Assert.Contains("How old are you?", replies[3].Message);
            Assert.Contains("Where do you live?", replies[4].Message);
            Assert.Contains("1. Short, dark, gorgeous", replies[5].Message);
            Assert.StartsWith("6. Dark and curvy", replies[6].Message);
            Assert.Equal("Release", replies[7].Type);
            Assert.Equal(new object[] { 3001L, "Woman", "30", "Ashanti", "Slim tall, fair" }, Site.Answers(session));
            Assert.Equal(new[] { "Huk-Up reg Woman 30 Ashanti Slim tall, fair", "mtn", "/subscribe/3001" }, Site.Subscriptions(mobile)[0]);
            Assert.Equal(new long[] { 3001 }, Site.Footprints(mobile));
        }

        [Fact]
        public void HukUpSearch()
        {
            var mobile = Site.NewMobile();
            var session = Site.NewSession();
            // The choices are "2" Huk-Up, "2" search, then "1", "1", "4", "2" for Man, 18-25,
            // Western and the second description.
            var replies = Site.Dialogue("NewMelleTia", session, mobile, "*711#", "2", "2", "1", "1", "4", "2");

            Assert.Contains("Who are you looking for?", replies[2].Message);
            Assert.Contains("Which age range?", replies[3].Message);
            Assert.Contains("Where should they live?", replies[4].Message);
            Assert.Contains("describes him", replies[5].Message);
            Assert.Equal("Release", replies[6].Type);
            Assert.Equal(new[] { "Huk-Up Guys find Man 18-25 Western Short, fair, attractive", "mtn", "/subscribe/3002" }, Site.Subscriptions(mobile)[0]);

            // Words where a number is asked name no age range, region or description.
            replies = Site.Dialogue("NewMelleTia", session = Site.NewSession(), Site.NewMobile(), "*711#", "2", "2", "1", "old", "far", "tall");
            Assert.Equal("Release", replies[6].Type);
            Assert.Equal(new object[] { 3002L, "Man", null, null, null }, Site.Answers(session));
        }

        [Fact]
        public void ZeroGoesBack()
        {
            var session = Site.NewSession();
            // "0" at the "You are?" question returns to the Huk-Up welcome and clears SecondLevel.
            var replies = Site.Dialogue("NewMelleTia", session, Site.NewMobile(), "*711#", "2", "1", "0");
            Assert.StartsWith("Welcome to Huk-Up", replies[3].Message);
            Assert.Null(Site.Session(session)["SecondLevel"]);

            // "0" at the region question also returns to the Huk-Up welcome, keeps FirstLevel and
            // drops the UssdEntry row.
            replies = Site.Dialogue("NewMelleTia", session = Site.NewSession(), Site.NewMobile(), "*711#", "2", "1", "1", "25", "0");
            Assert.StartsWith("Welcome to Huk-Up", replies[5].Message);
            var row = Site.Session(session);
            Assert.Equal("2", row["FirstLevel"]);
            Assert.Null(row["SecondLevel"]);
            Assert.Empty(Site.Rows("SELECT * FROM UssdEntry WHERE UserSession = @p0", session));

            // "0" on the Huk-Up welcome returns to the top menu and leaves "0" in FirstLevel.
            replies = Site.Dialogue("NewMelleTia", session = Site.NewSession(), Site.NewMobile(), "*711#", "2", "0");
            Assert.StartsWith("Welcome to MelleTia", replies[2].Message);
            Assert.Equal("0", Site.Session(session)["FirstLevel"]);
        }
    }
}
