/*
 * Describes a system-wide hotkey: a key, up to two modifiers and a parameterless action.
 * HotkeyHelper.AddHotkey registers Key with CobinedModifierKeys, stores the returned HotKey for
 * later unregistering, and runs Action when a press matches the same key and combined modifiers.
 */
using System;
using System.Windows.Input;

using GlobalHotKey;

namespace HotkeyHelper.Model {

	public class GlobalHotkey : IHotkey
	{
		public Action Action { get; set; }
		public string Description { get; set; }
		public HotKey HotKey { get; set; }
		public Guid Id { get; set; }
		public Key Key { get; set; }
		public ModifierKeys ModifierKey { get; set; }
		public string Name { get; set; }

		/// <summary>
		/// Gets the combined set of modifier keys by merging the primary and secondary modifier keys.
		/// </summary>
		public ModifierKeys CobinedModifierKeys
		{
			get
			{
				// Since None is zero, the branches amount to ModifierKey | SecondModifierKey; for
				// example, Control and Shift give Control | Shift, and two None values give None.
				if (ModifierKey != ModifierKeys.None && SecondModifierKey == ModifierKeys.None)
				{
					return ModifierKey;
				}
				else if (ModifierKey == ModifierKeys.None && SecondModifierKey != ModifierKeys.None)
				{
					return SecondModifierKey;
				}
				else if (ModifierKey != ModifierKeys.None && SecondModifierKey != ModifierKeys.None)
				{
					return ModifierKey | SecondModifierKey;
				}

				return ModifierKeys.None;
			}

		}

		/// <summary>
		/// Gets or sets the secondary modifier key.
		/// </summary>
		public ModifierKeys SecondModifierKey { get; set; }

		public GlobalHotkey(Key key, Action action, ModifierKeys modifierKey = ModifierKeys.None, ModifierKeys secondModifierKey = ModifierKeys.None)
		{
			// A fresh Id per instance is what HotkeyHelper.UnregisterKey searches for.
			Id = Guid.NewGuid();
			Key = key;
			ModifierKey = modifierKey;
			Action = action;
			SecondModifierKey = secondModifierKey;
		}
	}
}
