/*
 * Declares the storage contract the USSD handlers use for per-dialog menu state (UssdSession,
 * keyed by the network's session string), plus entries, footprints, content, billing lookups,
 * match records and logged dial strings. The handlers in this document call FindByUserSession,
 * Insert, Update, Delete and InsertString, and call Save after their changes.
 */
using System;
using System.Linq;

namespace ObmeTo.Models
{
    public interface IUssdRepository
    {
        IQueryable<UssdSession> All();
        void Insert(UssdSession entry);
        /// <summary>
        /// level selects which stored level (1 to 8 in the handlers) receives sessionLevel.
        /// </summary>
        void Update(string sessionId, int level, string sessionLevel);
        void UpdateMany(string sessionId);
        void DeleteStates(string sessionId);
        /// <summary>
        /// Lookup and delete take the numeric SessionId, while FindByUserSession takes the session
        /// string from the request; the handlers find the row by string, then delete it by
        /// session.SessionId.
        /// </summary>
        UssdSession FindById(int sessionId);
        UssdSession FindByUserSession(string userSession);
        void Delete(int sessionId);
        void Save();

        void InsertUssdEntry(UssdEntry model);
        void UpdateEntry(string session, string entry, int level);
        void DeleteEntry(string session);
        UssdEntry FindUssdEntry(string userSession);

        MelleTiaService FindByCampaignId(int campaignId);
        MelleTiaHoroscope FindHoroscope(DateTime dob);
        
        void NewFootPrint(UssdFootprint entry);
        ApbContent FindApbContent(int id, string desc);
        ApbContent FindApbContent(int id);
        void AddContent(ApbContent content);

        IQueryable<MTURLSetting> GetNetworkSettings();

        IQueryable<MTBillingAccount> FindUsersByCampaign(int campaignId);
        MTBillingCampaign FindCampaign(int campaignId);

        void AddMatch(ApbMatch match);
        ApbMatch FindMatch(int matchId);

        void InsertString(UssdString ussdString);
        UssdString FindString(string phone);
    }
}
