/*
 * Shared base of the source translators. It holds the operand, operator and block stacks, a token
 * source, a syntax writer, global and local descriptors, keyword and identifier lists, labels, and
 * rule and name stacks. Subclasses such as ModuleTranslator and ExpressionTranslator reuse this
 * state and may replace the writer and parser.
 */
using System.Collections;
using System.Collections.Generic;
using PTLRuntime.Shared;
using PTLCompilerServices.Code.Descriptors;
using CodeGeneration;
using Collections;
using Compilation;
using Constants;
using DescriptorBases;
using Expressions;

namespace Metadata
{
	/// <summary>
	/// Common state of the source translators.
	/// </summary>
	internal partial class TranslatorBase : ICompileStep, ILabelProvider
	{
		public const string ReservedPrefix = "_reserved_";
		protected string CurrentText;
		protected Stack OperandStack;
		protected Stack OperatorStack;
		protected Stack BlockStack;
		protected FlexibleHashtable TokenSource;
		protected CompilationContext Context;
		protected SyntaxRules Writer;
		protected DescriptorCollection GlobalDescriptors;
		protected DescriptorCollection LocalDescriptors;
		private DataType _currentType;
		protected List<string> Keywords;
		protected List<string> Identifiers;
		protected string CurrentName;
		protected LanguageConverter Parser;
		private int _labelCounter;
		private List<string> _labels;
		protected string LastToken;
		protected Stack<LoopKind> RuleStack;
		protected Stack<string> NameStack;
		/// <summary>
		/// Initialized inline, so it exists before either constructor body runs.
		/// </summary>
		protected Hashtable SymbolTable = new Hashtable();

		/// <summary>
		/// Chains to the parameterless constructor first, so every collection is built before
		/// Context is set.
		/// </summary>
		internal TranslatorBase(CompilationContext context) : this()
		{
			Context = context;
		}

		internal TranslatorBase()
		{
			OperandStack = new Stack();
			OperatorStack = new Stack();
			BlockStack = new Stack();
			CurrentText = "";
			TokenSource = new FlexibleHashtable();
			// The writer comes from GetLanguage, which is called while the object is still being
			// constructed. The parser is always EL here, and ModuleTranslator replaces both with
			// CB ones.
			Writer = SyntaxRegistry.GetRules(GetLanguage());
			RuleStack = new Stack<LoopKind>();
			NameStack = new Stack<string>();
			Identifiers = new List<string>();
			GlobalDescriptors = new DescriptorCollection();
			LocalDescriptors = new DescriptorCollection();
			Parser = new LanguageConverter(ProgramLanguage.EL);
			Keywords = new List<string>(new string[]
			{
				"option", "arraybase", "external", "from", "global", "input", "internal", "function",
				"imported", "exported", "max", "min", "inc", "dec", "char", "const", "entry", "ref",
				"begin", "end", "then", "do", "goto", "label", "or", "xor", "raise", "and",
				"string", "int", "double", "bool", "datetime", "char"
			});
			_labels = new List<string>();
		}
	}
}
