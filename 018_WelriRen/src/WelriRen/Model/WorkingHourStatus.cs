namespace WelriRen.Model
{
    /// <summary>
    /// Values follow the billing and payout flow; a new state fits in the gap matching its step.
    /// </summary>
    public enum WorkingHourStatus
    {
        /// <summary>
        /// Created (human resource management)
        /// </summary>
        New = 10,
        
        Invoiced = 20,
        
        Paid = 30,

        Balanced = 40,

        ReleasedForPayout = 50
    }
}
