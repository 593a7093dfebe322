namespace WelriRen.Model
{
    /// <summary>
    /// No member is 0, so a default value matches no billing status.
    /// </summary>
    public enum WorkingHourBillingStatus
    {
        /// <summary>
        /// Created (human resource management)
        /// </summary>
        New = 10,

        /// <summary>
        /// Reported
        /// </summary>
        Reported = 20,

        /// <summary>
        /// not relevant for human resources
        /// </summary>
        NotRelevant = 30,
    }
}
