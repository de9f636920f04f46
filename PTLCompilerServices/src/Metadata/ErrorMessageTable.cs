/*
 * Turns compile result codes into the texts shown for them. A single static instance is built when
 * the class is first used, and its constructor fills a private Hashtable with one text per code.
 * GetMessage reads that private table and falls back to the code's own name when no text is
 * stored. IsError sorts results into errors and non-errors without consulting the table. The texts
 * live in the private field rather than in the Hashtable the class derives from, so reading an
 * instance itself as a table finds none of them.
 */
using System;
using System.Collections;
using DescriptorBases;

namespace Metadata
{
	/// <summary>
	/// Texts of the compilation results.
	/// </summary>
	internal class ErrorMessageTable : Hashtable
	{
		/// <summary>
		/// Keys are CompileResult values, boxed when stored; lookups with the same enum value find
		/// them because boxed enums compare by value.
		/// </summary>
		private Hashtable _messages;

		/// <summary>
		/// Each code has exactly one entry; a code missing here has no text, and a second
		/// assignment to the same code would replace the first.
		/// </summary>
		internal ErrorMessageTable()
		{
			// Created before any entry is stored, since every assignment below writes into this
			// table.
			_messages = new Hashtable();
			// Assigning through the indexer adds a missing key and replaces an existing one, so
			// the order of these lines would matter only if a code repeated.
			_messages[CompileResult.InvalidProjOption] = "Invalid project option.";
			// The two fatal texts tell the user that compiling cannot go on; the table only
			// supplies the wording and stops nothing itself.
			_messages[CompileResult.FatalNoParseTable] = "Fatal error. Parse table is missing or corrupted. Compiling is impossible.";
			_messages[CompileResult.FatalNoLexAnalyser] = "Fatal error. Token analyzer is missing or currupted. Compiling is impossible. ";
			_messages[CompileResult.LexicalError] = "Invalid token.";
			_messages[CompileResult.SyntaxError] = "Syntaz error.";
			_messages[CompileResult.TerminalExpected] = "Symbol expected.";
			// This text ends with a colon because the list of expected symbols follows it.
			_messages[CompileResult.SymbolExpected] = "One of the following expected:";
			// Kept as its own code, apart from the general syntax error text above, so running out
			// of input is reported separately.
			_messages[CompileResult.UnexpectedEndOfFile] = "Unexpected end of file.";
			// OK and Warning share this table with the errors, so a lookup also serves successful
			// compilations.
			_messages[CompileResult.OK] = "Compiled successfully.";
			_messages[CompileResult.Warning] = "Compilation warning.";
			_messages[CompileResult.InternalError] = "Internal translate error.";
			_messages[CompileResult.UnknownAction] = "Unknown action of code generator! Reinstall the program.";
			_messages[CompileResult.UsingReservedName] = "Reserved names can not be used as module names.";
			_messages[CompileResult.CannotImportFromSelf] = "Can not import own variables/constants/functions .";
			_messages[CompileResult.InvalidMaxAttribute] = "MAX attribute of input parameter is invalid.";
			_messages[CompileResult.InvalidMinAttribute] = "MIN attribute of input parameter is invalid.";
			_messages[CompileResult.MustBeNumeric] = "Numeric value must be present.";
			_messages[CompileResult.ParamtererMustBeDecimal] = "Parameter must be double.";
			_messages[CompileResult.MaxMustBeGreaterThatMin] = "MIN attribute can not be greater than MAX";
			_messages[CompileResult.IntParamMustHaveZeroDecimal] = "Integer parameter must have integer definition of initial value.";
			_messages[CompileResult.IntParamMustHaveIntIncrem] = "Integer parameter can not have real increment.";
			_messages[CompileResult.ParameterMustBeVar] = "Constants are not allowed as input parameters.";
			_messages[CompileResult.ParameterMustBeInput] = "Only input parametes can have attributes.";
			_messages[CompileResult.IncMustBeGreaterZero] = "Increment should be greater than zero.";
			_messages[CompileResult.CharNotAlowedAsInput] = "CHAR type is not allowed as input parameter.";
			_messages[CompileResult.IllegalArrayDim] = "Invalid array dimension.";
			_messages[CompileResult.IllegalArraySize] = "Invalud array size.";
			_messages[CompileResult.IndistinctArray] = "Indistinct array.";
			_messages[CompileResult.DuplicatedName] = "Duplicated names.";
			_messages[CompileResult.TypeMismatch] = "Types mismatch.";
			_messages[CompileResult.UnknownConstant] = "Unknown constant.";
			_messages[CompileResult.IllegalConstantDefinition] = "Illegal definition of constant.";
			_messages[CompileResult.IllegalVarDefinition] = "Illegal definition of variable.";
			_messages[CompileResult.NumberExpected] = "Number expected.";
			_messages[CompileResult.ConstantExpected] = "Constant expected.";
			_messages[CompileResult.InputParameterMustBeScalar] = "Arrays can not be used as input parameters.";
			_messages[CompileResult.TooManyFormalParameters] = "Too many formal parameters.";
			_messages[CompileResult.IllegalFormalParameter] = "Illegal formal parameter.";
			_messages[CompileResult.DuplicatedParameter] = "Parametes duplicated.";
			_messages[CompileResult.IllegalFunction] = "Illegal fucntion definition.";
			_messages[CompileResult.DoubleInEqualExp] = "Doubles can not be compared to equality.";
			_messages[CompileResult.BooleanInBitwise] = "Bitwise operations can not be applied to boolean.";
			_messages[CompileResult.DoubleInBitwise] = "Bitwise operations can not be applied to double.";
			_messages[CompileResult.ToIntegerConvertError] = "Can not convert to integer.";
			_messages[CompileResult.ToBooleanConvertError] = "Can not convert to boolean.";
			_messages[CompileResult.ToDoubleConvertError] = "Can not convert to double.";
			_messages[CompileResult.BooleanExpected] = "Boolean expected.";
			_messages[CompileResult.IntegerExpected] = "Integer expected.";
			_messages[CompileResult.DoubleExpected] = "Double expected.";
			_messages[CompileResult.StringExpected] = "String expected.";
			_messages[CompileResult.CharExpected] = "Char expected.";
			_messages[CompileResult.ColorExpected] = "Color type expected.";
			_messages[CompileResult.DateTimeExpected] = "Datetime type expected.";
			_messages[CompileResult.VoidExpected] = "Expression must be void.";
			_messages[CompileResult.NumericTypeExpected] = "Numeric (double or integer) expected.";
			_messages[CompileResult.IllegalTypeCombination] = "Types are not compatible.";
			_messages[CompileResult.TypesCanNotBeUsedHere] = "This type can not be used here.";
			// An unknown identifier and an undefined variable or constant have separate codes and
			// texts, so the caller decides which to report.
			_messages[CompileResult.UnknownIdentifier] = "Unknown identifier.";
			_messages[CompileResult.VariableOrConstantNotDefined] = "Variable or constant is not defined.";
			_messages[CompileResult.ArrayNotDefined] = "Array is not defined.";
			_messages[CompileResult.UnknownFunction] = "Unknown function.";
			_messages[CompileResult.WrongAmountOfIndices] = "Index amount is mismatch.";
			_messages[CompileResult.IllegalFunctionCall] = "Illegal function call.";
			_messages[CompileResult.DuplicatedLabel] = "Label is duplicated.";
			_messages[CompileResult.UnknownLabel] = "Unknown label.";
			_messages[CompileResult.BreakIsNotAllowed] = "Break can not be used here.";
			_messages[CompileResult.ContinueNotAllowed] = "Continue can not be used here.";
			// The switch expression, a case label and repeated cases each have their own code and
			// text.
			_messages[CompileResult.InvalidCaseExpressionType] = "Expression of the switch operator is illegal.";
			_messages[CompileResult.InvalidCaseVariantType] = "Illegal case label.";
			_messages[CompileResult.DuplicatedCases] = "Duplicated cases";
			// This text covers an array used where a single value is needed.
			_messages[CompileResult.ScalarExpected] = "Array can not be used here.";
		}

		/// <summary>
		/// Built once when the class is first used, so the table is filled only once per process.
		/// </summary>
		private static ErrorMessageTable _instance = new ErrorMessageTable();

		/// <summary>
		/// OK and Warning are the results that are not errors.
		/// </summary>
		internal static bool IsError(CompileResult result)
		{
			// Every other code counts as an error, including one with no text in the table:
			// SyntaxError gives true, Warning gives false.
			return result != CompileResult.OK && result != CompileResult.Warning;
		}

		/// <summary>
		/// Reads only the shared static instance's table, so callers never create an instance of
		/// their own.
		/// </summary>
		internal static string GetMessage(CompileResult result)
		{
			// The Hashtable indexer returns null for a missing key instead of throwing, which lets
			// the fallback below handle codes without text.
			object text = _instance._messages[result];
			// Fallback to the enum's ToString: a named code without an entry yields its member
			// name, and a number with no named member yields its digits.
			return text != null ? (string)text : result.ToString();
		}
	}
}
