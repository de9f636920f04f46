/*
 * Holds the program-level state that the code generator reads and writes. This covers the parse
 * mode, functions, global variables and constants, referenced functions and constants, the array
 * base and the function being compiled. Most members are plain get/set pairs, while GetInputs
 * derives the ordered list of input variables from the global data.
 */
using System.Collections;
using System.Collections.Generic;
using PTLRuntime.Shared;
using PTLCompilerServices.Code.Descriptors;
using CodeGeneration;
using DescriptorBases;
using Execution;

namespace Metadata
{
	/// <summary>
	/// Access to the program's descriptors, filled by the code generator.
	/// </summary>
	internal partial class CompiledProgram
	{
		private Dictionary<string, DescriptorCollection> _referencedFunctions;
		private Dictionary<string, DescriptorCollection> _referencedConstants;
		private int _arrayBase;

		/// <summary>
		/// Sets the program up empty, in the usual parse mode.
		/// </summary>
		private void Initialize()
		{
			// The array base starts at 0, and the referenced maps start empty rather than null.
			_parseMode = ParseMode.Usual;
			_items = new Hashtable();
			_itemCount = 0;
			_referencedFunctions = new Dictionary<string, DescriptorCollection>();
			_referencedConstants = new Dictionary<string, DescriptorCollection>();
			_arrayBase = 0;
		}

		internal string GetName()
		{
			return _name;
		}

		internal void SetParseMode(ParseMode mode)
		{
			_parseMode = mode;
		}

		internal ParseMode GetParseMode()
		{
			return _parseMode;
		}

		internal void SetGenerator(CodeGenerator generator)
		{
			_codeGenerator = generator;
		}

		internal DescriptorCollection GetFunctions()
		{
			return _functions;
		}

		internal void SetFunctions(DescriptorCollection functions)
		{
			// Stores the Clone() result rather than the passed collection; SetVariables does the
			// same.
			_functions = functions.Clone();
		}

		/// <summary>
		/// Global variables and constants of the program.
		/// </summary>
		internal DescriptorCollection GetVariables()
		{
			return _globalData;
		}

		internal void SetVariables(DescriptorCollection variables)
		{
			_globalData = variables.Clone();
		}

		internal void SetReferencedFunctions(Dictionary<string, DescriptorCollection> functions)
		{
			// Unlike SetFunctions, this keeps the passed dictionary itself, so the caller and the
			// program share it.
			_referencedFunctions = functions;
		}

		internal Dictionary<string, DescriptorCollection> GetReferencedFunctions()
		{
			return _referencedFunctions;
		}

		internal void SetReferencedConstants(Dictionary<string, DescriptorCollection> constants)
		{
			_referencedConstants = constants;
		}

		internal Dictionary<string, DescriptorCollection> GetReferencedConstants()
		{
			return _referencedConstants;
		}

		internal int GetArrayBase()
		{
			return _arrayBase;
		}

		internal void SetArrayBase(int value)
		{
			_arrayBase = value;
		}

		internal FunctionDescriptor GetCurrentFunction()
		{
			return _currentFunction;
		}

		internal void SetCurrentFunction(FunctionDescriptor function)
		{
			// The code generator sets this when it starts a function and sets it to null once the
			// function is done.
			_currentFunction = function;
		}

		/// <summary>
		/// Input variables in declaration order.
		/// </summary>
		internal List<Variable2> GetInputs()
		{
			List<Variable2> inputs = new List<Variable2>();
			// Only Variable2 entries with IsInput set are kept; other descriptors are skipped.
			foreach (DescriptorBase descriptor in _globalData)
			{
				Variable2 variable = descriptor as Variable2;
				if (variable != null && variable.IsInput)
					inputs.Add(variable);
			}
			// Inputs are sorted by InputOrder, not by position in _globalData. List.Sort is not
			// stable, so inputs with equal InputOrder may come out in any order.
			inputs.Sort(delegate(Variable2 a, Variable2 b) { return a.InputOrder.CompareTo(b.InputOrder); });
			return inputs;
		}
	}
}
