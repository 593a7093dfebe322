namespace WelriRen.Model
{
    /// <summary>
    /// Values roughly rise with access, from unverified up to Administrator at 40; Unverified is 0,
    /// so a default user type is unverified.
    /// </summary>
    public enum UserType
    {
        /// <summary> These users are created but not verified </summary>
        Unverified = 0,

        /// <summary>
        /// Users no longer able to login but provide historic information
        /// </summary>
        History = 1,

        /// <summary>
        /// These users are created but not verified
        /// </summary>
        Pending = 5,

        /// <summary>
        /// Customer sits between Pending and Support; new types with more access than customers
        /// should take a number above 10.
        /// </summary>
        Customer = 10,

        /// <summary>
        /// Can access support customer tasks and errors
        /// </summary>
        Support = 20,

        /// <summary>
        /// Can access development tasks and errors
        /// </summary>
        Developer = 30,

        /// <summary>
        /// Can access support and development tasks
        /// Can access statistics and management functions
        /// </summary>
        Administrator = 40
    }
}
