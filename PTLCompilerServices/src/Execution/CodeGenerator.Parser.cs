/*
 * Buffers tokens one at a time and, when the end token arrives, parses the whole buffer as
 * top-level declarations: options, globals, inputs, constants and functions. A single cursor over
 * the buffer is moved only by the token-access helpers, which never step past the final end token.
 * Every syntax or naming error is thrown as a CompileError and caught once in Compile, which
 * records it on the context and returns its code. In the descriptor pass function bodies are
 * skipped; in the later pass declarations already read are matched by name and column, and bodies
 * go to GenerateFunction. Tokens accumulate until Reset, so Reset is needed between texts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using PTLRuntime.Shared;
using PTLCompilerServices.Code.Descriptors;
using CodeGeneration;
using Compilation;
using DescriptorBases;
using Expressions;
using Metadata;
using Op = PTLRuntime.Shared.OpCode;

namespace Execution
{
	/// <summary>
	/// The code generator proper. It receives the tokens of the PTL text one by one (as the
	/// compile step of the context), and at the end of the text parses them and writes the code
	/// of every function into the program. In the descriptor mode only the declarations are read
	/// (function bodies are skipped), so that a second pass knows every name declared anywhere.
	/// </summary>
	internal partial class CodeGenerator
	{
		#region Compile step

		/// <summary>
		/// When ParseProgram runs, the last token here is always the end token, because Compile
		/// parses only right after adding one; the cursor helpers rely on this.
		/// </summary>
		private List<Token> _tokens = new List<Token>();
		/// <summary>
		/// Cursor into _tokens, kept within 0..Count-1 by Next.
		/// </summary>
		private int _pos;
		private DescriptorCollection _platformData = new DescriptorCollection();
		private DescriptorCollection _platformFunctions = new DescriptorCollection();
		private DescriptorCollection _systemData = new DescriptorCollection();
		private DescriptorCollection _systemFunctions = new DescriptorCollection();
		private DescriptorCollection _entryDescriptors = new DescriptorCollection();

		/// <summary>
		/// Each setter replaces null with an empty collection, so these fields are never null.
		/// </summary>
		internal void SetPlatformData(DescriptorCollection value) { _platformData = value ?? new DescriptorCollection(); }
		internal void SetPlatformFunctions(DescriptorCollection value) { _platformFunctions = value ?? new DescriptorCollection(); }
		internal void SetSystemData(DescriptorCollection value) { _systemData = value ?? new DescriptorCollection(); }
		internal void SetSystemFunctions(DescriptorCollection value) { _systemFunctions = value ?? new DescriptorCollection(); }
		internal void SetEntryDescriptors(DescriptorCollection value) { _entryDescriptors = value ?? new DescriptorCollection(); }

		internal void SetProgram(CompiledProgram program)
		{
			_program = program;
		}

		internal CompiledProgram GetProgram()
		{
			return _program;
		}

		/// <summary>
		/// Every token is buffered and gets OK until the end token arrives, so parse errors surface
		/// only on that last call.
		/// </summary>
		public CompileResult Compile(int position, Token token)
		{
			_tokens.Add(token);
			if (!token.IsEnd())
				return CompileResult.OK;
			try
			{
				ParseProgram();
				return CompileResult.OK;
			}
			catch (CompileError error)
			{
				// The context gets the failing token and the expected texts before the error code
				// is returned.
				_context.SetError(error.Result, error.Token, error.Expected);
				return error.Result;
			}
		}

		public void Reset()
		{
			_tokens.Clear();
			_pos = 0;
			_stack.Clear();
		}

		/// <summary>
		/// Error found while parsing: its code, the token and the texts expected there.
		/// </summary>
		private class CompileError : Exception
		{
			internal CompileResult Result;
			internal Token Token;
			internal string[] Expected;

			internal CompileError(CompileResult result, Token token, params string[] expected)
			{
				Result = result;
				Token = token;
				Expected = expected;
			}
		}

		#endregion

		#region Token access

		/// <summary>
		/// The index is clamped to the last token, so looking past the end returns the end token
		/// instead of throwing; Peek(-1) is used to point back at the token just consumed.
		/// </summary>
		private Token Peek(int ahead)
		{
			int index = Math.Min(_pos + ahead, _tokens.Count - 1);
			return _tokens[index];
		}

		private Token Current
		{
			get { return Peek(0); }
		}

		/// <summary>
		/// At the last token the cursor stays put, so repeated calls keep returning the end token.
		/// </summary>
		private Token Next()
		{
			Token token = Current;
			if (_pos < _tokens.Count - 1)
				_pos++;
			return token;
		}

		private bool Accept(string text)
		{
			if (Current.Is(text))
			{
				Next();
				return true;
			}
			return false;
		}

		private Token Expect(string text)
		{
			// Running into the end token gives UnexpectedEndOfFile, any other wrong token
			// SymbolExpected; the expected text goes along for the message.
			if (!Current.Is(text))
				throw new CompileError(Current.IsEnd() ? CompileResult.UnexpectedEndOfFile : CompileResult.SymbolExpected, Current, text);
			return Next();
		}

		private Token ExpectIdentifier()
		{
			// A reserved word in name position gives UsingReservedName with no expected list.
			if (Current.GetKind() != LexemType.Identifier)
			{
				if (Current.GetKind() == LexemType.ReservedWord)
					throw new CompileError(CompileResult.UsingReservedName, Current);
				throw new CompileError(Current.IsEnd() ? CompileResult.UnexpectedEndOfFile : CompileResult.TerminalExpected, Current, "identifier");
			}
			return Next();
		}

		private bool SameName(string a, string b)
		{
			// string.Compare with ignoreCase set when tokens are not case sensitive; equal names
			// give 0.
			return string.Compare(a, b, !Token.GetCaseSensitive()) == 0;
		}

		private static bool IsTypeWord(Token token)
		{
			return TypeFromWord(token) != null;
		}

		private static PTLDataTypes? TypeFromWord(Token token)
		{
			if (token.GetKind() != LexemType.ReservedWord && token.GetKind() != LexemType.Identifier)
				return null;
			// Type words match case-insensitively whatever the case setting, so "Int" and "INT"
			// both give Int.
			switch (token.GetText().ToLowerInvariant())
			{
				case "int": return PTLDataTypes.Int;
				case "double": return PTLDataTypes.Double;
				case "string": return PTLDataTypes.String;
				case "bool": return PTLDataTypes.Boolean;
				case "color": return PTLDataTypes.Color;
				case "datetime": return PTLDataTypes.DateTime;
				case "char": return PTLDataTypes.Char;
				case "void": return PTLDataTypes.Void;
			}
			return null;
		}

		private PTLDataTypes ExpectType()
		{
			PTLDataTypes? type = TypeFromWord(Current);
			if (type == null)
				throw new CompileError(CompileResult.SymbolExpected, Current, "int", "double", "string", "bool", "color", "datetime", "char", "void");
			Next();
			return type.Value;
		}

		#endregion

		#region Declarations

		private bool DescriptorsOnly
		{
			// True in the pass that reads declarations only.
			get { return _program.GetParseMode() == ParseMode.ParseFunctionDescriptors; }
		}

		private string ModuleName
		{
			get { return _program.GetName(); }
		}

		/// <summary>
		/// Numbers input variables 0, 1, 2… in text order; reset at each parse.
		/// </summary>
		private int _inputOrder;

		private void ParseProgram()
		{
			// Parsing always restarts from the first buffered token.
			_pos = 0;
			_inputOrder = 0;
			// Declarations read by the first pass (into a program of another name) belong to this
			// module, so code using a global declared further down gets this module's address.
			foreach (DescriptorBase declared in _program.GetVariables())
			{
				declared.SetModule(ModuleName);
			}
			foreach (FunctionDescriptor declared in _program.GetFunctions())
			{
				declared.SetModule(ModuleName);
			}
			while (!Current.IsEnd())
			{
				if (Accept(";"))
					continue;
				if (Current.Is("option"))
				{
					ParseOption();
					continue;
				}
				// Modifiers may come in any order and repeat; "internal" is accepted with no
				// effect, and "input" and "external" both mark an input.
				bool exported = false, imported = false, global = false, input = false, isConst = false;
				while (true)
				{
					if (Accept("exported")) exported = true;
					else if (Accept("imported")) imported = true;
					else if (Accept("internal")) { }
					else if (Accept("global")) global = true;
					else if (Accept("input") || Accept("external")) input = true;
					else if (Accept("const")) isConst = true;
					else break;
				}
				// A function is recognised by its keyword and a global by a leading type word;
				// anything else is an error listing both.
				if (Current.Is("function"))
				{
					ParseFunction(exported);
				}
				else if (IsTypeWord(Current))
				{
					ParseGlobal(exported, input, isConst);
				}
				else
				{
					throw new CompileError(Current.IsEnd() ? CompileResult.UnexpectedEndOfFile : CompileResult.SyntaxError, Current, "function", "global", "input");
				}
			}
		}

		/// <summary>
		/// option arraybase = 0|1;
		/// </summary>
		private void ParseOption()
		{
			Token start = Expect("option");
			// The "=" and the trailing ";" are optional; "option arraybase 1;" sets the array base
			// to 1, while a non-integer literal gives InvalidProjOption.
			if (Accept("arraybase"))
			{
				Accept("=");
				Token value = Next();
				int arrayBase;
				if (value.GetKind() != LexemType.IntegerLiteral || !int.TryParse(value.GetText(), out arrayBase))
					throw new CompileError(CompileResult.InvalidProjOption, value);
				_program.SetArrayBase(arrayBase);
			}
			else
			{
				throw new CompileError(CompileResult.InvalidProjOption, Current);
			}
			Accept(";");
		}

		/// <summary>
		/// [global|input|exported] [const] type name [dims] [= value] [attributes] {, ...} ;
		/// </summary>
		private void ParseGlobal(bool exported, bool input, bool isConst)
		{
			PTLDataTypes type = ExpectType();
			// Void is rejected for data; Peek(-1) is the type word just consumed.
			if (type == PTLDataTypes.Void)
				throw new CompileError(CompileResult.TypesCanNotBeUsedHere, Peek(-1));
			do
			{
				Token nameToken = ExpectIdentifier();
				int[] dims = ParseDimensions();
				// Used when there is no initializer; a const without "=" is an error instead.
				object value = DescriptorBase.DefaultValue(type);
				if (Accept("="))
				{
					Expr init = ParseExpression();
					// The initializer is turned into a value by ConstantValue with the declared
					// type.
					value = ConstantValue(init, type);
				}
				else if (isConst)
				{
					throw new CompileError(CompileResult.IllegalConstantDefinition, Current, "=");
				}
				// Checked after the initializer is read, with the error pointing at the name
				// token.
				if (input && dims.Length > 0)
					throw new CompileError(CompileResult.InputParameterMustBeScalar, nameToken);
				if (input && type == PTLDataTypes.Char)
					throw new CompileError(CompileResult.CharNotAlowedAsInput, nameToken);

				DescriptorBase declared;
				if (isConst)
				{
					Constant2 constant = new Constant2();
					constant.DataType = type;
					constant.Value = value;
					constant.LinkType = exported ? PTLVarTypes.PTLPublicVar : PTLVarTypes.PTLConstVar;
					declared = constant;
				}
				else
				{
					Variable2 variable = new Variable2();
					variable.DataType = type;
					variable.Dimensions = dims;
					variable.Value = value;
					// Input takes precedence over exported, so "exported input int n" gets Input.
					variable.LinkType = input ? PTLVarTypes.Input : exported ? PTLVarTypes.PTLPublicVar : PTLVarTypes.PTLStaticVar;
					if (input)
					{
						variable.InputOrder = _inputOrder++;
						// Doubles default to 2 decimals and other types to 0; a dec attribute
						// parsed next can override this.
						variable.Dec = type == PTLDataTypes.Double ? 2 : 0;
						ParseInputAttributes(variable);
					}
					declared = variable;
				}
				declared.Name = nameToken.GetText();
				declared.SetModule(ModuleName);
				// The column is what Declare and ParseFunction compare to match a descriptor from
				// the first pass.
				declared.SetPosition(nameToken.GetColumn());
				Declare(_program.GetVariables(), declared, nameToken);
			}
			while (Accept(","));
			Accept(";");
		}

		/// <summary>
		/// min N, max N, inc N, dec N after an input's value (an "=" before the number is allowed).
		/// </summary>
		private void ParseInputAttributes(Variable2 variable)
		{
			while (Current.Is("min") || Current.Is("max") || Current.Is("inc") || Current.Is("dec"))
			{
				Token attribute = Next();
				Accept("=");
				// The value is read as a unary expression, converted as a Double and then unboxed.
				Expr valueExpr = ParseUnary();
				object value = ConstantValue(valueExpr, PTLDataTypes.Double);
				double number = (double)value;
				switch (attribute.GetText().ToLowerInvariant())
				{
					case "min":
						variable.Min = number;
						break;
					case "max":
						variable.Max = number;
						break;
					case "inc":
						// "inc 0" fails here; on an int input "inc 0.5" fails the next check while
						// "inc 2" passes.
						if (number <= 0)
							throw new CompileError(CompileResult.IncMustBeGreaterZero, attribute);
						if (variable.DataType == PTLDataTypes.Int && number != Math.Floor(number))
							throw new CompileError(CompileResult.IntParamMustHaveIntIncrem, attribute);
						variable.Inc = number;
						break;
					case "dec":
						// Truncated toward zero, so "dec 3.7" stores 3.
						variable.Dec = (int)number;
						break;
				}
			}
			// Compared only after all attributes are read, so "min 10 max 5" fails, pointing at
			// the token after them.
			if (variable.Min > variable.Max)
				throw new CompileError(CompileResult.MaxMustBeGreaterThatMin, Current);
		}

		/// <summary>
		/// Adds a declaration; in the second pass the declaration read by the first one (same name
		/// and position) is kept.
		/// </summary>
		private void Declare(DescriptorCollection collection, DescriptorBase declared, Token nameToken)
		{
			// In the first pass any existing name is a duplicate; in the second, an entry at the
			// same column is removed and replaced by the new descriptor, while one at another
			// column is still a duplicate.
			DescriptorBase existing = collection[declared.GetName()];
			if (existing != null)
			{
				if (!DescriptorsOnly && existing.PositionInText == declared.PositionInText)
				{
					collection.RemoveByName(declared.GetName());
				}
				else
				{
					throw new CompileError(CompileResult.DuplicatedName, nameToken);
				}
			}
			// A data declaration may not take a name already used by a function.
			if (FindFunction(declared.Name) != null && !(declared is FunctionDescriptor))
				throw new CompileError(CompileResult.DuplicatedName, nameToken);
			collection.TryAdd(declared);
		}

		private int[] ParseDimensions()
		{
			List<int> dims = new List<int>();
			// "[]" adds a size of 0; a sized dimension must be a positive constant, so "int
			// a[3][]" gives {3, 0}.
			while (Accept("["))
			{
				if (Accept("]"))
				{
					dims.Add(0);
					continue;
				}
				Expr sizeExpr = ParseExpression();
				object size = ConstantValue(sizeExpr, PTLDataTypes.Int);
				if ((int)size <= 0)
					throw new CompileError(CompileResult.IllegalArraySize, sizeExpr.Token);
				dims.Add((int)size);
				Expect("]");
			}
			// More than four dimensions are rejected only after all brackets are read.
			if (dims.Count > 4)
				throw new CompileError(CompileResult.IllegalArrayDim, Current);
			return dims.ToArray();
		}

		/// <summary>
		/// function type name ( [ref] type name [[]]... , ... ) [entry|exported|internal] { body } [;]
		/// </summary>
		private void ParseFunction(bool exported)
		{
			Expect("function");
			PTLDataTypes returnType = ExpectType();
			Token nameToken = ExpectIdentifier();
			Expect("(");
			List<ParameterDescriptor> parameters = new List<ParameterDescriptor>();
			if (!Current.Is(")"))
			{
				do
				{
					ParameterDescriptor p = new ParameterDescriptor();
					// Parameters are passed by value unless "ref" is given.
					p.PassingMode = Accept("ref") ? PTLVarTypes.Ref : PTLVarTypes.In;
					p.DataType = ExpectType();
					if (p.DataType == PTLDataTypes.Void)
						throw new CompileError(CompileResult.IllegalFormalParameter, Peek(-1));
					Token paramName = ExpectIdentifier();
					p.Name = paramName.GetText();
					int dims = 0;
					// Parameter dimensions are only empty bracket pairs, counted: "double m[][]"
					// gives 2.
					while (Accept("["))
					{
						Expect("]");
						dims++;
					}
					p.ArrayDimension = dims;
					p.SetModule(ModuleName);
					// Parameter names are compared with the case setting, so with case-insensitive
					// tokens "a" and "A" clash.
					foreach (ParameterDescriptor other in parameters)
					{
						if (SameName(other.Name, p.Name))
							throw new CompileError(CompileResult.DuplicatedParameter, paramName);
					}
					parameters.Add(p);
				}
				while (Accept(","));
			}
			Expect(")");
			// Counted after ")" and reported at the function name.
			if (parameters.Count > 20)
				throw new CompileError(CompileResult.TooManyFormalParameters, nameToken);
			bool isEntry = false;
			// Modifiers after the list: "exported" here also makes the function extensible,
			// "internal" and "imported" have no effect.
			while (true)
			{
				if (Accept("entry")) isEntry = true;
				else if (Accept("exported")) exported = true;
				else if (Accept("internal") || Accept("imported")) { }
				else break;
			}

			FunctionDescriptor function = null;
			foreach (FunctionDescriptor existing in _program.GetFunctions())
			{
				if (SameName(existing.Name, nameToken.GetText()))
				{
					function = existing;
					break;
				}
			}
			// Only in the second pass, and only at the same column, is an existing function
			// accepted; it is then reused as is, and the parameters and modifiers just parsed
			// apply only when the function is new.
			if (function != null && (DescriptorsOnly || function.PositionInText != nameToken.GetColumn()))
				throw new CompileError(CompileResult.DuplicatedName, nameToken);
			if (_program.GetVariables()[nameToken.GetText()] != null)
				throw new CompileError(CompileResult.DuplicatedName, nameToken);
			if (isEntry)
			{
				foreach (FunctionDescriptor other in _program.GetFunctions())
				{
					// Another entry function with the same name raises EntryPointDuplicated.
					if (other != function && other.IsEntry && SameName(other.Name, nameToken.GetText()))
						throw new CompileError(CompileResult.EntryPointDuplicated, nameToken);
				}
			}
			if (function == null)
			{
				function = new FunctionDescriptor(ModuleName, nameToken.GetText(), returnType);
				function.SetPosition(nameToken.GetColumn());
				foreach (ParameterDescriptor p in parameters)
				{
					p.Owner = function;
					function.AddParameter(p);
				}
				// Exported functions get PTLExtensibleFunction, all others PTLStandardFunction.
				function.FunctType = exported ? PTLFuncType.PTLExtensibleFunction : PTLFuncType.PTLStandardFunction;
				function.SetEntry(isEntry);
				function.SetProgram(_program);
				function.RefreshVerifiers();
				_program.GetFunctions().TryAdd(function);
			}

			// The descriptors of the first pass were read into a program of another name.
			function.SetModule(ModuleName);
			for (int i = 0; i < function.GetParameterCount(); i++)
			{
				function.GetParameter(i).SetModule(ModuleName);
			}

			// The "{" is only checked, not consumed: SkipBlock or GenerateFunction reads it.
			if (!Current.Is("{"))
				throw new CompileError(CompileResult.SymbolExpected, Current, "{");
			if (DescriptorsOnly)
			{
				SkipBlock();
			}
			else
			{
				GenerateFunction(function);
			}
			Accept(";");
		}

		/// <summary>
		/// Consumes from the current "{" through its matching "}": for "{ if {} }" the depth goes
		/// 1, 2, 1, 0 and stops. Reaching the end token first gives UnexpectedEndOfFile.
		/// </summary>
		private void SkipBlock()
		{
			int depth = 0;
			do
			{
				Token token = Next();
				if (token.IsEnd())
					throw new CompileError(CompileResult.UnexpectedEndOfFile, token, "}");
				if (token.Is("{"))
					depth++;
				else if (token.Is("}"))
					depth--;
			}
			while (depth > 0);
		}

		#endregion
	}
}
