using System;

namespace PTLCompilerServices.ProjectDescriptors
{
    /// <summary>
    /// Descriptor source
    /// </summary>
    [Flags]
    public enum DescriptorSource
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// Local 
        /// </summary>
        Local = 0x1,
        /// <summary>
        /// Exportable 
        /// </summary>
        Exportable = 0x2,
        /// <summary>
        /// System 
        /// </summary>
        System = 0x4,
        /// <summary>
        /// Platform 
        /// </summary>
        Platform = 0x8,
        /// <summary>
        /// Referenced
        /// </summary>
        Referenced = 0x10,
        /// <summary>
        /// Descriptors collection that combines all descriptors collections
        /// </summary>
        AllModuleDescriptors =
            DescriptorSource.Local | DescriptorSource.Exportable,
        /// <summary>
        /// AllLanguageDescriptors
        /// </summary>
        AllLanguageDescriptors =
            DescriptorSource.System | DescriptorSource.Platform,
        /// <summary>
        /// All
        /// </summary>
        All = DescriptorSource.AllModuleDescriptors |
            DescriptorSource.AllLanguageDescriptors | DescriptorSource.Referenced,
        /// <summary>
        /// Every descriptor (the editor's completion list)
        /// </summary>
        AllDescriptors = DescriptorSource.All,
        /// <summary>
        /// The library a language's core module exports
        /// </summary>
        Core = DescriptorSource.Exportable,
        /// <summary>
        /// The module's own descriptors (the editor's member list)
        /// </summary>
        FromIntellisense = DescriptorSource.AllModuleDescriptors
    }
}
