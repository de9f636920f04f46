/*
 * Represents a report the user may open, identified by a key and a numeric id, with display text
 * looked up from resources. GetTable turns an XML report document into a DataTable, and CompareTo
 * orders reports by id.
 */
using System;
using System.Data;
using System.Xml;

using com.bravoro.zendetro;
using com.bravoro.zendetro.cache;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro
{
	public class AllowedReport : DataCacheBusinessObject, IComparable
	{
	    private String key;
    
	    public String Key {
	        get { return key; }
	    }
    
	    private int id;
    
	    public int Id {
	        get { return id; }
	    }
		
		public  bool ExternalType {
	        get { return externalType; }
	        set { externalType = value; }
	    }
		
	    /// <summary>
	    /// Defaults to true for every new instance until a caller sets it.
	    /// </summary>
	    private bool externalType = true;
		
		public AllowedReport (String key, int id, BaseDataCache dataCache) : base(dataCache)
		{
			this.key = key;
			this.id = id;
		}
		override public String ToString() {
			// Strips every _REPORTKEY_ marker from the key before the resource lookup.
			return Resources.getResource(key.Replace("_REPORTKEY_", ""));
		}
		/// <summary>
		/// A null document, or one with no report element, gives an empty table. Only the first
		/// child of the first report element is read as the table, and a missing name attribute
		/// leaves the table name empty. A th element adds one column per cell, named by the cell
		/// text. Any other child adds a row whose cells are filled by position, so the th row must
		/// come first and have at least as many cells as any data row.
		/// </summary>
		public static DataTable GetTable (XmlDocument xmlDoc)
		{
			DataTable docTable = new DataTable();
			if (xmlDoc != null)
			{
				XmlNodeList repElem = xmlDoc.GetElementsByTagName("report");
				if (repElem != null && repElem.Count > 0)
				{
					XmlNode tableXml = repElem[0].ChildNodes[0];
					docTable.TableName = tableXml.Attributes["name"] != null ? tableXml.Attributes["name"].Value : "";
					foreach (XmlNode rowXml in tableXml.ChildNodes)
					{
						if (rowXml.Name.Equals("th") && rowXml.NodeType.Equals(XmlNodeType.Element))
						{
							for (int cellIndex = 0; cellIndex < rowXml.ChildNodes.Count; cellIndex++)
							{
								String colName = rowXml.ChildNodes[cellIndex].InnerText;
								docTable.Columns.Add(colName);
							}
						}
						else
						{
							DataRow resRow = docTable.Rows.Add(new object[]{});
							for (int cellIndex = 0; cellIndex < rowXml.ChildNodes.Count; cellIndex++)
							{
								XmlNode cellXml = rowXml.ChildNodes[cellIndex];
								resRow[cellIndex] = Resources.getReportString(cellXml.InnerText);
							}
						}
					}
				}
			}
			return docTable;
		}
	
	public int CompareTo(object obj) { 
		AllowedReport ar = (AllowedReport)obj;
		// Sorts ascending by id: ids 3 and 7 give -4. An argument that is not an AllowedReport
		// makes the cast throw.
		return id - ar.id;
	}

	}
}
