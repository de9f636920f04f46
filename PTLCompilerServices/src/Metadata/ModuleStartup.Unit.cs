/*
 * Turns a compiled program plus the module settings given to it into the "module" XML element the
 * runtime loads. CreateUnit only wraps the program. The caller then fills in the general
 * information through the Set* methods and calls ToXml. ToXml reads the program's variables,
 * inputs, functions and array base only at that moment, so every setter must run before it. The
 * sections are appended in a fixed order: generalInfo, dataSegment, one codeSegment per function
 * that has code, then entryPoints, inputParams, expFunc, expVars, expConst, impFunct and
 * runtimeOptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using PTLRuntime.Shared;
using PTLRuntime.Shared.Interfaces;
using DescriptorBases;
using Execution;

namespace Metadata
{
	/// <summary>
	/// Makes the unit that is saved from a compiled program.
	/// </summary>
	internal partial class ModuleStartup
	{
		/// <summary>
		/// Copies no settings from the program, so until the setters run the unit writes empty
		/// strings for its text fields and the creation time for its date.
		/// </summary>
		internal static ProjectUnit CreateUnit(CompiledProgram code)
		{
			return new ProjectUnit(code);
		}
	}

	/// <summary>
	/// Compiled module as the runtime loads it (Processor.CreateFromXml): general information, the
	/// data segment, one code segment per function, entry points, inputs, exported functions and
	/// constants, imported functions and the run-time options.
	/// </summary>
	internal class ProjectUnit : IXmlSerializible
	{
		private CompiledProgram _code;
		/// <summary>
		/// Extra generalInfo elements, key to value. The caller's table is kept, not copied, so
		/// later changes to it still show up in ToXml.
		/// </summary>
		private Hashtable _indicatorOptions = new Hashtable();
		private string _name = "";
		private string _moduleType = "";
		private string _comments = "";
		private string _version = "";
		private string _author = "";
		private string _company = "";
		private string _copyright = "";
		/// <summary>
		/// Defaults to the moment the unit is created; only day, month and year reach the XML.
		/// </summary>
		private DateTime _dateOfCreation = DateTime.Now;
		/// <summary>
		/// Kept as given here; only ToXml passes it through SharedHelper.EncryptString.
		/// </summary>
		private string _password = "";
		/// <summary>
		/// Written unchanged as a number under expDate; no conversion happens in this class.
		/// </summary>
		private long _expirationTicks;
		private bool _usePlatformExecution;

		internal ProjectUnit(CompiledProgram code)
		{
			_code = code;
		}

		/// <summary>
		/// A null table is replaced by an empty one, so ToXml can always enumerate it.
		/// </summary>
		internal void SetIndicatorOptions(Hashtable options) { _indicatorOptions = options ?? new Hashtable(); }
		internal void SetName(string value) { _name = value ?? ""; }
		/// <summary>
		/// The type is written under its canonical name (the runtime and the core library read the raw text).
		/// </summary>
		internal void SetModuleType(string value)
		{
			// Parsing ignores case, so "indicator" and "INDICATOR" are both written as
			// "Indicator". An unknown name throws ArgumentException and null throws
			// ArgumentNullException; in both cases _moduleType keeps its previous value.
			ProjectType type = (ProjectType)Enum.Parse(typeof(ProjectType), value, true);
			switch (type)
			{
				case ProjectType.Strategy: _moduleType = "Strategy"; break;
				case ProjectType.Indicator: _moduleType = "Indicator"; break;
				case ProjectType.Autobroker: _moduleType = "Autobroker"; break;
				case ProjectType.Package: _moduleType = "Package"; break;
				case ProjectType.Include: _moduleType = "Include"; break;
				case ProjectType.Script: _moduleType = "Script"; break;
				case ProjectType.Bios: _moduleType = "Bios"; break;
				case ProjectType.ELanguage: _moduleType = "ELanguage"; break;
				case ProjectType.User: _moduleType = "User"; break;
				// Also reached by numeric text: Enum.Parse accepts "42", which matches no case
				// above and is therefore written as "Empty".
				default: _moduleType = "Empty"; break;
			}
		}
		internal void SetComments(string value) { _comments = value ?? ""; }
		internal void SetVersion(string value) { _version = value ?? ""; }
		internal void SetAuthor(string value) { _author = value ?? ""; }
		internal void SetCompany(string value) { _company = value ?? ""; }
		internal void SetCopyright(string value) { _copyright = value ?? ""; }
		internal void SetDateOfCreation(DateTime value) { _dateOfCreation = value; }
		internal void SetPassword(string value) { _password = value ?? ""; }
		internal void SetExpirationTicks(long value) { _expirationTicks = value; }
		internal void SetUsePlatformExecution(bool value) { _usePlatformExecution = value; }

		private static void AddElement(XmlNode parent, string name, object value)
		{
			// A null value is turned into an empty string, so the element is still added and every
			// listed element is always present.
			parent.AppendChild(SharedHelper.GetXmlElement(name, value ?? ""));
		}

		public XmlNode ToXml()
		{
			XmlNode module = SharedHelper.GetXmlElement("module");

			XmlNode general = SharedHelper.GetXmlElement("generalInfo");
			AddElement(general, "projectName", _name);
			AddElement(general, "projectType", _moduleType);
			AddElement(general, "comments", _comments);
			// The same comments text is written twice, under both element names.
			AddElement(general, "projectComments", _comments);
			AddElement(general, "version", _version);
			AddElement(general, "author", _author);
			AddElement(general, "company", _company);
			AddElement(general, "copyrights", _copyright);
			// Written with two-digit day and month and a four-digit year, separated by dots.
			AddElement(general, "dateOfCreation", _dateOfCreation.ToString("dd.MM.yyyy"));
			AddElement(general, "expDate", _expirationTicks);
			// Only the encrypted form is written; an empty password still goes through
			// EncryptString.
			AddElement(general, "password", SharedHelper.EncryptString(_password));
			AddElement(general, "usePlatformExecution", _usePlatformExecution ? "true" : "false");
			// The indicator options are elements named by their keys ("linesCount",
			// "line1.Name"...), the names the core's IndicatorManager asks ProcManager.GetParameter for.
			foreach (DictionaryEntry entry in _indicatorOptions)
			{
				// Booleans become lowercase "true"/"false", like usePlatformExecution; other
				// values go to GetXmlElement unchanged. A key that is not a string makes the cast
				// throw InvalidCastException. Hashtable order is not defined, so these elements
				// may come out in any order.
				AddElement(general, (string)entry.Key, entry.Value is bool ? ((bool)entry.Value ? "true" : "false") : entry.Value);
			}
			module.AppendChild(general);

			XmlNode data = SharedHelper.GetXmlElement("dataSegment");
			XmlNode inputs = SharedHelper.GetXmlElement("inputParams");
			XmlNode expConst = SharedHelper.GetXmlElement("expConst");
			XmlNode expVars = SharedHelper.GetXmlElement("expVars");
			// Counts inputs only, numbering them from 0 in the order GetInputs returns them.
			int order = 0;
			// Only Variable2 items and public Constant2 items produce output; every other
			// descriptor in the list is skipped.
			foreach (DescriptorBase descriptor in _code.GetVariables())
			{
				Variable2 variable = descriptor as Variable2;
				if (variable != null)
				{
					XmlNode item = SharedHelper.GetXmlElement("dataItem");
					item.Attributes.Append(SharedHelper.GetXmlAttribute("address", variable.Address));
					item.Attributes.Append(SharedHelper.GetXmlAttribute("dataType", DescriptorBase.TypeName(variable.DataType)));
					item.Attributes.Append(SharedHelper.GetXmlAttribute("value", DescriptorBase.FormatValue(variable.Value)));
					// A variable with Dimensions {3, 4} gets dims="3,4". A variable with no
					// dimensions gets no dims attribute.
					if (variable.Dimensions.Length > 0)
					{
						string[] dims = new string[variable.Dimensions.Length];
						for (int i = 0; i < dims.Length; i++)
							dims[i] = variable.Dimensions[i].ToString();
						item.Attributes.Append(SharedHelper.GetXmlAttribute("dims", string.Join(",", dims)));
					}
					data.AppendChild(item);
					// A public variable appears twice: with its value in dataSegment, and by
					// address and type only in expVars.
					if (variable.LinkType == PTLVarTypes.PTLPublicVar)
					{
						XmlNode exported = SharedHelper.GetXmlElement("variable");
						exported.Attributes.Append(SharedHelper.GetXmlAttribute("address", variable.Address));
						exported.Attributes.Append(SharedHelper.GetXmlAttribute("dataType", DescriptorBase.TypeName(variable.DataType)));
						expVars.AppendChild(exported);
					}
					// Keeps a variable from also reaching the constant test below.
					continue;
				}
				Constant2 constant = descriptor as Constant2;
				if (constant != null && constant.LinkType == PTLVarTypes.PTLPublicVar)
				{
					XmlNode item = SharedHelper.GetXmlElement("constant");
					// The full name is the module name, a dot and the constant name: module
					// "Rates" and constant "Pi" give "Rates.Pi". It uses _name at call time, so
					// SetName must run first.
					item.Attributes.Append(SharedHelper.GetXmlAttribute("fullName", _name + "." + constant.Name));
					item.Attributes.Append(SharedHelper.GetXmlAttribute("dataType", DescriptorBase.TypeName(constant.DataType)));
					item.Attributes.Append(SharedHelper.GetXmlAttribute("value", DescriptorBase.FormatValue(constant.Value)));
					expConst.AppendChild(item);
				}
			}
			// Inputs go only into inputParams; an input also listed by GetVariables is written a
			// second time in dataSegment.
			foreach (Variable2 input in _code.GetInputs())
			{
				InputVarDescriptor descriptor = new InputVarDescriptor(input.Address, input.Comment, input.DataType, order++, input.Value);
				descriptor.Min = input.Min;
				descriptor.Max = input.Max;
				descriptor.Inc = input.Inc;
				descriptor.Dec = input.Dec;
				inputs.AppendChild(descriptor.ToXml());
			}
			// The data segment is placed right after generalInfo and before any code segment.
			// inputParams is held back and appended after the code segments.
			module.AppendChild(data);

			XmlNode entries = SharedHelper.GetXmlElement("entryPoints");
			XmlNode expFunc = SharedHelper.GetXmlElement("expFunc");
			XmlNode impFunct = SharedHelper.GetXmlElement("impFunct");
			foreach (FunctionDescriptor function in _code.GetFunctions())
			{
				// A function with no code items gets no segment. It is also left out of
				// entryPoints and expFunc, because the continue skips those checks.
				if (function.GetFirstItem() == null)
					continue;
				XmlNode segment = SharedHelper.GetXmlElement("codeSegment");
				segment.Attributes.Append(SharedHelper.GetXmlAttribute("codeSegmentName", function.SegmentName));
				// Walks the linked code items through Next, so the segment holds them in list
				// order.
				for (CodeItem item = function.GetFirstItem(); item != null; item = item.Next)
				{
					segment.AppendChild(item.ToXml());
				}
				module.AppendChild(segment);

				if (function.IsEntry)
				{
					entries.AppendChild(new EntryPointDescriptor(function.Name, function.SegmentName, 0, function.ReturnType).ToXml());
				}
				if (function.FunctType == PTLFuncType.PTLExtensibleFunction)
				{
					// Other modules call "<Module>.<name>.<ArgType>..."; the runtime prefixes the
					// module, so the name carries the argument types.
					string key = function.GetKey();
					// Drops the first Module.Length + 1 characters of the key: module "Lib" and
					// key "Lib.Sum.Double" give "Sum.Double".
					expFunc.AppendChild(new EntryPointDescriptor(key.Substring(function.Module.Length + 1), function.SegmentName, 0, function.ReturnType).ToXml());
				}
			}
			module.AppendChild(entries);
			module.AppendChild(inputs);
			module.AppendChild(expFunc);
			module.AppendChild(expVars);
			module.AppendChild(expConst);
			module.AppendChild(impFunct);

			XmlNode runtimeOptions = SharedHelper.GetXmlElement("runtimeOptions");
			// The array base is the only runtime option written.
			runtimeOptions.Attributes.Append(SharedHelper.GetXmlAttribute("arraybase", _code.GetArrayBase()));
			module.AppendChild(runtimeOptions);
			return module;
		}
	}
}
