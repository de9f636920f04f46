using System.Collections.Generic;

namespace Errors
{
    class FileSessionRegistry
    {
        #region data members

        // dictionary with all open file ids
        System.Collections.Generic.Dictionary<int, App.ArrayAccess.FileSession> sessions;

        #endregion

        #region singleton

        static FileSessionRegistry instance;

        // to prevent unauthorized instantiation
        protected FileSessionRegistry()
        {
            sessions = new System.Collections.Generic.Dictionary<int, App.ArrayAccess.FileSession>();
        }

        #endregion
    }
}
