using System;

namespace ObmeTo.Models
{
    /// <summary>
    ///     receives a subscriber USSD request which should not be returned 
    ///     by a USSD consumer while subsequently sending back a response
    /// </summary>
    public class UssdRequest
    {
        /// <summary>
        /// One subscriber request as deserialized from the gateway's JSON body; property names must
        /// match the posted field names.
        /// </summary>
        public  string Mobile { get; set; }
        public string SessionId { get; set; }
        public string ServiceCode { get; set; }
        public string Type { get; set; }
        public string Message { get; set; }
        public string Operator { get; set; }
        /// <summary>
        /// Not read by the handler; menu position is taken from the stored session levels instead.
        /// </summary>
        public int Sequence { get; set; }
    }
}
