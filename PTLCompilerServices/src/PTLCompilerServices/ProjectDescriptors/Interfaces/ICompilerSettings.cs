namespace PTLCompilerServices.ProjectDescriptors.Interfaces
{
    /// <summary>
    /// Compiler path settings
    /// </summary>
    public interface ICompilerSettings
    {
        /// <summary>
        /// Converts a real path into an abstract one
        /// </summary>
        string GetAbstractPath(string path);

        /// <summary>
        /// Converts an abstract path into a real one
        /// </summary>
        string GetRealPath(string path);

        /// <summary>
        /// Returns output directory for the specified project type
        /// </summary>
        string GetOutputDirectory(PTLRuntime.Shared.ProjectType ProjectType);
    }
}
