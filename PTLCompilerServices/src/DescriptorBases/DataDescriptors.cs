using System;
using System.Globalization;
using System.Xml;
using PTLCompilerServices.Code.Descriptors;
using PTLRuntime.Shared;

namespace DescriptorBases
{
	/// <summary>
	/// Something that has a key name in a descriptor collection.
	/// </summary>
	internal interface IDescribable
	{
		string GetName();
	}

	/// <summary>
	/// Key name and module of the descriptors.
	/// </summary>
	internal abstract partial class DescriptorBase
	{
		/// <summary>
		/// Key of the descriptor in a collection; the name unless a subclass needs more (function
		/// overloads).
		/// </summary>
		internal virtual string GetName()
		{
			return Name;
		}

		string IDescribable.GetName()
		{
			return GetName();
		}

		internal void SetModule(string module)
		{
			owningModule = module;
		}

		internal void SetPosition(int position)
		{
			positionIndex = position;
		}

		internal static PTLDataTypes ParseType(string type)
		{
			switch (type.ToLowerInvariant())
			{
				case "bool":
					return PTLDataTypes.Boolean;
				case "numeric":
					return PTLDataTypes.Double;
			}
			return (PTLDataTypes)Enum.Parse(typeof(PTLDataTypes), type, true);
		}

		/// <summary>
		/// Type name as the XML files and function keys write it (Int, Double, Boolean...).
		/// </summary>
		internal static string TypeName(PTLDataTypes type)
		{
			switch (type)
			{
				case PTLDataTypes.Int: return "Int";
				case PTLDataTypes.Double: return "Double";
				case PTLDataTypes.String: return "String";
				case PTLDataTypes.Boolean: return "Boolean";
				case PTLDataTypes.Color: return "Color";
				case PTLDataTypes.DateTime: return "DateTime";
				case PTLDataTypes.Char: return "Char";
				case PTLDataTypes.Object: return "Object";
			}
			return "Void";
		}

		/// <summary>
		/// Default value of a type, the one a variable without initializer gets.
		/// </summary>
		internal static object DefaultValue(PTLDataTypes type)
		{
			switch (type)
			{
				case PTLDataTypes.Int: return 0;
				case PTLDataTypes.Double: return 0.0;
				case PTLDataTypes.String: return "";
				case PTLDataTypes.Boolean: return false;
				case PTLDataTypes.Color: return 0;
				case PTLDataTypes.DateTime: return 0L;
				case PTLDataTypes.Char: return ' ';
			}
			return null;
		}

		/// <summary>
		/// Value written the way the runtime parses it (invariant culture).
		/// </summary>
		internal static string FormatValue(object value)
		{
			if (value == null)
				return "";
			if (value is double)
				return ((double)value).ToString("R", CultureInfo.InvariantCulture);
			if (value is bool)
				return (bool)value ? "true" : "false";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		internal static object ParseValue(string text, PTLDataTypes type)
		{
			if (text == null)
				return DefaultValue(type);
			try
			{
				switch (type)
				{
					case PTLDataTypes.Int: return (int)SharedHelper.ParseDouble(text);
					case PTLDataTypes.Double: return SharedHelper.ParseDouble(text);
					case PTLDataTypes.Boolean: return text.Trim().ToLowerInvariant() == "true";
					case PTLDataTypes.Char: return text.Length > 0 ? text[0] : ' ';
					case PTLDataTypes.Color: return int.Parse(text, CultureInfo.InvariantCulture);
					case PTLDataTypes.DateTime: return long.Parse(text, CultureInfo.InvariantCulture);
					case PTLDataTypes.String: return text;
				}
			}
			catch (Exception)
			{
			}
			return DefaultValue(type);
		}
	}

	/// <summary>
	/// Variable of a data area (global, input, platform or system variable).
	/// </summary>
	internal class Variable2 : DescriptorBase
	{
		internal PTLDataTypes DataType;
		internal int[] Dimensions = new int[0];
		internal object Value;
		internal string Comment = "";
		internal bool IsSettable;
		/// <summary>
		/// Bounds of an input without min/max attributes: the system's default infinity (1e12),
		/// which the input descriptor's XML carries without loss.
		/// </summary>
		internal double Min = -1e12;
		internal double Max = 1e12;
		internal double Inc = 1;
		internal int Dec = 0;
		internal int InputOrder = -1;

		public override DescriptorType DescriptorType
		{
			get { return DescriptorType.Variable; }
		}

		/// <summary>
		/// Address of the variable in the data segment: module plus name.
		/// </summary>
		internal string Address
		{
			get { return Module + "." + Name; }
		}

