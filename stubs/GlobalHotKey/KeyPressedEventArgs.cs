// Stand-in for the GlobalHotKey library (package not served): the members 025 HotkeyHelper calls.
namespace GlobalHotKey
{
    /// <summary>
    /// Names the registered hot key that was pressed.
    /// </summary>
    public class KeyPressedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the event data.
        /// </summary>
        public KeyPressedEventArgs(HotKey hotKey)
        {
            HotKey = hotKey;
        }

        /// <summary>
        /// The hot key that was pressed.
        /// </summary>
        public HotKey HotKey { get; }
    }
}
