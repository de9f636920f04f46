/*
 * Declares a callback that receives a Size struct by value.
 */
using System.Drawing;
 
namespace com.bravoro.zendetro.controls.element
{
	public delegate void SizeChangeHandler(Size size);
}
