/*
 * Exposes one MIME message part as a file attachment. FileName reads the filename parameter of the
 * part's content-disposition header. SaveAs resolves the target path and rejects any name that
 * leads outside the given folder before it creates the file.
 */
namespace com.bravoro.zendetro.email.mime
{
	using email;
	using email.mime;
	using System.IO;

	/// <summary>
	/// Summary description for Attachment.
	/// </summary>
	public class Attachment
	{
		MessagePart part;
		protected internal Attachment(MessagePart part)
		{
			this.part = part;
		}
		public string FileName
		{
			get
			{
				// The header stored under this name must be a ContentDispositionHeader, or the
				// cast throws.
				com.bravoro.zendetro.email.mime.headers.Header header = part.Headers["content-disposition"];
				return ((com.bravoro.zendetro.email.mime.headers.ContentDispositionHeader)header).FileName;
			}
		}
		public void Save(string path)
		{
			this.SaveAs(path, this.FileName);
		}
		public void SaveAs(string path, string fileName)
		{
			string base_path = path + "\\";
			string full_path = base_path + fileName;
			string base_full = Path.GetFullPath(base_path);
			if (!base_full.EndsWith("\\"))
			{
				base_full += "\\";
			}
			// Example: path C:\out with name ..\x.txt resolves to C:\x.txt, which does not start
			// with C:\out\, so an exception is thrown. The trailing backslash on the base also
			// stops C:\out2 from matching C:\out. The comparison ignores case.
			if (!Path.GetFullPath(full_path).StartsWith(base_full, System.StringComparison.OrdinalIgnoreCase))
			{
				throw new System.ArgumentException("File name must refer to a file inside the target folder.", "fileName");
			}
			// FileMode.Create makes the file or truncates an existing one to zero length; the
			// stream is closed straight away.
			FileStream f = new FileStream(full_path, FileMode.Create, FileAccess.ReadWrite);
			f.Close();
		}
		internal MessagePart GetMessagePart()
		{
			return this.part;
		}
	}
}
