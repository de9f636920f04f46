/*
 * Holds a translated module's global data, functions, inputs and constants, plus imported and
 * exported data keyed by name. The constructor creates them all empty and then calls Initialize.
 * As an IBaseExecutable it exposes the globals and functions as plain enumerables and gathers
 * breakpoints from the function code.
 */
using System.Collections;
using System.Collections.Generic;
using PTLRuntime.Shared;
using PTLCompilerServices.Code.Descriptors;
using PTLCompilerServices.Code.Executables;
using CodeGeneration;
using Execution;

namespace Metadata
{
	/// <summary>
	/// Result of a module translation: global data and functions.
	/// </summary>
	internal partial class CompiledProgram : IBaseExecutable
	{
		private string _name;
		private CodeGenerator _codeGenerator;
		private ParseMode _parseMode;
		private Hashtable _items;
		private int _itemCount;
		private DescriptorCollection _globalData;
		private Dictionary<string, DescriptorCollection> _importedData;
		private Dictionary<string, DescriptorCollection> _exportedData;
		private DescriptorCollection _inputs;
		private DescriptorCollection _constants;
		private DescriptorCollection _functions;
		private FunctionDescriptor _currentFunction;

		public IEnumerable GlobalDataAreaCollection
		{
			get { return _globalData; }
		}

		public IEnumerable FunctionsCollection
		{
			get { return _functions; }
		}

		public ArrayList GetBreakPoints()
		{
			ArrayList breakPoints = new ArrayList();
			foreach (FunctionDescriptor function in _functions)
			{
				// Follows each function's CodeItem chain from its first item. Because the loop
				// requires a following item, the last item of a chain is never examined, and a
				// one-item chain contributes nothing.
				for (CodeItem item = function.GetFirstItem(); item != null && item.Next != null; item = item.Next)
				{
					// Items with opcode 1281 add their Operand2, in function order.
					if (item.OpCode == 1281)
						breakPoints.Add(item.Operand2);
				}
			}
			return breakPoints;
		}

		internal CompiledProgram(string name)
		{
			_name = name;
			_importedData = new Dictionary<string, DescriptorCollection>();
			_exportedData = new Dictionary<string, DescriptorCollection>();
			_globalData = new DescriptorCollection();
			_functions = new DescriptorCollection();
			_inputs = new DescriptorCollection();
			_constants = new DescriptorCollection();
			// Called last, once every collection exists.
			Initialize();
		}
	}
}
