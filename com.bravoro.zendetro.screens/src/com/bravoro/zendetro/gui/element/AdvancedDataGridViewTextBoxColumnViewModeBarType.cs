using System.ComponentModel;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Selects whether cells are compared as text, numbers or raw data.
	/// </summary>
	public enum AdvancedDataGridViewTextBoxColumnSortRule
	{
		Text,
		Numeric,
		Data,
		// No rule of its own (columns that are not advanced columns); such rows compare equal.
		Auto,
		None
	}

	/// <summary>
	/// Bar length is either absolute or relative, and can be relative across the whole column.
	/// </summary>
	public enum AdvancedDataGridViewTextBoxColumnViewModeBarType
	{
		[Description( "Absolute" )]
		Absolute,
		[Description( "Relative" )]
		Relative,
		[Description( "Relative by column" )]
		RelativeColumn,
		[Description( "Absolute value" )]
		AbsoluteValue,
		[Description( "Absolute by column" )]
		AbsolutelyColumn
	}

	/// <summary>
	/// Number is shown to the user as Count.
	/// </summary>
	public enum AdvancedDataGridViewTextBoxColumnTotalType
	{
		[Description( "Sum" )]
		Sum,
		[Description( "Average" )]
		Average,
		[Description( "Count" )]
		Number
	}

}
