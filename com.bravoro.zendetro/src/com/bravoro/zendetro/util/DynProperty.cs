/*
 * Models one named, typed setting: its value, a group and optional parent group, and editor hints
 * such as range, step, decimal places, variant list and file type. The integer type code decides
 * how constructors read extra arguments, how the XmlNode constructor parses the stored value text,
 * and which extra attributes ToXml writes, so those two form a save-and-load pair. A HASHTABLE
 * property holds a Hashtable of nested properties and property lists, saved as child elements.
 * Static helpers find, read and remove properties in an ArrayList, and let a controlling property
 * switch the Enabled flag of the properties it names.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Drawing;

namespace com.bravoro.zendetro.util
{
	public class DynProperty
	{
		/// <summary>
		/// Sentinels meaning no bound; ToXml writes min or max only when they differ from these.
		/// </summary>
		const int MAX_UNSET = 999999999;
		const int MIN_UNSET = -999999999;
		public const int UNKNOWN = -1;
		// Names the chart library uses for the type codes below.
		public const int typeInt = INTEGER, typeDouble = DOUBLE, typeFloat = DOUBLE, typeColor = COLOR, typeBoolean = BOOLEAN, BOOL = BOOLEAN, typeFont = FONT, typeStyle = CSSTYLE, typeWidth = LINEWIDTH;
		/// <summary>
		/// Type codes are written to and read back from the XML type attribute as numbers, so
		/// changing a value breaks reading saved settings. The codes are not contiguous.
		/// </summary>
		public const int INTEGER = 0;
		public const int DOUBLE = 1;
		public const int COLOR = 2;
		public const int STRING = 3;
		public const int BOOLEAN = 4;
		public const int FONT = 26;
		public const int DATETIME = 5;
		public const int SYMBOL = 6;
		public const int DATE = 7;
		public const int TIME = 8;
		public const int LOTS = 28;
		public const int PASSWORD = 50;
		public const int LINK = 51;
		public const int HASHTABLE = 52;
		public const int BOOLEAN_TEXT = 53;
		public const int PRICE = 54;
		public const int INSTRUMENT = 55;
		public const int IMAGE = 56;
		public const int CSSTYLE = 11;
		public const int LINEWIDTH = 12;
		public const int LINESTICK = 14;
		public const int GRADTYPE = 15;
		public const int DOCKSTYLE = 18;
		public const int WINDOWSTATE = 19;

		public const int LANGUAGE = 25;
		public const int COMBOBOX = 27;
		public const int COMBOBOX_LOCALIZED = 127;
		public const int HOTKEY = 29;
		public const int PANEL = 16;
		public const int FILENAME = 17;
		public const int FOLDERNAME = 170;
		public const int CHARTTYPE = 57;
		public const int CHARTPERIOD = 58;
		public const int DOUBLE_REMOVE = 59;
		public const int RADIO_BUTTON = 60;
		public const int EXCEL_CELL = 61;
		public const int IND_PROPS = 62;
		public const int ORDER_PROPS = 63;
		public const int LONG = 64;
		/// <summary>Type names some screens panels pass: a hidden string setting.</summary>
		public static class PropertyType
		{
			public const int HIDDEN = STRING;
		}
		/// <summary>Data type names some screens panels pass.</summary>
		public enum eDataType
		{
			Logical = BOOLEAN
		}
		/// <summary>Type names of the chart panel's hidden settings (an int and a flag).</summary>
		public enum TypeOfProterty
		{
			returnValue = INTEGER,
			saveOnlyWhileCloseNoDefault = BOOLEAN
		}

		/// <summary>
		/// Group names a property can carry; the group text is saved in the XML group attribute and
		/// restored from it.
		/// </summary>
		public const string PARAM_GROUP = "General";
		public const string VISUAL_GROUP = "appearance";
		public const string SOUNDS_GROUP = "sounds_param";
		public const string COLORS_GROUP = "colors_param";

		public const string SPREAD_GROUP = "spreads";
		public const string HIDDEN_GROUP = "hidden";

		public const string LAYOUT_GROUP = "Layout Manager";
		public const string CONNECTION_GROUP = "Mail Server";
		public const string INSTRUMENT_GROUP = "Instrument Types";
		public const string EMULATOR_GROUP = "Emulator";
		public const string PANELS_GROUP = "Panels Settings";
		public const string INFORMER_GROUP = "Watchlist / FX Board";
		public const string CHART_GROUP = "Chart";
		public const string ORDER_GROUP = "Order Entry";
		public const string ORDERBOOK_GROUP = "Order Book";
		public const string BROWSER_GROUP = "Browser";
		public const string OPTIONS_GROUP = "Option Chain";
		public const string NEWS_GROUP = "News";
		public const string FXCELL_GROUP = "FX Cell";
		public const string HOTKEY_GROUP = "Hotkeys";

		public const string TRADING_GROUP = "Trading Defaults";
		public const string ORDER_ENTRY_GROUP = "Order entry defaults";
		public const string ORDER_ROUTING_GROUP = "Order routing defaults";

		public const string SCRIPT_PARAMETERS_GROUP = "Parameters";

		public const string DEFAULT_SETTINGS = "__INIT__";

		private string _name;
		private Object _value;
		private int _type;
		private string _group;
		private string _parentGroup;
		private bool _enableEditVariant;
		private string[] _variants;
		private double _increment;
		private int _decimalPlaces;
		private double _minimal;
		private double _maximal;
		private string _propertyComment;
		private bool _isEditable;
		private FileTypesClassifier _fileType;
		/// <summary>
		/// Names of the properties whose Enabled flag UpdatePropertyRelation sets from this
		/// property's value.
		/// </summary>
		public List<string> AssignedProperty = new List<string>();
		public string lastGroup;

		/// <summary>
		/// The parameterless NumberFormatInfo is culture-independent; with "." as decimal separator
		/// and no grouping, doubles saved by ToXml read back the same on any machine culture.
		/// </summary>
		private static System.Globalization.NumberFormatInfo _numberFormat = new System.Globalization.NumberFormatInfo();

		/// <summary>
		/// Inverse flips the computed state in UpdatePropertyRelation; Enabled is the flag it sets.
		/// </summary>
		public int SortIndex = 100;
		public bool Inverse;
		public bool Enabled = true;
		public bool Important;

		static DynProperty()
		{
			_numberFormat.NumberDecimalSeparator = ".";
			_numberFormat.NumberDecimalDigits = 5;
			_numberFormat.NumberGroupSeparator = "";
			_numberFormat.NumberGroupSizes = new int[] { 3 };
		}

		/// <summary>
		/// Bounds start at the unset sentinels; the step 0.00001 matches the default 5 decimal
		/// places.
		/// </summary>
		public DynProperty()
		{
			_fileType = FileTypesClassifier.ftOthers;
			_increment = 0.00001;
			_decimalPlaces = 5;
			_minimal = MIN_UNSET;
			_maximal = MAX_UNSET;
		}

		public DynProperty(string name, Object value, int type, string group)
			: this()
		{
			this._name = name;
			this._value = value;
			this._type = type;
			this._group = group;
		}

		public DynProperty(string name, Object value, int type, string group, string parentGroup)
			: this(name, value, type, group)
		{
			this._parentGroup = parentGroup;
		}

		/// <summary>
		/// The meaning of what depends on type. INTEGER needs two boxed ints and DOUBLE two boxed
		/// doubles as min and max, and a different boxed type throws InvalidCastException. FILENAME
		/// reads a FileTypesClassifier from the first element. Every other type turns all elements
		/// into variant strings, so { "A", 2 } becomes { "A", "2" }.
		/// </summary>
		public DynProperty(string name, Object value, int type, string group, object[] what)
			: this(name, value, type, group)
		{
			switch (type)
			{
				case INTEGER:
					this._minimal = (int)what[0];
					this._maximal = (int)what[1];
					break;
				case DOUBLE:
					this._minimal = (double)what[0];
					this._maximal = (double)what[1];
					break;
				case FILENAME:
					this._fileType = (FileTypesClassifier)what[0];
					break;
				default:
					this._variants = new string[what.Length];
					for (int i = 0; i < what.Length; i++)
					{
						this._variants[i] = what[i].ToString();
					}
					break;
			}
		}

		public DynProperty(string name, Object value, int type, string group, string parentGroup, object[] what)
			: this(name, value, type, group, what)
		{
			this._parentGroup = parentGroup;
		}

	
		/// <summary>
		/// A missing type attribute means HASHTABLE. Any node with children is read as a hashtable
		/// whatever its type. The empty catch stops parsing at the first failure, such as a missing
		/// attribute or bad number, and keeps whatever fields were set so far. For example, a
		/// missing value attribute leaves the name and group set and the value null.
		/// </summary>
		public DynProperty(XmlNode what) : this()
		{
			try
			{
				_type = what.Attributes["type"] == null ? HASHTABLE : Convert.ToInt32(what.Attributes["type"].Value);

				if (_type == DynProperty.HASHTABLE || what.ChildNodes.Count > 0)
				{
					_name = what.Attributes["name"].Value;
					_group = what.Attributes["group"].Value;

					Hashtable hs = new Hashtable();
					_value = hs;

					// A leaf child becomes a nested property keyed by its own name. A child with
					// children becomes an ArrayList of properties keyed by that child's name
					// attribute, matching the arrayList elements ToXml writes.
					foreach (XmlNode node in what.ChildNodes)
					{
						if (node.ChildNodes.Count == 0)
						{
							DynProperty np = new DynProperty(node);
							hs[np.Name] = new DynProperty(node);
						}
						else
						{
							ArrayList alvalues = new ArrayList();
							foreach (XmlNode subnode in node.ChildNodes)
							{
								alvalues.Add(new DynProperty(subnode));
							}
							hs[node.Attributes["name"].Value] = alvalues;
						}
					}
					return;
				}

				_name = what.Attributes["name"].Value;
				_group = what.Attributes["group"].Value;
				String value = what.Attributes["value"].Value;

				switch (_type)
				{
					case DynProperty.COLOR:
					case DynProperty.SYMBOL:
					case DynProperty.CSSTYLE:
					case DynProperty.LINEWIDTH:
					case DynProperty.LINESTICK:
					case DynProperty.GRADTYPE:
					case DynProperty.CHARTTYPE:
					case DynProperty.CHARTPERIOD:
						_value = Convert.ToInt32(value);
						break;
					case DynProperty.STRING:
					case DynProperty.LANGUAGE:
					case DynProperty.EXCEL_CELL:
						_value = value;
						break;
					case DynProperty.INTEGER:
						_value = Convert.ToInt32(value);
						if (what.Attributes["min"] != null) this._minimal = Convert.ToDouble(what.Attributes["min"].Value);
						if (what.Attributes["max"] != null) this._maximal = Convert.ToDouble(what.Attributes["max"].Value);
						break;

					case DynProperty.FONT:
						{
							// The value text is what Font.ToString gives, for example "[Font:
							// Name=Arial, Size=9, Units=3, GdiCharSet=1, ...]". Each field is the
							// text from its key up to the next comma, so "Name=Arial," yields
							// "Arial". Style is not in that text, so bold and italic come from
							// their own attributes.
							int pos = value.IndexOf("Name=") + 5;
							int end = value.IndexOf(",", pos);
							string name = value.Substring(pos, end - pos);

							pos = value.IndexOf("Size=") + 5;
							end = value.IndexOf(",", pos);
							string size = value.Substring(pos, end - pos);
							float Size = (float)Convert.ToDecimal(size);

							pos = value.IndexOf("Units=") + 6;
							end = value.IndexOf(",", pos);
							int Units = Convert.ToInt32(value.Substring(pos, end - pos));

							pos = value.IndexOf("GdiCharSet=") + 11;
							end = value.IndexOf(",", pos);
							byte GdiCharSet = Convert.ToByte(value.Substring(pos, end - pos));

							bool bold = bool.Parse(what.Attributes["bold"].Value);
							bool italic = bool.Parse(what.Attributes["italic"].Value);

							FontStyle style = FontStyle.Regular;
							if (bold)
							{
								style |= FontStyle.Bold;
							}
							if (italic)
							{
								style |= FontStyle.Italic;
							}

							_value = new Font(name, Size, style);
						}
						break;
					case DynProperty.DOUBLE:
						_value = Convert.ToDouble(value, _numberFormat);
						// Bounds are read only when the attributes exist; otherwise the sentinels
						// set in the default constructor stay.
						if (what.Attributes["min"] != null) CommonLib.Utils.TryParseDouble(what.Attributes["min"].Value, ref this._minimal);
						if (what.Attributes["max"] != null) CommonLib.Utils.TryParseDouble(what.Attributes["max"].Value, ref this._maximal);
						break;
					case DynProperty.DATETIME:
					case DynProperty.DATE:
					case DynProperty.TIME:

						// Date and time types are stored as double; ToXml saves them as whole
						// numbers.
						_value = Convert.ToDouble(value);
						break;
					case DynProperty.BOOLEAN:
					case DynProperty.RADIO_BUTTON:
						_value =  Boolean.Parse(value);						
						break;
					case DynProperty.FILENAME:
						// GetPathParameter undoes the SetPathParameter applied by ToXml; the
						// filetype name is matched ignoring case.
						_value = Utils.GetPathParameter(value);
						_fileType = (FileTypesClassifier)Enum.Parse(typeof(FileTypesClassifier), what.Attributes["filetype"].Value, true);
						break;
					case DynProperty.FOLDERNAME:
						_value = Utils.GetPathParameter(value);
						break;
					case DynProperty.DOCKSTYLE:
						_value = (System.Windows.Forms.DockStyle)Enum.Parse(typeof(System.Windows.Forms.DockStyle), value, true);
						break;
					case DynProperty.WINDOWSTATE:
						_value = (System.Windows.Forms.FormWindowState)Enum.Parse(typeof(System.Windows.Forms.FormWindowState), value, true);
						break;
					// Codes not listed, for example LOTS, PRICE or LONG, keep the raw attribute
					// text as a string.
					default:
						_value = value;
						break;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Produces a hashTable element when the type is HASHTABLE and the value is a Hashtable,
		/// and a property element otherwise, including for HASHTABLE with any other value.
		/// </summary>
		public XmlNode ToXml()
		{
			if (_type == DynProperty.HASHTABLE && _value is Hashtable)
			{
				XmlElement nd = XmlSaverLoader.XMLCreator.CreateElement("hashTable");
				nd.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("name"));
				nd.Attributes["name"].Value = _name.ToString();
				nd.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("group"));
				nd.Attributes["group"].Value = _group.ToString();
				nd.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("type"));
				nd.Attributes["type"].Value = _type.ToString();

				Hashtable hs = (Hashtable)_value;
				// Entries that are neither DynProperty nor ArrayList are not written. A
				// DynProperty entry is saved under its own Name rather than its key, and the
				// reader keys entries by that name.
				foreach (Object k in hs.Keys)
				{
					if (hs[k] is DynProperty)
					{
						DynProperty pr = (DynProperty)hs[k];
						nd.AppendChild(XmlSaverLoader.XMLCreator.ImportNode(pr.ToXml(), true));
					}
					else if (hs[k] is ArrayList)
					{
						XmlElement arrayNode = XmlSaverLoader.XMLCreator.CreateElement("arrayList");
						arrayNode.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("name"));
						arrayNode.Attributes["name"].Value = k.ToString();
						arrayNode.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("group"));
						arrayNode.Attributes["group"].Value = _group.ToString();

						ArrayList list = (ArrayList)hs[k];
						foreach (Object o in list)
						{
							if (o is DynProperty)
							{
								arrayNode.AppendChild(XmlSaverLoader.XMLCreator.ImportNode(((DynProperty)o).ToXml(), true));
							}
						}
						nd.AppendChild(XmlSaverLoader.XMLCreator.ImportNode(arrayNode, true));
					}
				}
				return nd;
			}
			else
			{
				XmlElement nd = XmlSaverLoader.XMLCreator.CreateElement("property");
				nd.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("name"));
				nd.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("value"));
				nd.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("type"));
				nd.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("group"));
				nd.Attributes["name"].Value = this._name;
				nd.Attributes["type"].Value = this._type.ToString();
				nd.Attributes["group"].Value = this._group.ToString();

				if (_value is double)
				{
					if (_type == TIME || _type == DATE || _type == DATETIME)
					{
						// The cast drops the fraction, so 12.7 is saved as "12".
						long time = (long)(double)_value;
						nd.Attributes["value"].Value = time.ToString();
					}
					else
					{
						nd.Attributes["value"].Value = ((double)_value).ToString(_numberFormat);
					}
				}
				else
				{
					// A null value is replaced by an empty string, both in the node and in this
					// property.
					if (_value == null)
						_value = "".ToString();
					nd.Attributes["value"].Value = _value.ToString();
				}
				switch (_type)
				{
					case DynProperty.INTEGER:
					case DynProperty.DOUBLE:
						// Bounds are written with the current culture's ToString, while the reader
						// uses _numberFormat only for the value itself.
						if (_minimal != MIN_UNSET)
						{
							nd.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("min"));
							nd.Attributes["min"].Value = _minimal.ToString();
						}
						if (_maximal != MAX_UNSET)
						{
							nd.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("max"));
							nd.Attributes["max"].Value = _maximal.ToString();
						}
						break;

					case DynProperty.FILENAME:
						nd.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("filetype"));
						nd.Attributes["filetype"].Value = _fileType.ToString();
						// Overwrites the plain value written above with the SetPathParameter form
						// that the reader expects.
						nd.Attributes["value"].Value = Utils.SetPathParameter(_value.ToString());
						break;

					case DynProperty.FOLDERNAME:
						nd.Attributes["value"].Value = Utils.SetPathParameter(_value.ToString());
						break;

					// The value attribute already holds Font.ToString text; bold and italic are
					// added because that text has no style.
					case DynProperty.FONT:

						nd.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("bold"));
						nd.Attributes.Append(XmlSaverLoader.XMLCreator.CreateAttribute("italic"));
						Font font = (Font)_value;
						nd.Attributes["bold"].Value = font.Bold.ToString();
						nd.Attributes["italic"].Value = font.Italic.ToString();
						break;
				}
				return nd;
			}
		}

		/// <summary>
		/// A COLOR property shows the resource text found for its Name; every other type shows
		/// "name : value", with "NULL" for a null value.
		/// </summary>
		public override string ToString()
		{
			if (_type == DynProperty.COLOR)
			{
				return Resources.getResource(Name);
			}
            return Name + " : " + (Value != null ? Value : "NULL");
		}

		/// <summary>
		/// The copy is shallow: the value object and the variants array are shared with the source.
		/// AssignedProperty is a new list holding the same names.
		/// </summary>
		public DynProperty GetClone()
		{
			DynProperty pr = new DynProperty(_name, _value, _type, _group, _parentGroup);
			pr._enableEditVariant = this._enableEditVariant;
			pr._variants = this._variants;
			pr._increment = this._increment;
			pr._decimalPlaces = this._decimalPlaces;
			pr._minimal = this._minimal;
			pr._maximal = this._maximal;
			pr._propertyComment = this._propertyComment;
			pr._isEditable = this._isEditable;
			pr._fileType = this._fileType;
			pr.Inverse = this.Inverse;
			pr.SortIndex = this.SortIndex;
			pr.Important = this.Important;
			pr.Enabled = this.Enabled;
			if (this.AssignedProperty != null)
			{
				pr.AssignedProperty.AddRange(this.AssignedProperty);
			}
			return pr;
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public Object Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		public int Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		public string Group
		{
			get
			{
				return _group;
			}
			set
			{
				_group = value;
			}
		}

		public string ParentGroup
		{
			get
			{
				return _parentGroup;
			}
			set
			{
				_parentGroup = value;
			}
		}

		public bool EnableEditVariant
		{
			get
			{
				return _enableEditVariant;
			}
			set
			{
				_enableEditVariant = value;
			}
		}

		public string[] Variants
		{
			get
			{
				return _variants;
			}
			set
			{
				_variants = value;
			}
		}

		public double Increment
		{
			get
			{
				return _increment;
			}
			set
			{
				_increment = value;
			}
		}

		public int DecimalPlaces
		{
			get
			{
				return _decimalPlaces;
			}
			set
			{
				_decimalPlaces = value;
			}
		}

		public double Minimal
		{
			get
			{
				return _minimal;
			}
			set
			{
				_minimal = value;
			}
		}

		public double Maximal
		{
			get
			{
				return _maximal;
			}
			set
			{
				_maximal = value;
			}
		}

		public string PropertyComment
		{
			get
			{
				return _propertyComment;
			}
			set
			{
				_propertyComment = value;
			}
		}

		public bool IsEditable
		{
			get
			{
				return _isEditable;
			}
			set
			{
				_isEditable = value;
			}
		}

		public FileTypesClassifier FileType
		{
			get
			{
				return _fileType;
			}
			set
			{
				_fileType = value;
			}
		}

		#region Static methods

		/// <summary>
		/// A later property with the same Name replaces an earlier one. Every element must be a
		/// DynProperty, or the foreach cast throws.
		/// </summary>
		public static Hashtable getHashtable(ArrayList properties)
		{
			Hashtable hs = new Hashtable();	
			foreach (DynProperty prop in properties)
			{
				hs[prop.Name] = prop;
			}
			return hs;
		}
	
		public static object getPropValue(ArrayList properties, string name)
		{
			return getPropValue(properties, name, null);
		}

		/// <summary>
		/// The default is returned only when no property has that name; a found property with a
		/// null Value returns null.
		/// </summary>
		public static object getPropValue(ArrayList properties, string name, object defaultValue)
		{
			DynProperty prop = getPropertyByName(properties, name);
			if (prop == null)
			{
				return defaultValue;
			}
			else
			{
				return prop.Value;
			}
		}

		/// <summary>
		/// A linear search; the first match wins, and names compare ordinally and case-sensitively.
		/// </summary>
		public static DynProperty getPropertyByName(ArrayList properties,string name)
		{
			foreach(DynProperty o in properties)
			{
				if(o.Name == name)
				{
					return (DynProperty)o;
				}
			}
			return null;
		}

		/// <summary>
		/// Removes only the first property with that name and returns it, or null if none was
		/// found.
		/// </summary>
		public static DynProperty removeProp(ArrayList properties, string name)
		{
			DynProperty prop = getPropertyByName(properties, name);
			if (prop != null)
			{
				properties.Remove(prop);
			}
			return prop;
		}

		/// <summary>
		/// For BOOLEAN the state is the value itself, which must be a bool; for layout.loadType it
		/// is true only when the value text is "Specific"; for other types it is true. Inverse then
		/// flips it, and names missing from props are skipped. Example: BOOLEAN false with Inverse
		/// enables the dependents. Returns false only when no names are assigned.
		/// </summary>
		public static bool UpdatePropertyRelation(ArrayList props, DynProperty mainProp)
		{
			if (mainProp.AssignedProperty.Count == 0)
			{
				return false;
			}
			bool val = true;
			if (mainProp.Type == BOOLEAN)
			{
				val = (bool)mainProp.Value;
			}
			else if (mainProp.Name == "layout.loadType")
			{
				if (mainProp.Value.ToString() != "Specific") val = false; else val = true;
			}
			if (mainProp.Inverse) val = !val;

			for (int i = 0; i < mainProp.AssignedProperty.Count; i++)
			{
				DynProperty pr = DynProperty.getPropertyByName(props, mainProp.AssignedProperty[i]);
				if (pr != null)
				{
					pr.Enabled = val;
				}
			}
			return true;
		}

		#endregion

		#region Migration methods

		/// <summary>
		/// Write-only; setting it sets Enabled.
		/// </summary>
		public bool Visible
		{
			set
			{
				Enabled = value;
			}
		}

		#endregion
	}
}
