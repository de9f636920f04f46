/*
 * Three colouring modes: Previous is described as "By difference" and Signed as "By sign".
 */
using System.ComponentModel;

namespace com.bravoro.zendetro.gui.element
{
	public enum ColouringModes
	{
		[Description ( "None" )]
		None,
		[Description( "By difference" )]
		Previous,
		[Description( "By sign" )]
		Signed
	}
}
