/*
 * Extends the standard DataGridView text column with per-column display settings (totals, cell
 * view modes with bar scaling, graphic capacity, significant-value styling, price formatting) and
 * a filter dropdown. ShowFilterMenu builds the dropdown's items each time it opens, choosing the
 * layout from SortRule and filling current values through the ValuesNeeded callback. Edits in the
 * menu set the isChecked flag; opening the menu clears it, and closing it raises FilterUpdated
 * with the comparers built by getComparers only when the flag is set. Clone and ApplyParams copy
 * the settings between columns, and UpdateMaximum scans the grid's cells for the bar scale.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using com.bravoro.zendetro.controls.element;

using NetTrader.controls.screen.filter;

namespace com.bravoro.zendetro.gui.element
{
	/// <summary>
	/// Column whose cells come from AdvancedDataGridViewTextBoxCell. It expects to sit inside an
	/// AdvancedDataGridView, because UpdateMaximum casts its DataGridView to that type.
	/// </summary>
	public class AdvancedDataGridViewTextBoxColumn : DataGridViewTextBoxColumn
    {
		#region [const]
		#endregion
		#region [static_members]
	    #endregion
        #region [fields]
		/// <summary>
		/// Chooses the filter menu layout in ShowFilterMenu and the comparers built in
		/// getComparers. It also decides whether IsNeedUpdateMaximum can return true.
		/// </summary>
		public AdvancedDataGridViewTextBoxColumnSortRule sortRule;
		/// <summary>
		/// Written directly by ApplyParams, so copying it there skips the Hidden setter's effect on
		/// Visible.
		/// </summary>
		public bool hidden                           = false;
		//[Редактирование] Видимы/скрыт
        //Показ промежуточных итогов
        private bool                                 showTotal                  = false;
		//[Редактирование] Показ промежуточных итогов
        public bool[]                                showTotalGroup             = new bool[3];
		//[Редактирование] Показывать итоги в заголовках групп
        private bool                                 allowGrouping              = true;
        //Шрифт итогов
        private Font                                 totalFont;
        //Выравнивание текста в итогах
        private DataGridViewContentAlignment         totalAlignment;
        //Backcolour
        private Color                                totalBackColor             = Color.Empty ;
        //Forecolour
        private Color                               totalForeColor              = Color.Empty ;
        //Тип итога
        private AdvancedDataGridViewTextBoxColumnTotalType totalType;
        //Текст шапки итога
        private string                               totalText;
		//[Отображение] Режим отображения ячеек
        private AdvancedDataGridViewTextBoxColumnViewModes viewMode;
		//[Отображение] Беззнаковый столбик/ относительно колонки/ количество колонок
		private AdvancedDataGridViewTextBoxColumnViewModeBarType barType;
		//[Отображение] Значение шкалы равное 100%
		private double                               barTypeRelativeValue       = 0.0;
		//[Отображение] Номер колонки, от которой идет построение шкалы
		private int                                  barTypeRelativeColumn      = 0;
		//[Отображение] Абсолютное значение столбиков
		private double                               absoluteValue              = 0.0;
		//Количество баллов для графического режима
		private int                                  graphicCapacity            = 80;
        /// <summary>
        /// Holds the graphic capacity while the view mode is not Graphic; the ViewMode setter saves
        /// into it and restores from it.
        /// </summary>
        private int                                  graphicCapacityBuffer      = 80;
        //[Отображение] Цвет для графических режимов
        public Font                                  graphicFont;
        //[Отображение] Предназначен для выравнивания по середине - при отображении значений в попапе при не полностью показанном интервале
        public StringFormat                          graphicSF;
        //[Отображение] Окрашивание + - в тройном режиме
        public ColouringModes                        colouringMode;
        //[Отображение] Показывать округленную цену или просто нннн.нннн
        public bool                                  formatPrice                = false;
        //[Отображение] Значащее число
        private Font                                 significantValueFont       = new Font("Arial", 10.0f, FontStyle.Regular);
        //[Отображение] Цвет значащего значения
        private Color                                significantValueColor      = Color.FromArgb(0, 0, 192);
        //[Отображение] Кисть для прорисовки цвета ячейки с наибольшим значащим значением
        private SolidBrush                           significantValueBrush      = new SolidBrush(Color.FromArgb(0, 0, 192));
        //[Отображение] Переименовано ли название в этой колонке
        public bool                                  Renamed                    = false;

        //Для работы Subscribe\UnSubscribe:
        private bool                                 isUseFiltering             = false;
		//[Поведение] Использовать фильтрацию по данной колонке
        private bool                                 isChecked                  = false;
		//[Поведение] Нажата ли была какая-либо кнопка в попапе
		private CustomToolStrip2                     dropDownFilter;
		/// <summary>
		/// Backing delegate for the FilterUpdated event, invoked directly by this class when a
		/// filter changes.
		/// </summary>
		private UpdateFilterHandler                  updateFilterHandler;
		/// <summary>
		/// Backing delegate for ValuesNeeded. ShowFilterMenu invokes it without a null check, so a
		/// handler must be attached before the menu is shown.
		/// </summary>
		private GetValuesHandler                     getValuesHandler;
		//check all, uncheck all
		private ToolStripMenuItem                    checkall;
		//[Поведение] Для текстовой фильтрации - less, more
		private ToolStripTextBox                     less;
		/// <summary>
		/// The less and more boxes are recreated by every ShowFilterMenu call for Numeric and Data
		/// columns. They stay null until then, and getComparers reads them for those rules.
		/// </summary>
		private ToolStripTextBox                     more;
        #endregion
        #region [properties]

        public AdvancedDataGridViewTextBoxColumnSortRule SortRule
        {
			get                     { return sortRule; }
			set                     { sortRule = value; }
		}

		public bool Hidden
        {
		    get                     { return this.hidden; }
		    // Setting true also hides the column; setting false leaves Visible as it was, so the
		    // column does not reappear by itself.
		    set
            {
		        this.hidden        = value;
		        if (this.hidden)
                {
		            this.Visible   = false;
		        }
		    }
        }

        public bool AllowGrouping
        {
            get                     { return allowGrouping; }
            set                     { allowGrouping   = value; }
        }

        //SHOW TOTAL
        public bool ShowTotal
        {
			get                     { return showTotal; }
			set                     { showTotal  = value; }
        }

		public bool[] ShowTotalGroup
        {
        	get                     {
				return showTotalGroup;
			}
        	set                     {
				showTotalGroup = value;
			}
        }

		//TOTAL FONT
		public Font TotalFont
        {
			get                     { return totalFont; }
			set                     { totalFont = value; }
        }
		
		//TOTAL ALIGNMENT
        public DataGridViewContentAlignment TotalAlignment
        {
			get                     { return totalAlignment; }
			set                     { totalAlignment = value; }
        }

		//TOTAL BACKCOLOR
        public System.Drawing.Color TotalBackColor
        {
			get                     { return totalBackColor; }
			set                     { totalBackColor = value; }
        }
		
		//TOTAL FORECOLOR
        public System.Drawing.Color TotalForeColor
        {
			get                     { return totalForeColor; }
			set                     { totalForeColor = value; }
        }

		//TOTAL TYPE
        public AdvancedDataGridViewTextBoxColumnTotalType TotalType
        {
			get                     { return totalType; }
			set                     { totalType = value; }
        }

        //TOTAL TEXT
        public string TotalText
        {
			get                     { return totalText; }
			set                     { totalText = value; }
        }

		//VIEW MODE
        public AdvancedDataGridViewTextBoxColumnViewModes ViewMode
        {

			get                     { return viewMode; }
			// Leaving Graphic mode saves the capacity and zeroes it; entering Graphic restores it.
			// Example: capacity 80, switch to Bar gives buffer 80 and capacity 0, then switching
			// back to Graphic gives capacity 80 again. The constructors set the viewMode field
			// directly, so a new column keeps capacity 80 while in Data mode.
			set
            {
				if (viewMode == AdvancedDataGridViewTextBoxColumnViewModes.Graphic && value != AdvancedDataGridViewTextBoxColumnViewModes.Graphic)
                {
					graphicCapacityBuffer = graphicCapacity;
					graphicCapacity = 0;
				}
				if (viewMode != AdvancedDataGridViewTextBoxColumnViewModes.Graphic && value == AdvancedDataGridViewTextBoxColumnViewModes.Graphic)
                {
					graphicCapacity = graphicCapacityBuffer;
				}
				viewMode = value;
			}
        }

		//BAR TYPE
        public AdvancedDataGridViewTextBoxColumnViewModeBarType BarType
        {
			get                     { return barType; }
			set                     { barType = value; }
        }

		//BAR TYPE RELATIVE VALUE
		public double BarTypeRelativeValue
        {
			get                     { return barTypeRelativeValue; }
			set                     { barTypeRelativeValue = value; }
        }

		//BAR TYPE RELATIVE COLUMN
        public int BarTypeRelativeColumn
        {
			get                     { return barTypeRelativeColumn; }
			set                     { barTypeRelativeColumn = value; }
        }

		//включена ли пересчет максимума для гистограмм
		public bool IsNeedUpdateMaximum()
        {
			// True only for a visible, numerically sorted column shown as Bar or Data_bar whose
			// bar type has the underlying value zero. Callers use it to decide whether
			// UpdateMaximum is worth running.
			if (this.SortRule == AdvancedDataGridViewTextBoxColumnSortRule.Numeric && !hidden)
            {
				if (this.viewMode == AdvancedDataGridViewTextBoxColumnViewModes.Bar || this.viewMode == AdvancedDataGridViewTextBoxColumnViewModes.Data_bar)
                {
					if (this.barType == 0)
                    {
						return true;
					}
				}
			}
			return false;
		}

		//пересчитать максимальное значение
		public void UpdateMaximum()
        {
            // Every scanned cell value must be a boxed double, since each (Double) cast unboxes
            // the cell's Value.
            var adgv = (AdvancedDataGridView)this.DataGridView;
			// Reset first, so an empty grid leaves the maximum at zero and skips the repaint
			// below.
			this.absoluteValue = 0;
			if (adgv.RowsCount > 0)
            {
				// Seeds the maximum with the absolute value of the first row that is not a group
				// row, then stops.
				for (long l = 0; l < adgv.RowsCount; l++)
                {
                    if (!(adgv.Rows[(int) l] is GroupDataGridViewRow)) {
						this.absoluteValue = Math.Abs((Double) adgv[this.Index, (int) l].Value);
                        break;
                    }
                }
				// Scans from row 1, keeping the largest absolute value. Example: non-group values
				// -5, 3, 7 seed 5 and end at 7. Group rows are skipped only when the grid reports
				// IsGrouped.
				for (long l = 1; l < adgv.RowsCount; l++)
                {
                    if ((!adgv.IsGrouped || !(adgv.Rows[(int) l] is GroupDataGridViewRow)))
                        if (Math.Abs((Double) adgv[this.Index, (int) l].Value) > this.absoluteValue)
						this.absoluteValue = Math.Abs((Double) adgv[this.Index, (int) l].Value);
                }
				// Repaints the column so bars are redrawn against the new maximum.
				adgv.InvalidateColumn(this.Index);
			}
        }
		
		//ABSOLUTE VALUE
		public double AbsoluteValue
        {
			get                     { return absoluteValue; }
		}

		//GRAPHIC CAPACITY
		public int GraphicCapacity
        {
			get
            {
				return graphicCapacity;
			}
			// Writes the buffer too, so a later switch out of and back into Graphic mode restores
			// this value.
			set
            {
				graphicCapacity       = value;
				graphicCapacityBuffer = graphicCapacity;
			}
		}

		public ColouringModes ColouringMode
        {
			get                     { return colouringMode; }
			set                     { colouringMode = value; }
		}

		public bool FormatPrice
        {
        	get                     { return formatPrice; }
        	set
            {
				formatPrice  = value;
				NumericUpDownCell nudc = null;
				// Only switching the flag on while the column is in a grid reparses cells;
				// switching it off leaves the cells as they are.
				if (this.formatPrice && this.DataGridView != null) {
					for (int i = 0; i < this.DataGridView.Rows.Count; i++) {
						// Cells of other types give null here and are skipped.
						nudc = (this.DataGridView[this.Index, i] as NumericUpDownCell);
						if (nudc != null) {
							nudc.ParsePrice();
						}
					}
				}
			}
        }

		public Font SignificantValueFont
        {
			get                     { return significantValueFont; }
			set                     { this.significantValueFont = value; }
		}

		public Color SignificantValueColor
        {
			get                     { return significantValueColor; }
			set
            {
				this.significantValueColor = value;
				// A new brush is made on every set, so SignificantValueBrush always paints in the
				// current colour.
				this.significantValueBrush = new SolidBrush( this.significantValueColor );
			}
		}
		
		public SolidBrush SignificantValueBrush
        {
			get                     { return significantValueBrush; }
		}
        #endregion
        #region [constructors]
        /// <summary>
        /// Builds a named column with the given sort rule, which fixes the filter menu layout later
        /// built by ShowFilterMenu.
        /// </summary>
        public AdvancedDataGridViewTextBoxColumn(String name,
                                                String headerText,
                                                AdvancedDataGridViewTextBoxColumnSortRule sortRule)
        :base()
        {
            // Programmatic sort mode keeps the grid from sorting on header clicks by itself;
            // sorting is left to code.
            this.SortMode                  = DataGridViewColumnSortMode.Programmatic;
            this.DefaultCellStyle.Format   = "N2";
            this.viewMode                  = AdvancedDataGridViewTextBoxColumnViewModes.Data;
            this.SortRule                  = sortRule;
            this.Name                        = name;
            this.HeaderText                  = headerText;
            this.BarType                     = AdvancedDataGridViewTextBoxColumnViewModeBarType.Absolute;
	        // Creates the dropdown and hooks its Opened and Closed handlers once; its items are
	        // rebuilt on each ShowFilterMenu call.
	        setDropDownAttributes();
	        graphicFont                    = new Font("Arial", 7.0f);
	        graphicSF                      = new StringFormat();
	        graphicSF.Alignment            = StringAlignment.Center;
	        graphicSF.LineAlignment        = StringAlignment.Center;
	        graphicSF.Trimming             = StringTrimming.Character;
	        graphicSF.FormatFlags          = StringFormatFlags.NoWrap;
	        // All three group-total flags start on.
	        showTotalGroup[0] = true;
			showTotalGroup[1] = true;
			showTotalGroup[2] = true;
        }

        /// <summary>
        /// Parameterless form used where no name is given; it defaults to the Text sort rule, so
        /// its filter menu is a checklist of values.
        /// </summary>
        public AdvancedDataGridViewTextBoxColumn():base()
        {
            this.SortMode                = DataGridViewColumnSortMode.Programmatic;
            this.DefaultCellStyle.Format = "N2";
            this.viewMode                = AdvancedDataGridViewTextBoxColumnViewModes.Data;
            this.SortRule                = AdvancedDataGridViewTextBoxColumnSortRule.Text;
            this.BarType                 = AdvancedDataGridViewTextBoxColumnViewModeBarType.Absolute;
            setDropDownAttributes();
            graphicFont                  = new Font("Arial", 7.0f);
            graphicSF                    = new StringFormat();
            graphicSF.Alignment          = StringAlignment.Center;
            graphicSF.LineAlignment      = StringAlignment.Center;
            graphicSF.Trimming           = StringTrimming.Character;
            graphicSF.FormatFlags        = StringFormatFlags.NoWrap;
            showTotalGroup[0] = true;
            showTotalGroup[1] = true;
            showTotalGroup[2] = true;
        }
        #endregion
        #region [overrided methods]

	    /// <summary>
	    /// Implementation of the CellTemplate property.
	    /// </summary>
	    public override System.Windows.Forms.DataGridViewCell CellTemplate
        {
		    // gets the default cell type
		    get                     { return new com.bravoro.zendetro.gui.element.AdvancedDataGridViewTextBoxCell();}
		    // sets the cell template to the custom cell type
		    set                     { base.CellTemplate = value; }
	    }

		public override Object Clone()
        {
			// base.Clone copies the standard column state; the custom settings below are copied by
			// hand onto the result.
			AdvancedDataGridViewTextBoxColumn newColumn                       = (AdvancedDataGridViewTextBoxColumn)base.Clone();
			newColumn.HeaderText                                              = this.HeaderText;
			newColumn.HeaderCell                                              = (DataGridViewColumnHeaderCell)this.HeaderCell.Clone();
			newColumn.DisplayIndex                                            = this.DisplayIndex;
			newColumn.ShowTotal                                               = this.ShowTotal;
			newColumn.TotalType                                               = this.TotalType;
			newColumn.TotalFont                                               = this.TotalFont;
			newColumn.TotalBackColor                                          = this.TotalBackColor;
			newColumn.TotalForeColor                                          = this.TotalForeColor;
			newColumn.TotalAlignment                                          = this.TotalAlignment;
			newColumn.TotalText                                               = this.TotalText;
			newColumn.ViewMode                                                = this.ViewMode;
			newColumn.BarType                                                 = this.BarType;
			newColumn.BarTypeRelativeValue                                    = this.BarTypeRelativeValue;
			newColumn.barTypeRelativeColumn                                   = this.barTypeRelativeColumn;
			// Written after ViewMode, so a zero set by the ViewMode setter is replaced by the
			// source's current capacity.
			newColumn.graphicCapacity                                         = this.graphicCapacity;
			newColumn.ColouringMode                                           = this.ColouringMode;
			newColumn.SortRule                                                = this.SortRule;
			newColumn.Hidden                                                  = this.Hidden;
			newColumn.allowGrouping                                           = this.allowGrouping;
			newColumn.FormatPrice                                             = this.FormatPrice;
			newColumn.SignificantValueColor                                   = this.SignificantValueColor;
			newColumn.SignificantValueFont                                    = this.SignificantValueFont;
			// Elements are copied one by one, so the clone keeps its own three-element array
			// instead of sharing the source's.
			newColumn.showTotalGroup[0]    = this.showTotalGroup[0];
			newColumn.showTotalGroup[1]    = this.showTotalGroup[1];
			newColumn.showTotalGroup[2]    = this.showTotalGroup[2];
			return newColumn;
		}

		//Применяет к этой колонке заданные в параметре параметры
		public void ApplyParams(AdvancedDataGridViewTextBoxColumn etalon)
        {
            // Copies layout, style and display settings from etalon onto this column without
            // replacing the column. The order matters in two places: graphicCapacity is written
            // after ViewMode, and Visible is copied before the hidden field.
            this.AutoSizeMode                      = etalon.AutoSizeMode;
			this.DefaultCellStyle                  = etalon.DefaultCellStyle;
            this.DefaultHeaderCellType             = etalon.DefaultHeaderCellType;
			this.DisplayIndex                      = etalon.DisplayIndex;
			this.HeaderCell.Style                  = etalon.HeaderCell.Style;
			// Runs after the style assignment, so the header wraps text the same way as etalon's
			// cells.
			this.HeaderCell.Style.WrapMode         = etalon.DefaultCellStyle.WrapMode;
			// Renamed is set only when the header text really differs, marking the column as
			// carrying a changed name.
			if (this.HeaderText != etalon.HeaderText)
            {
				this.HeaderText                    = etalon.HeaderText;
				this.Renamed                       = true;
			}
			this.MinimumWidth                      = etalon.MinimumWidth;
			this.Resizable                         = etalon.Resizable;
			this.Visible                           = etalon.Visible;
			this.Width                             = etalon.Width;
			this.ShowTotal                         = etalon.ShowTotal;
			this.TotalType                         = etalon.TotalType;
			this.TotalFont                         = etalon.TotalFont;
			this.TotalBackColor                    = etalon.TotalBackColor;
			this.TotalForeColor                    = etalon.TotalForeColor;
			this.TotalAlignment                    = etalon.TotalAlignment;
			this.TotalText                         = etalon.TotalText;
			this.ViewMode                          = etalon.ViewMode;
			this.BarType                           = etalon.BarType;
			this.BarTypeRelativeValue              = etalon.BarTypeRelativeValue;
			this.BarTypeRelativeColumn             = etalon.BarTypeRelativeColumn;
			this.ColouringMode                     = etalon.ColouringMode;
			// Written after ViewMode so the setter's save-and-zero step cannot leave a different
			// capacity than etalon's.
			this.graphicCapacity                   = etalon.graphicCapacity;
			// Field assignment keeps Visible as copied above instead of forcing it false through
			// the Hidden setter.
			this.hidden                            = etalon.hidden;
			this.allowGrouping                     = etalon.allowGrouping;
			this.FormatPrice                       = etalon.FormatPrice;
			this.SignificantValueColor             = etalon.SignificantValueColor;
			this.SignificantValueFont              = etalon.SignificantValueFont;
			// Element-wise copy keeps this column's own array.
			this.showTotalGroup[0]     = etalon.showTotalGroup[0];
			this.showTotalGroup[1]    = etalon.showTotalGroup[1];
			this.showTotalGroup[2]     = etalon.showTotalGroup[2];
		}

		#endregion
		#region [other methods]

        /// <summary>
        /// Unhooks the dropdown's Opened and Closed handlers so the dropdown no longer calls back
        /// into this column.
        /// </summary>
        public void Destroy()
        {
            if (this.dropDownFilter != null)
            {
                this.dropDownFilter.Closed     -= this.OnFilterMenuClosed;
                this.dropDownFilter.Opened     -= this.OnDropDownFilterOpened;
            }
        }

	    public bool UseFiltering
        {
		    get                   { return this.isUseFiltering; }
		    set                   { this.isUseFiltering        = value; }
	    }
        #endregion
        #region [private methods]

        private void setDropDownAttributes()
        {
	        // One dropdown per column, reused by every ShowFilterMenu call.
	        this.dropDownFilter = new com.bravoro.zendetro.controls.element.CustomToolStrip2();
	        //create event handlers for the drop down menu events
	        this.dropDownFilter.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.OnFilterMenuClosed);
	        this.dropDownFilter.Opened += new System.EventHandler(this.OnDropDownFilterOpened);
        }

	    /// <summary>
	    /// Repaints the header when the menu closes. It raises FilterUpdated only if something was
	    /// changed since the menu opened, as tracked by isChecked.
	    /// </summary>
	    void OnFilterMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
		    if (this.DataGridView == null)
            {
				return;
			}
		    // Invalidating the header cell makes the grid redraw it, for example to reflect the
		    // new filter state.
		    this.DataGridView.InvalidateCell(this.HeaderCell);
		    if (this.updateFilterHandler != null && this.isChecked)
            {
			    // Passes the column index, the comparer list (null when nothing is selected or
			    // typed) and true only for Text-sorted columns.
			    this.updateFilterHandler(this.Index, this.getComparers(), this.SortRule == AdvancedDataGridViewTextBoxColumnSortRule.Text);
		    }
	    }

        /// <summary>
        /// Puts the caret in the more box when it already holds text, otherwise in the less box;
        /// Text columns have no boxes to focus.
        /// </summary>
        void OnDropDownFilterOpened(object sender, EventArgs e)
        {
			if (this.SortRule != AdvancedDataGridViewTextBoxColumnSortRule.Data)
            {
				if (this.more != null && !String.IsNullOrEmpty(this.more.Text))
                {
					this.more.Focus();
				}
                else
                {
					if (this.less != null)
                    {
						this.less.Focus();
					}
				}
			}
		    // Cleared here, after ShowFilterMenu has prefilled the boxes, because prefilling fires
		    // TextChanged and would otherwise count as a user edit.
		    this.isChecked = false;
        }

		//хендлер для вызова фильтров по столбцу
		public event UpdateFilterHandler FilterUpdated
		{
			// Custom accessors store subscribers in the private delegate, so the class can invoke
			// it directly and check it for null.
			add                     { this.updateFilterHandler += value; }
			remove                  { this.updateFilterHandler -= value; }
		}
		//хендлер для получения доступных значений для фильтрации по ячейкам
		public event GetValuesHandler ValuesNeeded
		{
			add                     { this.getValuesHandler += value; }
			remove                  { this.getValuesHandler -= value; }
		}
		//хендлер для открытия фильтр-менеджера
		public event ShowFilterManagerHandler ShowFilterManagerNeeded;

        //формирует список компараторов по тексту и/или числам
        /// <summary>
        /// Returns list of comperators based on selection in filters column
        /// </summary>
        private List<NewComparer> getComparers()
        {
			// Builds comparers from the current menu state: one per checked value for Text, and
			// one per non-empty box for Numeric and Data.
			List<NewComparer> ret = new List<NewComparer>();
			switch (this.SortRule)
            {
				case AdvancedDataGridViewTextBoxColumnSortRule.Text:
					// The last three items are the separator, the check-all item and the filter
					// manager item added by ShowFilterMenu, so only value items are read.
					for (int i = 0; i < this.dropDownFilter.Items.Count - 3; i++ )
                    {
						if (((ToolStripMenuItem)this.dropDownFilter.Items[i]).Checked)
                        {
							ret.Add(new NewComparer(this.Index, 0, ((ToolStripMenuItem)this.dropDownFilter.Items[i]).Text));
						}
					}
					break;
				case AdvancedDataGridViewTextBoxColumnSortRule.Numeric:
					// The less box always maps to code 5 and the more box to code 4, the same keys
					// ShowFilterMenu reads back from the ValuesNeeded table.
					if (!String.IsNullOrEmpty(this.less.Text))
                    {
						ret.Add(new NewComparer(this.Index, 5, this.less.Text));
					}
					if (!String.IsNullOrEmpty(this.more.Text))
                    {
						ret.Add(new NewComparer(this.Index, 4, this.more.Text));
					}
					break;
				case AdvancedDataGridViewTextBoxColumnSortRule.Data:
					if (!String.IsNullOrEmpty(this.less.Text))
                    {
                        ret.Add(new NewComparer(this.Index, 5, this.less.Text));
					}
					if (!String.IsNullOrEmpty(this.more.Text))
                    {
                        ret.Add(new NewComparer(this.Index, 4, this.more.Text));
					}
					break;
			}
			
			// An empty selection is reported as null rather than an empty list.
			if (ret.Count > 0)
            {
				return ret;
			}
			return null;
		}

		/// <summary>
		/// Rebuilds the dropdown from scratch for the current sort rule and shows it at the mouse
		/// position.
		/// </summary>
		public void ShowFilterMenu()
        {
			ToolStripMenuItem tmp;
			// Old items are dropped, so handlers and boxes from the previous opening are no longer
			// in the menu.
			this.dropDownFilter.Items.Clear();
		    Hashtable filters;
		    Hashtable hashtable;
		    switch (this.SortRule)
            {
               case AdvancedDataGridViewTextBoxColumnSortRule.Text:
				    // The returned table maps each displayed value to its checked state; a value
				    // that is not a boxed true leaves the item unchecked.
				    filters = this.getValuesHandler(this.Index);
				    foreach (DictionaryEntry de in filters)
                    {
					    tmp               = new ToolStripMenuItem(de.Key.ToString())
                        {
						    CheckOnClick  = true
					    };
					    if (de.Value is bool && (bool)de.Value)
                        {
						    tmp.Checked = true;
					    }
					    this.dropDownFilter.Items.Add(tmp);
					    // The handler is attached after Checked is set, so prefilling the check
					    // marks does not fire OnItemClicked.
					    tmp.CheckedChanged += new EventHandler(this.OnItemClicked);
				    }
				    // These three trailing items match the Count - 3 bound used in getComparers
				    // and OnCheckAll.
				    this.dropDownFilter.Items.Add(new ToolStripSeparator());
				    this.checkall                          = new ToolStripMenuItem("Check all") {Visible = false};
				    this.checkall.Click                   += this.OnCheckAll;
				    this.dropDownFilter.Items.Add(this.checkall);
				    tmp                        = new ToolStripMenuItem("Filter manager",com.bravoro.zendetro.gui.NetTrader.getInstance().ImageListsToolbar.imageList_ActionToolbar.Images[2]);
				    tmp.Click                 += new EventHandler(this.OnShowFilterManager);
				    this.dropDownFilter.Items.Add(tmp);
				    break;

			    // Layout is fixed: label at index 0, less box at 1, label at 2, more box at 3.
			    // OnItemTextChanged relies on indices 0 and 2.
			    case AdvancedDataGridViewTextBoxColumnSortRule.Numeric:
				    tmp                        = new ToolStripMenuItem("Less:") {ForeColor = Color.Gray};
				    this.dropDownFilter.Items.Add(tmp);

				    this.less                  = new ToolStripTextBox("less") {BorderStyle = BorderStyle.FixedSingle};
				    this.less.KeyDown         += new KeyEventHandler(this.OnKeyDown);
				    this.less.TextChanged     += new EventHandler(this.OnItemTextChanged);
				    this.dropDownFilter.Items.Add(this.less);

				    tmp                        = new ToolStripMenuItem("More:") {ForeColor = Color.Gray};
				    this.dropDownFilter.Items.Add(tmp);

				    this.more                  = new ToolStripTextBox("more") {BorderStyle = BorderStyle.FixedSingle};
				    this.more.KeyDown         += new KeyEventHandler(this.OnKeyDown);
				    this.more.TextChanged     += new EventHandler(this.OnItemTextChanged);
				    this.dropDownFilter.Items.Add(this.more);
				    this.dropDownFilter.Items.Add(new ToolStripSeparator());
				    tmp                        = new ToolStripMenuItem("Filter manager",com.bravoro.zendetro.gui.NetTrader.getInstance().ImageListsToolbar.imageList_ActionToolbar.Images[2]);
				    tmp.Click                 += new EventHandler(this.OnShowFilterManager);
				    this.dropDownFilter.Items.Add(tmp);
				    // Keys 4 and 5 prefill the more and less boxes; setting Text fires
				    // OnItemTextChanged, whose isChecked change is undone when the menu opens.
				    hashtable                  = this.getValuesHandler(this.Index);
				    if (hashtable.ContainsKey(4))
                    {
					    this.more.Text         = hashtable[4].ToString();
				    }
				    if (hashtable.ContainsKey(5))
                    {
					    this.less.Text         = hashtable[5].ToString();
				    }
				    break;

			    case AdvancedDataGridViewTextBoxColumnSortRule.Data:
				    tmp                        = new ToolStripMenuItem("Before:") {ForeColor = Color.Gray};
				    this.dropDownFilter.Items.Add(tmp);

				    this.less                  = new ToolStripTextBox("less") {BorderStyle = BorderStyle.FixedSingle};
				    this.less.KeyDown         += new KeyEventHandler(this.OnKeyDown);
				    this.less.TextChanged     += new EventHandler(this.OnItemTextChanged);
				    this.dropDownFilter.Items.Add(this.less);

				    tmp                        = new ToolStripMenuItem("After:") {ForeColor = Color.Gray};
				    this.dropDownFilter.Items.Add(tmp);

				    this.more                  = new ToolStripTextBox("more") {BorderStyle = BorderStyle.FixedSingle};
				    this.more.KeyDown         += new KeyEventHandler(this.OnKeyDown);
				    this.more.TextChanged     += new EventHandler(this.OnItemTextChanged);
				    this.dropDownFilter.Items.Add(this.more);
				    this.dropDownFilter.Items.Add(new ToolStripSeparator());
				    // Tag selects the preset in OnSetDate: 0, 1 and 2 are the day, week and month
				    // ranges, and -1 clears both boxes.
				    tmp                        = new ToolStripMenuItem {Tag = 0, Text = "Day to date"};
				    tmp.Click                 += new EventHandler(this.OnSetDate);
				    this.dropDownFilter.Items.Add(tmp);

				    tmp                        = new ToolStripMenuItem {Tag = 1, Text = "Week to date"};
				    tmp.Click                 += new EventHandler(this.OnSetDate);
				    this.dropDownFilter.Items.Add(tmp);

				    tmp                        = new ToolStripMenuItem {Tag = 2, Text = "Month to date"};
				    tmp.Click                 += new EventHandler(this.OnSetDate);
				    this.dropDownFilter.Items.Add(tmp);

				    tmp                        = new ToolStripMenuItem {Tag = -1, Text = "Clear"};
				    tmp.Click                 += new EventHandler(this.OnSetDate);
				    this.dropDownFilter.Items.Add(tmp);

				    this.dropDownFilter.Items.Add(new ToolStripSeparator());
				    tmp                        = new ToolStripMenuItem("Filter manager", com.bravoro.zendetro.gui.NetTrader.getInstance().ImageListsToolbar.imageList_ActionToolbar.Images[2]);
				    tmp.Click                 += new EventHandler(this.OnShowFilterManager);
				    this.dropDownFilter.Items.Add(tmp);

				    hashtable                  = this.getValuesHandler(this.Index);
				    if (hashtable.ContainsKey(4))
                    {
					    this.more.Text         = hashtable[4].ToString();
				    }
				    if (hashtable.ContainsKey(5))
                    {
					    this.less.Text         = hashtable[5].ToString();
				    }
				    break;
			}
			// Shows the menu at the cursor, which raises Opened and so runs
			// OnDropDownFilterOpened.
			this.dropDownFilter.Show(Cursor.Position);
		}

		/// <summary>
		/// Fills the date boxes from a preset and closes the menu, which applies the filter through
		/// OnFilterMenuClosed.
		/// </summary>
		void OnSetDate(object sender, EventArgs e)
        {
			// Set before the null check, so even an untagged click makes the next close apply the
			// filter.
			this.isChecked                     = true;
			ToolStripMenuItem tmp              = sender as ToolStripMenuItem;
			if (tmp == null || tmp.Tag == null) {
				return;
			}
								
			// The less box always gets today; the more box gets the start of the range. For Tag 1
			// it becomes seven days before today.
			this.less.Text                     = DateTime.Now.ToShortDateString();
			if( (int)tmp.Tag == 0 ) {
				//сегодня 
				this.more.Text                 = DateTime.Now.AddDays(-1).ToShortDateString();
			}
            else 
            {
				if( (int)tmp.Tag == 1 ) {
					//неделя		
					this.more.Text             = DateTime.Now.AddDays(-7).ToShortDateString();	
				}
                else 
                {
					//месяц
					if( (int)tmp.Tag == 2 ) {
						this.more.Text         = DateTime.Now.AddMonths(-1).ToShortDateString();	
					}
                    else 
                    {
						// Clear empties both boxes, which also undoes the today value set above,
						// so getComparers returns null.
						if( (int)tmp.Tag == -1 ) {
							//сброс фильтра
							this.less.Text     = "";
							this.more.Text     = "";
						}
					}
				}
			}
			// Closing the menu applies the filter because isChecked is already true.
			this.dropDownFilter.Close();
		}

		/// <summary>
		/// Marks the filter as changed and colours the box's label: medium blue when it holds text,
		/// gray when empty.
		/// </summary>
		void OnItemTextChanged(object sender, EventArgs e)
        {
			this.isChecked = true;
			if (((ToolStripTextBox)sender).Name == "less")
            {
				if (String.IsNullOrEmpty(((ToolStripTextBox)sender).Text))
                {
					// Index 0 is the less box's label in both the Numeric and Data layouts.
					this.dropDownFilter.Items[0].ForeColor = Color.Gray;
				}
                else
                {
					this.dropDownFilter.Items[0].ForeColor = Color.MediumBlue;
				}
			}
            else
            {
				if (((ToolStripTextBox)sender).Name == "more")
                {
					if (String.IsNullOrEmpty(((ToolStripTextBox)sender).Text))
                    {
						// Index 2 is the more box's label in both layouts.
						this.dropDownFilter.Items[2].ForeColor = Color.Gray;
					}
                    else
                    {
						this.dropDownFilter.Items[2].ForeColor = Color.MediumBlue;
					}
				}
			}
		}

		/// <summary>
		/// Return closes the menu, which applies the filter; Up and Down move focus between the two
		/// boxes and select their text.
		/// </summary>
		void OnKeyDown(object sender, KeyEventArgs e)
        {
			if (e.KeyCode == Keys.Return)
            {
				this.dropDownFilter.Close();
			}
            else 
            {
				if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
                {
					// Any box other than more that has focus sends focus to more, so the two keys
					// simply toggle between the boxes.
					if (this.more.Focused)
                    {
						this.less.Focus();
						this.less.SelectAll();
					}
                    else
                    {
						this.more.Focus();
						this.more.SelectAll();
					}
				}
			}
		}
		
        /// <summary>
        /// Each check change on a value item applies the filter at once with the Text flag set to
        /// true.
        /// </summary>
        void OnItemClicked(object sender, EventArgs e)
        {
            if (this.updateFilterHandler != null)
            {
                this.updateFilterHandler(this.Index, this.getComparers(), true);
            }
            // Set after the call, so closing the menu applies the same selection once more.
            this.isChecked  = true;
        }

        /// <summary>
        /// Raises ShowFilterManagerNeeded only when there is a subscriber.
        /// </summary>
        void OnShowFilterManager(object sender, EventArgs e)
        {
			if (this.ShowFilterManagerNeeded != null)
            {
				this.ShowFilterManagerNeeded();
			}
		}

        /// <summary>
        /// Toggles the item's label between Check all and Uncheck all and sets every value item to
        /// match. Each change fires OnItemClicked, so FilterUpdated is raised once per item whose
        /// state changes.
        /// </summary>
        void OnCheckAll(object sender, EventArgs e)
        {
		    if (this.checkall.Text == "Check all")
            {
			    this.checkall.Text = "Uncheck all";
			    // The same Count - 3 bound as getComparers skips the separator, this item and the
			    // filter manager item.
			    for (int i = 0; i < dropDownFilter.Items.Count - 3; i++)
                {
				    ((ToolStripMenuItem)this.dropDownFilter.Items[i]).Checked = true;
			    }
		    }
            else
            {
			    this.checkall.Text = "Check all";
			    for (int i = 0; i < dropDownFilter.Items.Count - 3; i++)
                {
				    ((ToolStripMenuItem)this.dropDownFilter.Items[i]).Checked = false;
			    }
		    }
        }
        #endregion
    }
}
