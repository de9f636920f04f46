/*
 * A dialog for export options such as the header flag, time offset, separator, date and time
 * format and column list, built from an ExportSettings and a chart panel. Its second constructor
 * first runs the designer setup. It then keeps both arguments and builds the same name-to-field
 * maps as ColumnOrderForm. Only after that does it apply the header flag, the before/after choice
 * and the list view, in that order.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;

namespace com.bravoro.zendetro.chart.screen
{
	internal partial class ExportForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.RadioButton rbBefor;
		private System.Windows.Forms.Label lbNa;
		private System.Windows.Forms.RadioButton rbLocalTime;
		private System.Windows.Forms.RadioButton rbAfter;
		private System.Windows.Forms.RadioButton rbServerTime;
		private System.Windows.Forms.ComboBox cmbTime;
		private System.Windows.Forms.Label lbTime;
		private System.Windows.Forms.ComboBox cmbDate;
		private System.Windows.Forms.ComboBox cmbFieldSep;
		private System.Windows.Forms.Label lbDate;
		private System.Windows.Forms.Label lbWhite;
		private System.Windows.Forms.CheckBox cbHeader;
		private System.Windows.Forms.GroupBox TimeDiff;
		private System.Windows.Forms.NumericUpDown nudTime;
		private System.Windows.Forms.LinkLabel lbHide;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lbColumn;
		private System.Windows.Forms.Label lbvalue;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Button btnUp;
		private System.Windows.Forms.TextBox edFieldSeparator;
		private System.Windows.Forms.Label lbFieldSeparator;
		private System.Windows.Forms.Label lbExample;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		ExportSettings settings;
		ChartPanel chart;
		/// <summary>
		/// Same six name and field pairs as in ColumnOrderForm, kept in both directions.
		/// </summary>
		Dictionary<string,PriceBarField> diName2bg;
		Dictionary<PriceBarField,string> diBg2Name;
		bool isLoaded;
		int last=-1;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Releases designer components only when disposing explicitly and they exist.
			if( disposing && components!=null){
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the controls so the other constructor can read and set them.
		/// </summary>
		public ExportForm() {
			InitializeComponent();
		}

		/// <summary>
		/// Unlike ColumnOrderForm, no default is filled in here, so settings.Columns may still be
		/// null or empty when the setup calls run.
		/// </summary>
		public ExportForm(ExportSettings settings,ChartPanel chart): this() {
            this.settings=settings;
            this.chart=chart;

            diName2bg=new Dictionary<string,PriceBarField>();
            diName2bg["Date"]=PriceBarField.Date;
            diName2bg["Open"]=PriceBarField.Open;
            diName2bg["Close"]=PriceBarField.Close;
            diName2bg["Low"]=PriceBarField.Low;
            diName2bg["High"]=PriceBarField.High;
            diName2bg["Volume"]=PriceBarField.Volume;

            diBg2Name=new Dictionary<PriceBarField,string>();
            diBg2Name[PriceBarField.Date]="Date";
            diBg2Name[PriceBarField.Open]="Open";
            diBg2Name[PriceBarField.Close]="Close";
            diBg2Name[PriceBarField.Low]="Low";
            diBg2Name[PriceBarField.High]="High";
            diBg2Name[PriceBarField.Volume]="Volume";
            // The maps are filled before these calls, so any of them may use the maps.
            this.SetIncludeHeader(settings.IncludeHeader);
            setBefAfter();
            initListView();
        }
       
	}
}
