namespace WelriRen.Model
{
    /// <summary>
    /// Finished (25) sits between InProgress and Closed, so a numeric order matches the workflow.
    /// </summary>
    public enum NoteStatus
    {
        /// <summary>Note is not opened.</summary>
        New = 10,

        /// <summary>Note is being worked on.</summary>
        InProgress = 20,

        /// <summary>Note is finished.</summary>
        Finished = 25,

        /// <summary>Note is closed (archived).</summary>
        Closed = 30,
    }
}
