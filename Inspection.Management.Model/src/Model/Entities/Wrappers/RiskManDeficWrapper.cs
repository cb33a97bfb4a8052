/*
 * Wraps a deficiency record and sets two display flags once, at construction. Cleared is true when
 * DatClear has a value, and overdue is true when the item is not cleared and DueDate is before
 * today.
 */
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using System;

namespace Inspection.Management.Model.Entities.Wrappers
{
    public class RiskManDeficWrapper : BaseEntityWrapper<RiskManDefic>
    {
        private bool _IsOverDue;
        private bool _IsCleared;
        public bool IsOverDue
        {
            get { return _IsOverDue; }
            set { SetProperty(ref _IsOverDue, value); }
        }
        public bool IsCleared
        {
            get { return _IsCleared; }
            set { SetProperty(ref _IsCleared, value); }
        }

        public RiskManDeficWrapper(RiskManDefic entity) : base(entity)
        {
            IsCleared = entity.DatClear != null;
            // An item due today is not yet overdue, and neither flag is recomputed if the entity
            // changes later.
            IsOverDue = IsCleared == false && entity.DueDate < DateTime.Now.Date;
        }
    }
}
