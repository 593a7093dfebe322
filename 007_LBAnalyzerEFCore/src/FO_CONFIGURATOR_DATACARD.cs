using System;

namespace LBAnalyzerEFCore
{
    /// <summary>
    /// Row of the keyless view of the same name; carries the four audit columns that its mapping configures.
    /// </summary>
    public class FO_CONFIGURATOR_DATACARD
    {
        public virtual Nullable<DateTime> REC_DATE { get; set; }

        public virtual Nullable<DateTime> CHG_DATE { get; set; }

        public virtual Nullable<Guid> REC_USER { get; set; }

        public virtual Nullable<Guid> CHG_USER { get; set; }
    }
}
