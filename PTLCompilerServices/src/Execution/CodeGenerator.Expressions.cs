/*
 * Turns the token stream into a small expression tree, folds its constant parts and writes the
 * rest as stack code. ParseExpression climbs the operator levels of s_levels down to unary and
 * primary expressions; Gen then walks the tree, pushes operands in order and returns each node's
 * type, so that its callers can insert conversion opcodes through EmitConversion. A name is
 * resolved as a local, parameter, global, constant, data area variable or a getter of a referenced
 * module, in that order. A call prefers the program's own function and otherwise the
 * lowest-scoring overload from the libraries. Type queries reuse Gen by swapping _code for a
 * scratch list.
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
	/// Expressions: parsed into a small tree, then typed and written as stack code.
	/// </summary>
	internal partial class CodeGenerator
	{
		#region Expression tree

		/// <summary>
		/// Base of the tree; Token is where an error about the node is reported.
		/// </summary>
		private abstract class Expr
		{
			internal Token Token;
		}

		private class LiteralExpr : Expr
		{
			/// <summary>
			/// Boxed value matching Type: int, double, string, char, bool, or long ticks for
			/// DateTime.
			/// </summary>
			internal object Value;
			internal PTLDataTypes Type;

			internal LiteralExpr(Token token, object value, PTLDataTypes type)
			{
				Token = token;
				Value = value;
				Type = type;
			}
		}

		private class NameExpr : Expr
		{
			internal string Name;
			/// <summary>
			/// All index expressions of the name in order; a[1][2] and a[1,2] both give two
			/// entries.
			/// </summary>
			internal List<Expr> Indices = new List<Expr>();
		}

		private class CallExpr : Expr
		{
			internal string Name;
			internal List<Expr> Args = new List<Expr>();
		}

		private class UnaryExpr : Expr
		{
			/// <summary>
			/// Always "-" or "!": the parser drops unary "+" and turns "not" into "!".
			/// </summary>
			internal string Op;
			internal Expr Operand;
		}

		private class BinaryExpr : Expr
		{
			/// <summary>
			/// Operator text as matched, lower-cased, one of the entries of s_levels.
			/// </summary>
			internal string Op;
			internal Expr Left;
			internal Expr Right;

			internal BinaryExpr(Token token, string op, Expr left, Expr right)
			{
				Token = token;
				Op = op;
				Left = left;
				Right = right;
			}
		}

		#endregion

		#region Parsing

		/// <summary>
		/// Binary operator levels from loosest to tightest, each left-associative. a || b
		/// &amp;&amp; c &lt; d + e * f groups as a || (b &amp;&amp; (c &lt; (d + (e * f)))), and
		/// because equality is looser than ordering, a &lt; b == c is (a &lt; b) == c.
		/// </summary>
		private static readonly string[][] s_levels = new string[][]
		{
			new string[] { "||", "or" },
			new string[] { "&&", "and" },
			new string[] { "xor", "^" },
			new string[] { "==", "!=", "<>" },
			new string[] { "<", ">", "<=", ">=" },
			new string[] { "+", "-" },
			new string[] { "*", "/", "%" },
		};

		private Expr ParseExpression()
		{
			return ParseLevel(0);
		}

		private Expr ParseLevel(int level)
		{
			// Past the last level only unary and primary expressions remain.
			if (level >= s_levels.Length)
				return ParseUnary();
			// The loop builds from left to right, so a - b - c becomes (a - b) - c.
			Expr left = ParseLevel(level + 1);
			while (true)
			{
				string op = null;
				foreach (string candidate in s_levels[level])
				{
					// A token of Identifier kind never counts as an operator even when its text
					// matches; the operator that matches is stored lower-cased.
					if (Current.Is(candidate) && Current.GetKind() != LexemType.Identifier)
					{
						op = candidate.ToLowerInvariant();
						break;
					}
				}
				if (op == null)
					return left;
				// The operator token becomes the node's token, so type errors point at the
				// operator.
				Token token = Next();
				Expr right = ParseLevel(level + 1);
				left = new BinaryExpr(token, op, left, right);
			}
		}

		private Expr ParseUnary()
		{
			Token token = Current;
			// The token is taken before Accept moves past it; the operand is parsed recursively,
			// so "- -x" and "not !b" nest.
			if (Accept("-") || Accept("!") || Accept("not") || Accept("+"))
			{
				UnaryExpr unary = new UnaryExpr();
				unary.Token = token;
				unary.Op = token.GetText().ToLowerInvariant() == "not" ? "!" : token.GetText();
				unary.Operand = ParseUnary();
				// Unary plus leaves no node: +x is just x, with x's own token.
				return unary.Op == "+" ? unary.Operand : unary;
			}
			return ParsePostfix();
		}

		private Expr ParsePostfix()
		{
			Token token = Current;
			switch (token.GetKind())
			{
				case LexemType.IntegerLiteral:
					Next();
					int intValue;
					// Integer text that does not fit an int, such as 3000000000, becomes a Double
					// literal.
					if (int.TryParse(token.GetText(), NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
						return new LiteralExpr(token, intValue, PTLDataTypes.Int);
					return new LiteralExpr(token, double.Parse(token.GetText(), CultureInfo.InvariantCulture), PTLDataTypes.Double);
				case LexemType.DecimalLiteral:
					Next();
					return new LiteralExpr(token, double.Parse(token.GetText(), NumberStyles.Float, CultureInfo.InvariantCulture), PTLDataTypes.Double);
				case LexemType.StringLiteral:
					Next();
					return new LiteralExpr(token, token.GetText(), PTLDataTypes.String);
				case LexemType.FunctSymbol:
					Next();
					// A FunctSymbol token yields its first character as a Char literal.
					return new LiteralExpr(token, token.GetText()[0], PTLDataTypes.Char);
				case LexemType.DateTimeLiteral:
					Next();
					DateTime time;
					// Accepted forms, in the invariant culture, are yyyy.MM.dd with an optional
					// HH:mm or HH:mm:ss, or a time alone, which .NET places on the current date;
					// anything else is DateTimeExpected. The literal keeps only its Ticks.
					if (!DateTime.TryParseExact(token.GetText().Trim(), new string[] { "yyyy.MM.dd HH:mm:ss", "yyyy.MM.dd HH:mm", "yyyy.MM.dd", "HH:mm:ss", "HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
						throw new CompileError(CompileResult.DateTimeExpected, token);
					return new LiteralExpr(token, time.Ticks, PTLDataTypes.DateTime);
			}
			// Parentheses only group; no node is kept for them.
			if (Accept("("))
			{
				Expr inner = ParseExpression();
				Expect(")");
				return inner;
			}
			// true and false are checked before identifiers, so they can never name a variable.
			if (Accept("true"))
				return new LiteralExpr(token, true, PTLDataTypes.Boolean);
			if (Accept("false"))
				return new LiteralExpr(token, false, PTLDataTypes.Boolean);
			// Any other token that is not an identifier is an error; the end of input gets its own
			// error.
			if (token.GetKind() != LexemType.Identifier)
			{
				if (token.IsEnd())
					throw new CompileError(CompileResult.UnexpectedEndOfFile, token);
				throw new CompileError(CompileResult.SyntaxError, token, "expression");
			}
			Next();
			// An identifier followed directly by "(" is a call; otherwise it is a name with
			// optional indices.
			if (Accept("("))
			{
				CallExpr call = new CallExpr();
				call.Token = token;
				call.Name = token.GetText();
				// f() gives no arguments; otherwise the arguments are full expressions separated
				// by commas.
				if (!Current.Is(")"))
				{
					do
					{
						// "ref x" passes x to a ref parameter, as the parameter says anyway.
						Accept("ref");
						call.Args.Add(ParseExpression());
					}
					while (Accept(","));
				}
				Expect(")");
				return call;
			}
			NameExpr name = new NameExpr();
			name.Token = token;
			name.Name = token.GetText();
			// Bracket groups repeat and all add to the same list, so m[i][j] and m[i, j] produce
			// the same node.
			while (Accept("["))
			{
				do
				{
					name.Indices.Add(ParseExpression());
				}
				while (Accept(","));
				Expect("]");
			}
			return name;
		}

		#endregion

		#region Constants

		/// <summary>
		/// Value of a constant expression converted to the type; anything else is an error.
		/// </summary>
		private object ConstantValue(Expr expr, PTLDataTypes type)
		{
			PTLDataTypes valueType;
			// Folding comes first: a non-constant expression gives ConstantExpected, and a
			// constant that cannot take the type, such as a string for an Int, gives TypeMismatch.
			// A Double given for an Int is truncated, so 2.9 becomes 2.
			object value = Fold(expr, out valueType);
			if (value == null)
				throw new CompileError(CompileResult.ConstantExpected, expr.Token);
			object converted = ConvertConstant(value, valueType, type);
			if (converted == null)
				throw new CompileError(CompileResult.TypeMismatch, expr.Token);
			return converted;
		}

		/// <summary>
		/// Folds literals, named constants and arithmetic on them; null when not constant.
		/// </summary>
		private object Fold(Expr expr, out PTLDataTypes type)
		{
			// Stays Void until a value is found; callers test the result for null, not the type.
			type = PTLDataTypes.Void;
			LiteralExpr literal = expr as LiteralExpr;
			if (literal != null)
			{
				type = literal.Type;
				return literal.Value;
			}
			NameExpr name = expr as NameExpr;
			// Only an unindexed name that FindConstant resolves folds; any other name makes the
			// whole expression non-constant.
			if (name != null && name.Indices.Count == 0)
			{
				Constant2 constant = FindConstant(name.Name);
				if (constant != null)
				{
					type = constant.DataType;
					return constant.Value;
				}
				return null;
			}
			UnaryExpr unary = expr as UnaryExpr;
			if (unary != null)
			{
				// Negation folds for Int and Double and ! only for Boolean; anything else, such as
				// -"a", is left to code generation to report.
				object operand = Fold(unary.Operand, out type);
				if (operand == null)
					return null;
				if (unary.Op == "-" && type == PTLDataTypes.Int) return -(int)operand;
				if (unary.Op == "-" && type == PTLDataTypes.Double) return -(double)operand;
				if (unary.Op == "!" && type == PTLDataTypes.Boolean) return !(bool)operand;
				return null;
			}
			BinaryExpr binary = expr as BinaryExpr;
			if (binary != null)
			{
				PTLDataTypes lt, rt;
				object l = Fold(binary.Left, out lt);
				object r = Fold(binary.Right, out rt);
				// If either side is not constant, the whole node is not constant.
				if (l == null || r == null)
					return null;
				// Int with Int folds in integer arithmetic for +, -, * and %; a % by zero stays
				// unfolded and is compiled as code.
				if (lt == PTLDataTypes.Int && rt == PTLDataTypes.Int && binary.Op != "/")
				{
					int a = (int)l, b = (int)r;
					type = PTLDataTypes.Int;
					switch (binary.Op)
					{
						case "+": return a + b;
						case "-": return a - b;
						case "*": return a * b;
						case "%": return b == 0 ? (object)null : a % b;
					}
					return null;
				}
				// Mixed or Double operands fold as double, so 7 / 2.0 gives 3.5, and a Double
				// divided by zero folds to infinity or NaN as C# double arithmetic does. Int / Int
				// also arrives here and stays integral: 7 / 2 gives 3, and a zero divisor is not
				// folded.
				if (IsNumeric(lt) && IsNumeric(rt))
				{
					double a = Convert.ToDouble(l), b = Convert.ToDouble(r);
					type = lt == PTLDataTypes.Int && rt == PTLDataTypes.Int ? PTLDataTypes.Int : PTLDataTypes.Double;
					switch (binary.Op)
					{
						case "+": return a + b;
						case "-": return a - b;
						case "*": return a * b;
						case "/":
							if (type == PTLDataTypes.Int)
								return b == 0 ? (object)null : (int)l / (int)r;
							return a / b;
					}
					// Comparisons and logical operators never fold.
					return null;
				}
				// Only string + string concatenates when folding; "a" + 1 is left to code
				// generation.
				if (lt == PTLDataTypes.String && rt == PTLDataTypes.String && binary.Op == "+")
				{
					type = PTLDataTypes.String;
					return (string)l + (string)r;
				}
			}
			return null;
		}

		private static object ConvertConstant(object value, PTLDataTypes from, PTLDataTypes to)
		{
			// Returns the converted value, boxed as the target's CLR type, or null when the pair
			// has no constant conversion.
			if (from == to)
				return value;
			switch (to)
			{
				case PTLDataTypes.Double:
					if (from == PTLDataTypes.Int) return (double)(int)value;
					break;
				case PTLDataTypes.Int:
					// Double to Int truncates toward zero, so -2.7 gives -2; a Char becomes its
					// character code.
					if (from == PTLDataTypes.Double) return (int)(double)value;
					if (from == PTLDataTypes.Char) return (int)(char)value;
					break;
				case PTLDataTypes.Color:
					// An Int is used as a Color unchanged.
					if (from == PTLDataTypes.Int) return value;
					break;
				case PTLDataTypes.DateTime:
					// An Int becomes DateTime ticks as a long.
					if (from == PTLDataTypes.Int) return (long)(int)value;
					break;
				case PTLDataTypes.String:
					// Every type converts to String through DescriptorBase.FormatValue.
					return DescriptorBase.FormatValue(value);
				case PTLDataTypes.Boolean:
					// A nonzero Int is true; no other type folds to Boolean.
					if (from == PTLDataTypes.Int) return (int)value != 0;
					break;
			}
			return null;
		}

		private static bool IsNumeric(PTLDataTypes type)
		{
			return type == PTLDataTypes.Int || type == PTLDataTypes.Double;
		}

		#endregion

		#region Name lookup

		private LocalVariable FindLocal(string name)
		{
			LocalVariable local;
			// Outside a function _localVars can be null, and then no name is local.
			return _localVars != null && _localVars.TryGetValue(name, out local) ? local : null;
		}

		/// <summary>
		/// Index of the parameter in the current function, or -1, which is also the answer outside
		/// any function.
		/// </summary>
		private int FindParameter(string name)
		{
			if (_function == null)
				return -1;
			for (int i = 0; i < _function.GetParameterCount(); i++)
			{
				if (SameName(_function.GetParameter(i).Name, name))
					return i;
			}
			return -1;
		}

		private DescriptorBase FindIn(DescriptorCollection collection, string name, Type kind)
		{
			foreach (DescriptorBase descriptor in collection)
			{
				// The first match in collection order wins; kind keeps a variable and a constant
				// with the same name apart.
				if (kind.IsInstanceOfType(descriptor) && SameName(descriptor.Name, name))
					return descriptor;
			}
			return null;
		}

		private Variable2 FindGlobal(string name)
		{
			return (Variable2)FindIn(_program.GetVariables(), name, typeof(Variable2));
		}

		private Constant2 FindConstant(string name)
		{
			// The search goes through program declarations, system data, platform data and then
			// each referenced module's constants, and stops at the first hit.
			Constant2 constant = (Constant2)FindIn(_program.GetVariables(), name, typeof(Constant2));
			if (constant == null)
				constant = (Constant2)FindIn(_systemData, name, typeof(Constant2));
			if (constant == null)
				constant = (Constant2)FindIn(_platformData, name, typeof(Constant2));
			if (constant == null)
			{
				foreach (DescriptorCollection referenced in _program.GetReferencedConstants().Values)
				{
					constant = (Constant2)FindIn(referenced, name, typeof(Constant2));
					if (constant != null)
						break;
				}
			}
			return constant;
		}

		/// <summary>
		/// Variable of the system or platform data area.
		/// </summary>
		private Variable2 FindDataAreaVariable(string name)
		{
			Variable2 variable = (Variable2)FindIn(_systemData, name, typeof(Variable2));
			// System data is searched before platform data.
			return variable ?? (Variable2)FindIn(_platformData, name, typeof(Variable2));
		}

		/// <summary>
		/// Function written in the program itself.
		/// </summary>
		private FunctionDescriptor FindFunction(string name)
		{
			if (_program == null)
				return null;
			foreach (FunctionDescriptor function in _program.GetFunctions())
			{
				if (SameName(function.Name, name))
					return function;
			}
			return null;
		}

		#endregion

		#region Code of expressions

		/// <summary>
		/// Writes the expression as a condition (a Boolean on the stack).
		/// </summary>
		private void GenCondition(Expr expr)
		{
			GenConverted(expr, PTLDataTypes.Boolean);
		}

		/// <summary>
		/// Writes the expression and converts its value to the type.
		/// </summary>
		private void GenConverted(Expr expr, PTLDataTypes type)
		{
			PTLDataTypes constantType;
			// A foldable expression becomes a single PushConst of the converted value, so 2 * 3
			// wanted as Double pushes 6.0. If the constant cannot take the type, the code path
			// runs and EmitConversion reports the matching expected-type error.
			object constant = Fold(expr, out constantType);
			if (constant != null)
			{
				object converted = ConvertConstant(constant, constantType, type);
				if (converted != null)
				{
					Emit(Op.PushConst, converted);
					return;
				}
			}
			PTLDataTypes actual = Gen(expr);
			EmitConversion(actual, type, expr.Token);
		}

		private void EmitConversion(PTLDataTypes from, PTLDataTypes to, Token token)
		{
			// The same type needs no code.
			if (from == to)
				return;
			int opCode = -1;
			switch (to)
			{
				case PTLDataTypes.Double:
					if (from == PTLDataTypes.Int) opCode = Op.ChTypeIntDouble;
					else if (from == PTLDataTypes.Boolean) opCode = Op.ChTypeBoolDouble;
					else if (from == PTLDataTypes.String) opCode = Op.ChTypeStringDouble;
					break;
				// Color reads as Int with no opcode, as Int does as Color below; Char has no
				// opcode to Int or Double.
				case PTLDataTypes.Int:
					if (from == PTLDataTypes.Double) opCode = Op.ChTypeDoubleInt;
					else if (from == PTLDataTypes.Boolean) opCode = Op.ChTypeBoolInt;
					else if (from == PTLDataTypes.String) opCode = Op.ChTypeStringInt;
					else if (from == PTLDataTypes.Color) return;
					break;
				case PTLDataTypes.Boolean:
					if (from == PTLDataTypes.Int) opCode = Op.ChTypeIntBool;
					else if (from == PTLDataTypes.Double) opCode = Op.ChTypeDoubleBool;
					else if (from == PTLDataTypes.String) opCode = Op.ChTypeStringBool;
					break;
				case PTLDataTypes.String:
					if (from == PTLDataTypes.Int) opCode = Op.ChTypeIntString;
					else if (from == PTLDataTypes.Double) opCode = Op.ChTypeDoubleString;
					else if (from == PTLDataTypes.Boolean) opCode = Op.ChTypeBoolString;
					else if (from == PTLDataTypes.Color) opCode = Op.ChTypeColorString;
					else if (from == PTLDataTypes.DateTime) opCode = Op.ChTypeTimeString;
					else if (from == PTLDataTypes.Char) opCode = Op.ChTypeCharString;
					break;
				case PTLDataTypes.Color:
					if (from == PTLDataTypes.Int)
						return;
					break;
			}
			// DateTime has no opcode of its own to Int or Double. The conversion is allowed only
			// when _converter lists a DateTime conversion, and it then goes through the TimeToInt
			// system function, followed by ChTypeIntDouble when a Double is wanted.
			if (opCode < 0 && from == PTLDataTypes.DateTime && (to == PTLDataTypes.Int || to == PTLDataTypes.Double) &&
				_converter.Convert("", "DateTime", to == PTLDataTypes.Int ? "Int" : "Double") != null)
			{
				// The source language takes a datetime as a number, by its conversion table:
				// TimeToInt, then to double.
				Emit(Op.CallSystemFunction, "system.TimeToInt.DateTime", false, 1);
				if (to == PTLDataTypes.Int)
					return;
				opCode = Op.ChTypeIntDouble;
			}
			// Any pair still without an opcode is an error named after the wanted type; for
			// example, Char to Double gives DoubleExpected.
			if (opCode < 0)
				throw new CompileError(ExpectedError(to), token);
			Emit(opCode);
		}

		private static CompileResult ExpectedError(PTLDataTypes type)
		{
			switch (type)
			{
				case PTLDataTypes.Boolean: return CompileResult.BooleanExpected;
				case PTLDataTypes.Int: return CompileResult.IntegerExpected;
				case PTLDataTypes.Double: return CompileResult.DoubleExpected;
				case PTLDataTypes.String: return CompileResult.StringExpected;
				case PTLDataTypes.Char: return CompileResult.CharExpected;
				case PTLDataTypes.Color: return CompileResult.ColorExpected;
				case PTLDataTypes.DateTime: return CompileResult.DateTimeExpected;
			}
			return CompileResult.TypeMismatch;
		}

		/// <summary>
		/// Writes the code of the expression into the current code list and gives its type.
		/// </summary>
		private PTLDataTypes Gen(Expr expr)
		{
			// Literals are pushed as they are, without folding; GenConverted is the path that
			// folds.
			LiteralExpr literal = expr as LiteralExpr;
			if (literal != null)
			{
				Emit(Op.PushConst, literal.Value);
				return literal.Type;
			}
			NameExpr name = expr as NameExpr;
			if (name != null)
				return GenLoad(name);
			CallExpr call = expr as CallExpr;
			if (call != null)
				return GenCall(call);
			UnaryExpr unary = expr as UnaryExpr;
			if (unary != null)
			{
				// The operand's code is written first and the operator's opcode after it.
				PTLDataTypes type = Gen(unary.Operand);
				if (unary.Op == "-")
				{
					if (type == PTLDataTypes.Int) Emit(Op.MinusInt);
					else if (type == PTLDataTypes.Double) Emit(Op.MinusDouble);
					else throw new CompileError(CompileResult.NumericTypeExpected, unary.Token);
					return type;
				}
				// Every unary other than "-" is "!": the operand is made Boolean first, so !5 and
				// !0.0 are accepted.
				EmitConversion(type, PTLDataTypes.Boolean, unary.Token);
				Emit(Op.NotBoolean);
				return PTLDataTypes.Boolean;
			}
			return GenBinary((BinaryExpr)expr);
		}

		/// <summary>
		/// Writes the right operand into a separate list, so that the left operand can still be
		/// converted once both types are known.
		/// </summary>
		private PTLDataTypes GenBinary(BinaryExpr binary)
		{
			// When both types are known the left code is already in _code, so its conversion is
			// appended directly after it and before the right code. For 1 + 2.5 this emits
			// PushConst 1, ChTypeIntDouble, PushConst 2.5, AddDoubleDouble.
			PTLDataTypes left = TimeAsNumber(Gen(binary.Left), binary.Left.Token);
			List<CodeItem> main = _code;
			_code = new List<CodeItem>();
			PTLDataTypes right = TimeAsNumber(Gen(binary.Right), binary.Right.Token);
			List<CodeItem> rightCode = _code;
			_code = main;

			string op = binary.Op;
			PTLDataTypes operand;
			PTLDataTypes result;
			int opCode = OperationCode(op, left, right, out operand, out result);
			// Equality between types that cannot be compared reports IllegalTypeCombination; any
			// other operator reports TypesCanNotBeUsedHere.
			if (opCode < 0)
				throw new CompileError(op == "==" || op == "!=" || op == "<>" ? CompileResult.IllegalTypeCombination : CompileResult.TypesCanNotBeUsedHere, binary.Token);
			EmitConversion(left, operand, binary.Left.Token);
			_code.AddRange(rightCode);
			EmitConversion(right, operand, binary.Right.Token);
			// Both operands are always evaluated, since || and && get no short-circuit code.
			Emit(opCode);
			return result;
		}

		/// <summary>
		/// In a language that takes a datetime as a number (see EmitConversion), a datetime operand
		/// is compared and computed as its number.
		/// </summary>
		private PTLDataTypes TimeAsNumber(PTLDataTypes type, Token token)
		{
			// Without a DateTime-to-Int entry, a DateTime keeps its type and OperationCode then
			// refuses it for arithmetic and comparison.
			if (type != PTLDataTypes.DateTime || _converter.Convert("", "DateTime", "Int") == null)
				return type;
			EmitConversion(type, PTLDataTypes.Int, token);
			return PTLDataTypes.Int;
		}

		/// <summary>
		/// Opcode of a binary operation, the type both operands are converted to and the result
		/// type; -1 when the types do not combine.
		/// </summary>
		private static int OperationCode(string op, PTLDataTypes left, PTLDataTypes right, out PTLDataTypes operand, out PTLDataTypes result)
		{
			// The defaults are a Boolean result and a Void operand for the cases that fail.
			result = PTLDataTypes.Boolean;
			operand = PTLDataTypes.Void;
			bool numeric = IsNumeric(left) && IsNumeric(right);
			bool isInt = left == PTLDataTypes.Int && right == PTLDataTypes.Int;
			switch (op)
			{
				case "||":
				case "or":
					operand = PTLDataTypes.Boolean;
					// Logical operators take Boolean, Int or Double on either side, and both sides
					// are converted to Boolean.
					return CanBeBoolean(left) && CanBeBoolean(right) ? Op.OrBooleanBoolean : -1;
				case "&&":
				case "and":
					operand = PTLDataTypes.Boolean;
					return CanBeBoolean(left) && CanBeBoolean(right) ? Op.AndBooleanBoolean : -1;
				case "xor":
				case "^":
					operand = PTLDataTypes.Boolean;
					return CanBeBoolean(left) && CanBeBoolean(right) ? Op.XorBooleanBoolean : -1;
				case "+":
					// A String on either side makes + a concatenation and the other side is
					// converted to String, so "n=" + 3 emits ChTypeIntString before
					// AddStringString.
					if (left == PTLDataTypes.String || right == PTLDataTypes.String)
					{
						operand = result = PTLDataTypes.String;
						return Op.AddStringString;
					}
					// A numeric + continues with -, * and /, as Int only when both sides are Int
					// and as Double otherwise: 5 / 2 uses DivIntInt with an Int result, while 5 /
					// 2.0 uses DivDoubleDouble.
					goto case "*";
				case "-":
				case "*":
				case "/":
					if (!numeric)
						return -1;
					operand = result = isInt ? PTLDataTypes.Int : PTLDataTypes.Double;
					switch (op)
					{
						case "+": return isInt ? Op.AddIntInt : Op.AddDoubleDouble;
						case "-": return isInt ? Op.SubIntInt : Op.SubDoubleDouble;
						case "*": return isInt ? Op.MulIntInt : Op.MulDoubleDouble;
						default: return isInt ? Op.DivIntInt : Op.DivDoubleDouble;
					}
				case "%":
					operand = result = PTLDataTypes.Int;
					// % works only on two Ints; there is no Double remainder.
					return isInt ? Op.ResidueIntInt : -1;
				case "<":
				case ">":
				case "<=":
				case ">=":
					// Ordering compares numbers, as Double unless both are Int, or two Strings;
					// Boolean, Char, Color and DateTime cannot be ordered.
					if (numeric)
					{
						operand = isInt ? PTLDataTypes.Int : PTLDataTypes.Double;
						switch (op)
						{
							case "<": return isInt ? Op.CmpLessIntInt : Op.CmpLessDoubleDouble;
							case ">": return isInt ? Op.CmpMoreIntInt : Op.CmpMoreDoubleDouble;
							case "<=": return isInt ? Op.CmpEquLessIntInt : Op.CmpEquLessDoubleDouble;
							default: return isInt ? Op.CmpEquMoreIntInt : Op.CmpEquMoreDoubleDouble;
						}
					}
					if (left == PTLDataTypes.String && right == PTLDataTypes.String)
					{
						operand = PTLDataTypes.String;
						switch (op)
						{
							case "<": return Op.CmpLessStringString;
							case ">": return Op.CmpMoreStringString;
							case "<=": return Op.CmpEquLessStringString;
							default: return Op.CmpEquMoreStringString;
						}
					}
					return -1;
				case "==":
				case "!=":
				case "<>":
					bool equal = op == "==";
					// Equality also accepts two Booleans, two Strings or two Chars; Int with
					// Double compares as Double, and String with Int is refused.
					if (numeric)
					{
						operand = isInt ? PTLDataTypes.Int : PTLDataTypes.Double;
						if (isInt) return equal ? Op.CmpEquIntInt : Op.CmpNotEquIntInt;
						return equal ? Op.CmpEquDoubleDouble : Op.CmpNotEquDoubleDouble;
					}
					if (left == PTLDataTypes.Boolean && right == PTLDataTypes.Boolean)
					{
						operand = PTLDataTypes.Boolean;
						return equal ? Op.CmpEquBooleanBoolean : Op.CmpNotEquBooleanBoolean;
					}
					if (left == PTLDataTypes.String && right == PTLDataTypes.String)
					{
						operand = PTLDataTypes.String;
						return equal ? Op.CmpEquStringString : Op.CmpNotEquStringString;
					}
					if (left == PTLDataTypes.Char && right == PTLDataTypes.Char)
					{
						operand = PTLDataTypes.Char;
						return equal ? Op.CmpEquCharChar : Op.CmpNotEquCharChar;
					}
					return -1;
			}
			return -1;
		}

		private static bool CanBeBoolean(PTLDataTypes type)
		{
			return type == PTLDataTypes.Boolean || type == PTLDataTypes.Int || type == PTLDataTypes.Double;
		}

		private void GenIndices(NameExpr name)
		{
			foreach (Expr index in name.Indices)
			{
				// Each index is converted to Int: a Double index goes through ChTypeDoubleInt, and
				// a constant one is truncated by ConvertConstant.
				GenConverted(index, PTLDataTypes.Int);
			}
		}

		private void CheckIndices(NameExpr name, int dims)
		{
			// Indices on a scalar give ScalarExpected; an array needs exactly as many indices as
			// it has dimensions, so an array cannot be named without indices.
			if (name.Indices.Count != dims)
				throw new CompileError(dims == 0 ? CompileResult.ScalarExpected : CompileResult.WrongAmountOfIndices, name.Token);
		}

		/// <summary>
		/// Pushes the value of a local, parameter, global, constant or data area variable.
		/// </summary>
		private PTLDataTypes GenLoad(NameExpr name)
		{
			// The lookup order is local, parameter, global, constant, data area and then getters
			// of referenced modules, so an earlier kind hides a later one with the same name.
			LocalVariable local = FindLocal(name.Name);
			if (local != null)
			{
				CheckIndices(name, local.Dims.Length);
				if (local.Dims.Length > 0)
				{
					GenIndices(name);
					// The index values are pushed first, and the count tells the opcode how many
					// to take.
					Emit(Op.PushDataAsArray, local.Name, name.Indices.Count);
				}
				else
				{
					Emit(Op.PushData, local.Name);
				}
				return local.Type;
			}
			int index = FindParameter(name.Name);
			if (index >= 0)
			{
				ParameterDescriptor p = _function.GetParameter(index);
				// Slots count from the last parameter: with ParamCount 3 the first parameter is
				// slot 3 and the third is slot 1.
				int slot = ParamCount - index;
				CheckIndices(name, p.ArrayDimension);
				if (p.ArrayDimension > 0)
				{
					GenIndices(name);
					Emit(Op.PushParamAsArray, slot, name.Indices.Count);
				}
				else
				{
					// A by-reference scalar is read through its reference.
					Emit(p.PassingMode == PTLVarTypes.Ref ? Op.PushParamByRef : Op.PushParamByVal, slot);
				}
				return p.DataType;
			}
			Variable2 global = FindGlobal(name.Name);
			if (global != null)
			{
				CheckIndices(name, global.Dimensions.Length);
				if (global.Dimensions.Length > 0)
				{
					GenIndices(name);
					Emit(Op.PushDataAsArray, global.Address, name.Indices.Count);
				}
				else
				{
					Emit(Op.PushData, global.Address);
				}
				return global.DataType;
			}
			Constant2 constant = FindConstant(name.Name);
			if (constant != null)
			{
				CheckIndices(name, 0);
				// A public constant of another module is pushed by the name Module.Name and
				// resolved at run time; every other constant is inlined.
				if (constant.LinkType == PTLVarTypes.PTLPublicVar && constant.Module != ModuleName)
					Emit(Op.PushExternalConst, constant.Module + "." + constant.Name);
				else
					Emit(Op.PushConst, constant.Value);
				return constant.DataType;
			}
			Variable2 area = FindDataAreaVariable(name.Name);
			if (area != null)
			{
				CheckIndices(name, area.Dimensions.Length);
				GenIndices(name);
				// Data area reads call a system getter keyed by module, name and one ".Int" per
				// dimension; a two-dimensional X in module M calls "get_M.X.Int.Int".
				string key = "get_" + area.Module + "." + area.Name;
				for (int i = 0; i < area.Dimensions.Length; i++)
					key += ".Int";
				Emit(Op.CallSystemFunction, key, false, name.Indices.Count);
				return area.DataType;
			}
			// A property of a referenced module (a core package's Bid, Close[i]) reads through its
			// exported getter "get_<name>" with one Int per index, as Processor.GetExternalVariable
			// names it.
			foreach (DescriptorCollection library in _program.GetReferencedFunctions().Values)
			{
				foreach (DescriptorBase descriptor in library)
				{
					FunctionDescriptor getter = descriptor as FunctionDescriptor;
					// Only a getter with as many parameters as there are indices matches, and the
					// indices are converted to Int whatever the getter's parameter types are.
					if (getter != null && SameName(getter.Name, "get_" + name.Name) && getter.GetParameterCount() == name.Indices.Count)
					{
						GenIndices(name);
						// -1 is the same marker GenCall uses for calls into referenced modules.
						Emit(Op.Call, getter.GetKey(), -1);
						return getter.ReturnType;
					}
				}
			}
			// An unresolved name reports ArrayNotDefined when indexed and UnknownIdentifier
			// otherwise.
			throw new CompileError(name.Indices.Count > 0 ? CompileResult.ArrayNotDefined : CompileResult.UnknownIdentifier, name.Token);
		}

		/// <summary>
		/// Stores the value in a local, parameter or global (an element when indexed).
		/// </summary>
		private void GenStore(NameExpr name, Expr value)
		{
			LocalVariable local = FindLocal(name.Name);
			if (local != null)
			{
				CheckIndices(name, local.Dims.Length);
				// The indices are pushed before the value, so the pop opcode finds the value on
				// top with the indices below it.
				GenIndices(name);
				GenConverted(value, local.Type);
				if (local.Dims.Length > 0)
					Emit(Op.PopDataAsArray, local.Name, name.Indices.Count);
				else
					Emit(Op.PopData, local.Name);
				return;
			}
			int index = FindParameter(name.Name);
			if (index >= 0)
			{
				ParameterDescriptor p = _function.GetParameter(index);
				int slot = ParamCount - index;
				CheckIndices(name, p.ArrayDimension);
				GenIndices(name);
				GenConverted(value, p.DataType);
				if (p.ArrayDimension > 0)
					Emit(Op.PopParamAsArray, slot, name.Indices.Count);
				else
					Emit(p.PassingMode == PTLVarTypes.Ref ? Op.PopParamByRef : Op.PopParamByVal, slot);
				return;
			}
			Variable2 global = FindGlobal(name.Name);
			if (global != null)
			{
				CheckIndices(name, global.Dimensions.Length);
				GenIndices(name);
				GenConverted(value, global.DataType);
				if (global.Dimensions.Length > 0)
					Emit(Op.PopDataAsArray, global.Address, name.Indices.Count);
				else
					Emit(Op.PopData, global.Address);
				return;
			}
			// Constants cannot be assigned; data area variables and module getters are not
			// searched here, so assigning to them ends in VariableOrConstantNotDefined.
			if (FindConstant(name.Name) != null)
				throw new CompileError(CompileResult.ParameterMustBeVar, name.Token);
			throw new CompileError(CompileResult.VariableOrConstantNotDefined, name.Token);
		}

		/// <summary>
		/// Pushes a reference to a variable, for a by-reference parameter.
		/// </summary>
		private PTLDataTypes GenReference(Expr expr, ParameterDescriptor target)
		{
			NameExpr name = expr as NameExpr;
			// Only a bare variable name can be passed by reference; literals, calls, other
			// expressions and array elements give IllegalFunctionCall.
			if (name == null || name.Indices.Count > 0)
				throw new CompileError(CompileResult.IllegalFunctionCall, expr.Token);
			LocalVariable local = FindLocal(name.Name);
			if (local != null)
			{
				Emit(Op.PushDataByRef, local.Name);
				return local.Type;
			}
			int index = FindParameter(name.Name);
			if (index >= 0)
			{
				ParameterDescriptor p = _function.GetParameter(index);
				// A by-value parameter cannot be passed on by reference; a by-reference one pushes
				// its slot's own content with PushParamByVal instead of reading through it as
				// GenLoad does.
				if (!p.IsByRef)
					throw new CompileError(CompileResult.IllegalFunctionCall, expr.Token);
				Emit(Op.PushParamByVal, ParamCount - index);
				return p.DataType;
			}
			Variable2 global = FindGlobal(name.Name);
			if (global != null)
			{
				Emit(Op.PushDataByRef, global.Address);
				return global.DataType;
			}
			throw new CompileError(CompileResult.VariableOrConstantNotDefined, expr.Token);
		}

		private void GenArgument(Expr arg, ParameterDescriptor p)
		{
			if (p.IsByRef)
			{
				PTLDataTypes type = GenReference(arg, p);
				// A by-reference argument must match the parameter type exactly, since a reference
				// cannot be converted.
				if (type != p.DataType)
					throw new CompileError(ExpectedError(p.DataType), arg.Token);
				return;
			}
			GenConverted(arg, p.DataType);
		}

		/// <summary>
		/// Calls a function of the program or of the system and platform libraries.
		/// </summary>
		private PTLDataTypes GenCall(CallExpr call)
		{
			FunctionDescriptor own = FindFunction(call.Name);
			if (own != null)
			{
				// The program's own functions need the exact argument count, and they win over
				// library functions of the same name whatever the argument types.
				if (own.GetParameterCount() != call.Args.Count)
					throw new CompileError(CompileResult.IllegalFunctionCall, call.Token);
				for (int i = 0; i < call.Args.Count; i++)
				{
					GenArgument(call.Args[i], own.GetParameter(i));
				}
				Emit(Op.Call, own.SegmentName, 0);
				return own.ReturnType;
			}

			List<FunctionDescriptor> candidates = new List<FunctionDescriptor>();
			// Candidates are collected from referenced modules first, then system functions, then
			// platform functions.
			List<DescriptorCollection> libraries = new List<DescriptorCollection>(_program.GetReferencedFunctions().Values);
			libraries.Add(_systemFunctions);
			libraries.Add(_platformFunctions);
			foreach (DescriptorCollection library in libraries)
			{
				foreach (DescriptorBase descriptor in library)
				{
					FunctionDescriptor function = descriptor as FunctionDescriptor;
					if (function != null && SameName(function.Name, call.Name))
						candidates.Add(function);
				}
			}
			if (candidates.Count == 0)
				throw new CompileError(CompileResult.UnknownFunction, call.Token);

			List<PTLDataTypes> argTypes = new List<PTLDataTypes>();
			foreach (Expr arg in call.Args)
			{
				// Argument types are found by generating each argument into a discarded list, so
				// every argument is generated twice.
				argTypes.Add(TypeOf(arg));
			}
			FunctionDescriptor best = null;
			int bestScore = int.MaxValue;
			foreach (FunctionDescriptor candidate in candidates)
			{
				int score = MatchScore(candidate, argTypes);
				// The strict < keeps the first candidate on a tie, so the library order above
				// decides between equal scores.
				if (score >= 0 && score < bestScore)
				{
					best = candidate;
					bestScore = score;
				}
			}
			if (best == null)
				throw new CompileError(CompileResult.IllegalFunctionCall, call.Token);
			for (int i = 0; i < call.Args.Count; i++)
			{
				// Arguments past the declared parameters (open parameter lists) are pushed with
				// their own types.
				if (i < best.GetParameterCount())
					GenArgument(call.Args[i], best.GetParameter(i));
				else
					Gen(call.Args[i]);
			}
			if (best.FunctType == PTLFuncType.System)
			{
				// System functions are called by key together with the argument count.
				Emit(Op.CallSystemFunction, best.GetKey(), false, call.Args.Count);
			}
			else
			{
				// A function exported by a referenced module: the runtime loads the module and
				// calls "<Module>.<name>.<ArgType>...".
				Emit(Op.Call, best.GetKey(), -1);
			}
			return best.ReturnType;
		}

		/// <summary>
		/// How well the arguments fit the function: 0 exact, higher with conversions, -1 not at all.
		/// </summary>
		private static int MatchScore(FunctionDescriptor function, List<PTLDataTypes> argTypes)
		{
			// Fewer arguments than parameters never match, and more match only an open parameter
			// list, at a flat cost of 5.
			int count = function.GetParameterCount();
			if (argTypes.Count < count || (argTypes.Count > count && !function.OpenParams))
				return -1;
			int score = argTypes.Count > count ? 5 : 0;
			for (int i = 0; i < count; i++)
			{
				// For an Int argument, a function taking Double scores 1 and one taking String
				// scores 3, so the Double overload is chosen.
				PTLDataTypes want = function.GetParameter(i).DataType;
				PTLDataTypes have = argTypes[i];
				if (want == have)
					continue;
				// A by-reference parameter of a different type rules the candidate out.
				if (function.GetParameter(i).IsByRef)
					return -1;
				// Any non-Void type can become a String at cost 3, and Double to Int, which loses
				// the fraction, costs the most at 4; Boolean and Char parameters accept only their
				// own type.
				if (want == PTLDataTypes.Double && have == PTLDataTypes.Int)
					score += 1;
				else if ((want == PTLDataTypes.Color || want == PTLDataTypes.DateTime) && (have == PTLDataTypes.Color || have == PTLDataTypes.DateTime || have == PTLDataTypes.Int))
					score += 2;
				else if (want == PTLDataTypes.String && have != PTLDataTypes.Void)
					score += 3;
				else if (want == PTLDataTypes.Int && have == PTLDataTypes.Double)
					score += 4;
				else
					return -1;
			}
			return score;
		}

		/// <summary>
		/// Type of an expression, found by writing its code into a list that is then dropped.
		/// </summary>
		private PTLDataTypes TypeOf(Expr expr)
		{
			// _code is swapped for a scratch list and restored in finally, even when Gen throws.
			List<CodeItem> main = _code;
			_code = new List<CodeItem>();
			try
			{
				return Gen(expr);
			}
			finally
			{
				_code = main;
			}
		}

		#endregion
	}
}
