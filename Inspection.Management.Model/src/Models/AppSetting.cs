using System;
using Newtonsoft.Json;
using Prism.Mvvm;
using SQLite;

namespace Inspection.Management.Models
{
    /// <summary>
    /// One name/value row in table appsetting. Both columns are strings, so callers convert other
    /// types themselves.
    /// </summary>
    [Table("appsetting")]
    public class AppSetting : BindableBase
    {

        /// <summary>
        /// Stays null until inserted; SQLite-net then fills in the auto-increment key.
        /// </summary>
        private Int32? _id;

        /// <summary>
        /// id settings to sqllite notations
        /// </summary>
        /// <value>The setting identifier.</value>
        [PrimaryKey, AutoIncrement]
        public Int32? SettingId
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        private string _settingname;

        /// <summary>
        /// Settingname to sqllite notations
        /// </summary>
        /// <value>The settingname.</value>
        [MaxLength(200)]
        [Column("settingname")]
        public string Settingname
        {
            get { return _settingname; }
            set { SetProperty(ref _settingname, value); }
        }

        private string _settingVal;

        /// <summary>
        /// SettingValue to sqllite notations
        /// </summary>
        /// <value>The setting value.</value>
        [MaxLength(200)]
        [Column("settingvalue")]
        public string SettingValue
        {
            get { return _settingVal; }
            set { SetProperty(ref _settingVal, value); }
        }
    }

}