		internal bool IsInput
		{
			get { return LinkType == PTLVarTypes.Input; }
		}

		/// <summary>
		/// Reads a "variable" element of a data area document.
		/// </summary>
		internal static Variable2 Create(XmlNode node, string module)
		{
			Variable2 variable = new Variable2();
			variable.Name = node.Attributes["name"].Value;
			variable.SetModule(module);
			variable.DataType = ParseType(node.Attributes["type"].Value);
			variable.Value = ParseValue(node.Attributes["value"] != null ? node.Attributes["value"].Value : null, variable.DataType);
			variable.Comment = node.Attributes["comment"] != null ? node.Attributes["comment"].Value : "";
			variable.IsSettable = node.Attributes["set"] != null && bool.Parse(node.Attributes["set"].Value);
			int size = node.Attributes["size"] != null ? int.Parse(node.Attributes["size"].Value) : 0;
			variable.Dimensions = new int[size];
			variable.LinkType = PTLVarTypes.Imported;
			return variable;
		}

		/// <summary>
		/// Descriptor of an input parameter of a compiled module.
		/// </summary>
		internal static Variable2 FromInput(InputVarDescriptor input)
		{
			Variable2 variable = new Variable2();
			string address = input.AddressKey;
			int dot = address.LastIndexOf('.');
			variable.Name = dot >= 0 ? address.Substring(dot + 1) : address;
			variable.SetModule(dot >= 0 ? address.Substring(0, dot) : "");
			variable.DataType = input.DataType;
			variable.Value = input.Value;
			variable.Comment = input.Comment;
			variable.Min = input.Min;
			variable.Max = input.Max;
			variable.Inc = input.Inc;
			variable.Dec = input.Dec;
			variable.InputOrder = input.OrderNumber;
			variable.LinkType = PTLVarTypes.Input;
			return variable;
		}

		public override string ToString()
		{
			string text = TypeName(DataType).ToLower();
			for (int i = 0; i < Dimensions.Length; i++)
				text += "[]";
			return "( variable ) " + text + " " + Name + (Comment.Length > 0 ? "\n" + Comment : "");
		}
	}

	/// <summary>
	/// Named constant.
	/// </summary>
	internal class Constant2 : DescriptorBase
	{
		internal PTLDataTypes DataType;
		internal object Value;
		internal string Comment = "";

		public override DescriptorType DescriptorType
		{
			get { return DescriptorType.Constant; }
		}

		internal static Constant2 Create(XmlNode node, string module)
		{
			Constant2 constant = new Constant2();
			constant.Name = node.Attributes["name"].Value;
			constant.SetModule(module);
			constant.DataType = ParseType(node.Attributes["type"].Value);
			constant.Value = ParseValue(node.Attributes["value"] != null ? node.Attributes["value"].Value : null, constant.DataType);
			constant.Comment = node.Attributes["comment"] != null ? node.Attributes["comment"].Value : "";
			constant.LinkType = PTLVarTypes.PTLConstVar;
			return constant;
		}

		public override string ToString()
		{
			return "( constant ) " + TypeName(DataType).ToLower() + " " + Name + " = " + FormatValue(Value);
		}
	}

	/// <summary>
	/// Exported function read back from a compiled module (its "expFunc" entry).
	/// </summary>
	internal class FunctionInfo
	{
		private string _name;
		private string[] _parameters;
		private PTLDataTypes _returnType;

		/// <summary>
		/// The entry's funcName is the name followed by the argument types
		/// ("Calc.Double.Int", "Fill.ref1.Double").
		/// </summary>
		internal static FunctionInfo FromXml(XmlNode node)
		{
			FunctionInfo info = new FunctionInfo();
			EntryPointDescriptor entry = EntryPointDescriptor.FromXml(node);
			string key = entry != null ? entry.FunctName : node.Attributes["funcName"].Value;
			string[] parts = key.Split('.');
			info._name = parts[0];
			info._parameters = new string[parts.Length - 1];
			Array.Copy(parts, 1, info._parameters, 0, info._parameters.Length);
			info._returnType = entry != null ? entry.ReturnValue : PTLDataTypes.Void;
			return info;
		}

