/*
 * Turns one alert condition into a nine-column table row and keeps the row current by subscribing
 * to quotes for the symbol of the condition's parent. The constructor registers with the parent's
 * quote controller. Each incoming quote asks the single item listener to redraw the row. Dispose
 * unregisters the same symbol. Cells come straight from the condition, plus two derived columns:
 * the difference between its two indicator values and the percentage gap between them.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using com.bravoro.zendetro.cash.alerts;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.cache
{
	public class AlertConditionItem : ITableItem, IQuoteListener, System.IDisposable
	{
		public AlertCondition AlertCondition
        {
            get
            {
                return this.alertCondition;
            }
        }
		private AlertCondition alertCondition;
		private String itemId = "";
		private String symbol;
		private static int itemCounter;
		private IItemListener itemListener;

		public AlertConditionItem(AlertCondition alertCond)
		{
			// The static counter is shared by every instance, so ids follow creation order; the
			// first item's id field holds "#1".
			this.itemId = "#" + (AlertConditionItem.itemCounter = AlertConditionItem.itemCounter + 1);
			this.alertCondition = alertCond;
			// The subscription and the stored symbol happen only when the parent, its data cache
			// and its quote controller all exist; a null symbol later tells Dispose there is
			// nothing to remove.
			if (alertCond.Parent != null && alertCond.Parent.DataCache != null && alertCond.Parent.DataCache.QuoteController != null)
			{
				String text = alertCond.Parent.Symbol;
				int historyType = alertCond.Parent.DataCache.GetHistoryType(text);
				alertCond.Parent.DataCache.QuoteController.addListener(text, this, historyType);
				this.symbol = text;
			}
		}

		public void Dispose()
		{
			if (this.symbol != null && this.alertCondition.Parent != null && this.alertCondition.Parent.DataCache != null && this.alertCondition.Parent.DataCache.QuoteController != null)
			{
				String text = this.symbol;
				// The history type is looked up again rather than stored, so removal uses whatever
				// the cache reports for the symbol at dispose time.
				int historyType = this.alertCondition.Parent.DataCache.GetHistoryType(text);
				this.alertCondition.Parent.DataCache.QuoteController.removeListener(text, this, historyType);
			}
		}

		public int ColumnCount(Hashtable rt)
		{
			return 9;
		}

		public String ItemId
		{
            get
            {
                return "#" + this.itemId;
            }
        }

		/// <summary>
		/// Column 8 calls Check() on every read, so the result reflects the condition's current
		/// state; unknown columns yield an empty string.
		/// </summary>
		public System.Object getValue(int column, Hashtable rt)
		{
			switch (column)
			{
				case 0:
					return this.alertCondition.Enabled;
				case 1:
					return this.alertCondition.IndLineName1;
				case 2:
					return this.alertCondition.IndValue1;
				case 3:
					return this.alertCondition.Condition;
				case 4:
					return this.alertCondition.IndLineName2;
				case 5:
					return this.alertCondition.IndValue2;
				case 6:
					return this.alertCondition.IndValue1 - this.alertCondition.IndValue2;
				case 7:
				{
					double indValue1 = this.alertCondition.IndValue1;
					double indValue2 = this.alertCondition.IndValue2;
					// The gap is taken relative to the second value: 105 against 100 gives 5.0.
					// When the second value is zero or negative, a fixed 100.0 is returned instead
					// of dividing.
					if (indValue2 > 0.0)
					{
						return (indValue1 - indValue2) / indValue2 * 100.0;
					}
					return 100.0;
				}
				case 8:
					return this.alertCondition.Check();
				default:
					return "";
			}
		}

		public bool getEditable(int column, ref System.Object initValue, ref int dynPropType, ref String[] variants, ref bool enableEditVariants, ref int presicion, ref decimal increment, ref bool isButton, ref decimal min, ref decimal max, ref bool autoApply, Hashtable rt)
		{
			return false;
		}

		/// <summary>
		/// Only one listener is kept, so adding another replaces the previous one.
		/// </summary>
		public void addItemListener(IItemListener listener)
		{
			this.itemListener = listener;
		}

		public void removeItemListener(IItemListener listener)
		{
			this.itemListener = null;
		}

		public String getColumnLabel(int column, Hashtable rt, out System.Object o)
		{
			o = null;
			double num = 0.0;
			switch (column)
			{
				case 0:
					if (!this.alertCondition.Enabled)
					{
						return "NO";
					}
					return "YES";
				case 1:
					return this.alertCondition.IndLineName1;
				case 2:
					num = (double)this.getValue(2, null);
					return this.FormatValue(num);
				case 3:
					return this.alertCondition.Condition;
				case 4:
					return this.alertCondition.IndLineName2;
				case 5:
					num = (double)this.getValue(5, null);
					return this.FormatValue(num);
				case 6:
					num = (double)this.getValue(6, null);
					return this.FormatValue(num);
				case 7:
					// Column 7 is labelled from the percentage that getValue returns.
					num = (double)this.getValue(7, null);
					return this.FormatValue(num);
				case 8:
					if (!((bool)this.getValue(8, null)))
					{
						return "FALSE";
					}
					return "TRUE";
				default:
					return "";
			}
		}

		private String FormatValue(double value)
		{
			// Uses the data cache's price formatting for the stored symbol when a cache exists;
			// otherwise it writes four fixed decimals, so 1.5 becomes "1.5000".
			if (this.alertCondition.Parent != null && this.alertCondition.Parent.DataCache != null)
			{
				return this.alertCondition.Parent.DataCache.formatPrice(this.symbol, (float)value);
			}
			return value.ToString("f4");
		}

		public int compareTo(int column, System.Object obj)
		{
			return 0;
		}

		private delegate void QuoteMessageHandler(QuoteMessage message);

		public void newQuote(QuoteMessage message)
		{
			if (this.itemListener == null)
			{
				return;
			}
			// Quotes may arrive off the UI thread. If the listener is a control that needs
			// invoking, the call is queued with BeginInvoke and this method runs again on the
			// control's thread, where the check passes and updateItem is reached.
			Control control = this.itemListener as Control;
			if (control != null && control.InvokeRequired)
			{
				control.BeginInvoke(new AlertConditionItem.QuoteMessageHandler(this.newQuote), new object[]
				{
					message
				});
				return;
			}
			this.itemListener.updateItem(this);
		}

		private String[] headerValues = new String[] { "" };

		protected virtual String GetHeaderValue(int column)
		{
			return this.headerValues[column];
		}

		protected virtual String GetHeaderColumnLabel(int column)
		{
			return Resources.getResource(this.GetHeaderValue(column));
		}
		public bool IsHeader
		{
            get
            {
                return this.isHeader;
            }
            set
            {
                this.isHeader = value;
            }
        }
		private bool isHeader;

		public ColumnParams GetColumnParams(int i, Hashtable rt)
		{
			return null;
		}
	}
}
