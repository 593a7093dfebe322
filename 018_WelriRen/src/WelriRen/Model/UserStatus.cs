namespace WelriRen.Model
{
    /// <summary>
    /// Active is 0, so a default status reads as active; Deleted only marks for deletion, it does
    /// not remove the user.
    /// </summary>
    public enum UserStatus
    {
        /// <summary>
        /// User is currently active an can login
        /// </summary>
        Active = 0,

        /// <summary>
        /// User is currently inactive
        /// </summary>
        InActive = 5,

        /// <summary>
        /// User is marked for deletion
        /// </summary>
        Deleted = 10
    }
}