		/// <summary>
		/// The descriptor of the function as seen from other modules.
		/// </summary>
		internal DescriptorBase ToDescriptor(string moduleName)
		{
			Execution.FunctionDescriptor function = new Execution.FunctionDescriptor(moduleName, _name, _returnType);
			function.FunctType = PTLFuncType.PTLExtensibleFunction;
			bool byRef = false;
			int dims = 0;
			foreach (string part in _parameters)
			{
				if (part == "ref")
				{
					byRef = true;
					continue;
				}
				if (part.StartsWith("ref") && part.Length > 3 && char.IsDigit(part[3]))
				{
					dims = int.Parse(part.Substring(3));
					continue;
				}
				Expressions.ParameterDescriptor p = new Expressions.ParameterDescriptor();
				p.Name = "param" + function.GetParameterCount();
				p.DataType = DescriptorBase.ParseType(part);
				p.PassingMode = byRef ? PTLVarTypes.Ref : PTLVarTypes.In;
				p.ArrayDimension = dims;
				p.Owner = function;
				p.SetModule(moduleName);
				function.AddParameter(p);
				byRef = false;
				dims = 0;
			}
			function.RefreshVerifiers();
			return function;
		}
	}

	/// <summary>
	/// Exported variable read back from a compiled module (its "expVars" entry).
	/// </summary>
	internal class VariableSpec
	{
		private string _address;
		private PTLDataTypes _dataType;

		internal VariableSpec(XmlNode node)
		{
			_address = node.Attributes["address"].Value;
			_dataType = DescriptorBase.ParseType(node.Attributes["dataType"].Value);
		}

		internal DescriptorBase ToDescriptor()
		{
			Variable2 variable = new Variable2();
			int dot = _address.LastIndexOf('.');
			variable.Name = dot >= 0 ? _address.Substring(dot + 1) : _address;
			variable.SetModule(dot >= 0 ? _address.Substring(0, dot) : "");
			variable.DataType = _dataType;
			variable.Value = DescriptorBase.DefaultValue(_dataType);
			variable.LinkType = PTLVarTypes.PTLPublicVar;
			return variable;
		}
	}

	/// <summary>
	/// Syntax of one language: its reserved words.
	/// </summary>
	internal class SyntaxRules
	{
		private ProgramLanguage _language;
		private string[] _reservedWords;

		internal SyntaxRules(ProgramLanguage language, string[] reservedWords)
		{
			_language = language;
			_reservedWords = reservedWords;
		}

		internal ProgramLanguage GetLanguage()
		{
			return _language;
		}

		internal string[] GetReservedWords()
		{
			return _reservedWords;
		}

		internal bool IsReserved(string word)
		{
			return Array.IndexOf(_reservedWords, word) >= 0;
		}
	}

	/// <summary>
	/// Syntax rules and keyword maps of the languages.
	/// </summary>
	internal static class SyntaxRegistry
	{
		/// <summary>
		/// Reserved words of the PTL form every language is compiled from.
		/// </summary>
		private static readonly string[] s_ptlWords = new string[]
		{
			"function", "global", "input", "external", "const", "entry", "exported", "imported", "internal", "ref",
			"if", "else", "while", "for", "do", "return", "break", "continue", "switch", "case", "default",
			"int", "double", "string", "bool", "color", "datetime", "char", "void", "true", "false",
			"and", "or", "xor", "not", "option", "arraybase", "max", "min", "inc", "dec"
		};

		private static readonly string[] s_elWords = new string[]
		{
			"begin", "end", "if", "then", "else", "while", "for", "to", "downto", "var", "vars", "variable", "variables",
			"input", "inputs", "array", "arrays", "and", "or", "not", "true", "false", "repeat", "until", "once"
		};

		private static readonly string[] s_mqlWords = new string[]
		{
			"int", "double", "string", "bool", "color", "datetime", "char", "void", "static", "extern",
			"if", "else", "while", "for", "do", "return", "break", "continue", "switch", "case", "default", "true", "false"
		};

		internal static SyntaxRules GetRules(ProgramLanguage language)
		{
			return new SyntaxRules(language, GetWords(language));
		}

		/// <summary>
		/// Same rules; the words need no further preparation.
		/// </summary>
		internal static SyntaxRules GetCompiledRules(ProgramLanguage language)
		{
			return GetRules(language);
		}

		/// <summary>
		/// The keyword map of a language, one word a line.
		/// </summary>
		internal static string PreloadEncoding(ProgramLanguage language)
		{
			return string.Join("\n", GetWords(language));
		}

		private static string[] GetWords(ProgramLanguage language)
		{
			switch (language)
			{
				case ProgramLanguage.EL:
				case ProgramLanguage.Eltrader:
					return s_elWords;
				case ProgramLanguage.MQL4:
				case ProgramLanguage.MQL5:
				case ProgramLanguage.MQLII:
					return s_mqlWords;
			}
			return s_ptlWords;
		}
	}

	/// <summary>
	/// Checks attached to a function descriptor (its call rules).
	/// </summary>
	internal class RuleCollection : System.Collections.ArrayList
	{
	}
}
