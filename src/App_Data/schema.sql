-- SQLite schema of the "Teamwork Free Content" database, one table for each class that
-- ObmeToDataContext maps (columns as the mapping names them).
CREATE TABLE MelleTiaServices (CampaignID INTEGER PRIMARY KEY, CampaignName TEXT NOT NULL, CampaignWriteUp TEXT, AccessURL TEXT NOT NULL, Category TEXT);
CREATE TABLE MelleTiaHoroscope (ZodiacSign TEXT NOT NULL, CampaignID INTEGER NOT NULL, StartPeriod DATETIME NOT NULL, EndPeriod DATETIME NOT NULL);
CREATE TABLE UssdFootprint (UssdFootprintId INTEGER PRIMARY KEY AUTOINCREMENT, Mobile TEXT NOT NULL, CampaignId INTEGER, EntryDate DATETIME NOT NULL);
CREATE TABLE MTURLSettings (SettingID INTEGER PRIMARY KEY AUTOINCREMENT, NetworkID INTEGER NOT NULL, Premium INTEGER NOT NULL, BillingURL TEXT NOT NULL, PriorityURL TEXT NOT NULL);
CREATE TABLE MTBillingCampaigns (CampaignID INTEGER PRIMARY KEY, CampaignName TEXT NOT NULL, CampaignDescription TEXT NOT NULL, SubscriptionMsg TEXT NOT NULL, Premium INTEGER NOT NULL, PremiumContent TEXT NOT NULL, StopMessage TEXT NOT NULL, AvailableMessages INTEGER NOT NULL, MessagingFrequency INTEGER NOT NULL, SenderID TEXT NOT NULL, InHouse BIT NOT NULL, Active BIT NOT NULL, Batch INTEGER NOT NULL, BillingSuccess TEXT, BillingFail TEXT, Locked BIT);
CREATE TABLE MTBillingAccounts (MemberID INTEGER PRIMARY KEY AUTOINCREMENT, PhoneNumber TEXT NOT NULL, CampaignID INTEGER NOT NULL REFERENCES MTBillingCampaigns (CampaignID) ON DELETE CASCADE, ShortCode TEXT, SubscriptionDate DATETIME NOT NULL, DueBilling BIT NOT NULL, PendingContent BIT NOT NULL, MessagesDue INTEGER NOT NULL, AccountActive BIT NOT NULL, DayCount INTEGER NOT NULL, BillingType INTEGER NOT NULL, BillingCount INTEGER NOT NULL, SentMessage BIT NOT NULL, EntryKey TEXT, Service TEXT, AccountOwner TEXT, NetworkID INTEGER NOT NULL, LastPayDate DATETIME);
CREATE TABLE ApbContent (MainId INTEGER PRIMARY KEY AUTOINCREMENT, ItemId INTEGER NOT NULL, ItemDesc TEXT NOT NULL, Data TEXT NOT NULL, DateEntered DATETIME NOT NULL);
CREATE TABLE ApbMatches (ApbMacthId INTEGER PRIMARY KEY AUTOINCREMENT, MatchId INTEGER NOT NULL, HomeTeam TEXT NOT NULL, AwayTeam TEXT NOT NULL, Venue TEXT NOT NULL, KickOff DATETIME NOT NULL, DateEntered DATETIME NOT NULL);
CREATE TABLE UssdSession (SessionId INTEGER PRIMARY KEY AUTOINCREMENT, UserSession TEXT NOT NULL, FirstLevel TEXT, SecondLevel TEXT, ThirdLevel TEXT, FourthLevel TEXT, FifthLevel TEXT, SixthLevel TEXT, SeventhLevel TEXT, EightLevel TEXT, NinthLevel TEXT, TenthLevel TEXT);
CREATE TABLE UssdEntry (UssdEntryId INTEGER PRIMARY KEY AUTOINCREMENT, UserSession TEXT NOT NULL, CampaignId INTEGER NOT NULL, EntryOne TEXT, EntryTwo TEXT, EntryThree TEXT, EntryFour TEXT, EntryFive TEXT, EntrySix TEXT, EntrySeven TEXT, DateEntered DATETIME NOT NULL);
CREATE TABLE UssdString (UssdStringId INTEGER PRIMARY KEY AUTOINCREMENT, UserSession TEXT NOT NULL, UssdCode TEXT NOT NULL, Phone TEXT NOT NULL, Date DATETIME NOT NULL);

-- The signs' periods in 2013; Capricorn runs across the new year, and FindHoroscope falls back to
-- it for early January.
INSERT INTO MelleTiaHoroscope (ZodiacSign, CampaignID, StartPeriod, EndPeriod) VALUES
  ('Aries', 5001, '2013-03-21 00:00:00', '2013-04-19 00:00:00'),
  ('Taurus', 5002, '2013-04-20 00:00:00', '2013-05-20 00:00:00'),
  ('Gemini', 5003, '2013-05-21 00:00:00', '2013-06-20 00:00:00'),
  ('Cancer', 5004, '2013-06-21 00:00:00', '2013-07-22 00:00:00'),
  ('Leo', 5005, '2013-07-23 00:00:00', '2013-08-22 00:00:00'),
  ('Virgo', 5006, '2013-08-23 00:00:00', '2013-09-22 00:00:00'),
  ('Libra', 5007, '2013-09-23 00:00:00', '2013-10-22 00:00:00'),
  ('Scorpio', 5008, '2013-10-23 00:00:00', '2013-11-21 00:00:00'),
  ('Sagittarius', 5009, '2013-11-22 00:00:00', '2013-12-21 00:00:00'),
  ('Capricorn', 5010, '2013-12-22 00:00:00', '2014-01-19 00:00:00'),
  ('Aquarius', 5011, '2013-01-20 00:00:00', '2013-02-18 00:00:00'),
  ('Pisces', 5012, '2013-02-19 00:00:00', '2013-03-20 00:00:00');
