/*
 * Chooses a single grid (0) or a double grid (1).
 */
namespace com.bravoro.zendetro.gui.panel
{
	public enum Level2ViewMode {SingleGrid, DoubleGrid};
}
