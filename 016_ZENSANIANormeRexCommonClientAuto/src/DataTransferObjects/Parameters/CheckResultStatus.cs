namespace ZENSANIA.NormeRex.Common.DataTransferObjects.Parameters
{
    /// <summary>
    /// What saving a checked item would do.
    /// </summary>
    public enum CheckResultStatus
    {
        Unchanged,
        New,
        Changed,
        Remove
    }
}
