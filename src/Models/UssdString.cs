/*
 * Maps one row of dbo.UssdString for LINQ to SQL: an identity key plus user session, code and
 * phone texts and a date, all of which the table requires. Each setter raises PropertyChanging,
 * writes the field, then raises PropertyChanged, and it does nothing when the value is unchanged.
 */
namespace ObmeTo.Models
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.ComponentModel;

    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.UssdString")]
	public class UssdString : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared across instances. Its empty name signals only that something on the object is
		/// about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _UssdStringId;

		private string _UserSession;

		private string _UssdCode;

		private string _Phone;

		private System.DateTime _Date;

		public UssdString()
		{
		}
		
		/// <summary>
		/// Assigned by the database on insert and copied back into the field through
		/// AutoSync.OnInsert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UssdStringId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int UssdStringId
		{
			get
			{
				return this._UssdStringId;
			}
			set
			{
				if ((this._UssdStringId != value))
				{
					this.SendPropertyChanging();
					this._UssdStringId = value;
					this.SendPropertyChanged("UssdStringId");
				}
			}
		}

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
		/// Required text of at most 50 characters. This setter does not enforce the limit or reject
		/// null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UssdCode", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string UssdCode
		{
			get
			{
				return this._UssdCode;
			}
			set
			{
				if ((this._UssdCode != value))
				{
					this.SendPropertyChanging();
					this._UssdCode = value;
					this.SendPropertyChanged("UssdCode");
				}
			}
		}

		/// <summary>
		/// Kept as text, so a leading plus sign or leading zeros survive unchanged.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Phone", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string Phone
		{
			get
			{
				return this._Phone;
			}
			set
			{
				if ((this._Phone != value))
				{
					this.SendPropertyChanging();
					this._Phone = value;
					this.SendPropertyChanged("Phone");
				}
			}
		}

		/// <summary>
		/// Left unset, Date stays DateTime.MinValue, which is below the range of SQL Server's
		/// datetime type.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Date", DbType="DateTime NOT NULL")]
		public System.DateTime Date
		{
			get
			{
				return this._Date;
			}
			set
			{
				if ((this._Date != value))
				{
					this.SendPropertyChanging();
					this._Date = value;
					this.SendPropertyChanged("Date");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The null check skips raising when no handler is attached.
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
