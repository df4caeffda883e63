/*
 * Maps one row of dbo.UssdEntry for LINQ to SQL: an identity key, a user session text, a campaign
 * number, seven optional text entries and an entry time. Setters raise PropertyChanging, write the
 * field and raise PropertyChanged, and they do this only when the value differs, so a tracking
 * DataContext records each real edit. The seven entry columns allow NULL, so a row can be saved
 * with any of them unset. The session, campaign and time columns do not allow NULL.
 */
namespace ObmeTo.Models
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.ComponentModel;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.UssdEntry")]
	public class UssdEntry : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name, so a changing notification never says
		/// which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		/// <summary>
		/// LINQ to SQL writes these fields directly through each ColumnAttribute's Storage when
		/// materializing rows, bypassing the setters and their events.
		/// </summary>
		private int _UssdEntryId;

		private string _UserSession;

		private int _CampaignId;

		private string _EntryOne;

		private string _EntryTwo;

		private string _EntryThree;

		private string _EntryFour;

		private string _EntryFive;

		private string _EntrySix;

		private string _EntrySeven;

		private System.DateTime _DateEntered;

		public UssdEntry()
		{
		}
		
		/// <summary>
		/// Database-generated identity. It is left out of inserts, and AutoSync.OnInsert reads the
		/// assigned value back into the field afterwards.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UssdEntryId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int UssdEntryId
		{
			get
			{
				return this._UssdEntryId;
			}
			set
			{
				// Assigning the value already held is a no-op: no events fire and the tracker sees
				// no change.
				if ((this._UssdEntryId != value))
				{
					// The old value must still be in place when Changing fires so a tracker can
					// snapshot it. Writing first would hide the original.
					this.SendPropertyChanging();
					this._UssdEntryId = value;
					this.SendPropertyChanged("UssdEntryId");
				}
			}
		}

		/// <summary>
		/// Required column of at most 50 characters. The setter accepts null and longer strings
		/// without checking.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserSession", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string UserSession
		{
			get
			{
				return this._UserSession;
			}
			set
			{
				if ((this._UserSession != value))
				{
					this.SendPropertyChanging();
					this._UserSession = value;
					this.SendPropertyChanged("UserSession");
				}
			}
		}

		/// <summary>
		/// Being an int, an unset CampaignId stays 0 and is saved as 0 rather than rejected by the
		/// NOT NULL column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CampaignId", DbType="Int NOT NULL")]
		public int CampaignId
		{
			get
			{
				return this._CampaignId;
			}
			set
			{
				if ((this._CampaignId != value))
				{
					this.SendPropertyChanging();
					this._CampaignId = value;
					this.SendPropertyChanged("CampaignId");
				}
			}
		}

		/// <summary>
		/// EntryOne through EntrySeven lack NOT NULL and CanBeNull=false, so each may stay null.
		/// Assigning null over null raises no events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryOne", DbType="NVarChar(50)")]
		public string EntryOne
		{
			get
			{
				return this._EntryOne;
			}
			set
			{
				if ((this._EntryOne != value))
				{
					this.SendPropertyChanging();
					this._EntryOne = value;
					this.SendPropertyChanged("EntryOne");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryTwo", DbType="NVarChar(50)")]
		public string EntryTwo
		{
			get
			{
				return this._EntryTwo;
			}
			set
			{
				if ((this._EntryTwo != value))
				{
					this.SendPropertyChanging();
					this._EntryTwo = value;
					this.SendPropertyChanged("EntryTwo");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryThree", DbType="NVarChar(50)")]
		public string EntryThree
		{
			get
			{
				return this._EntryThree;
			}
			set
			{
				if ((this._EntryThree != value))
				{
					this.SendPropertyChanging();
					this._EntryThree = value;
					this.SendPropertyChanged("EntryThree");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryFour", DbType="NVarChar(50)")]
		public string EntryFour
		{
			get
			{
				return this._EntryFour;
			}
			set
			{
				if ((this._EntryFour != value))
				{
					this.SendPropertyChanging();
					this._EntryFour = value;
					this.SendPropertyChanged("EntryFour");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryFive", DbType="NVarChar(50)")]
		public string EntryFive
		{
			get
			{
				return this._EntryFive;
			}
			set
			{
				if ((this._EntryFive != value))
				{
					this.SendPropertyChanging();
					this._EntryFive = value;
					this.SendPropertyChanged("EntryFive");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntrySix", DbType="NVarChar(50)")]
		public string EntrySix
		{
			get
			{
				return this._EntrySix;
			}
			set
			{
				if ((this._EntrySix != value))
				{
					this.SendPropertyChanging();
					this._EntrySix = value;
					this.SendPropertyChanged("EntrySix");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntrySeven", DbType="NVarChar(50)")]
		public string EntrySeven
		{
			get
			{
				return this._EntrySeven;
			}
			set
			{
				if ((this._EntrySeven != value))
				{
					this.SendPropertyChanging();
					this._EntrySeven = value;
					this.SendPropertyChanged("EntrySeven");
				}
			}
		}

		/// <summary>
		/// An unset DateEntered stays DateTime.MinValue, which is earlier than the earliest date
		/// SQL Server's datetime type accepts.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateEntered", DbType="DateTime NOT NULL")]
		public System.DateTime DateEntered
		{
			get
			{
				return this._DateEntered;
			}
			set
			{
				if ((this._DateEntered != value))
				{
					this.SendPropertyChanging();
					this._DateEntered = value;
					this.SendPropertyChanged("DateEntered");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Every setter calls this before writing. With no subscribers the event is null and
		/// nothing is raised.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Allocates new args per call, carrying the name each setter passes.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
