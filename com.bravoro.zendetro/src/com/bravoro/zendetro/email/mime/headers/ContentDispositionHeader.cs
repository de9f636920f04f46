/*
 * Models a Content-Disposition header: a type plus name=value parameters. Parse fills the type and
 * parameters from the raw body, and the two-argument constructor fills them directly. Parameters
 * go both into this class's own dictionary and into the base Parameters. FileName reads the
 * former, while ToString prints the latter.
 */
using System;

namespace com.bravoro.zendetro.email.mime.headers
{
	[Serializable]
	public class ContentDispositionHeader :Header
	{
		private string type;
		/// <summary>
		/// Parse and the two-argument constructor fill this field and the base Parameters, which
		/// ToString writes; FileName's setter writes to both, so its getter reads the name back.
		/// </summary>
		private System.Collections.Specialized.StringDictionary parameters;

		/// <summary>
		/// Leaves the type and the local dictionary null until Parse or the FileName setter runs,
		/// so reading FileName or IsAttachment before then throws.
		/// </summary>
		public ContentDispositionHeader():base("content-disposition")
		{
		}

		internal ContentDispositionHeader(string headerBody):base("content-disposition",headerBody)
		{
		}

		public ContentDispositionHeader(string type , System.Collections.Specialized.StringDictionary parameters) : base("content-disposition")
		{
			this.type = type;
			this.parameters = parameters;
			if(parameters != null)
			{
				foreach(System.Collections.DictionaryEntry entry in parameters)
				{
					AddParameter((string)entry.Key,(string)entry.Value);
				}
			}
		}
		#region Overriden Methods
		/// <summary>
		/// Example: the body attachment; filename=a.txt gives type attachment and one parameter,
		/// filename = a.txt. The body passes through Parser.ExtractComments and Parser.Unquote
		/// before it is split. Since StringDictionary stores keys in lower case, FileName=a.txt is
		/// also found under filename.
		/// </summary>
		public override void Parse()
		{					
			string data= HeaderBody;
			Comments = Parser.ExtractComments(ref data);			
			data= Parser.Unquote(data);			
			string[] valuePairs = data.Trim().Split(";".ToCharArray());
			// Only the whole body is trimmed, so any space before the first semicolon stays in the
			// type.
			type = valuePairs[0];
			parameters = new System.Collections.Specialized.StringDictionary();

			// Each segment after the first is split at its '='; a segment without one is
			// skipped. A repeated key also throws.
			for(int index =1; index < valuePairs.Length ; index++)
			{
				int indexof = valuePairs[index].IndexOf("=");
				if(indexof < 0)
				{
					continue;
				}
				string key =  valuePairs[index].Substring(0,indexof).Trim();
				string value = valuePairs[index].Substring(indexof+1).Trim();
				this.parameters.Add(key,value);
				AddParameter(key,value);
			}
		}
		
		#endregion

		public string FileName
		{
			get
			{
				return parameters["filename"];
			}
			set
			{
				AddParameter("filename",value);
				if(parameters == null)
				{
					parameters = new System.Collections.Specialized.StringDictionary();
				}
				parameters["filename"] = value;
			}
		}
		public string MessagePartType
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
		public bool IsAttachment
		{
			get
			{				
				// Lower-cases the type with the thread's current culture and compares it with
				// attachment. The setter writes Attachment or Inline, both of which this getter
				// handles.
				if(type.ToLower(System.Threading.Thread.CurrentThread.CurrentCulture) == "attachment")
				{
					return true;
				}			
				return false;
			}
			set
			{
				if(value)
				{
					type = "Attachment";
				}
				else
				{
					type = "Inline";
				}
			}
		}
		/// <summary>
		/// Example: type attachment with filename a.txt prints content-disposition:attachment;,
		/// then a line break and tab, then filename=a.txt. With no base parameters, only the name,
		/// the colon and the type are written.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append(HeaderName);
			builder.Append(Header.HEADER_SPERATOR) ;
			builder.Append(this.type);
			
			if(Parameters.Count > 0  )
			{					
					builder.Append(Header.PARAMETER_SEPRATOR);
					builder.Append("\r\n\t");
					builder.Append(this.GetParametersAsString());										
			}
			return builder.ToString();
		}
	}
}
