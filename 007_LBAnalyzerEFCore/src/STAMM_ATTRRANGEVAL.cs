/*
 * Holds no behaviour, only state: a required Guid key and four nullable properties, each virtual
 * so a subclass may override it.
 */
using System;


namespace LBAnalyzerEFCore
{
    public class STAMM_ATTRRANGEVAL
    {
		public STAMM_ATTRRANGEVAL() {
}
		
        public virtual Guid STAMM_ATTRRANGEVAL_ID { get; set; }		
        		
        /// <summary>
        /// This and the three properties below start as null and may stay null.
        /// </summary>
        public virtual Nullable<DateTime> REC_DATE { get; set; }		
        		
        public virtual Nullable<DateTime> CHG_DATE { get; set; }		
        		
        public virtual Nullable<Guid> REC_USER { get; set; }		
        		
        public virtual Nullable<Guid> CHG_USER { get; set; }
    }
}
