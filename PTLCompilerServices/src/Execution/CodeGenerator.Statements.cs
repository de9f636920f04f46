/*
 * Compiles one function body from the token stream into a flat list of CodeItems, one statement at
 * a time. GenerateFunction resets the per-function state (_code, _localVars, _loops) and parses
 * the outermost block through ParseBlock and ParseStatement, which call each other recursively. It
 * then copies the finished items into the FunctionDescriptor. Jump targets are offsets into _code
 * (see Here): forward jumps are emitted with target 0 and patched once the target offset is known.
 * Loops and switches push a LoopFrame, so their break and continue jumps can be collected and
 * patched when the construct ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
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
	/// Code of function bodies: locals, statements and control flow.
	/// </summary>
	internal partial class CodeGenerator
	{
		/// <summary>
		/// A local variable of the function being compiled ("local." + name in the register frame).
		/// </summary>
		private class LocalVariable
		{
			/// <summary>
			/// Register-frame name with the "local." prefix; the source name is only the key in
			/// _localVars.
			/// </summary>
			internal string Name;
			internal PTLDataTypes Type;
			/// <summary>
			/// Declared dimensions. An empty array means a scalar, and a redeclaration compares
			/// only the length of this array.
			/// </summary>
			internal int[] Dims;
		}

		/// <summary>
		/// Jumps of one loop waiting for their targets.
		/// </summary>
		private class LoopFrame
		{
			/// <summary>
			/// Set for switch frames, which accept break but hand their continue jumps on to the
			/// enclosing loop.
			/// </summary>
			internal bool IsSwitch;
			internal List<CodeItem> Breaks = new List<CodeItem>();
			internal List<CodeItem> Continues = new List<CodeItem>();
		}

		private FunctionDescriptor _function;
		private List<CodeItem> _code;
		/// <summary>
		/// Keyed by source name, with case sensitivity following Token.GetCaseSensitive(), so "x"
		/// and "X" are one local when the language ignores case.
		/// </summary>
		private Dictionary<string, LocalVariable> _localVars;
		/// <summary>
		/// The innermost loop or switch is on top; break and continue always register with the top
		/// frame.
		/// </summary>
		private Stack<LoopFrame> _loops;

		/// <summary>
		/// Appends the item to _code and returns it, so callers can patch its operands later.
		/// </summary>
		private CodeItem Emit(int opCode, object operand1 = null, object operand2 = null, object operand3 = null, object operand4 = null)
		{
			CodeItem item = new CodeItem(opCode, operand1, operand2, operand3, operand4);
			_code.Add(item);
			return item;
		}

		/// <summary>
		/// Offset the next instruction gets.
		/// </summary>
		private int Here
		{
			// Example: with CreateLocalDataArea and one BreakPoint emitted, Here is 2, the index
			// the next item will occupy.
			get { return _code.Count; }
		}

		private int ParamCount
		{
			get { return _function.GetParameterCount(); }
		}

		private void GenerateFunction(FunctionDescriptor function)
		{
			_function = function;
			_program.SetCurrentFunction(function);
			_code = new List<CodeItem>();
			_localVars = new Dictionary<string, LocalVariable>(Token.GetCaseSensitive() ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
			_loops = new Stack<LoopFrame>();

			// CreateLocalDataArea is always item 0 of the function, ahead of any statement code.
			Emit(Op.CreateLocalDataArea);
			ParseBlock();
			// A body that runs off its end still returns. Void functions get RetVoid; others get
			// the default value of the return type, pushed just before Ret.
			if (function.ReturnType == PTLDataTypes.Void)
			{
				Emit(Op.RetVoid, true, ParamCount);
			}
			else
			{
				Emit(Op.PushConst, DescriptorBase.DefaultValue(function.ReturnType));
				Emit(Op.Ret, true, ParamCount);
			}

			// Old items are cleared first, so compiling the function again replaces its code
			// instead of appending to it.
			function.ClearItems();
			foreach (CodeItem item in _code)
			{
				function.AddItem(item);
			}
			function.IsDefined = true;
			_program.SetCurrentFunction(null);
			_function = null;
		}

		private void ParseBlock()
		{
			Expect("{");
			// An unclosed block ends in UnexpectedEndOfFile, reported with "}" as the missing
			// symbol.
			while (!Current.Is("}"))
			{
				if (Current.IsEnd())
					throw new CompileError(CompileResult.UnexpectedEndOfFile, Current, "}");
				ParseStatement();
			}
			Expect("}");
		}

		private void ParseStatement()
		{
			Token start = Current;
			// Empty statements and nested blocks emit no breakpoint, and the ';' after a block is
			// optional.
			if (Accept(";"))
				return;
			if (start.Is("{"))
			{
				ParseBlock();
				Accept(";");
				return;
			}
			// Every statement starts with a breakpoint item: in test mode the runtime records its
			// position ("line$lexem$function", the line of the compiled text) and stops there when
			// the debugger asks for it. BreakMode 1 (Break) hands every statement to the debugger,
			// which goes on unless a breakpoint or a step stops there.
			Emit(Op.BreakPoint, 1, new PTLCompilerServices.Executing.BreakPointInfo(start.GetLine(), start.GetLexemInLine(), _function.Name).ToString());
			// A type word followed by "(" is not a declaration; it falls through to the other
			// statement forms.
			if (IsTypeWord(start) && !Peek(1).Is("("))
			{
				ParseLocalDeclaration();
				Accept(";");
				return;
			}
			if (Accept("if"))
			{
				Expect("(");
				GenCondition(ParseExpression());
				Expect(")");
				// The layout is: condition, JFalse to the else part, then-statement, Jump over the
				// else part, else-statement. Example: JFalse at 5, then-part at 6–7, Jump at 8,
				// else-part from 9; JFalse gets 9 and the Jump gets the offset after the
				// else-part.
				CodeItem jumpFalse = Emit(Op.JFalse, 0);
				ParseStatement();
				if (Accept("else"))
				{
					CodeItem jumpEnd = Emit(Op.Jump, 0);
					jumpFalse.Operand1 = Here;
					ParseStatement();
					jumpEnd.Operand1 = Here;
				}
				else
				{
					jumpFalse.Operand1 = Here;
				}
				return;
			}
			if (Accept("while"))
			{
				// top is taken before the condition, so every pass and every continue evaluates
				// the condition again.
				int top = Here;
				Expect("(");
				GenCondition(ParseExpression());
				Expect(")");
				CodeItem exit = Emit(Op.JFalse, 0);
				LoopFrame loop = new LoopFrame();
				_loops.Push(loop);
				ParseStatement();
				_loops.Pop();
				Emit(Op.Jump, top);
				exit.Operand1 = Here;
				// Breaks land after the back Jump, at the same offset as the loop exit; continues
				// go back to the test.
				Patch(loop.Breaks, Here);
				Patch(loop.Continues, top);
				return;
			}
			if (Accept("do"))
			{
				// The body runs once before the first test, and JTrue jumps back to top while the
				// condition holds.
				int top = Here;
				LoopFrame loop = new LoopFrame();
				_loops.Push(loop);
				ParseStatement();
				_loops.Pop();
				// continue goes to check, the first item of the condition code, so the condition
				// is still tested.
				int check = Here;
				Expect("while");
				Expect("(");
				GenCondition(ParseExpression());
				Expect(")");
				Emit(Op.JTrue, top);
				Accept(";");
				Patch(loop.Breaks, Here);
				Patch(loop.Continues, check);
				return;
			}
			if (Accept("for"))
			{
				ParseFor();
				return;
			}
			if (Accept("switch"))
			{
				ParseSwitch(start);
				return;
			}
			if (Accept("return"))
			{
				if (_function.ReturnType == PTLDataTypes.Void)
				{
					// In a void function, return must be followed by ';', '}' or 'else'; anything
					// else is VoidExpected.
					if (!Current.Is(";") && !Current.Is("}") && !Current.Is("else"))
						throw new CompileError(CompileResult.VoidExpected, Current);
					Emit(Op.RetVoid, true, ParamCount);
				}
				else
				{
					Expr value = ParseExpression();
					// The value is converted to the declared return type before Ret.
					GenConverted(value, _function.ReturnType);
					Emit(Op.Ret, true, ParamCount);
				}
				Accept(";");
				return;
			}
			if (Accept("break"))
			{
				// A switch frame counts here, so break is allowed in a switch outside any loop.
				if (_loops.Count == 0)
					throw new CompileError(CompileResult.BreakIsNotAllowed, start);
				// The placeholder target 0 is set by Patch when the enclosing loop or switch ends.
				_loops.Peek().Breaks.Add(Emit(Op.Jump, 0));
				Accept(";");
				return;
			}
			if (Accept("continue"))
			{
				if (_loops.Count == 0)
					throw new CompileError(CompileResult.ContinueNotAllowed, start);
				_loops.Peek().Continues.Add(Emit(Op.Jump, 0));
				Accept(";");
				return;
			}
			ParseSimpleStatement();
			Accept(";");
		}

		/// <summary>
		/// switch ( expression ) { case constant: ... default: ... } - a JCase table of the case
		/// values; "break" leaves the switch, "continue" belongs to the enclosing loop.
		/// </summary>
		private void ParseSwitch(Token start)
		{
			Expect("(");
			Expr selector = ParseExpression();
			Expect(")");
			// The selector code comes first, followed by JCase. Only Int, String and Char
			// selectors are accepted.
			PTLDataTypes type = Gen(selector);
			if (type != PTLDataTypes.Int && type != PTLDataTypes.String && type != PTLDataTypes.Char)
				throw new CompileError(CompileResult.InvalidCaseExpressionType, selector.Token);
			Hashtable table = new Hashtable();
			// Operand1 maps each case value to its target offset. Operand2, the default target, is
			// filled in after the body.
			CodeItem jump = Emit(Op.JCase, table, 0);
			LoopFrame frame = new LoopFrame();
			frame.IsSwitch = true;
			_loops.Push(frame);
			Expect("{");
			int defaultTarget = -1;
			while (!Current.Is("}"))
			{
				if (Current.IsEnd())
					throw new CompileError(CompileResult.UnexpectedEndOfFile, Current, "}");
				Token label = Current;
				if (Accept("case"))
				{
					// Case labels emit no code and no jump separates cases, so one case's
					// statements run on into the next unless a break intervenes.
					Expr caseValue = ParseExpression();
					PTLDataTypes caseType;
					// The case expression must fold to a constant that converts to the selector
					// type. Duplicates are checked after conversion, so two labels that become
					// equal once converted clash.
					object value = Fold(caseValue, out caseType);
					if (value == null || ConvertConstant(value, caseType, type) == null)
						throw new CompileError(CompileResult.InvalidCaseVariantType, caseValue.Token);
					value = ConvertConstant(value, caseType, type);
					if (table.ContainsKey(value))
						throw new CompileError(CompileResult.DuplicatedCases, label);
					// The case target is the offset of the first statement after its label.
					table[value] = Here;
					Expect(":");
					continue;
				}
				if (Accept("default"))
				{
					if (defaultTarget >= 0)
						throw new CompileError(CompileResult.DuplicatedCases, label);
					Expect(":");
					defaultTarget = Here;
					continue;
				}
				ParseStatement();
			}
			Expect("}");
			Accept(";");
			_loops.Pop();
			// Without a default, a value that matches no case jumps to the end of the switch.
			jump.Operand2 = defaultTarget >= 0 ? defaultTarget : Here;
			Patch(frame.Breaks, Here);
			// A continue inside the switch is moved to the enclosing loop frame and patched when
			// that loop ends. With no loop around the switch, it is an error reported at the
			// switch token.
			if (frame.Continues.Count > 0)
			{
				if (_loops.Count == 0)
					throw new CompileError(CompileResult.ContinueNotAllowed, start);
				_loops.Peek().Continues.AddRange(frame.Continues);
			}
		}

		/// <summary>
		/// Writes the target into Operand1 of every collected jump.
		/// </summary>
		private static void Patch(List<CodeItem> jumps, int target)
		{
			foreach (CodeItem jump in jumps)
			{
				jump.Operand1 = target;
			}
		}

		/// <summary>
		/// for ( init ; condition ; step ) statement - the step is compiled after the body.
		/// </summary>
		private void ParseFor()
		{
			Expect("(");
			// The initializer is either a local declaration or a comma list of simple statements,
			// and it is compiled once, before top.
			if (!Current.Is(";"))
			{
				if (IsTypeWord(Current))
					ParseLocalDeclaration();
				else
					ParseSimpleStatementList();
			}
			Expect(";");
			int top = Here;
			CodeItem exit = null;
			if (!Current.Is(";"))
			{
				GenCondition(ParseExpression());
				exit = Emit(Op.JFalse, 0);
			}
			Expect(";");
			// The step is skipped here by walking tokens up to the ')' that closes the header.
			// Nested parentheses are counted, so "f(a)" in the step does not end the walk early.
			int stepStart = _pos;
			int depth = 0;
			while (!(depth == 0 && Current.Is(")")))
			{
				if (Current.IsEnd())
					throw new CompileError(CompileResult.UnexpectedEndOfFile, Current, ")");
				if (Current.Is("(")) depth++;
				if (Current.Is(")")) depth--;
				Next();
			}
			Expect(")");
			LoopFrame loop = new LoopFrame();
			_loops.Push(loop);
			ParseStatement();
			_loops.Pop();
			// After the body, the parser rewinds to the step tokens, compiles them at stepCode,
			// then returns to the position after the body. Example: for (i = 0; i < 3; i++) yields
			// init, top: condition, JFalse exit, body, i = i + 1, Jump top, exit.
			int afterBody = _pos;
			int stepCode = Here;
			_pos = stepStart;
			if (!Current.Is(")"))
				ParseSimpleStatementList();
			// The step must end exactly at the ')' that closed the header.
			if (!Current.Is(")"))
				throw new CompileError(CompileResult.SymbolExpected, Current, ")");
			_pos = afterBody;
			Emit(Op.Jump, top);
			if (exit != null)
				exit.Operand1 = Here;
			Patch(loop.Breaks, Here);
			// continue targets the step, so the step runs before the next test.
			Patch(loop.Continues, stepCode);
		}

		private void ParseSimpleStatementList()
		{
			do
			{
				ParseSimpleStatement();
			}
			while (Accept(","));
		}

		/// <summary>
		/// type name [dims] [= expression] {, name ...}
		/// </summary>
		private void ParseLocalDeclaration()
		{
			PTLDataTypes type = ExpectType();
			if (type == PTLDataTypes.Void)
				throw new CompileError(CompileResult.TypesCanNotBeUsedHere, Peek(-1));
			do
			{
				Token nameToken = ExpectIdentifier();
				string name = nameToken.GetText();
				int[] dims = ParseDimensions();
				LocalVariable existing;
				// A repeated declaration with the same type and the same number of dimensions is
				// accepted and creates the variable again. A different type or rank is
				// DuplicatedName.
				if (_localVars.TryGetValue(name, out existing) && (existing.Type != type || existing.Dims.Length != dims.Length))
					throw new CompileError(CompileResult.DuplicatedName, nameToken);
				// A local may not reuse a parameter name, compared through SameName.
				for (int i = 0; i < ParamCount; i++)
				{
					if (SameName(_function.GetParameter(i).Name, name))
						throw new CompileError(CompileResult.DuplicatedName, nameToken);
				}
				LocalVariable local = new LocalVariable();
				local.Name = "local." + name;
				local.Type = type;
				local.Dims = dims;
				_localVars[name] = local;
				// Every local is created with the default value of its type; the dimensions go
				// into operand 4 only for arrays.
				Emit(Op.CreateLocalVariable, local.Name, type, DescriptorBase.DefaultValue(type), dims.Length > 0 ? dims : null);
				if (Accept("="))
				{
					// Arrays cannot take an initializer. A scalar initializer is converted to the
					// declared type and stored through PopData.
					if (dims.Length > 0)
						throw new CompileError(CompileResult.ScalarExpected, nameToken);
					GenConverted(ParseExpression(), type);
					Emit(Op.PopData, local.Name);
				}
			}
			while (Accept(","));
		}

		/// <summary>
		/// Assignment (=, +=, -=, *=, /=), increment, decrement or a call whose value is dropped.
		/// </summary>
		private void ParseSimpleStatement()
		{
			Expr target = ParsePostfix();
			Token op = Current;
			if (op.Is("=") || op.Is("+=") || op.Is("-=") || op.Is("*=") || op.Is("/=") || op.Is("++") || op.Is("--"))
			{
				// Only a plain name can be assigned to.
				NameExpr name = target as NameExpr;
				if (name == null)
					throw new CompileError(CompileResult.IllegalVarDefinition, target.Token);
				Next();
				Expr value;
				if (op.Is("="))
				{
					value = ParseExpression();
				}
				else
				{
					// Compound forms become a plain store of a binary expression built from the
					// operator's first character: "x += 2" becomes x = x + 2, and "x--" becomes x
					// = x - 1.
					string binary = op.GetText().Substring(0, 1);
					Expr right = op.Is("++") || op.Is("--") ? (Expr)new LiteralExpr(op, 1, PTLDataTypes.Int) : ParseExpression();
					value = new BinaryExpr(op, binary, target, right);
				}
				GenStore(name, value);
				return;
			}
			// Anything else must be a call; a non-void result is dropped with SinglePop.
			if (!(target is CallExpr))
				throw new CompileError(CompileResult.SyntaxError, op, "=", "(");
			PTLDataTypes type = Gen(target);
			if (type != PTLDataTypes.Void)
				Emit(Op.SinglePop);
		}
	}
}
