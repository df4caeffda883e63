namespace ObmeTo.Models
{
    /// <summary>
    /// Data sent when subscribing a caller to a campaign.
    /// </summary>
    public class SubscriptionModel
    {
        #region Properties

        /// <summary>
        /// The number to send to, which is the caller number
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        ///The text of the incoming message is the text that we need to use to uniqely determine a subscription type. 
        ///For e.g. 14 heaven.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        ///we map these to our nodes by some similar unique data. This would mean that for each service we can authenitcate this information and see how it relates to our outgoing service metrics. We would need service management to inform us of these codes.
        /// </summary>
        public string Smsc { get; set; }

        #endregion
    }

}
