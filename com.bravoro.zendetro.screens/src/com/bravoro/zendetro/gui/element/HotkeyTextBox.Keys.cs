using System;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Key classification and the stored combination of the hotkey box.
	/// </summary>
	internal partial class HotkeyTextBox
	{
		/// <summary>A key that can end a combination: letters, digits, function, numpad, navigation and punctuation keys.</summary>
		private static bool IsRegularKey(KeyEventArgs e)
		{
			Keys k = e.KeyCode;
			return (k >= Keys.A && k <= Keys.Z)
				|| (k >= Keys.D0 && k <= Keys.D9)
				|| (k >= Keys.F1 && k <= Keys.F24)
				|| (k >= Keys.NumPad0 && k <= Keys.Divide)
				|| (k >= Keys.PageUp && k <= Keys.Down)
				|| k == Keys.Insert || k == Keys.Delete
				|| (k >= Keys.OemSemicolon && k <= Keys.OemBackslash);
		}

		/// <summary>Ctrl, Shift or Alt alone.</summary>
		private static bool IsModifierKey(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.ControlKey:
				case Keys.LControlKey:
				case Keys.RControlKey:
				case Keys.ShiftKey:
				case Keys.LShiftKey:
				case Keys.RShiftKey:
				case Keys.Menu:
				case Keys.LMenu:
				case Keys.RMenu:
					return true;
			}
			return false;
		}

		/// <summary>The name of the pressed key as it is shown and stored.</summary>
		private static string PressedKeyName(KeyEventArgs e)
		{
			return e.KeyCode.ToString();
		}

		/// <summary>Shows a stored combination ("CTRL+F5"); null shows none.</summary>
		public void SetHotKeyCode(string hotKeyCode)
		{
			_keyCode = Keys.None;
			if (string.IsNullOrEmpty(hotKeyCode))
			{
				Text = Default;
				return;
			}
			Text = hotKeyCode;
			string key = hotKeyCode.Substring(hotKeyCode.LastIndexOf('+') + 1);
			Keys parsed;
			if (Enum.TryParse(key, out parsed))
				_keyCode = parsed;
		}

		/// <summary>True while the box holds no complete combination (no regular key).</summary>
		public bool IsIncomplete()
		{
			return _keyCode == Keys.None;
		}
	}
}
