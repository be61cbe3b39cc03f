using System;

namespace IxleRen.Common.Types.CcmDbAccess
{
    /// <summary>
    /// A record that a worker claims and takes through its states: status and the times of
    /// creation, start, finish, error and abandonment, with the columns that hold them.
    /// </summary>
    public abstract class DbBomClaimable : DbBom
    {
        public abstract string DatabaseStatusColumnName { get; }

        public abstract string DatabaseCreateAtColumnName { get; }

        public abstract string DatabaseStartAtColumnName { get; }

        public abstract string DatabaseFinishAtColumnName { get; }

        public abstract string DatabaseErrorMessageColumnName { get; }

        public abstract string DatabaseErrorAtColumnName { get; }

        public abstract string DatabaseAbandonedAtColumnName { get; }

        public ItemStatus ItemStatus { get; set; }

        public DateTime CreateAt { get; set; }

        public DateTime? StartAt { get; set; }

        public DateTime? FinishAt { get; set; }

        public string ErrorMessage { get; set; }

        public DateTime? ErrorAt { get; set; }

        public DateTime? AbandonedAt { get; set; }
    }
}
