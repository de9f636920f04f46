/*
 * Six column view modes, each with a Description text: Data's is "Value" and Data_bar's is "Bar &
 * value".
 */
using System.ComponentModel;

namespace com.bravoro.zendetro.gui.element
{
	public enum AdvancedDataGridViewTextBoxColumnViewModes
	{
		[Description( "Value" )]
		Data,
		[Description( "Bar" ),Browsable(true)]
		Bar,
		[Description( "Bar & value" )]
		Data_bar,
		[Description( "Graphic" )]
		Graphic,
		[Description( "Text" )]
		Text,
		[Description( "Numeric only" )]
		NumericOnly
	}
}
