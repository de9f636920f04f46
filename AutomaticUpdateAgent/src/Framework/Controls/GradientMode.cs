/*
 * Gradient direction choices, numbered from zero in declaration order.
 */
namespace Framework.Controls
{
	public enum GradientMode
	{
		Vertical, 
		VerticalCenter, 
		Horizontal, 
		HorizontalCenter, 
		Diagonal
	}
}
