// Stand-in for the GlobalHotKey library (package not served): the members 025 HotkeyHelper calls.
using System.Windows.Input;

namespace GlobalHotKey
{
    /// <summary>
    /// A system-wide key combination registered with <see cref="HotKeyManager"/>.
    /// </summary>
    public class HotKey
    {
        /// <summary>
        /// Creates a key combination.
        /// </summary>
        public HotKey(Key key, ModifierKeys modifiers)
        {
            Key = key;
            Modifiers = modifiers;
        }

        /// <summary>
        /// The key.
        /// </summary>
        public Key Key { get; }

        /// <summary>
        /// The modifier keys held with it.
        /// </summary>
        public ModifierKeys Modifiers { get; }
    }
}
