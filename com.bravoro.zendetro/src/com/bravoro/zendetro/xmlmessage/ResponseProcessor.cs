/*
 * Static helpers that read tag names, attribute values, element text and repeated elements from an
 * XML string by plain index searches, without parsing. The private constructor prevents instances.
 */
using System;
using System.Collections;

namespace com.bravoro.zendetro.xmlmessage
{
	public class ResponseProcessor
	{
		private ResponseProcessor()
		{
		}

		/// <summary>
		/// Finds the first '&lt;' at least nine characters past the notify root tag and ends the
		/// name at the nearer of a space or '&gt;', so &lt;quote id="1"&gt; yields quote.
		/// </summary>
		public static string GetTagName(string xml)
		{
			int index1 = xml.IndexOf("<garrivik-notify");
			if (index1 < 0)
				throw new SystemException("Wrong XML message: "+xml);

			int index2 = xml.IndexOf("<", index1+9);
			if (index2 < 0)
				throw new SystemException("Wrong XML message: "+xml);

			index1 = xml.IndexOf(" ", index2+2);
			if (index1 < 0)
			{
				index1 = xml.IndexOf(">", index2+2);
				if (index1 < 0)
					throw new SystemException("Wrong XML message: "+xml);
			}
			else
			{
				int index3 = xml.IndexOf(">", index2+2);
				index1 = index1 < index3 ? index1 : index3;
			}
			return xml.Substring(index2+1, index1-index2-1);
		}

		
		public static string getAttribute(string response, string tag,
		                                  string attribute)
		{
			string val = "";
			int index1 = response.IndexOf("<" + tag);
			if (index1 < 0)
				return "";
			
			int index2 = response.IndexOf(">", index1);
			if (index2 < 0)
				return "";

			// The attribute counts only when name= lies inside the opening tag, before its first
			// '>'. The value is the text between the next two double quotes.
			int index3 = response.IndexOf(attribute + "=", index1);
			if (index3 > index1 && index3 < index2)
			{
				index1 = response.IndexOf("\"", index3 + attribute.Length);
				if (index1 < 0)
					return "";
				
				index2 = response.IndexOf("\"", index1 + 1);
				if (index2 < 0)
					return "";
				
				val = response.Substring(index1 + 1, index2 - index1 - 1);
			}
			return val;
		}


		/// <summary>
		/// Returns the text up to the next '&lt;', so nested markup cuts it short.
		/// </summary>
		public static string getTagValue(string xml, string tag)
		{
			int index1 = xml.IndexOf("<"+tag);
			if (index1<0)
				return "";
			int index2=xml.IndexOf(">",index1)+1;
			index1=xml.IndexOf("<",index2);
			return xml.Substring(index2,index1-index2);
		}

		/// <summary>
		/// Reads up to the closing tag, so nested elements come back whole.
		/// </summary>
		public static string getTagValueFull(string xml, string tag)
		{
			int index1 = xml.IndexOf("<"+tag);
			if (index1<0)
				return "";
			int index2=xml.IndexOf(">",index1)+1;
			index1=xml.IndexOf("</"+tag,index2);
			if (index1<0)
				return "";
			return xml.Substring(index2,index1-index2);
		}

		/// <summary>
		/// Matching ignores case and assumes each element closes with &lt;/endTag&gt;. For
		/// &lt;a&gt;1&lt;/a&gt;&lt;a&gt;2&lt;/a&gt; the first slice is &lt;a&gt;1&lt;/a&gt;, and
		/// the remainder restarts at that closing '&gt;'.
		/// </summary>
		public static ArrayList getTags(string response, string tag, string endTag)
		{
			ArrayList tagList =
				ArrayList.Synchronized(new ArrayList(10));
			int index;
			while ((index =
				response.ToUpper().IndexOf("<" + tag.ToUpper())) >= 0)
			{
				int endIndex =
					response.ToUpper().IndexOf("</" + endTag.ToUpper());
				if (endIndex <= 0)
				{
					break;
				}
				string xmlMes = response.Substring(index,
					endIndex + 3 + endTag.Length - index);
				tagList.Add(xmlMes);
				
				response = response.Substring(endIndex+2+endTag.Length);
			}
			return tagList;
		}

		public static bool containTag(string response, string tag)
		{
			if (response.IndexOf("<"+tag)>=0)
				return true;
			return false;
		}

	}
}
