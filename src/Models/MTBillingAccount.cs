/*
 * Maps a row of dbo.MTBillingAccounts to a change-tracked LINQ to SQL entity and ties it to its
 * owning MTBillingCampaign. Scalar properties follow one pattern: an equality check,
 * PropertyChanging, the field write, then PropertyChanged named after the property. The campaign
 * link is held twice, as the CampaignID foreign key and as an EntityRef. The MTBillingCampaign
 * setter keeps both in step with the campaign's MTBillingAccounts set. Once that reference has
 * been loaded or assigned, the key can only change by assigning a different campaign.
 */
namespace ObmeTo.Models
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.MTBillingAccounts")]
	public class MTBillingAccount : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _MemberID;
		
		private string _PhoneNumber;
		
		private int _CampaignID;
		
		private string _ShortCode;
		
		private System.DateTime _SubscriptionDate;
		
		private bool _DueBilling;
		
		private bool _PendingContent;
		
		private int _MessagesDue;
		
		private bool _AccountActive;
		
		private int _DayCount;
		
		private int _BillingType;
		
		private int _BillingCount;
		
		private bool _SentMessage;
		
		private string _EntryKey;
		
		private string _Service;
		
		private string _AccountOwner;
		
		private int _NetworkID;
		
		private System.Nullable<System.DateTime> _LastPayDate;
		
		/// <summary>
		/// Holds the loaded or assigned reference to the owning campaign. HasLoadedOrAssignedValue
		/// tells whether it has been filled, and both the CampaignID and MTBillingCampaign setters
		/// test it.
		/// </summary>
		private EntityRef<MTBillingCampaign> _MTBillingCampaign;
		
		public MTBillingAccount()
		{
			// Starts as an empty reference with HasLoadedOrAssignedValue false, so the first
			// assignment to MTBillingCampaign always runs, even when it assigns null.
			this._MTBillingCampaign = default(EntityRef<MTBillingCampaign>);
		}
		
		/// <summary>
		/// Identity key filled by the database on insert and read back through AutoSync. A new
		/// account holds 0 until submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MemberID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int MemberID
		{
			get
			{
				return this._MemberID;
			}
			set
			{
				if ((this._MemberID != value))
				{
					this.SendPropertyChanging();
					this._MemberID = value;
					this.SendPropertyChanged("MemberID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhoneNumber", DbType="VarChar(13) NOT NULL", CanBeNull=false)]
		public string PhoneNumber
		{
			get
			{
				return this._PhoneNumber;
			}
			set
			{
				if ((this._PhoneNumber != value))
				{
					this.SendPropertyChanging();
					this._PhoneNumber = value;
					this.SendPropertyChanged("PhoneNumber");
				}
			}
		}
		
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
					// Once the campaign reference is loaded or set, writing the key directly would
					// leave it pointing at a different row than the reference, so the setter
					// throws instead. Change the campaign through MTBillingCampaign, which updates
					// this key itself.
					if (this._MTBillingCampaign.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CampaignID = value;
					this.SendPropertyChanged("CampaignID");
				}
			}
		}
		
		/// <summary>
		/// ShortCode, EntryKey, Service, AccountOwner and LastPayDate map to nullable columns,
		/// unlike the NOT NULL ones, so null is a stored value here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShortCode", DbType="VarChar(10)")]
		public string ShortCode
		{
			get
			{
				return this._ShortCode;
			}
			set
			{
				if ((this._ShortCode != value))
				{
					this.SendPropertyChanging();
					this._ShortCode = value;
					this.SendPropertyChanged("ShortCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubscriptionDate", DbType="DateTime NOT NULL")]
		public System.DateTime SubscriptionDate
		{
			get
			{
				return this._SubscriptionDate;
			}
			set
			{
				if ((this._SubscriptionDate != value))
				{
					this.SendPropertyChanging();
					this._SubscriptionDate = value;
					this.SendPropertyChanged("SubscriptionDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DueBilling", DbType="Bit NOT NULL")]
		public bool DueBilling
		{
			get
			{
				return this._DueBilling;
			}
			set
			{
				if ((this._DueBilling != value))
				{
					this.SendPropertyChanging();
					this._DueBilling = value;
					this.SendPropertyChanged("DueBilling");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PendingContent", DbType="Bit NOT NULL")]
		public bool PendingContent
		{
			get
			{
				return this._PendingContent;
			}
			set
			{
				if ((this._PendingContent != value))
				{
					this.SendPropertyChanging();
					this._PendingContent = value;
					this.SendPropertyChanged("PendingContent");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessagesDue", DbType="Int NOT NULL")]
		public int MessagesDue
		{
			get
			{
				return this._MessagesDue;
			}
			set
			{
				if ((this._MessagesDue != value))
				{
					this.SendPropertyChanging();
					this._MessagesDue = value;
					this.SendPropertyChanged("MessagesDue");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountActive", DbType="Bit NOT NULL")]
		public bool AccountActive
		{
			get
			{
				return this._AccountActive;
			}
			set
			{
				if ((this._AccountActive != value))
				{
					this.SendPropertyChanging();
					this._AccountActive = value;
					this.SendPropertyChanged("AccountActive");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DayCount", DbType="Int NOT NULL")]
		public int DayCount
		{
			get
			{
				return this._DayCount;
			}
			set
			{
				if ((this._DayCount != value))
				{
					this.SendPropertyChanging();
					this._DayCount = value;
					this.SendPropertyChanged("DayCount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillingType", DbType="Int NOT NULL")]
		public int BillingType
		{
			get
			{
				return this._BillingType;
			}
			set
			{
				if ((this._BillingType != value))
				{
					this.SendPropertyChanging();
					this._BillingType = value;
					this.SendPropertyChanged("BillingType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillingCount", DbType="Int NOT NULL")]
		public int BillingCount
		{
			get
			{
				return this._BillingCount;
			}
			set
			{
				if ((this._BillingCount != value))
				{
					this.SendPropertyChanging();
					this._BillingCount = value;
					this.SendPropertyChanged("BillingCount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SentMessage", DbType="Bit NOT NULL")]
		public bool SentMessage
		{
			get
			{
				return this._SentMessage;
			}
			set
			{
				if ((this._SentMessage != value))
				{
					this.SendPropertyChanging();
					this._SentMessage = value;
					this.SendPropertyChanged("SentMessage");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryKey", DbType="VarChar(15)")]
		public string EntryKey
		{
			get
			{
				return this._EntryKey;
			}
			set
			{
				if ((this._EntryKey != value))
				{
					this.SendPropertyChanging();
					this._EntryKey = value;
					this.SendPropertyChanged("EntryKey");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Service", DbType="VarChar(50)")]
		public string Service
		{
			get
			{
				return this._Service;
			}
			set
			{
				if ((this._Service != value))
				{
					this.SendPropertyChanging();
					this._Service = value;
					this.SendPropertyChanged("Service");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountOwner", DbType="VarChar(50)")]
		public string AccountOwner
		{
			get
			{
				return this._AccountOwner;
			}
			set
			{
				if ((this._AccountOwner != value))
				{
					this.SendPropertyChanging();
					this._AccountOwner = value;
					this.SendPropertyChanged("AccountOwner");
				}
			}
		}
		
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
					this.SendPropertyChanging();
					this._NetworkID = value;
					this.SendPropertyChanged("NetworkID");
				}
			}
		}
		
		/// <summary>
		/// Nullable comparison treats two nulls as equal, so setting null over null raises no
		/// events. Null versus a date counts as a change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastPayDate", DbType="DateTime")]
		public System.Nullable<System.DateTime> LastPayDate
		{
			get
			{
				return this._LastPayDate;
			}
			set
			{
				if ((this._LastPayDate != value))
				{
					this.SendPropertyChanging();
					this._LastPayDate = value;
					this.SendPropertyChanged("LastPayDate");
				}
			}
		}
		
		/// <summary>
		/// ThisKey and OtherKey join this account's CampaignID to the campaign's CampaignID.
		/// DeleteOnNull means that setting this reference to null marks the account for deletion
		/// when changes are submitted, rather than just unlinking it.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="MTBillingCampaign_MTBillingAccount", Storage="_MTBillingCampaign", ThisKey="CampaignID", OtherKey="CampaignID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public MTBillingCampaign MTBillingCampaign
		{
			get
			{
				return this._MTBillingCampaign.Entity;
			}
			set
			{
				MTBillingCampaign previousValue = this._MTBillingCampaign.Entity;
				// The second test lets the first assignment through even when both sides are null,
				// so an unloaded reference can be set explicitly.
				if (((previousValue != value) 
							|| (this._MTBillingCampaign.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Entity is cleared before Remove because Remove calls the campaign's
						// detach callback, which assigns null back to this property. With Entity
						// already null and marked assigned, that nested call sees no change and
						// returns instead of looping.
						this._MTBillingCampaign.Entity = null;
						previousValue.MTBillingAccounts.Remove(this);
					}
					this._MTBillingCampaign.Entity = value;
					if ((value != null))
					{
						// Add on the new campaign's set likewise calls its attach callback, which
						// assigns this campaign again. Since Entity already holds it, the nested
						// call does nothing.
						value.MTBillingAccounts.Add(this);
						// The key is copied from the campaign as it is now. For a campaign with
						// CampaignID 7, this account's CampaignID becomes 7 without raising a
						// CampaignID change event.
						this._CampaignID = value.CampaignID;
					}
					else
					{
						// With no campaign the key falls back to 0. Like the assignment above, it
						// bypasses the CampaignID setter and its guard.
						this._CampaignID = default(int);
					}
					this.SendPropertyChanged("MTBillingCampaign");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Called by every setter before it writes, so listeners observe the old value. Because the
		/// args are shared and empty, the property name is only reported by PropertyChanged.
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
	}
}
