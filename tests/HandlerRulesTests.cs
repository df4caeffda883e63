/*
 * Runs the same four rules against each of the six handlers named in the Handlers theory data, so
 * a broken copy fails under that handler's own name. Release and Timeout messages get a bare
 * Release reply even for a session that was never initiated. A GET is refused with 405 and an
 * Allow header of POST. A second Initiation on a live session, or a Response with no session,
 * answers 500 and writes the reason to the site log.
 */
using System.Net;
using Xunit;

namespace ObmeTo.Tests
{
    /// <summary>
    /// The rules that every USSD handler holds in its own copy.
    /// </summary>
    [Collection("site")]
    public class HandlerRulesTests
    {
        public static readonly TheoryData<string> Handlers = new TheoryData<string>
        {
            "AppHandler", "HukUp", "HukUpReg", "NewMelleTia", "Tv3Services", "Tv3Sports"
        };

        [Theory, MemberData(nameof(Handlers))]
        public void ReleaseAndTimeoutAnswerRelease(string handler)
        {
            Assert.Equal("{\"Type\":\"Release\"}", Site.Send(handler, "{\"SessionId\":\"none\",\"Type\":\"Release\"}"));
            Assert.Equal("{\"Type\":\"Release\"}", Site.Send(handler, "{\"SessionId\":\"none\",\"Type\":\"Timeout\"}"));
        }

        [Theory, MemberData(nameof(Handlers))]
        public void GetIsNotAllowed(string handler)
        {
            // HttpWebRequest throws WebException on an error status, so the status and headers are
            // read from the response it carries.
            var e = Assert.Throws<WebException>(() => Site.Send(handler, null, "GET"));
            var response = (HttpWebResponse)e.Response;
            Assert.Equal(HttpStatusCode.MethodNotAllowed, response.StatusCode);
            Assert.Equal("POST", response.Headers["Allow"]);
        }

        /// <summary>
        /// A failure that the handler logs answers the gateway with status 500.
        /// </summary>
        private static void AssertFails(string handler, string session, string type)
        {
            var e = Assert.Throws<WebException>(() => Site.Post(handler, session, type, "*714#"));
            Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)e.Response).StatusCode);
        }

        [Theory, MemberData(nameof(Handlers))]
        public void SecondInitiationRemovesTheStaleSession(string handler)
        {
            var session = Site.NewSession();
            // The first Initiation must open the session normally before the second one is tried.
            Assert.Equal("Response", Site.Post(handler, session, "Initiation", "*714#").Type);

            // The failed second Initiation also deletes the session's row, so the next dial of
            // that id can start fresh.
            AssertFails(handler, session, "Initiation");
            Assert.Empty(Site.Rows("SELECT * FROM UssdSession WHERE UserSession = @p0", session));
            Assert.Contains("ELMAH: http://127.0.0.1:8080/" + handler + ".ashx", Site.Log());
            Assert.Contains("Session " + session + " is NOT supposed to exist.", Site.Log());
        }

        [Theory, MemberData(nameof(Handlers))]
        public void ReplyWithoutSessionFails(string handler)
        {
            var session = Site.NewSession();
            // A Response for an id that was never initiated must fail, not open a session.
            AssertFails(handler, session, "Response");
            Assert.Contains("Session " + session + " is supposed to exist but DOES NOT.", Site.Log());
        }
    }
}
