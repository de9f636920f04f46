/*
 * Bundles a locale, a display name and a file path, each stored exactly as passed to the
 * constructor.
 */
namespace com.bravoro.zendetro.util
{
	/// <summary>
	/// Describes a language added by branding: its locale, display name and properties file.
	/// </summary>
	public class LanguageInfo
	{
		public string Locale;
		public string Language;
		public string filePath;

		public LanguageInfo(string locale, string language, string filePath)
		{
			Locale = locale;
			Language = language;
			this.filePath = filePath;
		}
	}
}
