/*
 * Data access over one LINQ to SQL DataContext held for the life of each repository. It covers
 * USSD session levels, per-session entry rows, campaign and billing lookups, horoscope lookup,
 * content and match records, and stored USSD strings. Insert, Update, UpdateMany, DeleteStates,
 * Delete and NewFootPrint only change tracked objects, so the caller must call Save afterward to
 * write them. AddContent, AddMatch, InsertUssdEntry, UpdateEntry, DeleteEntry and InsertString
 * call Save themselves, which also writes anything already pending. Keyed lookups use
 * SingleOrDefault: they return null on no match and throw when more than one row matches.
 */
using System;
using System.Linq;

namespace ObmeTo.Models
{
    public class UssdRepository : IUssdRepository
    {
        /// <summary>
        /// Every method of this instance shares this context, so pending changes made through
        /// different methods are submitted together by the next Save.
        /// </summary>
        readonly ObmeToDataContext context = new ObmeToDataContext();

        /// <summary>
        /// Returns a deferred query that runs only when enumerated and needs this context to still
        /// be alive.
        /// </summary>
        public IQueryable<UssdSession> All()
        {
            return from x in context.UssdSessions select x;
        }

        #region Database Session Methods
        /// <summary>
        /// Only queues the row; nothing reaches the database until Save.
        /// </summary>
        public void Insert(UssdSession entry)
        {
            context.UssdSessions.InsertOnSubmit(entry);
        }

        /// <summary>
        /// level picks which of the ten level columns receives sessionLevel; values outside 1 to
        /// 10, such as 0 or 11, change nothing. An unknown sessionId is ignored, and the change is
        /// not written until Save.
        /// </summary>
        public void Update(string sessionId, int level, string sessionLevel)
        {
            var session = context.UssdSessions.SingleOrDefault(x => x.UserSession == sessionId);

            if (session == null)
                return;

            switch (level)
            {
                case 1:
                    session.FirstLevel = sessionLevel;
                    break;
                case 2:
                    session.SecondLevel = sessionLevel;
                    break;
                case 3:
                    session.ThirdLevel = sessionLevel;
                    break;
                case 4:
                    session.FourthLevel = sessionLevel;
                    break;
                case 5:
                    session.FifthLevel = sessionLevel;
                    break;
                case 6:
                    session.SixthLevel = sessionLevel;
                    break;
                case 7:
                    session.SeventhLevel = sessionLevel;
                    break;
                case 8:
                    session.EightLevel = sessionLevel;
                    break;
                case 9:
                    session.NinthLevel = sessionLevel;
                    break;
                case 10:
                    session.TenthLevel = sessionLevel;
                    break;
            }
        }

        /// <summary>
        /// Clears levels two to ten but keeps FirstLevel, so the user stays in the same top-level
        /// branch; DeleteStates also resets FirstLevel.
        /// </summary>
        public void UpdateMany(string sessionId)
        {
            var session = context.UssdSessions.SingleOrDefault(x => x.UserSession == sessionId);

            if (session == null)
                return;

            session.SecondLevel = null;
            session.ThirdLevel = null;
            session.FourthLevel = null;
            session.FifthLevel = null;
            session.SixthLevel = null;
            session.SeventhLevel = null;
            session.EightLevel = null;
            session.NinthLevel = null;
            session.TenthLevel = null;
        }

        public void DeleteStates(string sessionId)
        {
            var session = context.UssdSessions.SingleOrDefault(x => x.UserSession == sessionId);

            if (session == null)
                return;

            // FirstLevel becomes "0" rather than null; in the two-argument
            // Tv3ServiceOps.ProcessRequest a "0" matches no branch and gives an empty response.
            session.FirstLevel = "0";
            session.SecondLevel = null;
            session.ThirdLevel = null;
            session.FourthLevel = null;
            session.FifthLevel = null;
            session.SixthLevel = null;
            session.SeventhLevel = null;
            session.EightLevel = null;
            session.NinthLevel = null;
            session.TenthLevel = null;
        }

        public UssdSession FindById(int sessionId)
        {
            return context.UssdSessions.SingleOrDefault(x => x.SessionId == sessionId);
        }

        public UssdSession FindByUserSession(string session)
        {
            return context.UssdSessions.SingleOrDefault(x => x.UserSession == session);
        }

        /// <summary>
        /// If no row matches, nothing is queued.
        /// </summary>
        public void Delete(int sessionId)
        {
            var entry = context.UssdSessions.SingleOrDefault(x => x.SessionId == sessionId);
            if (entry != null)
                context.UssdSessions.DeleteOnSubmit(entry);
        }

		
	
		#endregion

        #region Mt-Services

        /// <summary>
        /// Returns null when no service has that campaign id; Tv3ServiceOps reads AccessURL
        /// straight off the result.
        /// </summary>
        public MelleTiaService FindByCampaignId(int campaignId)
        {
            return context.MelleTiaServices.SingleOrDefault(x => x.CampaignID == campaignId);
        }
		
