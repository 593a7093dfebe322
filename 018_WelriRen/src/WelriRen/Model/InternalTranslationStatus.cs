namespace WelriRen.Model
{
    /// <summary>
    /// None is 0, so it is also the default value of this type.
    /// </summary>
    public enum InternalTranslationStatus
    {
        None = 000,
        /// <summary>
        /// Translation is pending
        /// </summary>
        NeedsConfirmation = 10
    }
}
