/*
 * Describes a callable function by parsing a dotted comment ID laid out as module, return type,
 * name, then one segment per parameter. The first constructor normalises the ID, creates an Out
 * return parameter, and creates one parameter per later segment with its passing mode and array
 * dimension. The second constructor builds that ID from separate parts and then renames the
 * parameters from a semicolon list. DragDropText turns the parameter count into an empty argument
 * list.
 */
using System;
using System.Collections.Generic;
using PTLRuntime.Shared;
using PTLCompilerServices.Code.Descriptors;
using DescriptorBases;
using Expressions;
using Metadata;

namespace Execution
{
    internal partial class FunctionDescriptor : DescriptorBase, IFunctionDescriptor, IDescriptor
    {
        bool isDefined;
        PTLFuncType funcType;
        CompiledProgram program;
        string sourceText;
        bool hasBody;
        ParameterDescriptor returnParameter;
        CodeItem startItem;
        CodeItem endItem;

        public override PTLCompilerServices.Code.Descriptors.DescriptorType DescriptorType
        {
            get { return DescriptorType.Function; }
        }

        public override string DragDropText
        {
            get
            {
                // Builds "Name(" plus " ," per parameter and drops the final comma: two parameters
                // give "f( , ," then "f( , " then "f( , )", while zero parameters keep "f()"
                // because the last character is "(".
                string DDT = this.Name + "(";
                for (int i = 0; i < parameters.GetCount(); i++)
                {
                    DDT += " ,";
                }
                if (DDT[DDT.Length - 1] == ',') DDT = DDT.Remove(DDT.Length - 1, 1);
                return DDT + ")";
            }
        }

        private DescriptorCollection locals = new DescriptorCollection();
        private DescriptorCollection parameters = new DescriptorCollection();
        private RuleCollection rules = new RuleCollection();

        public PTLFuncType FunctType
        {
            get { return funcType; }
            set { funcType = value; }
        }

        public bool IsEntry
        {
            get { return isEntry; }
        }

        private System.Collections.ArrayList references = new System.Collections.ArrayList();
        bool isEntry;


        internal FunctionDescriptor() { }

        internal FunctionDescriptor(string commentID, PTLFuncType funcType) : this()
        {
            // Only this replacement reaches the stored CommentID; the ones below change just the
            // copy that is split.
            commentID = commentID.Replace(".bool.", ".Boolean.");
            string comment = commentID;
            // Numbers 1 to 4 after ref or cst are glued onto the next segment as an array
            // dimension: "m.Double.f.ref2.Double" becomes "m.Double.f.2Double", so that parameter
            // gets dimension 2; ref and cst are treated alike here.
            for (int i = 1; i < 5; i++)
            {
                comment = comment.Replace(".ref" + i + ".", "." + i);
                comment = comment.Replace(".cst" + i + ".", "." + i);
            }
            // Glues a bare "ref." or "ref0." onto the following type, so "ref.Double" becomes
            // "refDouble", which the loop below reads as Ref passing mode.
            comment = comment.Replace("ref.", "ref");
            comment = comment.Replace("ref0.", "ref");
            // s[0] is the module, s[1] the return type, s[2] the name, and s[3] onward the
            // parameters.
            string[] s = comment.Split('.');

            SetModule(s[0]);
            this.Name = s[2];
            this.CommentID = commentID;
            this.funcType = funcType;
            this.isDefined = false;
            ParameterDescriptor retParam = new ParameterDescriptor();
            // Case-insensitive parse; a return type that is not a PTLDataTypes name throws.
            retParam.DataType = (PTLDataTypes)Enum.Parse(typeof(PTLDataTypes), s[1], true);
            retParam.Owner = this;
            retParam.SetModule(this.Module);
            retParam.LinkType = PTLVarTypes.Out;
            retParam.ArrayDimension = 0;
            this.SetReturnParameter(retParam);

            // Walks the parameter segments from last to first; each name comes from the segment
            // position, so s[3] is always named "param0".
            for (int i = s.Length - 1; i > 2; i--)
            {
                ParameterDescriptor p = new ParameterDescriptor();
                p.PassingMode = PTLVarTypes.In;
                string paramData = s[i];
                int arrayDim = 0;
                // Only one leading digit is read, so dimensions run from 0 to 9, and the digit
                // must come before any "ref" prefix, as the normalisation above produces.
                if (Char.IsDigit(paramData[0]))
                {
                    arrayDim = int.Parse(paramData[0].ToString());
                    paramData = paramData.Remove(0, 1);
                }
                if (paramData.StartsWith("ref"))
                {
                    paramData = paramData.Remove(0, 3);
                    p.PassingMode = PTLVarTypes.Ref;
                }
                p.DataType = (PTLDataTypes)Enum.Parse(typeof(PTLDataTypes), paramData, true);
                p.Owner = this;
                p.SetModule(this.Module);
                p.Name = "param" + (i - 3);
                p.LinkType = PTLVarTypes.Out;
                p.ArrayDimension = arrayDim;
                this.AddParameter(p);
            }
            this.RefreshVerifiers();
        }

        internal FunctionDescriptor(string moduleName, string returnType, string fullname, PTLFuncType funcType, string paramNames)
            : this(moduleName + "." + returnType + "." + fullname, funcType)
        {
            // Empty entries are dropped, so "a;;b" yields two names; names are assigned by
            // position to parameters 0, 1 and so on.
            string[] names = paramNames.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < this.Count; i++)
            {
                this.parameters.GetItem(i).Name = names[i];
            }
        }

        string description;
        object value;

        public override string ToString()
        {
            return description;
        }

    }
}
