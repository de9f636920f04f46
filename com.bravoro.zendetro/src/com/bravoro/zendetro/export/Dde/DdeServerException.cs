namespace com.bravoro.zendetro.export.Dde
{
    using System;

    /// <summary>
    /// Default Dde Server Exception
    /// </summary>
    sealed class DdeServerException : System.ApplicationException
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public DdeServerException()
        {
        }

        /// <summary>
        /// Default constructor with message
        /// </summary>
        /// <param name="message">Message text</param>
        public DdeServerException(String message)
            : base( message )
        {
        }
    }
}
