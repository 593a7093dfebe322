/*
 * Describes a hotkey checked in a window's KeyDown: OnKeyDown matches Key and ModifierKey against
 * the modifiers held now and passes the window to Action.
 */
using System;
using System.Windows;
using System.Windows.Input;

using GlobalHotKey;

namespace HotkeyHelper.Model {

	public class WindowHotkey : IHotkey
	{
		public Action<Window> Action { get; set; }
		public string Description { get; set; }
		public HotKey HotKey { get; set; }
		public Guid Id { get; set; }
		public Key Key { get; set; }
		public ModifierKeys ModifierKey { get; set; }
		public string Name { get; set; }
		public Type[] WindowsToActOn { get; set; }

		public WindowHotkey(Key key, Action<Window> action, ModifierKeys modifierKeys = ModifierKeys.None, params Type[] hotkeyWindowType)
		{
			Key = key;
			ModifierKey = modifierKeys;
			// Null or empty means every window; otherwise the window's exact runtime type must be
			// listed.
			WindowsToActOn = hotkeyWindowType;
			Action = action;
			Id = Guid.NewGuid();
		}
	}
}
