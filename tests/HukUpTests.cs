/*
 * Runs dialogues against HukUp, dialled with *713#, and HukUpReg, dialled with *712#. HukUp's
 * first reply is already the Huk-Up welcome and HukUpReg's is the "You are?" question, so each
 * step's reply index sits lower than the same step reached through AppHandler. Each test checks
 * the stored answers, the subscription keyword or release message, and the footprint campaign. The
 * tests also show that these handlers store non-numeric answers to numbered questions as null and
 * still finish the dialogue.
 */
using Xunit;

namespace ObmeTo.Tests
{
    [Collection("site")]
    public class HukUpTests
    {
        [Fact]
        public void HukUpRegister()
        {
            var mobile = Site.NewMobile();
            var session = Site.NewSession();
            // "1" registers, then "2", "31", "4", "3" pick Woman, age 31, Western and the third
            // description; this handler's description list starts with "Short, dark, gorgeous".
            var replies = Site.Dialogue("HukUp", session, mobile, "*713#", "1", "2", "31", "4", "3");

            Assert.StartsWith("Welcome to Huk-Up", replies[0].Message);
            Assert.Contains("You are?", replies[1].Message);
            Assert.Contains("Where do you live?", replies[3].Message);
            Assert.Contains("1. Short, dark, gorgeous", replies[4].Message);
            Assert.Equal("Release", replies[5].Type);
            Assert.Equal(new object[] { 3002L, "Woman", "31", "Western", "Average height, dark" }, Site.Answers(session));
            Assert.Equal(new[] { "Huk-Up Guys reg Woman 31 Western Average height, dark", "mtn", "/subscribe/3002" }, Site.Subscriptions(mobile)[0]);
            Assert.Equal(new long[] { 3002 }, Site.Footprints(mobile));
        }

        [Fact]
        public void HukUpMeetSingles()
        {
            var mobile = Site.NewMobile();
            var session = Site.NewSession();
            // "2" searches, then "1", "4", "11", "1" pick Man, 46 and above, Upper West and the
            // first description; the last answer is kept in FifthLevel.
            var replies = Site.Dialogue("HukUp", session, mobile, "*713#", "2", "1", "4", "11", "1");

            Assert.Contains("Who are you looking for?", replies[1].Message);
            Assert.Contains("describes him", replies[4].Message);
            Assert.Equal("Release", replies[5].Type);
            Assert.Equal("Huk-Up find Man 46 and above Upper West Short, dark, attractive", Site.Subscriptions(mobile)[0][0]);
            Assert.Equal("1", Site.Session(session)["FifthLevel"]);

            // Words where a number is asked name no age range, region or description.
            replies = Site.Dialogue("HukUp", session = Site.NewSession(), Site.NewMobile(), "*713#", "2", "1", "old", "far", "tall");
            Assert.Equal("Release", replies[5].Type);
            Assert.Equal(new object[] { 3001L, "Man", null, null, null }, Site.Answers(session));
        }

        [Fact]
        public void HukUpRegRegister()
        {
            var mobile = Site.NewMobile();
            var session = Site.NewSession();
            // The answers "1", "25", "1", "2" give Man, 25, Accra and the second description,
            // which is kept in FourthLevel.
            var replies = Site.Dialogue("HukUpReg", session, mobile, "*712#", "1", "25", "1", "2");

            Assert.Contains("You are?", replies[0].Message);
            Assert.Contains("How old are you?", replies[1].Message);
            Assert.Contains("Where do you live?", replies[2].Message);
            Assert.Contains("1. Short, dark, attractive", replies[3].Message);
            Assert.Equal("Release", replies[4].Type);
            Assert.Equal("Thank you. " + mobile + " is now subscribed to Huk-Up Guys reg Man 25 Accra Short, fair, attractive.", replies[4].Message);
            Assert.Equal(new long[] { 3002 }, Site.Footprints(mobile));
            Assert.Equal("2", Site.Session(session)["FourthLevel"]);

            // Words where a number is asked name no region or description.
            replies = Site.Dialogue("HukUpReg", session = Site.NewSession(), mobile = Site.NewMobile(), "*712#", "1", "25", "far", "tall");
            Assert.Contains("1. Short, dark, attractive", replies[3].Message);
            Assert.Equal("Thank you. " + mobile + " is now subscribed to Huk-Up Guys reg Man 25.", replies[4].Message);
        }

        [Fact]
        public void HukUpRegRegisterWithTheMorePage()
        {
            var mobile = Site.NewMobile();
            var session = Site.NewSession();
            // "9" picks Northern. "5" on the first description page opens the page that starts at
            // 6, where "10" picks "Slim and lovely".
            var replies = Site.Dialogue("HukUpReg", session, mobile, "*712#", "2", "22", "9", "5", "10");

            Assert.StartsWith("6. Dark and curvy", replies[4].Message);
            Assert.Equal("Release", replies[5].Type);
            Assert.Equal("Slim and lovely", Site.Entry(session)["EntryFour"]);
            Assert.Equal("Huk-Up Guys reg Woman 22 Northern Slim and lovely", Site.Subscriptions(mobile)[0][0]);
        }
    }
}
