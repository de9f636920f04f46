/*
 * Holds per-language type-conversion templates for code generation. A static Hashtable maps each
 * ProgramLanguage to a block of text. Each row of that text gives a source type, a target type and
 * an expression in which {0} marks where the source value goes. LanguageConverter keeps its own
 * Hashtable, created before LoadTemplates runs for the chosen language. ModuleKey pairs a key
 * address with a module name.
 */
using System; 
using System.Collections;
using PTLRuntime.Shared;
 
namespace Collections { 
	/// <summary>Ключ модуля</summary>
	internal class ModuleKey { 
		private string m_keyAddress; 
		private string m_module; 

		/// <summary>
		/// Both strings are stored as given, with no null or empty check; nothing in this class
		/// changes them afterwards.
		/// </summary>
		internal ModuleKey(string keyAddress, string module) {
			m_keyAddress = keyAddress;
			m_module = module;
		}
	} 
} 
 
namespace Metadata {
	/// <summary>Преобразователь типов для языка</summary>
	internal partial class LanguageConverter {
		private Hashtable m_table;

		/// <summary>
		/// Chaining to this() runs the parameterless constructor first, so m_table already exists
		/// when LoadTemplates is called with lang.
		/// </summary>
		internal LanguageConverter(ProgramLanguage lang) : this() {
			LoadTemplates(lang);
		}

		internal LanguageConverter() {
			m_table = new Hashtable();
		}
	}

	/// <summary>Шаблоны преобразования типов для языков</summary>
	internal partial class ConversionTable {
		/// <summary>
		/// Keyed by ProgramLanguage; each value is the whole template text for that language, not
		/// individual rows.
		/// </summary>
		private static Hashtable s_table;

