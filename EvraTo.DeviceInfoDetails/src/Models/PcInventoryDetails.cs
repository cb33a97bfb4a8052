/*
 * Inventory record that carries operating system, hardware, network and audit fields, mostly as
 * free-form strings, plus lists of drive and software children. DeviceInfoDetails fills only a
 * subset of it, so fields such as Ram, Cpu or NetIp stay null for the mobile snapshot it builds.
 */
using System;
using System.Collections.Generic;

namespace EvraTo.DeviceInfoDetails.Models
{
    public class PcInventoryDetails
    {
        public string Os { get; set; }
        public string OsProdId { get; set; }
        public string OsServPack { get; set; }
        public string OsVers { get; set; }
        public string PciId { get; set; }
        public string Ram { get; set; }
        public string SerNo { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public string VesId { get; set; }
        public string Hardware { get; set; }
        /// <summary>
        /// Neither list is initialised here. Both stay null until a caller assigns them, as
        /// DeviceInfoDetails does.
        /// </summary>
        public List<PcInventoryDriveDetails> DriveDetails { get; set; }
        public List<PcInventorySoftwareDetails> SoftwareDetails { get; set; }
        public string DefaultGateway { get; set; }
        public string SystemType { get; set; }
        public string NetUser { get; set; }
        public string BiosVers { get; set; }
        public string NetName { get; set; }
        public string NetIp { get; set; }
        /// <summary>
        /// AuditDate, InstalledDate and the bool? flags are nullable, so unset values stay null
        /// instead of taking defaults. UpdatedOn is not nullable.
        /// </summary>
        public DateTime? AuditDate { get; set; }
        public string Comments { get; set; }
        public string Cpu { get; set; }
        public string DisplAdapt { get; set; }
        public string File { get; set; }
        public string GuId { get; set; }
        public bool? IsDeleted { get; set; }
        public string Keyboard { get; set; }
        public string Location { get; set; }
        public string Manufact { get; set; }
        public string Model { get; set; }
        public string Monitor { get; set; }
        public DateTime? InstalledDate { get; set; }
        public string Name { get; set; }
        public bool? Net { get; set; }
        public string NetCard1 { get; set; }
        public string NetCard2 { get; set; }
        public string NetMac { get; set; }
        public string SubnetMask { get; set; }
        public string DeviceTypeId { get; set; }
    }
}
