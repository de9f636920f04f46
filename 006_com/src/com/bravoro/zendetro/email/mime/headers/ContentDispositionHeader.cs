using System;

namespace com.bravoro.zendetro.email.mime.headers
{
	/// <summary>
	/// Content-Disposition header: a type such as attachment or inline, followed by key=value
	/// parameters.
	/// </summary>
	[Serializable]
	public class ContentDispositionHeader :Header
	{
		private string type;
		/// <summary>
		/// Parse and the two-argument constructor fill this field, but ToString writes the base
		/// Parameters, and FileName's setter writes there too, so a name set through FileName is
		/// not read back by its getter.
		/// </summary>
		private System.Collections.Specialized.StringDictionary parameters;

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
		}
		#region Overriden Methods
		public override void Parse()
		{					
			string data= HeaderBody;
			Comments = Parser.ExtractComments(ref data);			
			data= Parser.Unquote(data);			
			string[] valuePairs = data.Trim().Split(";".ToCharArray());
			type = valuePairs[0];
			parameters = new System.Collections.Specialized.StringDictionary();

			// Each segment after the first must contain '='; without one IndexOf returns -1 and
			// Substring throws. A repeated key also throws.
			for(int index =1; index < valuePairs.Length ; index++)
			{
				int indexof = valuePairs[index].IndexOf("=");
				string key =  valuePairs[index].Substring(0,indexof).Trim();
				string value = valuePairs[index].Substring(indexof+1).Trim();
				this.parameters.Add(key,value);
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
				// The comparison is case-insensitive, so "Attachment" and "attachment" both count.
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
