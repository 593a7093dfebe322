/*
 * Shared members that let global and window hotkeys share one list and be found by Id.
 */
using System;
using System.Windows.Input;

using GlobalHotKey;

namespace HotkeyHelper.Model {

	public interface IHotkey
	{
		string Description { get; set; }
		HotKey HotKey { get; set; }
		Guid Id { get; set; }
		Key Key { get; set; }
		ModifierKeys ModifierKey { get; set; }
		string Name { get; set; }
	}
}
