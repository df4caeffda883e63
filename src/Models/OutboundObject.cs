/*
 * Two plain property bags with no logic: one carries an outbound message and its network id, the
 * other a news item tied to a competition.
 */
using System.Web;
using ObmeTo.Models;

namespace ObmeTo.Models
{
    public class OutboundObject
    {
        public string PhoneNumber { get; set; }
        public string Message { get; set; }
        public string SenderId { get; set; }
        public string ClientId { get; set; }
        public int NetworkId { get; set; }
    }

    public class NewsObject
    {
        public int NewsId { get; set; }
        public int CompetitionId { get; set; }
        /// <summary>
        /// Nullable, so a news item can carry no team while CompetitionId always holds a number.
        /// </summary>
        public int? TeamId { get; set; }
        public string NewsItem { get; set; }
        public string Method { get; set; }
    }
}
