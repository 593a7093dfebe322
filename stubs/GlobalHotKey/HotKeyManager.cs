// Stand-in for the GlobalHotKey library (package not served): the members 025 HotkeyHelper calls.
// Registers keys with user32 RegisterHotKey on a message-only window and raises KeyPressed on WM_HOTKEY (Windows only).
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;

namespace GlobalHotKey
{
    /// <summary>
    /// Registers system-wide hot keys and reports when one is pressed.
    /// </summary>
    public class HotKeyManager : IDisposable
    {
        private const int WmHotKey = 0x0312;
        private readonly HwndSource _source;
        private readonly Dictionary<int, HotKey> _registered = new Dictionary<int, HotKey>();
        private int _nextId;

        /// <summary>
        /// Raised when a registered hot key is pressed.
        /// </summary>
        public event EventHandler<KeyPressedEventArgs> KeyPressed;

        /// <summary>
        /// Creates the message-only window that receives the hot key messages.
        /// </summary>
        public HotKeyManager()
        {
            _source = new HwndSource(new HwndSourceParameters("GlobalHotKey") { ParentWindow = new IntPtr(-3), WindowStyle = 0 });
            _source.AddHook(WndProc);
        }

        /// <summary>
        /// Registers a key with modifiers system-wide; throws when Windows refuses it (e.g. taken by another program).
        /// </summary>
        public HotKey Register(Key key, ModifierKeys modifiers)
        {
            int id = ++_nextId;
            if (!RegisterHotKey(_source.Handle, id, (uint)modifiers, (uint)KeyInterop.VirtualKeyFromKey(key)))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            HotKey hotKey = new HotKey(key, modifiers);
            _registered.Add(id, hotKey);
            return hotKey;
        }

        /// <summary>
        /// Releases a hot key this manager registered; any other value is ignored.
        /// </summary>
        public void Unregister(HotKey hotKey)
        {
            foreach (KeyValuePair<int, HotKey> pair in _registered.Where(x => ReferenceEquals(x.Value, hotKey)).ToList())
            {
                UnregisterHotKey(_source.Handle, pair.Key);
                _registered.Remove(pair.Key);
            }
        }

        /// <summary>
        /// Releases all hot keys and the message window.
        /// </summary>
        public void Dispose()
        {
            foreach (HotKey hotKey in _registered.Values.ToList()) Unregister(hotKey);
            _source.RemoveHook(WndProc);
            _source.Dispose();
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WmHotKey && _registered.TryGetValue(wParam.ToInt32(), out HotKey hotKey))
            {
                KeyPressed?.Invoke(this, new KeyPressedEventArgs(hotKey));
                handled = true;
            }
            return IntPtr.Zero;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);
    }
}
