namespace WelriRen.Model
{
    /// <summary>
    /// There is no member for 0, so a default or unset value matches no link type.
    /// </summary>
    public enum TaskLinkType
    {
        /// <summary>
        /// Task depends on another task
        /// </summary>
        DependingOn = 10,

        /// <summary>
        /// Task is related to another task
        /// </summary>
        RelatedTo = 20
    }
}
