using System;

namespace LBAnalyzerEFCore
{
    /// <summary>
    /// Carries the key, the four audit columns and the MATART column that its mapping configures.
    /// </summary>
    public class KONFIG_BASE
    {
        public virtual Guid KONFIG_BASE_ID { get; set; }

        public virtual Nullable<DateTime> REC_DATE { get; set; }

        public virtual Nullable<DateTime> CHG_DATE { get; set; }

        public virtual Nullable<Guid> REC_USER { get; set; }

        public virtual Nullable<Guid> CHG_USER { get; set; }

        public virtual int MATART { get; set; }
    }
}
