/*
 * Holds one filter condition as a column index, an operator code kept in the inherited Code, and a
 * text operand, and saves or restores all of them through the xmlSettings element. The constructor
 * with arguments fills all three, while the parameterless one leaves the index at -1 and the text
 * empty until xmlSettings is assigned.
 */
using System.Windows.Forms;
using static com.bravoro.zendetro.util.XmlSaverLoader; 

namespace NetTrader.controls.screen.filter
{
	public class NewComparer : GARRIVIKComparer 	
	{
                
		private string what = "";
		private int colIndex = -1;

		public string What 
		{
			get {return what; }
			set {what = value; }
		}

		public int ColIndex
		{
			get {return colIndex; }
			set {colIndex = value; }
		}



		public bool Compare(string source, int type)
		{
			// Compares the given cell text against the stored text using the operator held in
			// Code; type is passed through unchanged.
			return Compare(source, what, type);
		}

        		
        
		public NewComparer(int col_index, int oper_code, string what)
		{	            
			colIndex = col_index;
			Code = oper_code;
			this.what = what;
		}
        
		public NewComparer():base() 
		{
		}
         
                 
		public System.Xml.XmlElement xmlSettings
		{
			get
			{
				                
				// Writes all four attributes as strings; the setter below reads the same four
				// names back.
				System.Xml.XmlElement ret_val  = XMLCreator.CreateElement("filter");				
				ret_val.Attributes.Append(XMLCreator.CreateAttribute("enabled"));				
				ret_val.Attributes.Append(XMLCreator.CreateAttribute("item"));
				ret_val.Attributes.Append(XMLCreator.CreateAttribute("condition"));
				ret_val.Attributes.Append(XMLCreator.CreateAttribute("text"));

				ret_val.Attributes["item"].Value		= ColIndex.ToString();
				ret_val.Attributes["condition"].Value	= Code.ToString();
				ret_val.Attributes["text"].Value		= What;
				// Enabled.ToString gives "True" or "False", which bool.Parse in the setter reads
				// back.
				ret_val.Attributes["enabled"].Value		= Enabled.ToString();

				return ret_val;
			}
			set
			{
				try
				{
					// Values are assigned one at a time and any failure is swallowed. A bad or
					// missing "condition" attribute therefore leaves ColIndex updated while Code,
					// What and Enabled keep their old values.
					ColIndex = int.Parse		(value.Attributes["item"].Value);
					Code = int.Parse			(value.Attributes["condition"].Value);
					What = 						value.Attributes["text"].Value;					
					Enabled = bool.Parse        (value.Attributes["enabled"].Value);		
				}
				catch{}
			}
		}
				
        
		public override string ToString()
		{
                
			return base.ToString();
                
		}

	}
}
