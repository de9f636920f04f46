using System.Drawing;
using System.Collections;

using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart;
using App.Studies.Stick;
namespace Protocol
{
	/*================================================================
	 | Name:	ArrowTool
	 |
	 | Inherits: TextDrawing
	 |
	 | Description:
	 |	This class is an arrow tool.
	 +================================================================*/
	internal partial class ArrowTool:TextDrawing
	{
		/// <summary>
		/// Default arrow symbol code
		/// </summary>
		private const int DefaultArrowCode = 252;

		/// <summary>
		/// Currently selected arrow index
		/// </summary>
		private int selectedArrow;

		/// <summary>
		/// Arrow tool constuctor.
		/// </summary>
		/// <param name="p">Parent chart</param>
		internal ArrowTool (ChartPanel p)
			: base (p, 4)
		{
			// Arrows are drawn as glyphs of this symbol font, so an arrow code is a character code
			// in it.
			font = new Font ("Wingdings", 14);
			ArrowCode (DefaultArrowCode);
		} // ArrowTool()

		#region Properties

		/// <summary>
		/// Gets and sets various tool properties.
		/// </summary>
		public override ArrayList Properties { get { ArrayList props = base.Properties; DynProperty textProp = DynProperty.getPropertyByName (props, "Text"); if (textProp != null) textProp.Group = "hidden"; propertyList.Add (new DynProperty ("ArrowCode", ArrowCode (), DynProperty.INTEGER, "appearance")); return props; } }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Callback function for setting properties.
		/// </summary>
		/// <param name="prop">dynamic property array</param>
		public override void callBack (ArrayList prop)
		{
			// The base applies the shared text properties first. The ArrowCode value is cast to
			// int, so it must be stored as an int.
			base.callBack (prop);
			ArrowCode ((int)DynProperty.getPropValue (prop, "ArrowCode"));
		} // callBack()

		#endregion Methods
	} // ArrowTool class
} // Protocol
