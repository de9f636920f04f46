/*
 * Declares a public parameterless constructor that does nothing.
 */
namespace Metadata
{
    internal partial class ModuleStartup
    {
        public ModuleStartup()
        {
        }
    }
}
