using System;
using System.Collections.Generic;
using System.Xml;
using PTLRuntime.Shared;
using PTLCompilerServices.Code.Descriptors;
using DescriptorBases;
using Expressions;
using Metadata;

namespace Execution
{
    /// <summary>
    /// Signature, code and source template of a function.
    /// </summary>
    internal partial class FunctionDescriptor
    {
        private string commentID;
        private bool openParams;
        private int itemCount;

        /// <summary>
        /// A function known only by module, name and return type (exported from a compiled module).
        /// </summary>
        internal FunctionDescriptor(string moduleName, string name, PTLDataTypes returnType) : this()
        {
            SetModule(moduleName);
            this.Name = name;
            this.funcType = PTLFuncType.PTLStandardFunction;
            ParameterDescriptor retParam = new ParameterDescriptor();
            retParam.DataType = returnType;
            retParam.Owner = this;
            retParam.SetModule(moduleName);
            retParam.LinkType = PTLVarTypes.Out;
            SetReturnParameter(retParam);
            RefreshVerifiers();
        }

        /// <summary>
        /// Reads a "function" element of a function library document: name, return type,
        /// openParams flag, comment and its "arg" children.
        /// </summary>
        internal static FunctionDescriptor Create(XmlNode node, string moduleName)
        {
            XmlAttribute typeAttr = node.Attributes["type"];
            FunctionDescriptor function = new FunctionDescriptor(moduleName, node.Attributes["name"].Value,
                typeAttr != null ? ParseType(typeAttr.Value) : PTLDataTypes.Void);
            function.funcType = PTLFuncType.System;
            XmlAttribute open = node.Attributes["openParams"];
            function.openParams = open != null && bool.Parse(open.Value);
            XmlAttribute comment = node.Attributes["comment"];
            function.sourceText = comment != null ? comment.Value : "";
            XmlAttribute entry = node.Attributes["entry"];
            function.isEntry = entry != null && bool.Parse(entry.Value);
            int index = 0;
            foreach (XmlNode argNode in node.ChildNodes)
            {
                if (argNode.NodeType != XmlNodeType.Element)
                    continue;
                ParameterDescriptor p = new ParameterDescriptor();
                p.Name = argNode.Attributes["name"] != null ? argNode.Attributes["name"].Value : "param" + index;
                p.DataType = ParseType(argNode.Attributes["type"].Value);
                XmlAttribute mode = argNode.Attributes["mode"];
                p.PassingMode = mode != null && mode.Value == "ParamByRef" ? PTLVarTypes.Ref : PTLVarTypes.In;
                XmlAttribute size = argNode.Attributes["size"];
                p.ArrayDimension = size != null ? int.Parse(size.Value) : 0;
                p.Owner = function;
                p.SetModule(moduleName);
                function.AddParameter(p);
                index++;
            }
            function.description = null;
            function.RefreshVerifiers();
            return function;
        }

        internal string CommentID
        {
            get { return commentID; }
            set { commentID = value; }
        }

        internal bool OpenParams
        {
            get { return openParams; }
        }

        internal int Count
        {
            get { return parameters.GetCount(); }
        }

        internal PTLDataTypes ReturnType
        {
            get { return returnParameter != null ? returnParameter.DataType : PTLDataTypes.Void; }
        }

        internal void SetReturnParameter(ParameterDescriptor parameter)
        {
            returnParameter = parameter;
        }

        internal void AddParameter(ParameterDescriptor parameter)
        {
            parameters.TryAdd(parameter);
        }

        internal int GetParameterCount()
        {
            return parameters.GetCount();
        }

        internal ParameterDescriptor GetParameter(int index)
        {
            return (ParameterDescriptor)parameters[index];
        }

        internal void SetEntry(bool value)
        {
            isEntry = value;
        }

        internal bool IsDefined
        {
            get { return isDefined; }
            set { isDefined = value; }
        }