		  /// <summary>
		  /// Only day and month of dob count. The year is replaced by 2013 so every row's
		  /// StartPeriod and EndPeriod can be compared on one calendar. For example, 15 July 1990
		  /// becomes 15 July 2013, and the first row whose range contains that date is returned.
		  /// </summary>
		  public MelleTiaHoroscope FindHoroscope(DateTime dob)
        {
            var day = dob.Day;
            var month = dob.Month;
            // 29 February, which 2013 lacks, is read as 28 February, in the same sign.
            //element is within start and end time period
            var dateOfBirth = new DateTime(2013, month, Math.Min(day, DateTime.DaysInMonth(2013, month)));

            var model = context.MelleTiaHoroscopes.FirstOrDefault(c => c.StartPeriod <= dateOfBirth && c.EndPeriod >= dateOfBirth);
            // When no range contains the date, the first row whose sign, lowercased, is
            // "capricorn" is returned; if there is none, the result is null.
            if (model == null)
                return context.MelleTiaHoroscopes.FirstOrDefault(c=> c.ZodiacSign.ToLower() == "capricorn");
				
            return model;
        }
		
		
		#region Footprint

        /// <summary>
        /// Only queues the row, like Insert; Save must follow.
        /// </summary>
        public void NewFootPrint(UssdFootprint entry)
        {
            context.UssdFootprints.InsertOnSubmit(entry);
        }
        #endregion

        #region ClubAPB
        /// <summary>
        /// Calls Save, so any other pending change on this context is submitted together with this
        /// row.
        /// </summary>
        public void AddContent(ApbContent content)
        {
            context.ApbContents.InsertOnSubmit(content);
            Save();
        }

        public ApbContent FindApbContent(int id, string desc)
        {
            return context.ApbContents.SingleOrDefault(x => x.ItemId == id && x.ItemDesc == desc);
        }

        /// <summary>
        /// Throws if more than one row shares the ItemId; the two-argument overload narrows the
        /// match by ItemDesc as well.
        /// </summary>
        public ApbContent FindApbContent(int id)
        {
            return context.ApbContents.SingleOrDefault(x => x.ItemId == id);
        }

        #endregion

        #region MT-Network
        public IQueryable<MTURLSetting> GetNetworkSettings()
        {
            return from x in context.MTURLSettings select x;
        }

        /// <summary>
        /// Deferred query; it yields nothing when no account has that campaign id.
        /// </summary>
        public IQueryable<MTBillingAccount> FindUsersByCampaign(int campaignId)
        {
            return context.MTBillingAccounts.Where(x => x.CampaignID == campaignId);
        }

        public MTBillingCampaign FindCampaign(int campaignId)
        {
            return context.MTBillingCampaigns.SingleOrDefault(x => x.CampaignID == campaignId);
        }
        #endregion

        #region JALDATIX

        public void AddMatch(ApbMatch match)
        {
            context.ApbMatches.InsertOnSubmit(match);
            Save();
        }

            /// <summary>
            /// Returns null when no match has that id.
            /// </summary>
            public ApbMatch FindMatch(int matchId)
            {
                return context.ApbMatches.SingleOrDefault(x => x.MatchId == matchId);
            }
        #endregion

        /// <summary>
        /// On a change conflict every conflict is resolved keeping this context's values, and the
        /// changes are submitted again.
        /// </summary>
        public void Save()
        {
            try
            {
                context.SubmitChanges();
            }
            catch (System.Data.Linq.ChangeConflictException)
            {
                foreach (var conflict in context.ChangeConflicts)
                {
                    // KeepChanges keeps the members changed in this context and takes database
                    // values for the rest. The second SubmitChanges is outside the try, so a
                    // further conflict reaches the caller.
                    conflict.Resolve(System.Data.Linq.RefreshMode.KeepChanges, true);
                }
                context.SubmitChanges();
            }
        }

        public void InsertUssdEntry(UssdEntry model)
        {
            context.UssdEntries.InsertOnSubmit(model);
            Save();
        }

        /// <summary>
        /// Writes entry into one of seven entry columns chosen by level. Save runs even when no row
        /// matches or level is outside 1 to 7, so other pending changes are still submitted.
        /// </summary>
        public void UpdateEntry(string session, string entry, int level)
        {
            var model =
                context.UssdEntries.SingleOrDefault(x => x.UserSession == session);

            if (model != null)
            {
                switch (level)
                {
                    case 1:
                        model.EntryOne = entry;
                        break;
                    case 2:
                        model.EntryTwo = entry;
                        break;
                    case 3:
                        model.EntryThree = entry;
                        break;
                    case 4:
                        model.EntryFour = entry;
                        break;
                    case 5:
                        model.EntryFive = entry;
                        break;
                    case 6:
                        model.EntrySix = entry;
                        break;
                    case 7:
                        model.EntrySeven = entry;
                        break;
                }
            }

            Save();
        }

        public UssdEntry FindUssdEntry(string userSession)
        {
            return context.UssdEntries.SingleOrDefault(x => x.UserSession == userSession);
        }

        public void DeleteEntry(string session)
        {
            var model =
                context.UssdEntries.SingleOrDefault(x => x.UserSession == session);

         
            // Save below runs whether or not a row was found.
            if (model != null)
            {
                context.UssdEntries.DeleteOnSubmit(model);
            }

            Save();
        }

        #endregion

        #region UssdString

        public void InsertString(UssdString ussdString)
        {
            context.UssdStrings.InsertOnSubmit(ussdString);
            Save();
        }

        /// <summary>
        /// Returns the row with the highest UssdStringId for that phone; First throws
        /// InvalidOperationException when the phone has no row.
        /// </summary>
        public UssdString FindString(string phone)
        {
            return context.UssdStrings
                .Where(x => x.Phone.Equals(phone))
                .OrderByDescending(x=> x.UssdStringId)
                .First();
        }

        #endregion
    }
}
