/*
 * Translates a project module into CB as a compile step. The constructor implicitly runs
 * TranslatorBase's parameterless constructor, which builds the stacks, descriptor collections and
 * an EL parser. It then sets Context and replaces the syntax writer and parser with CB ones. The
 * binary and unary operation tables, the compiled-function map and the route and line stacks all
 * start empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PTLRuntime.Shared;
using PTLCompilerServices.Code.Descriptors;
using PTLCompilerServices.Languages;
using PTLCompilerServices.ProjectDescriptors;
using Compilation;
using DescriptorBases;
using Metadata;

namespace CodeGeneration
{
	internal class ModuleTranslator : TranslatorBase, ICompileStep
	{
		private const int MAX_LINE_LINEARIZE = 0;
		public const string PointPrefix = "_point_";
		public const string StaticPrefix = "_static_";
		private const string CB_END_STATIC = "};\n";

		#region Private data members

		private Hashtable _binaryOperations;
		private Hashtable _unaryOperations;
		private ScopeFrame _currentFrame;

		private Dictionary<string, string> _compiledFunctions;

		private DescriptorCollection _globalBuffer;

		private bool _throwsDone = false;
		private LanguageDefinition _language; 
		private ProjectModule _projModule;
		private DataType _resultType;
		private string _currentFunction;
		private Stack<string> _routeStack;
		private Stack<int> _linesStack;
		private bool _isEagain;
		private int _curInd;
		private bool _isCompleted;
		#endregion

		/// <summary>
		/// Context is assigned here rather than through base(context), which gives the same state,
		/// because that constructor only chains to the parameterless one and then sets Context.
		/// </summary>
		internal ModuleTranslator(CompilationContext context, ProjectModule pm)
		{
			_language = LanguagesDesciptor.Instance.GetLanguageDefinition(ProgramLanguage.CB);
			Context = context;
			_projModule = pm;
			Writer = SyntaxRegistry.GetRules(ProgramLanguage.CB);
			_binaryOperations = new Hashtable();
			_unaryOperations = new Hashtable();
			_compiledFunctions = new Dictionary<string, string>();
			_routeStack = new Stack<string>();
			_linesStack = new Stack<int>();
			Parser = new LanguageConverter(ProgramLanguage.CB);
		}

		/// <summary>
		/// A struct, so assigning a frame, as to _currentFrame, copies it, and changing the copy
		/// leaves the original as it was.
		/// </summary>
		private struct ScopeFrame
		{
			internal DataType Scope;
			internal int Index;
			internal int[] Indices;
			internal bool IsDefined;
			internal string Label;
		}
	}
}