        /// <summary>
        /// Key of the function: module and name, then per parameter ".ref" (by reference), ".refN"
        /// (array of N dimensions) and its type, and ".OPEN_PARAMS" for open parameter lists; it is
        /// the name the runtime finds library functions by, e.g. "system.MathPow.Double.Double".
        /// </summary>
        internal string GetKey()
        {
            string key = Module + "." + Name;
            for (int i = 0; i < parameters.GetCount(); i++)
            {
                ParameterDescriptor p = GetParameter(i);
                if (p.PassingMode == PTLVarTypes.Ref)
                    key += ".ref";
                if (p.ArrayDimension > 0)
                    key += ".ref" + p.ArrayDimension;
                key += "." + TypeName(p.DataType);
            }
            if (openParams)
                key += ".OPEN_PARAMS";
            return key;
        }

        /// <summary>
        /// Overloads of library functions share the name, so the collections key them by GetKey.
        /// </summary>
        internal override string GetName()
        {
            return funcType == PTLFuncType.System ? GetKey() : Name;
        }

        /// <summary>
        /// Rebuilds the hint text from the signature.
        /// </summary>
        internal void RefreshVerifiers()
        {
            string text = "( function ) " + TypeName(ReturnType).ToLower() + " " + Name + "(";
            for (int i = 0; i < parameters.GetCount(); i++)
            {
                ParameterDescriptor p = GetParameter(i);
                if (i > 0)
                    text += ", ";
                text += (p.PassingMode == PTLVarTypes.Ref ? "ref " : "") + TypeName(p.DataType).ToLower();
                for (int d = 0; d < p.ArrayDimension; d++)
                    text += "[]";
                text += " " + p.Name;
            }
            if (openParams)
                text += parameters.GetCount() > 0 ? ", ..." : "...";
            description = text + ")" + (string.IsNullOrEmpty(sourceText) ? "" : "\n" + sourceText);
        }

        /// <summary>
        /// Body text of the template made for a new project's entry function.
        /// </summary>
        internal void SetValue(string text)
        {
            value = text;
        }

        /// <summary>
        /// Source text of the function as a new project gets it:
        /// "function void OnQuote() entry\n{\n  body\n};".
        /// </summary>
        internal string GetSourceTemplate()
        {
            string text = "function " + TypeName(ReturnType).ToLower().Replace("boolean", "bool") + " " + Name + "(";
            for (int i = 0; i < parameters.GetCount(); i++)
            {
                ParameterDescriptor p = GetParameter(i);
                if (i > 0)
                    text += ", ";
                text += (p.PassingMode == PTLVarTypes.Ref ? "ref " : "") + TypeName(p.DataType).ToLower().Replace("boolean", "bool") + " " + p.Name;
                for (int d = 0; d < p.ArrayDimension; d++)
                    text += "[]";
            }
            text += ")" + (isEntry ? " entry" : "") + "\n{\n";
            string body = value as string;
            if (!string.IsNullOrEmpty(body))
                text += body + "\n";
            return text + "};";
        }

        internal DescriptorCollection GetLocals()
        {
            return locals;
        }

        internal CodeItem GetFirstItem()
        {
            return startItem;
        }

        internal int GetItemCount()
        {
            return itemCount;
        }

        internal void ClearItems()
        {
            startItem = null;
            endItem = null;
            itemCount = 0;
        }

        /// <summary>
        /// Appends an instruction; its order number is its offset in the function's segment.
        /// </summary>
        internal CodeItem AddItem(CodeItem item)
        {
            item.OrderNumber = itemCount++;
            if (startItem == null)
                startItem = item;
            else
                endItem.Next = item;
            endItem = item;
            hasBody = true;
            return item;
        }

        internal void SetProgram(CompiledProgram value)
        {
            program = value;
        }

        /// <summary>
        /// Name of the code segment holding the function.
        /// </summary>
        internal string SegmentName
        {
            get { return Module + "." + Name; }
        }
    }
}
