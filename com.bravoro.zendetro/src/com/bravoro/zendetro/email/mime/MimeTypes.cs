namespace com.bravoro.zendetro.email.mime
{
	/// <summary>
	/// Top-level MIME media types (the part before the slash of a content type).
	/// </summary>
	public enum MimeMediaType
	{
		NotSupported,
		Text,
		Image,
		Audio,
		Video,
		Application,
		Multipart,
		Message
	}

	/// <summary>
	/// A content transfer encoding (base64, quoted-printable), registered by its name.
	/// </summary>
	public interface IEncoder
	{
		string EncodingName { get; }
		byte[] Encode(byte[] data);
		byte[] Decode(byte[] data);
	}

	/// <summary>
	/// Handles the body of a part of one media subtype.
	/// </summary>
	public interface ISubtypeHandler
	{
		void SetPart(MessagePart part);
	}

	/// <summary>
	/// How a non-ASCII header value is encoded.
	/// </summary>
	public enum HeaderEncodingType
	{
		Base64
	}
}

namespace com.bravoro.zendetro.email.mime
{
	using System;

	/// <summary>
	/// Where the handler type of a media subtype is found and how it is constructed.
	/// </summary>
	internal sealed class Subtype
	{
		private string assemblyName;
		private string typeName;
		private object[] constructorArgs;

		internal Subtype(string assemblyName, string typeName, object[] constructorArgs)
		{
			this.assemblyName = assemblyName;
			this.typeName = typeName;
			this.constructorArgs = constructorArgs;
		}

		internal string AssemblyName
		{
			get { return assemblyName; }
		}

		internal string FullyQualifiedTypeName
		{
			get { return typeName; }
		}

		internal object[] ConstructorArgs
		{
			get { return constructorArgs; }
		}
	}

	/// <summary>
	/// Handler of a subtype with no handler of its own: it keeps the part as it is.
	/// </summary>
	public class DefaultSubtypeHandler : ISubtypeHandler
	{
		private MessagePart part;

		public void SetPart(MessagePart part)
		{
			this.part = part;
		}
	}

	/// <summary>
	/// Dates in the RFC 822 form.
	/// </summary>
	internal sealed class Rfc822
	{
		private static readonly string[] months = { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" };

		/// <summary>
		/// The month number (1-12) of a three-letter month name, in any case; 0 for another name.
		/// </summary>
		internal static int GetMonth(string name)
		{
			return Array.IndexOf(months, name.ToLower(new System.Globalization.CultureInfo("en-US"))) + 1;
		}
	}
}

namespace com.bravoro.zendetro.email.mime.headers
{
	/// <summary>
	/// A header parser that is created only when its header is asked for: where its type is and
	/// the arguments of its constructor.
	/// </summary>
	internal sealed class DefferedHeader
	{
		private string assemblyName;
		private string typeName;
		private object[] constructorParameters;

		internal DefferedHeader(string assemblyName, string typeName, object[] constructorParameters)
		{
			this.assemblyName = assemblyName;
			this.typeName = typeName;
			this.constructorParameters = constructorParameters;
		}

		internal string AssemblyName
		{
			get { return assemblyName; }
		}

		internal string TypeName
		{
			get { return typeName; }
		}

		internal object[] ConstructorParameters
		{
			get { return constructorParameters; }
		}
	}
}
