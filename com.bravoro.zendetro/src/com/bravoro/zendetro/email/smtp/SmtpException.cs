using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace com.bravoro.zendetro.email.smtp
{
    /// <summary>
    ///  The exception raised by SMTP operations.
    /// </summary>
    [Serializable]
    public class SmtpException : ApplicationException
    {
        /// <summary>
        /// Defaults to 0 for the constructors that take no code.
        /// </summary>
        private int _errorCode;

        /// <summary>
        ///  Creates an exception with an error code and a message.
        /// </summary>
        /// <param name="code">The error code.</param>
        /// <param name="message">The error message.</param>
        public SmtpException(int code, string message) : base(message)
        {
            _errorCode = code;
        }

        /// <summary>
        ///  Creates an exception with no message.
        /// </summary>
        public SmtpException()
        {
        }

        /// <summary>
        ///  Creates an exception with a message.
        /// </summary>
        /// <param name="message">The error message.</param>
        public SmtpException(string message) : base(message)
        {
        }

        /// <summary>
        ///  Creates an exception with a message and an inner exception.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="innerException">The exception that caused this one.</param>
        public SmtpException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        ///  Creates an exception from serialized data.
        /// </summary>
        /// <param name="info">The serialized object data.</param>
        /// <param name="context">The streaming context.</param>
		protected SmtpException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads the "code" entry written by GetObjectData; the two names must match.
            _errorCode = info.GetInt32("code");
        }

        /// <summary>
        ///  Writes the exception data for serialization.
        /// </summary>
        /// <param name="info">The serialized object data.</param>
        /// <param name="context">The streaming context.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Adds the code after the base data so it survives serialization.
            info.AddValue("code", _errorCode);
        }

        /// <summary>
        ///  The SMTP error code.
        /// </summary>
        public int ErrorCode
        {
            get { return _errorCode; }
        }

        /// <summary>
        ///  The error message.
        /// </summary>
        public string Message
        {
            // Hides the inherited property rather than overriding it; it returns the same text.
            get { return base.Message; }
        }
    }
}
