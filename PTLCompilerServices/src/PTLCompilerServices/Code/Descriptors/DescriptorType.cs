using System;

namespace PTLCompilerServices.Code.Descriptors
{
    /// <summary>
    /// Kind of descriptor
    /// </summary>
    public enum DescriptorType
    {
        /// <summary>
        /// Variable
        /// </summary>
        Variable,
        /// <summary>
        /// Function
        /// </summary>
        Function,
        /// <summary>
        /// Constant
        /// </summary>
        Constant,
        /// <summary>
        /// Formal parameter
        /// </summary>
        FormalParameter,
        /// <summary>
        /// Fact parameter 
        /// </summary>
        FactParameter,
        /// <summary>
        /// Constant (the name the editor uses)
        /// </summary>
        Const = Constant
    }

    /// <summary>
    /// Interface that represents ptl descriptor - ptl variable, constant, function etc.
    /// </summary>
    public interface IDescriptor
    {
        /// <summary>
        /// Type of current Descriptor
        /// </summary>
        DescriptorType DescriptorType { get;}

        /// <summary>
        /// Link type of the Descriptor
        /// </summary>
        PTLRuntime.Shared.PTLVarTypes LinkType { get; set; }

        /// <summary>
        /// Name of the Descriptor
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Returns string that should appear when descriptor is dragged from textbox to disassembly
        /// </summary>
        string DragDropText { get;}

        /// <summary>
        /// Returns module name in which descriptor is declared
        /// </summary>
        string Module { get;}

        /// <summary>
        /// Returns string that should appear into intelisense window when a descriptor is declared
        /// </summary>
        string IntelliSenseText { get;}

        /// <summary>
        /// Position of the declaration in the source text.
        /// </summary>
        int PositionInText { get;}
    }

    /// <summary>
    /// This interface represents function descriptor
    /// </summary>
    public interface IFunctionDescriptor : IDescriptor
    {
        /// <summary>
        /// Returns true if Descriptor is algorithm entry point
        /// </summary>
        bool IsEntry { get; }

        /// <summary>
        /// Algorithm execution type, simple or concurrent
        /// </summary>
        PTLRuntime.Shared.PTLFuncType FunctType { get; set; }
    }
}
