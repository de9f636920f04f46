using System;
using System.Drawing;

namespace com.bravoro.zendetro.chart
{
	#region Constants

	/// <summary>
	/// Type for relative calculation in ChartAlert
	/// </summary>
	public enum RelativeCalculationType
	{
		/// <summary>
		/// A default-initialized value is BeginOfTheScreen, since it is 0.
		/// </summary>
		BeginOfTheScreen = 0,
		BeginOfTheData,
		BeginOfTheDay,
		CustomValue,
		CustomDate
	} // TRelativeCalculationType

	/// <summary>
	/// type for object in ChartAlert
	/// </summary>
	public enum AlertObjectType
	{
		/// <summary>
		/// Empty is 0, so a default-initialized AlertObjectType means no object.
		/// </summary>
		Empty = 0,
		HorLine,
		VertLine,
		Line,
		Ind,
		Instrument
	} // AlertObjectType()

	/// <summary>
	/// Relation of a point to a line
	/// </summary>
	internal enum PointRelation
	{
		ctParallel = 0,
		ctSameLine,
		ctOnBounds,
		ctInBounds,
		ctOutBounds
	} // PointRelation

	#endregion

	/// <summary>
	/// Relation together with its point
	/// </summary>
	internal struct RelationInfo
	{
		public PointRelation Relation;
		public CheckPoint Point;
	} // RelationInfo

	/// <summary>
	/// Condition for Alert()
	/// </summary>
	public enum ChartAlertConditionType {
		/// <summary>
		/// Empty is the only negative value. The real conditions run from 0 to 4 and are set
		/// explicitly.
		/// </summary>
		Empty = -1, 		// Alert for empty objects
		Cross = 0, 			// Some object is crossed another in any direction
		CrossAbove = 1, 	// Some object crosses another in upward direction
		CrossBelove = 2, 	// conversely
		More = 3, 			// Value of object 1 is greater that value of an object 2
		Less = 4, 			// lower
		Custom = 5			// written by the user as a script
	}

	/// <summary>
	/// GrapgicType for calculate bars X-position
	/// </summary>
	public enum GraphicType
	{
		Absolute = 0,
		Relative
	} // GraphicType

	/// <summary>
	/// Values run from 0 to 2, and AllData is the default.
	/// </summary>
	public enum ExportDataType
	{
		AllData = 0, // All data
		Selected,	 // Selected fileRange
		Modifyed	 // Modifyed data
	}

	public delegate void GenerateScriptHandler (ChartAlert alert, com.bravoro.zendetro.util.ScriptLookupMode mode, string name, string lang);
}
