using System;
using PTLRuntime.Shared;

namespace Metadata
{
	/// <summary>
	/// Loading of a language's conversion templates.
	/// </summary>
	internal partial class LanguageConverter
	{
		private ProgramLanguage m_language;

		/// <summary>
		/// Fills the table from the language's conversion templates ("from\tto\ttemplate" lines);
		/// a language without templates keeps an empty table.
		/// </summary>
		internal void LoadTemplates(ProgramLanguage lang)
		{
			m_language = lang;
			m_table.Clear();
			string templates = ConversionTable.GetTemplates(lang);
			if (templates == null)
				return;
			foreach (string line in templates.Split('\n'))
			{
				if (line.Length == 0)
					break;
				string[] parts = line.Split('\t');
				if (parts.Length == 3)
					m_table[parts[0] + "\t" + parts[1]] = parts[2];
			}
		}

		/// <summary>
		/// The expression converted from one type to the other, or null without a template.
		/// </summary>
		internal string Convert(string expression, string fromType, string toType)
		{
			string template = (string)m_table[fromType + "\t" + toType];
			return template == null ? null : template.Replace("{0}", expression);
		}
	}

	internal partial class ConversionTable
	{
		internal static string GetTemplates(ProgramLanguage lang)
		{
			return (string)s_table[lang];
		}
	}
}
