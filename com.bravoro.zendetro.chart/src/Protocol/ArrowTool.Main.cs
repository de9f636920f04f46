namespace Protocol
{
	/// <summary>The arrow is the glyph of its code in the symbol font, drawn as the tool's text.</summary>
	internal partial class ArrowTool
	{
		public int ArrowCode()
		{
			return selectedArrow;
		}

		public void ArrowCode(int code)
		{
			selectedArrow = code;
			text2 = ((char)code).ToString();
		}
	}
}
