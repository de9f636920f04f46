/*
 * Matches a keyboard event against a stored keystroke text: modifiers are detected by the
 * substrings "Shift", "Alt" and "Ctrl", and the key name is whatever follows the last space.
 */
using System;
using System.Windows.Forms;

namespace com.bravoro.zendetro.util
{
	//keystroke field has the format: modifier+...+keycode
	public class Hotkey	{

		public string Keystroke;
		public string Description;

		public static string chartAction1 = "rigth click on bar";

		public Hotkey(string Keystroke, String Description)
		{
			this.Keystroke=Keystroke;
			this.Description=Description;
		}

		
		//Return true if is the Key Pressed
		public bool isPressed(KeyEventArgs e)
		{
			
			// The mouse-action text never matches a key event.
			if(Keystroke==chartAction1){
				return false;
			}

			bool sh=Keystroke.IndexOf("Shift")>-1;
			bool al=Keystroke.IndexOf("Alt")>-1;
			bool c=Keystroke.IndexOf("Ctrl")>-1;
			string sKey = Keystroke.Substring(Keystroke.LastIndexOf(" ") + 1).Trim();

			bool hotKeyPressed=true;
			// Modifier states must match exactly, so an extra held modifier fails.
			if(c!=e.Control||al!=e.Alt||sh!=e.Shift	) {
				hotKeyPressed = false;
			}
			
			// For example, "Ctrl X" matches Ctrl plus X, since Keys.X renders as "X".
			if(hotKeyPressed&&((e.KeyCode+"")==sKey)) {
					return true;
			} 
						
			return false;
			
		}

	}
}
