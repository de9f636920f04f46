namespace Metadata
{
    /// <summary>
    /// Has no members apart from an empty constructor.
    /// </summary>
    internal class ModuleStartup
    {
        public ModuleStartup()
        {
        }
    }
}
