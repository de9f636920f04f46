using com.bravoro.zendetro.chart;

namespace App.Studies.Stick
{
	/*==================================================================
	| Name:	EventMarker
	|
	| Inherits: SymbolMarkerPreset
	 +================================================================*/
	internal class EventMarker: MarkerPresets.SymbolMarkerPreset
	{
		#region Methods

		/// <summary>
		/// Marker constructor
		/// </summary>
		/// <param name="chart">Chart area</param>
		/// <param name="stick">minimal object width</param>
		public EventMarker (ChartPanel chart, int stick)
			: base (chart, stick)
		{
		}

		#endregion Methods
	} // EventMarker class
} // App.Studies.Stick
