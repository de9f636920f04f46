namespace PTLCompilerServices.ProjectDescriptors
{
    /// <summary>
    /// Descriptor event handler
    /// </summary>
    public delegate void SolutionEventHandler(object sender, SolutionEventArgs pea);
    /// <summary>
    /// Descriptor event handler
    /// </summary>
    public delegate void ModuleEventHandler(object sender, ModuleEventArgs pea);
    /// <summary>
    /// Descriptor event handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="pea"></param>
    public delegate void BuildEventHandler(object sender, BuildEventArgs pea);
    /// <summary>
    /// External func and variables change event
    /// </summary>
    /// <param name="module"></param>
    /// <param name="rea"></param>
    public delegate void ReferenceEventHandler(Module module, ReferenceEventArgs rea);

    /// <summary>
    /// Modifies solution module list, specifies what action was performed
    /// </summary>
    public enum SolutionEditActons
    {
        /// <summary>
        /// Module was added 
        /// </summary>
        ModuleAdded,
        /// <summary>
        /// Module was removed
        /// </summary>
        ModuleRemoved,
        /// <summary>
        /// Module was modified
        /// </summary>
        ModuleChanged,
        /// <summary>
        /// Project informationwas modified 
        /// </summary>
        ProjectChanged
    };

    /// <summary>
    /// Informs about any results compilation process
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="cea"></param>
    public delegate void CompilationEventHandler(ProjectModule sender, CompilationEventArgs cea);

    /// <summary>
    /// Informs about compilation process, to show progress bar and geeral compilation status
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="csea"></param>
    public delegate void CompilationStageEventHandler(ProjectModule sender, CompilationStageEventArgs csea);

    /// <summary>
    /// External algorithm changed
    /// </summary>
    /// <param name="module"></param>
    /// <param name="editAction"></param>
    public delegate void ModuleEditedEventHandler(Module module, SolutionEditActons editAction);
}
