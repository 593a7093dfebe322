namespace ZENSANIA.DatabaseManager.Mvvm
{
    /// <summary>
    /// An object that releases its registrations when it is no longer used.
    /// </summary>
    public interface ICleanup
    {
        /// <summary>
        /// Releases the object's registrations.
        /// </summary>
        void Cleanup();
    }
}
