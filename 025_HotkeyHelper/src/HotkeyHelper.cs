using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GlobalHotKey;
using HotkeyHelper.Model;

namespace HotkeyHelper {

	public static class HotkeyHelper
	{
		private static readonly HotKeyManager _hotKeyManager;
		private static readonly List<IHotkey> _registeredHotkeys;

		/// <summary>
		/// One manager and list are shared by the whole process, so hotkeys registered anywhere are
		/// visible to every window.
		/// </summary>
		static HotkeyHelper()
		{
			_registeredHotkeys = new List<IHotkey>();

			_hotKeyManager = new HotKeyManager();
			_hotKeyManager.KeyPressed += HotKeyManagerOnKeyPressed;
		}

		public static void AddHotkey(params IHotkey[] hotkeys)
		{
			// Null or empty input is a no-op.
			if (hotkeys == null || !hotkeys.Any())
			{
				return;
			}

			foreach (var hotkey in hotkeys)
			{
				if (hotkey is GlobalHotkey globalHotkey)
				{
					// Only global hotkeys are registered with the system; window hotkeys keep a
					// null HotKey and fire only through OnKeyDown.
					hotkey.HotKey = _hotKeyManager.Register(globalHotkey.Key, globalHotkey.CobinedModifierKeys);
				}

				_registeredHotkeys.Add(hotkey);
			}
		}

		/// <summary>
		/// Builds the modifier set from the live keyboard state, treating left and right keys
		/// alike; Windows and other modifiers are never included.
		/// </summary>
		public static ModifierKeys GetModifierKeys()
		{
			ModifierKeys result = ModifierKeys.None;
			if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
			{
				result = ModifierKeys.Control;
			}

			if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
			{
				if (result != ModifierKeys.None)
				{
					result = result | ModifierKeys.Alt;
				}
				else
				{
					result = ModifierKeys.Alt;
				}
			}

			if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
			{
				if (result != ModifierKeys.None)
				{
					result = result | ModifierKeys.Shift;
				}
				else
				{
					result = ModifierKeys.Shift;
				}
			}

			return result;
		}

		/// <summary>
		/// Handles the key down event for registered window hotkeys and executes the associated action if the key and modifiers match.
		/// </summary>
		/// <remarks>If a matching registered hotkey is found, its action is executed and the event is marked as handled. The method processes hotkeys that are not restricted to specific windows, and hotkeys restricted to the type of the specified window.</remarks>
		/// <param name="keyEventArgs">The event data for the key down event, containing information about the key that was pressed.</param>
		/// <param name="window">An optional window whose type selects the window-restricted hotkeys to consider. If null, only hotkeys not restricted to specific windows are checked.</param>
		public static void OnKeyDown(KeyEventArgs keyEventArgs, Window window = null)
		{
			// Only WindowHotkey entries are matched here; a null or empty WindowsToActOn makes a
			// hotkey fire in every hooked window, otherwise the window's exact runtime type must
			// be listed, so a derived window type does not match its base.
			var hotkeysToExecute = _registeredHotkeys.OfType<WindowHotkey>()
				.Where(x => x.WindowsToActOn is null || !x.WindowsToActOn.Any() || (window is not null && x.WindowsToActOn.Contains(window.GetType())))
				.Where(x => x.Key == keyEventArgs.Key && x.ModifierKey == GetModifierKeys()).ToList();
			if (hotkeysToExecute.Any())
			{
				// Every matching hotkey runs, not just the first; the event is marked handled once
				// any match is found, so later handlers do not see the key.
				hotkeysToExecute.ForEach(x => {
					x?.Action?.Invoke(window);
					keyEventArgs.Handled = true;
				});
			}
		}

		/// <summary>
		/// Registers hotkey handling for the specified window by attaching an event handler for key presses.
		/// </summary>
		/// <remarks>Call this method to enable window-specific hotkey behavior. Key presses in the window are passed to <see cref="OnKeyDown"/> together with the window.</remarks>
		/// <param name="window">The window for which hotkey handling is to be registered. Cannot be null.</param>
		public static void RegisterHotekyHelper(Window window)
		{
			// The handler stays attached for the window's lifetime; calling this twice on one
			// window runs each hotkey twice per key press.
			window.KeyDown += (sender, args) =>
			{
				OnKeyDown(args, window);
			};
		}

		public static void UnregisterHotkeys()
		{
				// Global hotkeys are released before the list is cleared, since afterwards there
				// is no record left to unregister them with.
				_registeredHotkeys.OfType<GlobalHotkey>().ToList()?.ForEach(x => _hotKeyManager.Unregister(x.HotKey));
				_registeredHotkeys.Clear();
		}

		public static void UnregisterKey(Guid hotkeyId)
		{
			var hotkeyToBeRemove = _registeredHotkeys.FirstOrDefault(x => x.Id == hotkeyId);
			if (hotkeyToBeRemove != null)
			{
				// This also runs for window hotkeys, whose HotKey was never set by AddHotkey.
				_hotKeyManager.Unregister(hotkeyToBeRemove.HotKey);
				_registeredHotkeys.Remove(hotkeyToBeRemove);
			}
		}

		private static void HotKeyManagerOnKeyPressed(object? sender, KeyPressedEventArgs e)
		{
			// Matching uses the combined modifiers, the same value passed to Register, so a hotkey
			// built with Control and Alt split across both modifier slots still matches a press
			// reported as Control|Alt.
			var hotkeysToExecute = _registeredHotkeys.OfType<GlobalHotkey>().Where(x => x.Key == e.HotKey.Key && x.CobinedModifierKeys == e.HotKey.Modifiers).ToList();
			if (hotkeysToExecute.Any())
			{
				hotkeysToExecute.ForEach(x => {
					x?.Action?.Invoke();
				});
			}
		}
	}
}
