namespace WelriRen.Model
{
    /// <summary>
    /// EditedByZensania sits apart at 10, so new ordinary states can take 4 to 9.
    /// </summary>
    public enum ScriptStatus
    {
        None = 0,
        Editing = 1,
        Release = 2,
        History = 3,

        /// <summary>
        /// Script was edited on peldetec connector
        /// </summary>
        EditedByZensania = 10
    }
}
