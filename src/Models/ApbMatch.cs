/*
 * Maps one row of the dbo.ApbMatches table for LINQ to SQL: an identity key, a match number, home
 * and away team names, a venue, a kick-off time and an entry time. Each property setter compares
 * the new value with the stored field. Only when they differ does it raise PropertyChanging, write
 * the field, then raise PropertyChanged. This lets a DataContext that tracks the object see an
 * edit both before and after it happens.
 */
namespace ObmeTo.Models
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.ComponentModel;

    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.ApbMatches")]
    public class ApbMatch : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance and every PropertyChanging notification. The empty property
        /// name tells listeners only that some property of this object is about to change, not
        /// which one.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Each ColumnAttribute names one of these fields as its Storage, so LINQ to SQL fills them
        /// directly when loading rows, without running the setters or raising change events.
        /// </summary>
        private int _ApbMacthId;

        private int _MatchId;

        private string _HomeTeam;

        private string _AwayTeam;

        private string _Venue;

        private System.DateTime _KickOff;

        private System.DateTime _DateEntered;

        public ApbMatch()
        {
        }

        /// <summary>
        /// The database assigns this key. IsDbGenerated keeps it out of the INSERT, and
        /// AutoSync.OnInsert copies the new identity value back into the field after the insert is
        /// submitted.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ApbMacthId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int ApbMacthId
        {
            get
            {
                return this._ApbMacthId;
            }
            set
            {
                // An equal value returns early, so assigning the current value raises no events
                // and does not mark the object as modified.
                if ((this._ApbMacthId != value))
                {
                    // Changing is raised before the field is written so a tracker can still
                    // capture the old value. Every setter keeps the same order: Changing, write,
                    // Changed.
                    this.SendPropertyChanging();
                    this._ApbMacthId = value;
                    this.SendPropertyChanged("ApbMacthId");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MatchId", DbType="Int NOT NULL")]
        public int MatchId
        {
            get
            {
                return this._MatchId;
            }
            set
            {
                if ((this._MatchId != value))
                {
                    this.SendPropertyChanging();
                    this._MatchId = value;
                    this.SendPropertyChanged("MatchId");
                }
            }
        }

        /// <summary>
        /// CanBeNull=false mirrors the NOT NULL column, but nothing in this setter rejects null.
        /// The column holds at most 50 characters and no length check happens here.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HomeTeam", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string HomeTeam
        {
            get
            {
                return this._HomeTeam;
            }
            set
            {
                // String != compares contents, so assigning an equal string held in a different
                // instance raises no events.
                if ((this._HomeTeam != value))
                {
                    this.SendPropertyChanging();
                    this._HomeTeam = value;
                    this.SendPropertyChanged("HomeTeam");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AwayTeam", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string AwayTeam
        {
            get
            {
                return this._AwayTeam;
            }
            set
            {
                if ((this._AwayTeam != value))
                {
                    this.SendPropertyChanging();
                    this._AwayTeam = value;
                    this.SendPropertyChanged("AwayTeam");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Venue", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string Venue
        {
            get
            {
                return this._Venue;
            }
            set
            {
                if ((this._Venue != value))
                {
                    this.SendPropertyChanging();
                    this._Venue = value;
                    this.SendPropertyChanged("Venue");
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only, so a value differing only in Kind counts as equal and
        /// is not stored.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_KickOff", DbType="DateTime NOT NULL")]
        public System.DateTime KickOff
        {
            get
            {
                return this._KickOff;
            }
            set
            {
                if ((this._KickOff != value))
                {
                    this.SendPropertyChanging();
                    this._KickOff = value;
                    this.SendPropertyChanged("KickOff");
                }
            }
        }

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
        /// Called by every setter before a field changes. The null test skips the call when no
        /// handler is subscribed.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Unlike the changing notification, each call allocates new args carrying the property's
        /// name, so listeners can tell which property changed.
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
