using System;
using PTLCompilerServices.Code;
using PTLCompilerServices.Code.Descriptors;
using PTLCompilerServices.Executing;
using PTLCompilerServices.SourceCodeCollection;

namespace PTLCompilerServices.ProjectDescriptors
{
    #region IBaseModule

    /// <summary>
    /// Interface for all modules to give it universal behavior
    /// </summary>
    public interface IInformation
    {
        #region Object data
        /// <summary>
        /// Name
        /// </summary>
        string Name { get;}

        /// <summary>
        /// Name of the file with module information
        /// </summary>
        string FileName { get;}

        /// <summary>
        /// Returns code language
        /// </summary>
        PTLRuntime.Shared.ProgramLanguage ModuleLanguage { get;}

        /// <summary>
        /// Module type - calculator, database, chart etc
        /// </summary>
        PTLRuntime.Shared.ProjectType ModuleType { get;}

        /// <summary>
        /// Module type name
        /// </summary>
        string ModuleTypeName { get;}

        /// <summary>
        /// Comments
        /// </summary>
        string Comments { get;}

        /// <summary>
        /// Version number
        /// </summary>
        string Version { get;}

        /// <summary>
        /// Algorithm author
        /// </summary>
        string Author { get;}

        /// <summary>
        /// Algorithm company
        /// </summary>
        string Company { get;}

        /// <summary>
        /// Algorithm copyright
        /// </summary>
        string Copyright { get;}

        /// <summary>
        /// Algorithm creation date
        /// </summary>
        DateTime DateOfCreation { get;}

        /// <summary>
        /// Algorithm expiration date
        /// </summary>
        DateTime ExpirationDate { get;}

        /// <summary>
        /// Moduel password for code protection
        /// </summary>
        string Password { get;}

        /// <summary>
        /// Outpur directory for source file - xml, csharp, vb.net
        /// </summary>
        string OutputDirectory { get;}
        #endregion
    }

    /// <summary>
    /// Module information that can be initialized from a file
    /// </summary>
    public interface IBaseInformation : IInformation
    {
        /// <summary>
        /// Initializes information from the specified file
        /// </summary>
        /// <param name="fileName">Source file name</param>
        /// <returns>True if initialization succeeded</returns>
        bool Init(string fileName);
    }

    #endregion

    /// <summary>
    /// Interface to provide access to IEditableInformation functionality
    /// in order to allow to edit file information
    /// </summary>
    public interface IEditableInformation
    {
        /// <summary>
        /// Name
        /// </summary>
        string Name { set;}

        /// <summary>
        /// Comments
        /// </summary>
        string Comments { set;}

        /// <summary>
        /// Version number
        /// </summary>
        string Version { set;}

        /// <summary>
        /// Algorithm author
        /// </summary>
        string Author { set;}

        /// <summary>
        /// Algorithm company
        /// </summary>
        string Company { set;}

        /// <summary>
        /// Algorithm copyright
        /// </summary>
        string Copyright { set;}

        /// <summary>
        /// Algorithm creation date
        /// </summary>
        DateTime DateOfCreation { set;}

        /// <summary>
        /// Algorithm expiration date
        /// </summary>
        DateTime ExpirationDate { set;}

        /// <summary>
        /// Moduel password for code protection
        /// </summary>
        string Password { set;}

        /// <summary>
        /// Outpur directory for source file - xml, csharp, vb.net
        /// </summary>
        string OutputDirectory { set;}
    }

    /// <summary>
    /// External editor that holds module text
    /// </summary>
    public interface IExternalEditor
    {
        /// <summary>
        /// True if the text has been changed
        /// </summary>
        bool IsChanged { get;}

        /// <summary>
        /// Returns editor text
        /// </summary>
        string GetText();
    }

}
