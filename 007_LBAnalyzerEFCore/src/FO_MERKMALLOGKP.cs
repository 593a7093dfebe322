using System;

namespace LBAnalyzerEFCore
{
    /// <summary>
    /// Carries the key and the four audit columns that its mapping configures.
    /// </summary>
    public class FO_MERKMALLOGKP
    {
        public virtual Guid FO_MERKMALLOGKP_ID { get; set; }

        public virtual Nullable<DateTime> REC_DATE { get; set; }

        public virtual Nullable<DateTime> CHG_DATE { get; set; }

        public virtual Nullable<Guid> REC_USER { get; set; }

        public virtual Nullable<Guid> CHG_USER { get; set; }
    }
}
