/*
 * Bindable base for stored rows. It gives each derived entity audit columns, a deleted flag and a
 * GUID string. The defaults are filled in when an instance is built: they come from
 * AppConfiguration's current user and today's date. Every setter goes through Prism's SetProperty,
 * which writes the field and raises PropertyChanged only when the new value differs from the old
 * one.
 */
using Inspection.Management.Model.Config;
using Prism.Mvvm;
using System;

namespace Inspection.Management.Models.BaseModels
{
    /// <summary>
    /// This class provides access for basic properties which should be available in all the table.
    /// </summary>
    public class BaseDboEntities : BindableBase
    {
        /// <summary>
        /// These initializers read AppConfiguration once per instance, at construction, so a later
        /// change of user does not alter objects that already exist. When SQLite-net loads a row it
        /// builds the object first, so stored column values then replace these defaults.
        /// </summary>
        private string _CreatedBy = AppConfiguration.UserID;
        private string _UpdatedBy = AppConfiguration.UserID;
        /// <summary>
        /// .Date drops the time of day. An object created at 15:42 holds that day at 00:00, in
        /// local time. CreatedOn and UpdatedOn start equal, and nothing here refreshes UpdatedOn on
        /// later edits.
        /// </summary>
        private DateTime _UpdatedOn = DateTime.Now.Date;
        private DateTime _CreatedOn = DateTime.Now.Date;
        /// <summary>
        /// Starts false. Only the setter changes it, and nothing in this class removes or filters
        /// rows.
        /// </summary>
        private bool _IsDeleted;
        private string _CreatedByName = AppConfiguration.UserFullName;
        private string _UserRole = AppConfiguration.UserRole;
        /// <summary>
        /// A new GUID string is made for each instance, including ones that are then filled from a
        /// stored row. Without a Column attribute it maps to a column named UniqueIdentifier.
        /// </summary>
        private string _UniqueIdentifier = Guid.NewGuid().ToString();

        [SQLite.Column("CreatedOn")]
        public DateTime CreatedOn
        {
            get
            {
                return _CreatedOn;
            }

            set
            {
                SetProperty(ref _CreatedOn, value, nameof(CreatedOn));
            }
        }

        [SQLite.Column("UpdatedOn")]
        public DateTime UpdatedOn
        {
            get
            {
                return _UpdatedOn;
            }

            set
            {
                SetProperty(ref _UpdatedOn, value, nameof(UpdatedOn));
            }
        }

        [SQLite.Column("UpdatedBy")]
        public string UpdatedBy
        {
            get
            {
                return _UpdatedBy;
            }

            set
            {
                SetProperty(ref _UpdatedBy, value, nameof(UpdatedBy));
            }
        }

        [SQLite.Column("CreatedBy")]
        public string CreatedBy
        {
            get
            {
                return _CreatedBy;
            }

            set
            {
                SetProperty(ref _CreatedBy, value, nameof(CreatedBy));
            }
        }

        /// <summary>
        /// Gets or Sets the value whether entry is deleted or not.
        /// </summary>
        [SQLite.Column("IsDeleted")]
        public bool IsDeleted
        {
            get
            {
                return _IsDeleted;
            }

            set
            {
                SetProperty(ref _IsDeleted, value, nameof(IsDeleted));
            }
        }

        [SQLite.Column("CreatedByName")]
        public string CreatedByName
        {
            get
            {
                return _CreatedByName;
            }

            set
            {
                SetProperty(ref _CreatedByName, value, nameof(CreatedByName));
            }
        }

        [SQLite.Column("UserRole")]
        public string UserRole
        {
            get
            {
                return _UserRole;
            }
            set
            {
                SetProperty(ref _UserRole, value, nameof(UserRole));
            }
        }

        /// <summary>
        /// Not the primary key of derived tables. VesVisit, for example, keys on VstID, so two
        /// objects can share this value only if it is assigned explicitly.
        /// </summary>
        public string UniqueIdentifier
        {
            get
            {
                return _UniqueIdentifier;
            }
            set
            {
                SetProperty(ref _UniqueIdentifier, value, nameof(UniqueIdentifier));
            }
        }
    }
}
