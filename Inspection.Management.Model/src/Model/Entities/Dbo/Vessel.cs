/*
 * Maps the Vessel table to a Prism BindableBase object holding an identifier, name, IMO number,
 * inspection-status text and a visit key. It also holds a one-to-many list of visits that
 * SQLiteNetExtensions can load. Every setter goes through SetProperty, so bound views are notified
 * only when a value actually changes.
 */
using System.Collections.Generic;
using Inspection.Management.Models.Entities.Dbo;
using Prism.Mvvm;
using SQLiteNetExtensions.Attributes;
using SQLite;
namespace Inspection.Management.Model.Entities.Dbo
{
    [Table("Vessel")]
    public class Vessel : BindableBase
    {
        #region  New Declaration
        private string _vesId;
        private string _name;
        private List<VesVisit> _VesVisits;
        private string _ImoNumber;
        private string _VstID;
        private string _VesselInspectionStatus;
        #endregion New Declaration

        #region Public Property

        [Column("VES_ID"), PrimaryKey]
        public string VesId
        {
            get => _vesId;
            set => SetProperty(ref _vesId, value);
        }

        [Column("VES_Name")]
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        [Column("VES_IMOnumber")]
        public string ImoNumber
        {
            get => _ImoNumber;
            set => SetProperty(ref _ImoNumber, value);
        }

        [Column("VES_InspectionStatus")]
        public string VesselInspectionStatus
        {
            get => _VesselInspectionStatus;
            set => SetProperty(ref _VesselInspectionStatus, value);
        }

        /// <summary>
        /// A single visit key stored on the vessel row itself, separate from the VesVisits list
        /// below.
        /// </summary>
        [Column("VST_ID"), ForeignKey(typeof(VesVisit))]
        public string VstID
        {
            get => _VstID;
            set => SetProperty(ref _VstID, value);
        }
        #endregion


        /// <summary>
        /// Loaded by SQLiteNetExtensions; it stays null until relations are read or a list is
        /// assigned.
        /// </summary>
        [OneToMany]
        public List<VesVisit> VesVisits

        {
            get => _VesVisits;
            set => SetProperty(ref _VesVisits, value);
        }
    }
}
