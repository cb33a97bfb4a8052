/*
 * Holds bindable filter and header values for a report: reporter, status, type, an optional date
 * range, vessel and activity id. Every setter goes through SetProperty, so bound views update only
 * when a value actually changes.
 */
using System;
using Prism.Mvvm;

namespace Inspection.Management.Models
{
    public class ReportDetails : BindableBase
    {
        private string _Reporter;

        public string Reporter
        {
            get { return _Reporter; }
            set { SetProperty(ref _Reporter, value); }
        }

        private string _Status;

        public string Status
        {
            get { return _Status; }
            set { SetProperty(ref _Status, value); }
        }

        private string _ReportType;

        public string ReportType
        {
            get { return _ReportType; }
            set { SetProperty(ref _ReportType, value); }
        }

        private DateTime? _FromDate;

        /// <summary>
        /// Both dates are nullable, so either end of the range may be left open, and the class does
        /// not check that FromDate precedes ToDate.
        /// </summary>
        public DateTime? FromDate
        {
            get { return _FromDate; }
            set { SetProperty(ref _FromDate, value); }
        }

        private DateTime? _ToDate;

        public DateTime? ToDate
        {
            get { return _ToDate; }
            set { SetProperty(ref _ToDate, value); }
        }

        /// <summary>
        /// Starts as a fixed sample name rather than null, so a bound view shows that name until a
        /// caller sets Vessel.
        /// </summary>
        private string _Vessel = "SAMPLE VESSEL";

        public string Vessel
        {
            get { return _Vessel; }
            set { SetProperty(ref _Vessel, value); }
        }
        private string _ActivityId;

        public string ActivityId
        {
            get { return _ActivityId; }
            set { SetProperty(ref _ActivityId, value); }
        }
    }
}
