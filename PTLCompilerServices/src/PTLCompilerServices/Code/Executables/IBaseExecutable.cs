using System.Collections.Generic;
using PTLCompilerServices.Code.Descriptors;
using PTLCompilerServices.Executing;
using PTLCompilerServices.SourceCodeCollection;
using System.Collections;

namespace PTLCompilerServices.Code.Executables
{
    /// <summary>
    /// Executable code source with its data area, functions and breakpoints
    /// </summary>
    public interface IBaseExecutable
    {
        #region Descriptors
        /// <summary>
        /// Global data area descriptors of the executable.
        /// </summary>
        System.Collections.IEnumerable GlobalDataAreaCollection { get;}
        System.Collections.IEnumerable FunctionsCollection { get; }

        /// <summary>
        /// Breakpoints of this executable, returned as an untyped list.
        /// </summary>
        ArrayList GetBreakPoints();
        #endregion
    }
}