		/// <summary>
		/// The static constructor runs once, before the first use of ConversionTable, so s_table is
		/// filled before any lookup.
		/// </summary>
		static ConversionTable() {
			s_table = new Hashtable();
			// Rows end with a newline and fields are split by tabs, and the text ends with an
			// empty line. For example, the row Int, Double, IntToDouble({0}) turns a value x into
			// IntToDouble(x). In this table String to Boolean, Int and Double give the constants
			// false, 0 and 0.0, which ignore the value.
			s_table[ProgramLanguage.MQL4] = "Boolean\tBoolean\t{0}\nBoolean\tInt\tBooleanToInt({0})\nBoolean\tDouble\tIntToDouble(BooleanToInt({0}))\nBoolean\tString\tIntToString(BooleanToInt({0}))\nInt\tBoolean\t({0}==1)\nInt\tInt\t{0}\nInt\tDouble\tIntToDouble({0})\nInt\tString\tIntToString({0})\nDouble\tBoolean\t({0}==1.0)\nDouble\tInt\tDoubleToInt({0})\nDouble\tDouble\t{0}\nDouble\tString\tDoubleToString({0})\nString\tBoolean\tfalse\nString\tInt\t0\nString\tDouble\t0.0\nString\tString\t{0}\nBoolean\tDateTime\tIntToTime(BooleanToInt({0}))\nBoolean\tChar\tIntToChar(BooleanToInt({0}))\nBoolean\tColor\tIntToColor(BooleanToInt({0}))\nInt\tDateTime\tIntToTime({0})\nInt\tChar\tIntToChar({0})\nInt\tColor\tIntToColor({0})\nDouble\tDateTime\tIntToTime(DoubleToInt({0}))\nDouble\tChar\tIntToChar(DoubleToInt({0}))\nDouble\tColor\tIntToColor(DoubleToInt({0}))\nString\tDateTime\tStringToDateTime({0})\nString\tChar\tStringGetChar({0},0)\nString\tColor\tIntToColor(StringToInt({0}))\nDateTime\tDateTime\t{0}\nDateTime\tChar\tIntToChar(TimeToInt({0}))\nDateTime\tColor\tIntToColor(TimeToInt({0}))\nChar\tDateTime\tIntToTime(CharToInt({0}))\nChar\tChar\t{0}\nChar\tColor\tIntToColor(CharToInt({0}))\nColor\tDateTime\tIntToTime(ColorToInt({0}))\nColor\tChar\tIntToChar(ColorToInt({0}))\nColor\tColor\t{0}\nDateTime\tBoolean\tIntToBoolean(TimeToInt({0}))\nDateTime\tInt\tTimeToInt({0})\nDateTime\tDouble\tIntToDouble(TimeToInt({0}))\nDateTime\tString\tDateTimeToString({0})\nDateTime\tColor\tIntToColor(TimeToInt({0}))\nChar\tBoolean\tIntToBoolean(CharToInt({0}))\nChar\tInt\tCharToInt({0})\nChar\tDouble\tIntToDouble(CharToInt({0}))\nChar\tString\tCharToString({0})\nChar\tColor\tIntToColor(CharToInt({0}))\nColor\tBoolean\tIntToBoolean(ColorToInt({0}))\nColor\tInt\tColorToInt({0})\nColor\tDouble\tIntToDouble(ColorToInt({0}))\nColor\tString\tColorToString({0})\nColor\tChar\tIntToChar(ColorToInt({0}))\n\n";
			// Same row format as the MQL4 table, but here strings are parsed with StringToBoolean,
			// StringToInt and StringToDouble.
			s_table[ProgramLanguage.CSharp] = "Boolean\tBoolean\t{0}\nBoolean\tInt\tBooleanToInt({0})\nBoolean\tDouble\tIntToDouble(BooleanToInt({0}))\nBoolean\tString\tIntToString(BooleanToInt({0}))\nInt\tBoolean\t{0}==1\nInt\tInt\t{0}\nInt\tDouble\tIntToDouble({0})\nInt\tString\tIntToString({0})\nDouble\tBoolean\t{0}==1.0\nDouble\tInt\tDoubleToInt({0})\nDouble\tDouble\t{0}\nDouble\tString\tDoubleToString({0})\nString\tBoolean\tStringToBoolean({0})\nString\tInt\tStringToInt({0})\nString\tDouble\tStringToDouble({0})\nString\tString\t{0}\nDateTime\tBoolean\tIntToBoolean(TimeToInt({0}))\nDateTime\tInt\tTimeToInt({0})\nDateTime\tDouble\tIntToDouble(TimeToInt({0}))\nDateTime\tString\tDateTimeToString({0})\nDateTime\tColor\tIntToColor(TimeToInt({0}))\nChar\tBoolean\tIntToBoolean(CharToInt({0}))\nChar\tInt\tCharToInt({0})\nChar\tDouble\tIntToDouble(CharToInt({0}))\nChar\tString\tCharToString({0})\nChar\tColor\tIntToColor(CharToInt({0}))\nColor\tBoolean\tIntToBoolean(ColorToInt({0}))\nColor\tInt\tColorToInt({0})\nColor\tDouble\tIntToDouble(ColorToInt({0}))\nColor\tString\tColorToString({0})\nColor\tChar\tIntToChar(ColorToInt({0}))\nBoolean\tDateTime\tIntToTime(BooleanToInt({0}))\nInt\tDateTime\tIntToTime({0})\nDouble\tDateTime\tIntToTime(DoubleToInt({0}))\nString\tDateTime\tStringToDateTime({0})\nDateTime\tDateTime\t{0}\nChar\tDateTime\tIntToTime(CharToInt({0}))\nColor\tDateTime\tIntToTime(ColorToInt({0}))\nBoolean\tChar\tIntToChar(BooleanToInt({0}))\nInt\tChar\tIntToChar({0})\nDouble\tChar\tIntToChar(DoubleToInt({0}))\nString\tChar\tStringGetChar({0},0)\nDateTime\tChar\tIntToChar(TimeToInt({0}))\nChar\tChar\t{0}\nColor\tChar\tIntToChar(ColorToInt({0}))\nBoolean\tColor\tIntToColor(BooleanToInt({0}))\nInt\tColor\tIntToColor({0})\nDouble\tColor\tIntToColor(DoubleToInt({0}))\nString\tColor\tIntToColor(StringToInt({0}))\nDateTime\tColor\tIntToColor(TimeToInt({0}))\nChar\tColor\tIntToColor(CharToInt({0}))\nColor\tColor\t{0}\n\n";
			// MQL5 reuses the MQL4 text, so editing an MQL4 row changes MQL5 as well.
			s_table[ProgramLanguage.MQL5] = s_table[ProgramLanguage.MQL4];
		}
	}
}
