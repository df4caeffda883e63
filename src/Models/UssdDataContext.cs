/*
 * Maps a SQL Server database to objects through LINQ to SQL: the context exposes one Table per
 * entity type, and each entity class binds its properties to columns through mapping attributes.
 * Every mapped setter follows the same order. It returns early when the new value equals the
 * stored one. Otherwise it calls a partial Changing hook, raises PropertyChanging if the class
 * supports it, stores the value, then raises PropertyChanged and calls the Changed hook.
 * MelleTiaHoroscope differs from the other entities shown here: it raises no events and maps no
 * primary key. Identity keys are filled in by the database and copied back after insert.
 */
using System;
using System.Data;
using System.Configuration;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ObmeTo.Models
{
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="Teamwork Free Content")]
	public partial class ObmeToDataContext : global::System.Data.Linq.DataContext
	{
		/// <summary>
		/// Shared by every context built through a constructor that takes no mapping source;
		/// AttributeMappingSource builds the mapping from the Table and Column attributes on the
		/// entity classes.
		/// </summary>
		private static MappingSource mappingSource = new AttributeMappingSource();

		#region Extensibility Method Definitions
		/// <summary>
		/// Each constructor calls this last; unless another part of the class gives it a body, the
		/// call does nothing.
		/// </summary>
		partial void OnCreated();
		#endregion

		/// <summary>
		/// Looks up the connection string by name in the application configuration; if no entry has
		/// that name the indexer yields null and reading ConnectionString throws a
		/// NullReferenceException.
		/// </summary>
		public ObmeToDataContext()
			: base(global::System.Configuration.ConfigurationManager.ConnectionStrings["Teamwork_Free_ContentConnectionString"].ConnectionString, mappingSource)
		{
			OnCreated();
		}

		public ObmeToDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public ObmeToDataContext(global::System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		/// <summary>
		/// The parameter has the same name as the static field, so the caller's mapping source is
		/// the one passed to the base and the shared one is ignored here.
		/// </summary>
		public ObmeToDataContext(string connection, MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public ObmeToDataContext(global::System.Data.IDbConnection connection, MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

		/// <summary>
		/// Each table property asks the base context for the Table of its entity type; queries
		/// built on it run on this context's connection, and inserts or deletes queued on it are
		/// written by SubmitChanges.
		/// </summary>
		public Table<MelleTiaService> MelleTiaServices
		{
			get
			{
				return this.GetTable<MelleTiaService>();
			}
		}

		public Table<MelleTiaHoroscope> MelleTiaHoroscopes
		{
			get
			{
				return this.GetTable<MelleTiaHoroscope>();
			}
		}

		public Table<UssdFootprint> UssdFootprints
		{
			get
			{
				return this.GetTable<UssdFootprint>();
			}
		}

		public Table<MTURLSetting> MTURLSettings
		{
			get
			{
				return this.GetTable<MTURLSetting>();
			}
		}

		public Table<MTBillingAccount> MTBillingAccounts
		{
			get
			{
				return this.GetTable<MTBillingAccount>();
			}
		}

		public Table<MTBillingCampaign> MTBillingCampaigns
		{
			get
			{
				return this.GetTable<MTBillingCampaign>();
			}
		}

		public Table<ApbContent> ApbContents
		{
			get
			{
				return this.GetTable<ApbContent>();
			}
		}

		public Table<ApbMatch> ApbMatches
		{
			get
			{
				return this.GetTable<ApbMatch>();
			}
		}

		public Table<UssdSession> UssdSessions
		{
			get
			{
				return this.GetTable<UssdSession>();
			}
		}

		public Table<UssdEntry> UssdEntries
		{
			get
			{
				return this.GetTable<UssdEntry>();
			}
		}

		public Table<UssdString> UssdStrings
		{
			get
			{
				return this.GetTable<UssdString>();
			}
		}
	}

	[Table(Name="dbo.MelleTiaServices")]
	public partial class MelleTiaService : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name, so PropertyChanging listeners learn
		/// that something is about to change but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _CampaignID;

		private string _CampaignName;

		private string _CampaignWriteUp;

		private string _AccessURL;

		private string _Category;

		#region Extensibility Method Definitions
		partial void OnLoaded();
		partial void OnValidate(ChangeAction action);
		partial void OnCreated();
		partial void OnCampaignIDChanging(int value);
		partial void OnCampaignIDChanged();
		partial void OnCampaignNameChanging(string value);
		partial void OnCampaignNameChanged();
		partial void OnCampaignWriteUpChanging(string value);
		partial void OnCampaignWriteUpChanged();
		partial void OnAccessURLChanging(string value);
		partial void OnAccessURLChanged();
		partial void OnCategoryChanging(string value);
		partial void OnCategoryChanged();
		#endregion
		
		public MelleTiaService()
		{
			OnCreated();
		}

		/// <summary>
		/// Primary key without IsDbGenerated, so the caller must set a unique value before the row
		/// is inserted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CampaignID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int CampaignID
		{
			get
			{
				return this._CampaignID;
			}
			set
			{
				// Assigning the value already held skips the hooks and both events, so the entity
				// is not reported as changed; for strings this compares contents, not references.
				if ((this._CampaignID != value))
				{
					// The Changing hook runs before the store, so it sees the old value in the
					// field and the new one in its argument.
					this.OnCampaignIDChanging(value);
					// Raised before the field changes, which lets a listener such as the context's
					// change tracker record the original value first.
					this.SendPropertyChanging();
					this._CampaignID = value;
					this.SendPropertyChanged("CampaignID");
					this.OnCampaignIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Mapped as not nullable, so a null left here cannot be written as a valid row on
		/// SubmitChanges.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CampaignName", DbType="VarChar(100) NOT NULL", CanBeNull=false)]
		public string CampaignName
		{
			get
			{
				return this._CampaignName;
			}
			set
			{
				if ((this._CampaignName != value))
				{
					this.OnCampaignNameChanging(value);
					this.SendPropertyChanging();
					this._CampaignName = value;
					this.SendPropertyChanged("CampaignName");
					this.OnCampaignNameChanged();
				}
			}
		}
		
		/// <summary>
		/// The only nullable text column of this entity apart from Category; null is stored as SQL
		/// NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CampaignWriteUp", DbType="VarChar(MAX)")]
		public string CampaignWriteUp
		{
			get
			{
				return this._CampaignWriteUp;
			}
			set
			{
				if ((this._CampaignWriteUp != value))
				{
					this.OnCampaignWriteUpChanging(value);
					this.SendPropertyChanging();
					this._CampaignWriteUp = value;
					this.SendPropertyChanged("CampaignWriteUp");
					this.OnCampaignWriteUpChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccessURL", DbType="VarChar(MAX) NOT NULL", CanBeNull=false)]
		public string AccessURL
		{
			get
			{
				return this._AccessURL;
			}
			set
			{
				if ((this._AccessURL != value))
				{
					this.OnAccessURLChanging(value);
					this.SendPropertyChanging();
					this._AccessURL = value;
					this.SendPropertyChanged("AccessURL");
					this.OnAccessURLChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Category", DbType="VarChar(50)")]
		public string Category
		{
			get
			{
				return this._Category;
			}
			set
			{
				if ((this._Category != value))
				{
					this.OnCategoryChanging(value);
					this.SendPropertyChanging();
					this._Category = value;
					this.SendPropertyChanged("Category");
					this.OnCategoryChanged();
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, this one names the property, using a fresh args object on
		/// each call.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MelleTiaHoroscope")]
	public partial class MelleTiaHoroscope
	{
		/// <summary>
		/// No column in this class is marked as primary key and it raises no change events, so LINQ
		/// to SQL can read these rows but will refuse to insert, update or delete them through the
		/// context.
		/// </summary>
		private string _ZodiacSign;

		private int _CampaignID;

		private System.DateTime _StartPeriod;

		private System.DateTime _EndPeriod;

		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void OnZodiacSignChanging(string value);
		partial void OnZodiacSignChanged();
		partial void OnCampaignIDChanging(int value);
		partial void OnCampaignIDChanged();
		partial void OnStartPeriodChanging(System.DateTime value);
		partial void OnStartPeriodChanged();
		partial void OnEndPeriodChanging(System.DateTime value);
		partial void OnEndPeriodChanged();
		#endregion

		public MelleTiaHoroscope()
		{
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ZodiacSign", DbType="NVarChar(20) NOT NULL", CanBeNull=false)]
		public string ZodiacSign
		{
			get
			{
				return this._ZodiacSign;
			}
			set
			{
				// Only the partial hooks run here; with no events, outside listeners are not told
				// of the change.
				if ((this._ZodiacSign != value))
				{
					this.OnZodiacSignChanging(value);
					this._ZodiacSign = value;
					this.OnZodiacSignChanged();
				}
			}
		}
		
		/// <summary>
		/// Holds a campaign id but no association is mapped, so nothing here keeps it matching a
		/// MelleTiaService row.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CampaignID", DbType="Int NOT NULL")]
		public int CampaignID
		{
			get
			{
				return this._CampaignID;
			}
			set
			{
				if ((this._CampaignID != value))
				{
					this.OnCampaignIDChanging(value);
					this._CampaignID = value;
					this.OnCampaignIDChanged();
				}
			}
		}
		
		/// <summary>
		/// DateTime is a value type, so a new instance starts at DateTime.MinValue rather than
		/// null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartPeriod", DbType="DateTime NOT NULL")]
		public System.DateTime StartPeriod
		{
			get
			{
				return this._StartPeriod;
			}
			set
			{
				if ((this._StartPeriod != value))
				{
					this.OnStartPeriodChanging(value);
					this._StartPeriod = value;
					this.OnStartPeriodChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EndPeriod", DbType="DateTime NOT NULL")]
		public System.DateTime EndPeriod
		{
			get
			{
				return this._EndPeriod;
			}
			set
			{
				if ((this._EndPeriod != value))
				{
					this.OnEndPeriodChanging(value);
					this._EndPeriod = value;
					this.OnEndPeriodChanged();
				}
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.UssdFootprint")]
	public partial class UssdFootprint : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Same shared, nameless changing-args object as in the other notifying entities.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _UssdFootprintId;
		
		private string _Mobile;
		
		private System.Nullable<int> _CampaignId;
		
		private System.DateTime _EntryDate;
		
	    #region Extensibility Method Definitions
		partial void OnLoaded();
		partial void OnValidate(ChangeAction action);
		partial void OnCreated();
		partial void OnUssdFootprintIdChanging(int value);
		partial void OnUssdFootprintIdChanged();
		partial void OnMobileChanging(string value);
		partial void OnMobileChanged();
		partial void OnCampaignIdChanging(int? value);
		partial void OnCampaignIdChanged();
		partial void OnEntryDateChanging(System.DateTime value);
		partial void OnEntryDateChanged();
		#endregion
		
		public UssdFootprint()
		{
			OnCreated();
		}
		
		/// <summary>
		/// Identity column: the database assigns the number, and AutoSync.OnInsert makes the
		/// context copy it into this property after the row is inserted. Whatever value was set
		/// beforehand is not sent to the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UssdFootprintId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int UssdFootprintId
		{
			get
			{
				return this._UssdFootprintId;
			}
			set
			{
				if ((this._UssdFootprintId != value))
				{
					this.OnUssdFootprintIdChanging(value);
					this.SendPropertyChanging();
					this._UssdFootprintId = value;
					this.SendPropertyChanged("UssdFootprintId");
					this.OnUssdFootprintIdChanged();
				}
			}
		}
		
		/// <summary>
		/// Held as NVarChar(50) and mapped as not nullable, so a mobile number must be set before
		/// insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Mobile", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string Mobile
		{
			get
			{
				return this._Mobile;
			}
			set
			{
				if ((this._Mobile != value))
				{
					this.OnMobileChanging(value);
					this.SendPropertyChanging();
					this._Mobile = value;
					this.SendPropertyChanged("Mobile");
					this.OnMobileChanged();
				}
			}
		}
		
		/// <summary>
		/// Nullable column, so a footprint can exist without a campaign.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CampaignId", DbType="Int")]
		public System.Nullable<int> CampaignId
		{
			get
			{
				return this._CampaignId;
			}
			set
			{
				// The lifted != treats two nulls as equal and null versus a number as different.
				// For example, going from null to 5 fires the hooks and events, while null to null
				// does not.
				if ((this._CampaignId != value))
				{
					this.OnCampaignIdChanging(value);
					this.SendPropertyChanging();
					this._CampaignId = value;
					this.SendPropertyChanged("CampaignId");
					this.OnCampaignIdChanged();
				}
			}
		}
		
		/// <summary>
		/// A new instance holds DateTime.MinValue, which is below the smallest value a SQL DateTime
		/// column accepts. EntryDate must therefore be set before inserting, or the write fails.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryDate", DbType="DateTime NOT NULL")]
		public System.DateTime EntryDate
		{
			get
			{
				return this._EntryDate;
			}
			set
			{
				if ((this._EntryDate != value))
				{
					this.OnEntryDateChanging(value);
					this.SendPropertyChanging();
					this._EntryDate = value;
					this.SendPropertyChanged("EntryDate");
					this.OnEntryDateChanged();
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				// Passes the shared nameless args, never a property name.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// Carries the property name given by the setter, so a renamed property must also
				// update that string.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MTURLSettings")]
	public partial class MTURLSetting : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Same shared, nameless changing-args object as in the other notifying entities.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _SettingID;

		private int _NetworkID;

		private int _Premium;

		private string _BillingURL;

		private string _PriorityURL;

		#region Extensibility Method Definitions
		partial void OnLoaded();
		partial void OnValidate(ChangeAction action);
		partial void OnCreated();
		partial void OnSettingIDChanging(int value);
		partial void OnSettingIDChanged();
		partial void OnNetworkIDChanging(int value);
		partial void OnNetworkIDChanged();
		partial void OnPremiumChanging(int value);
		partial void OnPremiumChanged();
		partial void OnBillingURLChanging(string value);
		partial void OnBillingURLChanged();
		partial void OnPriorityURLChanging(string value);
		partial void OnPriorityURLChanged();
		#endregion

		public MTURLSetting()
		{
			OnCreated();
		}

		/// <summary>
		/// Generated by the database like UssdFootprintId and copied back after insert by
		/// AutoSync.OnInsert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SettingID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int SettingID
		{
			get
			{
				return this._SettingID;
			}
			set
			{
				if ((this._SettingID != value))
				{
					this.OnSettingIDChanging(value);
					this.SendPropertyChanging();
					this._SettingID = value;
					this.SendPropertyChanged("SettingID");
					this.OnSettingIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Plain int mapped as NOT NULL; nothing here checks that it matches a known network.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NetworkID", DbType="Int NOT NULL")]
		public int NetworkID
		{
			get
			{
				return this._NetworkID;
			}
			set
			{
				if ((this._NetworkID != value))
				{
					this.OnNetworkIDChanging(value);
					this.SendPropertyChanging();
					this._NetworkID = value;
					this.SendPropertyChanged("NetworkID");
					this.OnNetworkIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Stored as an int; the code here attaches no unit or range to it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Premium", DbType="Int NOT NULL")]
		public int Premium
		{
			get
			{
				return this._Premium;
			}
			set
			{
				if ((this._Premium != value))
				{
					this.OnPremiumChanging(value);
					this.SendPropertyChanging();
					this._Premium = value;
					this.SendPropertyChanged("Premium");
					this.OnPremiumChanged();
				}
			}
		}
		
		/// <summary>
		/// Not nullable, so a setting row needs a billing URL before it can be written.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillingURL", DbType="VarChar(MAX) NOT NULL", CanBeNull=false)]
		public string BillingURL
		{
			get
			{
				return this._BillingURL;
			}
			set
			{
				if ((this._BillingURL != value))
				{
					this.OnBillingURLChanging(value);
					this.SendPropertyChanging();
					this._BillingURL = value;
					this.SendPropertyChanged("BillingURL");
					this.OnBillingURLChanged();
				}
			}
		}
		
		/// <summary>
		/// Also not nullable; both URL columns must be set before SubmitChanges.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PriorityURL", DbType="VarChar(MAX) NOT NULL", CanBeNull=false)]
		public string PriorityURL
		{
			get
			{
				return this._PriorityURL;
			}
			set
			{
				if ((this._PriorityURL != value))
				{
					this.OnPriorityURLChanging(value);
					this.SendPropertyChanging();
					this._PriorityURL = value;
					this.SendPropertyChanged("PriorityURL");
					this.OnPriorityURLChanged();
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				// Only fires when a handler is attached.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				// Reports the changed property by name after the new value is stored.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
