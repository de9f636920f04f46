/*
 * Abstract base for descriptors that keeps a name, owning module, link type and text position;
 * subclasses must supply DescriptorType and may override Name, Module or DragDropText.
 */
using PTLCompilerServices.Code.Descriptors;
using CodeGeneration;

namespace DescriptorBases
{
    internal abstract partial class DescriptorBase : IDescriptor, IDescribable
    {
        #region IDescriptor Members

        public abstract DescriptorType DescriptorType
        {
            get;
        }

        public PTLRuntime.Shared.PTLVarTypes LinkType
        {
            get
            {
                return linkType;
            }
            set
            {
                this.linkType = value;
            }
        }

        private PTLRuntime.Shared.PTLVarTypes linkType;

        protected string nameText;
        protected string owningModule;
        protected int positionIndex;

        /// <summary>
        /// Defaults to the bare name; FunctionDescriptor overrides it to append a placeholder
        /// argument list.
        /// </summary>
        public virtual string DragDropText
        {
            get { return Name; }
        }

        public virtual string Name
        {
            get
            {
                return nameText;
            }
            set
            {
                nameText = value;
            }
        }

        public virtual string Module
        {
            get
            {
                return owningModule;
            }
        }

        /// <summary>
        /// Goes through ToString, so the shown text is whatever the concrete descriptor's override
        /// returns.
        /// </summary>
        public string IntelliSenseText
        {
            get
            {
                return ToString();
            }
        }

        public int PositionInText
        {
            get
            {
                return positionIndex;
            }
        }

        protected DescriptorBase()
        {
            // -1 means no position in the text is recorded.
            positionIndex = -1;
        }
        #endregion
    }
}
