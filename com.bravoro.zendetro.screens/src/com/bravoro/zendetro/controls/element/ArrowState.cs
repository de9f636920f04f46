/*
 * Three arrow states; Null is an ordinary enum member, not a null reference.
 */
using System.Windows.Forms;

namespace com.bravoro.zendetro.controls.element
{
	public enum ArrowState
	{
		Up,
		Down,
		Null
	}
}
