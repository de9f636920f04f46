namespace com.bravoro.zendetro.util
{
	public partial class Const
	{
		/// <summary>The login screen a branding asks for (getLoginScreenType).</summary>
		public enum LoginScreenType
		{
			SIMPLE = 0,
			POWERTRADER = 1,
			MULTISTATION = 2,
		}
	}
}
