/*
 * Paints a grid text cell that shows its Label string instead of its value, in one of three ways.
 * With FormatPrice off and a bar view mode, the numeric value becomes a horizontal bar scaled
 * against a maximum taken from a handler, from another column in the same row, or from a fixed
 * number. Positive values get a green bar, plus a red remainder when the scaled bar is wider than
 * the cell, and negative values get a blue bar. With FormatPrice on, ParsePrice splits the label
 * into three pieces drawn side by side, the middle one in the larger significant-value font. When
 * the sort rule is Numeric, SetValue colours the background by comparing with the previous value
 * or by sign.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace com.bravoro.zendetro.gui.element {
    public class DetailCell : DataGridViewTextBoxCell {
        /// <summary>
        /// The text the cell displays regardless of Value. GetFormattedValue returns it, the bars
        /// draw it, and ParsePrice splits it.
        /// </summary>
        private string _label;
        /// <summary>
        /// Text se deseja apresentar no Cell
        /// </summary>
        public string Label {
            get {
                return _label;
            }
            set {
                _label = value;
            }
        }

        /// <summary>
        /// The owning grid, looked up lazily in SetValue and Paint because it is still null at
        /// construction.
        /// </summary>
        private AdvancedDataGridView _adgv;

        //Value sort mode
        public AdvancedDataGridViewTextBoxColumnSortRule sortRule;
        /// <summary>
        /// Used only when sortRule is Numeric: Previous compares the new value with the old one,
        /// and Signed compares it with zero.
        /// </summary>
        public ColouringModes colorMode;
        /// <summary>
        /// Switches Paint to the three-part price drawing and makes SetValue call ParsePrice.
        /// </summary>
        public bool FormatPrice = false;

        //Paint Mode
        private AdvancedDataGridViewTextBoxColumnViewModeBarType _barType;
        /// <summary>
        /// Tipo de relativo caso esteja no modo barra
        /// </summary>
        public AdvancedDataGridViewTextBoxColumnViewModeBarType BarType {
            get {
                return _barType;
            }
            set {
                _barType = value;
            }
        }
        private double _barTypeRelativeValue;
        /// <summary>
        /// Valor relativo quando tipo for referente ao valor absoluto
        /// </summary>
        public double BarTypeRelativeValue {
            get {
                return _barTypeRelativeValue;
            }
            set {
                _barTypeRelativeValue = value;
            }
        }

        private int _barTypeRelativeColumn;
        /// <summary>
        /// Index da coluna quando o relativo for referente a coluna
        /// </summary>
        public int BarTypeRelativeColumn {
            get {
                return _barTypeRelativeColumn;
            }
            set {
                _barTypeRelativeColumn = value;
            }
        }

        private AdvancedDataGridViewTextBoxColumnViewModes _viewMode;

        /// <summary>
        /// Called with the row index to get the maximum in AbsoluteValue mode. If it is unset,
        /// Paint returns without drawing anything, not even the background.
        /// </summary>
        public GetAbsoluteValueHandler getAbsoluteValueHandler;
        private object _relativeValue;

        public AdvancedDataGridViewTextBoxColumnViewModes viewMode {
            get {
                return _viewMode;
            }
            set {
                // Setting Graphic always starts a new empty queue, even when the mode already was
                // Graphic. Any other mode clears and drops the queue.
                _viewMode = value;
                if (_viewMode == AdvancedDataGridViewTextBoxColumnViewModes.Graphic)
                    ChartData = new Queue<double>();
                else {
                    if (ChartData != null) {
                        ChartData.Clear();
                        ChartData = null;
                    }
                }
            }
        }

        public SolidBrush SignificantValueBrush = new SolidBrush(Color.FromArgb(0, 0, 192));
        public Font SignificantValueFont = new Font("Arial", 10F, FontStyle.Regular);
        private Font BarFont = new Font("Arial", 7F, FontStyle.Regular);
        public Queue<double> ChartData;
        public int GraphicCapacity = 50;

        /// <summary>
        /// Filled by ParsePrice: the leading normal-weight part, the emphasized part and the
        /// trailing normal-weight part.
        /// </summary>
        private string[] splittedPrice = new string[3];

        public DetailCell() : base() {
            // DataGridView is still null during construction, so this gives null; SetValue or
            // Paint fills it in later when needed.
            _adgv = DataGridView as AdvancedDataGridView;
            // sf and typo are static, so each new cell rebuilds them and all cells share the last
            // settings.
            sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            sf.Trimming = StringTrimming.EllipsisCharacter;
            sf.FormatFlags = StringFormatFlags.NoWrap;
            // The typographic format measures the price pieces without the default extra padding,
            // so the pieces sit tightly side by side.
            typo = (StringFormat)StringFormat.GenericTypographic.Clone();
        }

        /// <summary>
        /// ChartData must exist, which means viewMode is Graphic. Trimming happens before the add,
        /// so the queue settles at capacity + 1 items: with capacity 3 and 3 items nothing is
        /// removed, and the count becomes 4. A capacity of zero or less drops the value.
        /// </summary>
        public void Enqueue(double value, int capacity) {
            if (capacity > 0) {
                while (ChartData.Count > capacity)
                    ChartData.Dequeue();
                ChartData.Enqueue(value);
            }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) {

            if (!FormatPrice) {

                // A view mode with value zero, or Graphic, paints as a normal text cell that shows
                // the label.
                if (viewMode == 0 || viewMode == AdvancedDataGridViewTextBoxColumnViewModes.Graphic) {
                    base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                    return;
                }

                double max = 0;
                if (_barType == AdvancedDataGridViewTextBoxColumnViewModeBarType.AbsoluteValue) {
                    if (getAbsoluteValueHandler != null)
                        max = getAbsoluteValueHandler(RowIndex);
                    else
                        return;
                } else if (_barType == AdvancedDataGridViewTextBoxColumnViewModeBarType.RelativeColumn) {
                    // The value is read from the column held in BarTypeRelativeColumn at this row.
                    // Any type other than float, double, int or long leaves max at 0.
                    if (_adgv == null)
                        _adgv = DataGridView as AdvancedDataGridView;
                    // Reads the cell in BarTypeRelativeColumn on this same row, so that column
                    // must exist in the grid.
                    _relativeValue = _adgv[_barTypeRelativeColumn, rowIndex].Value;
                    if (_relativeValue != null) {
                        if (_relativeValue is float)
                            max = (float)_relativeValue;
                        else if (_relativeValue is double)
                            max = (double)_relativeValue;
                        if (_relativeValue is int)
                            max = (int)_relativeValue;
                        if (_relativeValue is long)
                            max = (long)_relativeValue;
                    }
                } else
                    max = _barTypeRelativeValue;

                // A null value, a value that does not parse as a float, or a maximum of zero all
                // leave an empty cell with no label and no bar.
                if (Value == null) {
                    base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);
                    return;
                }

                float fValue;
                // The value goes through ToString and float.TryParse with the current culture, so
                // both numbers and numeric strings are accepted.
                if (!float.TryParse(Value.ToString(), out fValue)) {
                    base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);
                    return;
                }
                double val = fValue;

                if (max == 0) {
                    base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);
                    return;
                }

                // The usable width is the cell width minus 6. With a cell 106 wide, value 25 and
                // maximum 100, width = 25 * 100 / 100 = 25 px. A result of 0 becomes 1, so a value
                // of zero still shows a 1 px green sliver.
                int width = (int)(val * (cellBounds.Width - 6) / max);
                if (width == 0)
                    width = 1;

                // The background is painted first, so the bars drawn below stay on top.
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);

                if (width > 0) {
                    if (width <= cellBounds.Width) {
                        Rectangle r = cellBounds;
                        // The bar starts 3 px from the left. Y moves up 1 and Inflate(0,-4) trims
                        // 4 px top and bottom, so a 22 px high cell at y=0 gives a bar at y=3, 14
                        // high.
                        r.X += 3;
                        r.Y -= 1;
                        r.Inflate(0, -4);
                        r.Width = width;
                        System.Drawing.Drawing2D.LinearGradientBrush lgb = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.Green, Color.FromArgb(128, 255, 128), System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                        graphics.FillRectangle(lgb, r);
                        graphics.DrawRectangle(System.Drawing.Pens.Green, r);
                        // In Data_bar mode the label is drawn in white inside the bar when it
                        // fits, otherwise in green across the whole cell.
                        if (viewMode == AdvancedDataGridViewTextBoxColumnViewModes.Data_bar) {
                            r.Y += 1;
                            string text = _label;
                            SizeF size = graphics.MeasureString(text, BarFont);
                            if (size.Width <= r.Width) {
                                graphics.DrawString(text, BarFont, Brushes.White, r, sf);
                                return;
                            } else {
                                graphics.DrawString(text, BarFont, Brushes.Green, cellBounds, sf);
                                return;
                            }
                        }
                    } else {
                        Rectangle r = cellBounds;
                        r.X += 3;
                        r.Y -= 1;
                        r.Inflate(0, -4);
                        // When the bar would overflow, the green part gets the share cell width /
                        // width of the usable width and red fills the rest. Cell 106, max 100,
                        // value 200: width 200, percent 0.53, green 53 px, red starting 2 px after
                        // it and 44 px wide.
                        double percent = (double)cellBounds.Width / (double)width;
                        r.Width = (int)((cellBounds.Width - 6) * percent);
                        if (r.Width == 0)
                            r.Width = 1;
                        System.Drawing.Drawing2D.LinearGradientBrush lgb = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.Green, Color.FromArgb(128, 255, 128), System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                        graphics.FillRectangle(lgb, r);
                        graphics.DrawRectangle(System.Drawing.Pens.Green, r);
                        // done records whether the label fit inside the green part. If it did not,
                        // the label is drawn in white across the whole cell after the red bar.
                        bool done = false;
                        string text = null;
                        if (viewMode == AdvancedDataGridViewTextBoxColumnViewModes.Data_bar) {
                            r.Y += 1;
                            text = _label;
                            SizeF size = graphics.MeasureString(text, BarFont);
                            if (size.Width <= r.Width) {
                                graphics.DrawString(text, BarFont, Brushes.White, r, sf);
                                done = true;
                            }
                            // Y is restored so the red bar lines up with the green one.
                            r.Y -= 1;
                        }

                        r.X += r.Width + 2;
                        r.Width = cellBounds.Width - 6 - r.Width - 3;
                        if (r.Width == 0)
                            r.Width = 1;
                        lgb = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.FromArgb(255, 128, 128), Color.Red, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                        graphics.FillRectangle(lgb, r);
                        graphics.DrawRectangle(System.Drawing.Pens.Red, r);

                        if (viewMode == AdvancedDataGridViewTextBoxColumnViewModes.Data_bar && !done) {
                            graphics.DrawString(text, BarFont, Brushes.White, cellBounds, sf);
                        }
                    }
                } else {
                    // Clamping keeps the -width and Math.Abs(width) arithmetic below within int
                    // range, because negating int.MinValue overflows.
                    if (width < -10000000)//Pesquisando por exemplo meta -2 e obtendo int.MinValue
                        width = -10000000;
                    // A negative bar that fits is right-aligned 5 px in from the right edge and
                    // grows leftwards. Cell X 0, width 106, bar width -20: r.X = -5 + 106 - 20 =
                    // 81, width 21, ending at 102.
                    if (Math.Abs(width) < cellBounds.Width) {
                        Rectangle r = cellBounds;
                        r.X -= 5;
                        r.X += r.Width + width;
                        r.Y -= 1;
                        r.Inflate(0, -4);
                        r.Width = -width + 1;
                        if (r.Width == 0)
                            r.Width = 1;
                        System.Drawing.Drawing2D.LinearGradientBrush lgb = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.LightSteelBlue, Color.Blue, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                        graphics.FillRectangle(lgb, r);
                        graphics.DrawRectangle(System.Drawing.Pens.Blue, r);
                        if (viewMode == AdvancedDataGridViewTextBoxColumnViewModes.Data_bar) {
                            string text = _label;
                            SizeF size = graphics.MeasureString(text, BarFont);
                            if (size.Width <= r.Width) {
                                graphics.DrawString(text, BarFont, Brushes.White, r, sf);
                                return;
                            } else
                                graphics.DrawString(text, BarFont, Brushes.Blue, cellBounds, sf);
                            return;
                        }
                    } else {
                        // When the bar would overflow, red fills the left part and blue the rest.
                        // Cell width 100, bar width -200: percent 0.5, red 50 px from X+3, blue
                        // from X+55 and (int)(50) - 8 = 42 px wide.
                        Rectangle r = cellBounds;
                        r.X += 3;
                        r.Y -= 1;
                        r.Inflate(0, -4);
                        double percent = (double)cellBounds.Width / (double)width * -1;
                        r.Width = (int)(cellBounds.Width - cellBounds.Width * percent);
                        if (r.Width == 0)
                            r.Width = 1;
                        System.Drawing.Drawing2D.LinearGradientBrush lgb = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.Red, Color.FromArgb(255, 128, 128), System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                        graphics.FillRectangle(lgb, r);
                        graphics.DrawRectangle(System.Drawing.Pens.Red, r);
                        r.X += r.Width + 2;
                        r.Width = (int)(cellBounds.Width * percent) - 8;
                        if (r.Width == 0)
                            r.Width = 1;
                        lgb = new System.Drawing.Drawing2D.LinearGradientBrush(r, Color.LightSteelBlue, Color.Blue, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                        graphics.FillRectangle(lgb, r);
                        graphics.DrawRectangle(System.Drawing.Pens.Blue, r);
                        if (viewMode == AdvancedDataGridViewTextBoxColumnViewModes.Data_bar) {
                            string text = _label;
                            // Here the label is always drawn in white inside the blue part,
                            // without a fit check.
                            graphics.DrawString(text, BarFont, Brushes.White, r, sf);
                        }
                    }
                }
            } else {
                //Always must clear the background
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);

                //Paint the foreGround
                if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0) {
                    // The clip keeps the three pieces inside the cell and is put back to
                    // clipBounds after drawing.
                    graphics.SetClip(cellBounds);

                    SolidBrush sbsigBrush = SignificantValueBrush;
                    SolidBrush sbForeBrush = new SolidBrush(cellStyle.ForeColor);


                    //Draw parts of price
                    Rectangle r = cellBounds;
                    r.X += 2;

                    //First Light
                    graphics.DrawString(splittedPrice[0],
                        cellStyle.Font, sbForeBrush, r, sf);
                    // Each piece starts after the typographic width of the one before it plus a 2
                    // px gap.
                    r.X += (int)graphics.MeasureString(splittedPrice[0], cellStyle.Font, cellBounds.Width, typo).Width + 2;

                    //Bold
                    graphics.DrawString(splittedPrice[1],
                        SignificantValueFont, sbsigBrush, r, sf);
                    r.X += (int)graphics.MeasureString(splittedPrice[1], SignificantValueFont, cellBounds.Width, typo).Width + 2;

                    //Last light
                    graphics.DrawString(splittedPrice[2],
                        cellStyle.Font, sbForeBrush, r, sf);

                    graphics.SetClip(clipBounds);
                }
            }
        }

        /// <summary>
        /// Para cada Cell, defini-se Label
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context) {
            // Style and converters are ignored, so the grid always shows Label rather than a
            // conversion of Value.
            return _label;
        }

        //Value sort mode & color mode
        protected override bool SetValue(int rowIndex, object value) {
            // Colouring casts both values to float, so under the Numeric rule values must be boxed
            // floats; any other type throws on the cast.
            if (sortRule == AdvancedDataGridViewTextBoxColumnSortRule.Numeric) {

                if (_adgv == null)
                    _adgv = DataGridView as AdvancedDataGridView;

                if (value != null) {

                    if (colorMode == ColouringModes.Previous) {

                        // The old Value is compared before base.SetValue stores the new one; the
                        // order matters. The first value, when Value is still null, leaves the
                        // colour unchanged.
                        if (Value != null) {

                            // A rise uses the grid's up colour, a fall its down colour, and an
                            // equal value clears the back colour.
                            if ((float)Value < (float)value) {
                                Style.BackColor = _adgv.ValueUpBackColor;
                            } else if ((float)Value > (float)value) {
                                Style.BackColor = _adgv.ValueDownBackColor;
                            } else {
                                Style.BackColor = Color.Empty;
                            }
                        }
                    } else if (colorMode == ColouringModes.Signed) {

                        if ((float)value < 0) {
                            Style.BackColor = _adgv.ValueDownBackColor;
                        } else if ((float)value > 0) {
                            Style.BackColor = _adgv.ValueUpBackColor;
                        } else {
                            Style.BackColor = Color.Empty;
                        }
                    }
                }
            }

            // ParsePrice reads _label, not the new value, so Label has to be set before the value
            // for the pieces to match it.
            if (FormatPrice)
                ParsePrice();

            return base.SetValue(rowIndex, value);
        }

        private static StringFormat sf;
        private static StringFormat typo;

        /// <summary>
        /// A label whose first character is neither a digit nor '-' goes whole into the first
        /// piece. Labels of 3 characters or fewer also stay whole.
        /// </summary>
        public void ParsePrice() {

            if (_label == null)
                return;
            string cup = _label;
            if (cup != null && cup.Length > 0 && (!Char.IsNumber(cup[0]) && cup[0] != '-')) {
                splittedPrice[0] = cup;
                splittedPrice[1] = "";
                splittedPrice[2] = "";
            } else {
                // decimalq counts characters after the first ',' or else the first '.'. With
                // neither, IndexOf gives -1, so decimalq equals the length.
                int decimalq = cup.Contains(",") ? cup.Length - cup.IndexOf(',') - 1 : cup.Length - cup.IndexOf('.') - 1;
                if (cup.Length > 3) {
                    // Even counts put the last two characters in the middle piece: "1.2345" gives
                    // "1.23", "45", "". Odd counts put the two before the last there: "1.23456"
                    // gives "1.23", "45", "6".
                    if (decimalq % 2 == 0) {
                        splittedPrice[0] = cup.Substring(0, cup.Length - 2);
                        splittedPrice[1] = cup.Substring(cup.Length - 2);
                        splittedPrice[2] = "";
                    } else {
                        splittedPrice[0] = cup.Substring(0, cup.Length - 3);
                        splittedPrice[1] = cup.Substring(cup.Length - 3, 2);
                        splittedPrice[2] = cup.Substring(cup.Length - 1, 1);
                    }
                } else {
                    splittedPrice[0] = cup;
                    splittedPrice[1] = "";
                    splittedPrice[2] = "";
                }
            }
        }
    }
}
