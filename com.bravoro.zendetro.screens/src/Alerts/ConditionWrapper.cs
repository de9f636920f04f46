/*
 * Exposes an alert Condition to a property grid. Each public property reads or writes a field of
 * the wrapped condition, and the PropertySorter type converter orders them by their PropertyOrder
 * values. Column names are turned into the condition's column indexes, and back, through one
 * static Columns list that every wrapper shares, so that list must be assigned before any name
 * property is used. IsNumeric reports the comparison mode that the IsNumeric tags on Value and
 * ColumnName2 refer to.
 */
namespace Alerts
{
    using App.Descriptions;
    using ExternalComponents;
    using PropertyGridUtils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

	[System.ComponentModel.TypeConverter(typeof(PropertySorter))]
	public class ConditionWrapper : FilterablePropertyBase
	{
		/// <summary>
		/// The wrapped condition. Every property below reads and writes it directly, so an edit
		/// made in the grid changes this object at once.
		/// </summary>
		public Alerts.Condition condition;
		
		/// <summary>
		/// Shared by all instances. A condition's column indexes are positions in this list.
		/// </summary>
		private static System.Collections.Generic.List<string> columns;
		
		public ConditionWrapper(Alerts.Condition condition) : base()
		{
			this.condition = condition;
		}
		
		public static System.Collections.Generic.List<string> Columns
		{
			get
			{
				return columns;
			}
			set
			{
				columns = value;
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public int ColumnIndex
		{
			get
			{
				return this.condition.ColumnIndex;
			}
		}
		
		[System.ComponentModel.Category("Parameters")]
		[System.ComponentModel.DisplayName("Object")]
		[PropertyOrder(10)]
		[System.ComponentModel.TypeConverter(typeof(StandardListConverter))]
		[System.ComponentModel.Description("Column's name")]
		public string ColumnName
		{
			get
			{
				// ColumnIndex must be a valid position in Columns here; unlike ColumnName2, this
				// getter has no fallback for -1.
				return columns[this.condition.ColumnIndex].ToString();
			}
			set
			{
				// A name that is not in Columns stores -1, which IndexOf returns for a missing
				// item.
				this.condition.ColumnIndex = columns.IndexOf(value);
			}
		}
		
		[PropertyOrder(1)]
		[System.ComponentModel.Description("Состояние фильтра")]
		[System.ComponentModel.Category("General")]
		[System.ComponentModel.TypeConverter(typeof(EnabledStateConverter))]
		[System.ComponentModel.DisplayName("Enabled")]
		public bool Enabled
		{
			get
			{
				return this.condition.Enabled;
			}
			set
			{
				this.condition.Enabled = value;
			}
		}
		
		[PropertyOrder(5)]
		[System.ComponentModel.Description("Условие")]
		[System.ComponentModel.Category("General")]
		[System.ComponentModel.TypeConverter(typeof(DescriptionEnumConverter))]
		[System.ComponentModel.DisplayName("Compare with")]
		public Alerts.ConditionCheckingType CheckingType
		{
			get
			{
				return this.condition.checkingType;
			}
			set
			{
				this.condition.checkingType = value;
			}
		}
		
		[PropertyOrder(20)]
		[System.ComponentModel.Category("Parameters")]
		[System.ComponentModel.DisplayName("Operator")]
		[System.ComponentModel.Description("Operator")]
		[System.ComponentModel.TypeConverter(typeof(DescriptionEnumConverter))]
		public Alerts.ConditionType ConditionType
		{
			get
			{
				return this.condition.type;
			}
			set
			{
				this.condition.type = value;
			}
		}
		
		[PropertyOrder(50)]
		[System.ComponentModel.TypeConverter(typeof(StandardListConverter))]
		[System.ComponentModel.Category("Parameters")]
		[System.ComponentModel.Description("Название колонки, по которой будет производится фильтрация")]
		[System.ComponentModel.DisplayName("Column")]
		[PropertyValue("IsNumeric", "1")]
		public string ColumnName2
		{
			get
			{
				// -1 marks an unset second column and is shown as "<None>" rather than used as a
				// list index.
				if (this.condition.ColumnIndex2 > - 1)
				{
					return columns[this.condition.ColumnIndex2].ToString();
				}
				return "<None>";
			}
			set
			{
				// Writing "<None>" back stores -1, unless Columns itself contains that string.
				this.condition.ColumnIndex2 = columns.IndexOf(value);
			}
		}
		
		[PropertyOrder(30)]
		[System.ComponentModel.Category("Parameters")]
		[System.ComponentModel.DisplayName("Value")]
		[PropertyValue("IsNumeric", "0")]
		[System.ComponentModel.Description("Value")]
		[System.ComponentModel.TypeConverter(typeof(ColumnValueConverter))]
		public string Value
		{
			get
			{
				return this.condition.value;
			}
			set
			{
				this.condition.value = value;
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public int IsNumeric
		{
			get
			{
				try
				{
					// Example: checkingType Column gives 1, and Value or any other mode gives 0. A
					// null condition throws inside the try and also yields 0.
					return this.condition.checkingType == ConditionCheckingType.Column?1:0;
				}
				catch
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// Summary text such as: Price Greater "10" (Disabled). In Column mode an unset
		/// ColumnIndex2 of -1 shows as "<None>".
		/// </summary>
		public override string ToString()
		{
			if (this.condition.checkingType == ConditionCheckingType.Value)
			{
				return this.ColumnName + " " + Alerts.Condition.GetConditionTypeName(this.ConditionType) + " \"" + this.Value + "\"" + (this.condition.Enabled?"":" (Disabled)");
			}
			if (this.condition.checkingType == ConditionCheckingType.Column)
			{
				return this.ColumnName + " " + Alerts.Condition.GetConditionTypeName(this.ConditionType) + " " + this.ColumnName2 + (this.condition.Enabled?"":" (Disabled)");
			}
			// Any mode other than Value and Column produces an empty summary.
			return "";
		}
	}


}
