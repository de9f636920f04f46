using System;
using System.Windows.Forms;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// A TextBox that only accepts key inputs and displays them as text.
	/// </summary>
	internal partial class HotkeyTextBox: TextBox
	{
		// Ctor
		public HotkeyTextBox()
		{
			// Default Text
			this.Text = "<None>";
		}

		/// <summary>
		/// Every key press is suppressed, so the text is only ever the built display string. Space
		/// on its own resets to "&lt;None&gt;"; other keys that are neither regular nor modifier
		/// are ignored.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Suppress everything
			e.SuppressKeyPress = true;

			if (!IsRegularKey(e) && !IsModifierKey(e))
			{
				if (e.KeyCode == Keys.Space)
				{
					// Special case - reset
					this.Text = "<None>";
					_keyCode = Keys.None;
				}
				return;
			}

			// Build up display text
			string s = "";

			if (IsRegularKey(e))
			{
				if(e.Control || e.Shift || e.Alt)
				{
					if(e.Control) s+="CTRL+";
					if(e.Shift) s+="SHIFT+";
					if(e.Alt) s+="ALT+";
					s+=PressedKeyName(e);
					_keyCode=e.KeyCode;
				}
				else
				{
					_keyCode = e.KeyCode;
					s = PressedKeyName(e);
				}
			}
			else if(e.Control || e.Shift || e.Alt)
			{
				if(e.Control) s+="CTRL+";
				if(e.Shift) s+="SHIFT+";
				if(e.Alt) s+="ALT+";
				// Modifiers alone only show a preview such as "CTRL+SHIFT+"; leaving _keyCode as
				// None makes OnKeyUp reset it.
				_keyCode=Keys.None;
			}
			else
			{
				_keyCode = Keys.None;
				s = "<None>";
			}

			// and display it
			Text = s;
		}

		/// <summary>
		/// Once the keys are released, a combination without a regular key reverts to
		/// "&lt;None&gt;".
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if(_keyCode == Keys.None)
			{
				Text = "<None>";
			}
		}


		// Attribute - the KeyCode

		private Keys _keyCode;
		private const string Default = "<None>";

	}
}
