/*
 * Defines one crash record as a row of the SQLite table CrashReport, with an auto-incremented
 * integer key and length-capped text columns for thread, log, device and exception details.
 */
using System;
using SQLite;
namespace Inspection.Management.Models
{
    [Table("CrashReport")]
    public class CrashReport
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }


        [MaxLength(50), Column("ReportId")]
        public string ReportId { get; set; }

        [MaxLength(400), Column("ThreadDetail")]
        public string ThreadDetail { get; set; }

        [MaxLength(5000), Column("LogName")]
        public string LogName { get; set; }

        [MaxLength(5000), Column("DeviceDetails")]
        public string DeviceDetails { get; set; }

        [MaxLength(10000), Column("Exceptions")]
        public string Exceptions { get; set; }

        [MaxLength(30), Column("DeviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// A new instance starts with false, so a record counts as not synced until a caller sets
        /// it.
        /// </summary>
        [Column("IsSyncedWithServer")]
        public bool IsSyncedWithServer { get; set; }

        /// <summary>
        /// These four have no Column attribute, so their column names are the property names as
        /// written.
        /// </summary>
        public DateTime AppStartTime { get; set; }
        public DateTime AppErrorTime { get; set; }
        public DateTime RepotedOn { get; set; }
        public string Type { get; set; }
    }
}
