/*
 * Pairs a tooltip text with its IDescriptor; as a struct, assigning an entry copies both fields.
 */
using PTLCompilerServices.Code.Descriptors;
namespace com.bravoro.zendetro.controls.builder.panels {
    internal struct ToolTipEntry {
        public string ToolTip;
        public IDescriptor Descriptor;

        public ToolTipEntry(string toolTip, IDescriptor descr) {
            ToolTip = toolTip;
            Descriptor = descr;
        }
    } 
}
