/*
 * Maps a row of dbo.MTBillingCampaigns to a change-tracked LINQ to SQL entity that owns a set of
 * MTBillingAccount rows. Scalar setters skip equal values; otherwise they raise PropertyChanging,
 * write the field and raise PropertyChanged. The MTBillingAccounts set is built with attach and
 * detach callbacks, so adding or removing an account here sets or clears that account's
 * MTBillingCampaign reference. The account's setter in turn updates its CampaignID and the set, so
 * either side can be edited and the other follows.
 */
namespace ObmeTo.Models
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MTBillingCampaigns")]
	public class MTBillingCampaign : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _CampaignID;
		
		private string _CampaignName;
		
		private string _CampaignDescription;
		
		private string _SubscriptionMsg;
		
		private int _Premium;
		
		private string _PremiumContent;
		
		private string _StopMessage;
		
		private int _AvailableMessages;
		
		private int _MessagingFrequency;
		
		private string _SenderID;
		
		private bool _InHouse;
		
		private bool _Active;
		
		private int _Batch;
		
		private string _BillingSuccess;
		
		private string _BillingFail;
		
		private System.Nullable<bool> _Locked;
		
		/// <summary>
		/// One EntitySet per campaign, created in the constructor and never replaced. The
		/// MTBillingAccounts setter only changes its contents.
		/// </summary>
		private EntitySet<MTBillingAccount> _MTBillingAccounts;
		
		public MTBillingCampaign()
		{
			// The callbacks are bound to this instance, so every account added or removed through
			// the set is pointed at, or detached from, this particular campaign.
			this._MTBillingAccounts = new EntitySet<MTBillingAccount>(new Action<MTBillingAccount>(this.attach_MTBillingAccounts), new Action<MTBillingAccount>(this.detach_MTBillingAccounts));
		}
		
		/// <summary>
		/// Primary key without IsDbGenerated, so callers must assign a value before insert. A new
		/// campaign holds 0 until they do.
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
				// Only this field changes. Accounts already in MTBillingAccounts keep the
				// CampaignID they copied when they were attached.
				if ((this._CampaignID != value))
				{
					this.SendPropertyChanging();
					this._CampaignID = value;
					this.SendPropertyChanged("CampaignID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CampaignName", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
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
					this.SendPropertyChanging();
					this._CampaignName = value;
					this.SendPropertyChanged("CampaignName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CampaignDescription", DbType="VarChar(MAX) NOT NULL", CanBeNull=false)]
		public string CampaignDescription
		{
			get
			{
				return this._CampaignDescription;
			}
			set
			{
				if ((this._CampaignDescription != value))
				{
					this.SendPropertyChanging();
					this._CampaignDescription = value;
					this.SendPropertyChanged("CampaignDescription");
				}
			}
		}
		
		/// <summary>
		/// SubscriptionMsg, PremiumContent and StopMessage are each capped at 158 characters by
		/// their column types, but the setters accept longer strings.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubscriptionMsg", DbType="VarChar(158) NOT NULL", CanBeNull=false)]
		public string SubscriptionMsg
		{
			get
			{
				return this._SubscriptionMsg;
			}
			set
			{
				if ((this._SubscriptionMsg != value))
				{
					this.SendPropertyChanging();
					this._SubscriptionMsg = value;
					this.SendPropertyChanged("SubscriptionMsg");
				}
			}
		}
		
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
					this.SendPropertyChanging();
					this._Premium = value;
					this.SendPropertyChanged("Premium");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PremiumContent", DbType="VarChar(158) NOT NULL", CanBeNull=false)]
		public string PremiumContent
		{
			get
			{
				return this._PremiumContent;
			}
			set
			{
				if ((this._PremiumContent != value))
				{
					this.SendPropertyChanging();
					this._PremiumContent = value;
					this.SendPropertyChanged("PremiumContent");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StopMessage", DbType="VarChar(158) NOT NULL", CanBeNull=false)]
		public string StopMessage
		{
			get
			{
				return this._StopMessage;
			}
			set
			{
				if ((this._StopMessage != value))
				{
					this.SendPropertyChanging();
					this._StopMessage = value;
					this.SendPropertyChanged("StopMessage");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AvailableMessages", DbType="Int NOT NULL")]
		public int AvailableMessages
		{
			get
			{
				return this._AvailableMessages;
			}
			set
			{
				if ((this._AvailableMessages != value))
				{
					this.SendPropertyChanging();
					this._AvailableMessages = value;
					this.SendPropertyChanged("AvailableMessages");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessagingFrequency", DbType="Int NOT NULL")]
		public int MessagingFrequency
		{
			get
			{
				return this._MessagingFrequency;
			}
			set
			{
				if ((this._MessagingFrequency != value))
				{
					this.SendPropertyChanging();
					this._MessagingFrequency = value;
					this.SendPropertyChanged("MessagingFrequency");
				}
			}
		}
		
		/// <summary>
		/// NChar(4) is fixed-length, so a shorter value written here comes back from SQL Server
		/// padded with trailing spaces. The equality check then sees it as different from the
		/// unpadded string.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SenderID", DbType="NChar(4) NOT NULL", CanBeNull=false)]
		public string SenderID
		{
			get
			{
				return this._SenderID;
			}
			set
			{
				if ((this._SenderID != value))
				{
					this.SendPropertyChanging();
					this._SenderID = value;
					this.SendPropertyChanged("SenderID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InHouse", DbType="Bit NOT NULL")]
		public bool InHouse
		{
			get
			{
				return this._InHouse;
			}
			set
			{
				if ((this._InHouse != value))
				{
					this.SendPropertyChanging();
					this._InHouse = value;
					this.SendPropertyChanged("InHouse");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Active", DbType="Bit NOT NULL")]
		public bool Active
		{
			get
			{
				return this._Active;
			}
			set
			{
				if ((this._Active != value))
				{
					this.SendPropertyChanging();
					this._Active = value;
					this.SendPropertyChanged("Active");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Batch", DbType="Int NOT NULL")]
		public int Batch
		{
			get
			{
				return this._Batch;
			}
			set
			{
				if ((this._Batch != value))
				{
					this.SendPropertyChanging();
					this._Batch = value;
					this.SendPropertyChanged("Batch");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillingSuccess", DbType="VarChar(160)")]
		public string BillingSuccess
		{
			get
			{
				return this._BillingSuccess;
			}
			set
			{
				if ((this._BillingSuccess != value))
				{
					this.SendPropertyChanging();
					this._BillingSuccess = value;
					this.SendPropertyChanged("BillingSuccess");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillingFail", DbType="VarChar(160)")]
		public string BillingFail
		{
			get
			{
				return this._BillingFail;
			}
			set
			{
				if ((this._BillingFail != value))
				{
					this.SendPropertyChanging();
					this._BillingFail = value;
					this.SendPropertyChanged("BillingFail");
				}
			}
		}
		
		/// <summary>
		/// Has three states: null, true and false. The lifted != counts null versus false as a
		/// change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Locked", DbType="Bit")]
		public System.Nullable<bool> Locked
		{
			get
			{
				return this._Locked;
			}
			set
			{
				if ((this._Locked != value))
				{
					this.SendPropertyChanging();
					this._Locked = value;
					this.SendPropertyChanged("Locked");
				}
			}
		}
		
		/// <summary>
		/// The account's CampaignID matches this CampaignID. Unlike the account side, this end is
		/// not the foreign key and carries no delete rule.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MTBillingCampaign_MTBillingAccount", Storage="_MTBillingAccounts", ThisKey="CampaignID", OtherKey="CampaignID")]
		public EntitySet<MTBillingAccount> MTBillingAccounts
		{
			get
			{
				return this._MTBillingAccounts;
			}
			set
			{
				// Assign replaces the contents of the existing set with those of value instead of
				// swapping in a new collection, so the attach and detach callbacks stay wired.
				this._MTBillingAccounts.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Also raised from the attach and detach callbacks, so listeners are told this campaign is
		/// about to change whenever its account set changes.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when an account enters the set. Assigning this campaign to the account moves it out
		/// of any previous campaign's set and copies CampaignID: adding an account to a campaign
		/// whose CampaignID is 7 leaves account.CampaignID at 7.
		/// </summary>
		private void attach_MTBillingAccounts(MTBillingAccount entity)
		{
			this.SendPropertyChanging();
			entity.MTBillingCampaign = this;
		}
		
		/// <summary>
		/// Runs when an account leaves the set. Nulling the account's reference sets its CampaignID
		/// to 0. Because of DeleteOnNull on that association, it also marks the account for
		/// deletion when changes are submitted.
		/// </summary>
		private void detach_MTBillingAccounts(MTBillingAccount entity)
		{
			this.SendPropertyChanging();
			entity.MTBillingCampaign = null;
		}
	}
}
