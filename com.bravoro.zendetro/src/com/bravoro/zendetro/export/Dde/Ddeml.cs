using System;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;

namespace com.bravoro.zendetro.export.Dde
{
	/// <summary>
	/// Internal class
	/// </summary>
	internal sealed class DdeResources {
		// FIELDS
		private static ResourceManager _manager;

		// CONSTRUCTORS
		static DdeResources() {
			// The resources are read from the assembly this code is compiled into.
			Assembly asse = Assembly.GetExecutingAssembly();
			// Creating the manager does not check that the resources exist. A missing resource
			// only fails on lookup, with MissingManifestResourceException.
			_manager = new ResourceManager("dataLayer.Dde.Ddeml.DdemlResource", asse);
		} //End static DdeResources()

		internal static string GetString(string name) {
			return _manager.GetString(name);
		}
	} //End class DdeResources

	/// <summary>
	///  Represents an error involving Dynamic Data Exchange (DDE).
	/// </summary>
	public sealed class DdeException : ApplicationException {
		/// <summary>
		/// Initializes a new instance of the <see cref="DdeException" />, setting all properties to
		/// their default values.
		/// </summary>
		public DdeException() {
		} //End DdeException()

		/// <summary>
		///  Initializes a new instance of the <see cref="DdeException" />, setting the message
		///  property to a specified message.
		/// </summary>
		/// <param name="message">
		///  A <see cref="String" /> containing the message describing the reason for the exception.
		/// </param>
		public DdeException(string message) : base(message) {
		} //End DdeException(string)

		/// <summary>
		///  Initializes a new instance of the <see cref="DdeException" />, wrapping the specified
		///  internal exception and using its message.
		/// </summary>
		/// <param name="internalEx">
		/// The internal exception thrown by a DDE method.
		/// </param>
		internal DdeException(global::DdeException internalEx) : base(internalEx.Message, internalEx) {
		}
	} //End public sealed class DdeException : ApplicationException
} //End Namespace com.bravoro.zendetro.export.Dde
