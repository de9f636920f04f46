using System;
using System.Text;
using System.IO;

using com.bravoro.zendetro.email.mime;
using com.bravoro.zendetro.email.mime.headers;




namespace com.bravoro.zendetro.email.mime
{
	/// <summary>
	/// Parses common MIME structures and headers.
	/// </summary>
	public sealed class Parser
	{
		public const char QUOTATION = '"';
		public const char COMMENT_START = '(';
		public const char COMMENT_END = ')';

		#region Constructors and destructors

		Parser()
		{
		}

		#endregion

		#region Static parsing methods



		#region Unquote methods

		/// <summary>
		/// Unquotes the specified data.
		/// </summary>
		public static string Unquote( string data )
		{
			// Every quotation mark is dropped first, then each backslash becomes a quotation mark,
			// so a backslash-escaped quote in the input comes out as a bare quote.
			StringBuilder sb = new StringBuilder( data );

			sb.Replace( new string( QUOTATION, 1 ), "" );
			sb.Replace( @"\", @"""" );

			return sb.ToString();
		}

		/// <summary>
		/// Removes the quotation marks from the specified data and turns backslashes into quotation marks.
		/// </summary>
		public static string Quote( string data )
		{
			// Does exactly what Unquote does; the result never gains quotation marks.
			StringBuilder sb = new StringBuilder( data );

			sb.Replace( new string( QUOTATION, 1 ), "" );
			sb.Replace( @"\", @"""" );

			return sb.ToString();
		}

		#endregion

		/// <summary>
		/// Extracts the comments embedded in the specified header data, and returns the comments
		/// part as a string. Modifies the input header data string to remove the comments part.
		/// </summary>
		public static string ExtractComments( ref string data )
		{
			string comments = null;

			// Only the first '(' and the first ')' are looked at, so nested or repeated comments
			// are taken out one group per call.
			int indexStart = data.IndexOf( Parser.COMMENT_START, 0 );
			int indexEnd = data.IndexOf( Parser.COMMENT_END, 0 );

			// An index of zero fails this test, so a comment at the very start of the data is left
			// in place and null is returned.
			if ( ( indexStart > 0 ) && ( indexEnd > 0 ) && ( indexEnd > indexStart ) )
			{
				comments = data.Substring( indexStart + 1, indexEnd - indexStart - 1 );
				data = data.Remove( indexStart, indexEnd - indexStart + 1 );
			}

			return comments;
		}

		#endregion

		#region Header deserialization

		/// <summary>
		/// Reads header bytes starting at offset and leaves offset just past the blank line that
		/// ends the headers, or at data.Length when no blank line is found.
		/// </summary>
		internal static MimeHeaders	GetHeaders( byte[] data, ref int	offset )
		{
			StringBuilder	headers = new StringBuilder();

			while ( offset < data.Length )
			{
				// A line that starts with '+' is skipped up to and including its CRLF, and nothing
				// from it is added to the headers.
				if ( data[ offset ] == Convert.ToByte( '+' ) )
				{
					// Folding!
					// We need to go up until we reach a CRLF
					do
					{
						offset++;
					}
					while ( ( offset + 1 < data.Length ) && ( ( data[ offset ] != '\r' ) || ( data[ offset + 1 ] != '\n' ) ) );

					offset += 2;		// Set the new starting position of reading after the CRLF

					if ( offset >= data.Length )
					{
						offset = data.Length;
						break;
					}
				}

				// A lone CRLF is kept as LF; a CRLF followed by CR and LF is the blank line that
				// ends the header block.
				if ( ( offset + 1 < data.Length ) && ( data[ offset ] == '\r' ) && ( data[ offset + 1 ] == '\n' ) )
				{
					offset++;

					// When the bytes after the LF are CR but no LF, offset has moved two places
					// and the CR is appended.
					if ( ( offset + 1 < data.Length ) && ( data[ offset + 1 ] == '\r' ) )
					{
						offset++;

						if ( ( offset + 1 < data.Length ) && ( data[ offset + 1 ] == '\n' ) )
						{
							// We have reached the end of the headers
							offset += 2;
							break;
						}
					}
					else
					{
						// A continuation line is joined by writing a space over the LF, which
						// changes the caller's array in place.
						if ( ( offset + 1 < data.Length ) && Char.IsWhiteSpace( ( char ) data[ offset + 1 ] ) )
						{
							// We have a header that spans multiple lines - we need to preserve whitespace in multiple lines

							offset++;
							data[ offset ] = ( byte ) ' ';
						}
					}
				}

				headers.Append( ( char ) data[ offset ] );
				offset++;
			}

			MimeHeaders hdrCollection = new MimeHeaders();

			// With one character or less, the collection is left empty.
			if ( headers.Length > 1 )
			{
				hdrCollection.SetHeaders( headers.ToString() );
			}

			return hdrCollection;
		}

		#endregion

		#region Body deserialization

		internal static void GetParts( Message msg, byte[] data, ref int offset )
		{
			// Throws InvalidCastException if the stored header is not a ContentTypeHeader.
			ContentTypeHeader ct = ( ContentTypeHeader ) msg.Headers[ "content-type" ];

			if ( ct == null )
			{
				// Assume text/plain
				ct = new ContentTypeHeader();
			}

			// Media types not listed here leave the message without parts and offset unchanged.
			switch ( ct.MediaType )
			{
				case MimeMediaType.Text:
				case MimeMediaType.Image:
				case MimeMediaType.Audio:
				case MimeMediaType.Video:
				case MimeMediaType.Application:
					Parser.GetBodyParts( msg, data, ref offset );
					break;

				case MimeMediaType.Multipart:
				case MimeMediaType.Message:
					Parser.GetMessageParts( msg, data, ref offset, ct.Boundary );
					break;
			}
		}

		static void GetBodyParts( Message msg, byte[] data, ref int offset )
		{
			// We have a simple message with no sub-parts, so read the rest of the data as the body
			msg.MessageParts[ -1 ].BodyStream = new MemoryStream( data, offset, data.Length - offset );
		}

		/// <summary>
		/// True when the boundary string stands in the data at the given position.
		/// </summary>
		static bool BoundaryAt( byte[] data, int position, string boundary )
		{
			return ( boundary != null ) && ( position + boundary.Length <= data.Length ) &&
				( boundary == System.Text.Encoding.ASCII.GetString( data, position, boundary.Length ) );
		}

		/// <summary>
		/// Walks boundary lines, reads each part's headers and body, and recurses into nested
		/// multipart parts; msg.Parts always ends with one part added in advance, which the closing
		/// boundary removes.
		/// </summary>
		static void GetMessageParts( MessageBase msg, byte[] data, ref int offset, string boundary )
		{
			MessagePart part = msg.Parts.Add();

			while ( offset < data.Length )
			{
				// A possible boundary is two dashes in a row; offset stops on the second one.
				if ( ( offset > 0 ) && ( data[ offset ] == '-' ) && ( data[ offset - 1 ] == '-' ) )
				{
					// Possibly have the start of a boundary - what sort of boundary is it?
					bool isBoundary = true;

					int boundaryStart = offset;
					do
					{
						offset++;
					}
					while ( ( offset < data.Length ) && ( data[ offset ] != '\n' || data[ offset - 1 ] != '\r' ) );

					if ( offset >= data.Length )
					{
						break;
					}

					// The boundary string must follow straight after the two dashes; any other
					// dash line is passed over.
					if ( !Parser.BoundaryAt( data, boundaryStart + 1, boundary ) )
					{
						isBoundary = false;
					}
					if ( isBoundary )
					{
						// A line ending in "--" before its CRLF is the closing boundary.
						if ( ( data[ offset - 3 ] == '-' ) && ( data[ offset - 2 ] == '-' ) )
						{
							// We've found the end of this last boundary, so remove it and move on
							msg.Parts.Remove( part );
							break;
						}

						offset++;

						part.Headers = Parser.GetHeaders( data, ref offset );

						if ( part.Headers.Count > 0 )
						{
							// We need to check if we have another nested multipart message
							ContentTypeHeader ct = ( ContentTypeHeader ) part.Headers[ "content-type" ];

							if ( ( ct != null ) && ( ct.MediaType == MimeMediaType.Multipart ) )	// Nested message parts
							{
								// The nested call moves offset on past the nested parts before
								// this part's body is read.
								Parser.GetMessageParts( part, data, ref offset, ct.Boundary );
							}
						}

						// Find the next boundary (if any) and set the body of this part
						int bodyStart = offset;

						int	dataLength;
						// Find the next boundary
						while ( true )
						{
							// The body runs until two dashes and the boundary appear just after
							// offset, or to the end of the data.
							if ( offset + 2 >= data.Length )
							{
								offset = data.Length;
								break;
							}

							if ( ( data[ offset + 1 ] == '-' ) && ( data[ offset + 2 ] == '-' ) && Parser.BoundaryAt( data, offset + 3, boundary ) )
							{
								// Found the next Mime boundary

								break;
							}

							offset++;
						}

						dataLength = offset - bodyStart;

						if ( dataLength > 0 )
						{
							// An empty body leaves BodyStream unset.
							part.BodyStream = new MemoryStream( data, bodyStart, dataLength );
						}

						// This is the part added in advance that the next boundary fills.
						part = msg.Parts.Add();
					}
				}

				offset++;
			}
		}

		#endregion
	}
}
