/*
 * A dialog for arranging the exported price-bar columns by dragging among six labels, each tagged
 * with its position. The constructor keeps the caller's settings and chart and builds two lookup
 * maps between field names and PriceBarField values. It then wires drag handlers on the labels and
 * gives the settings the default column list if they have none. Last, it pushes the settings into
 * the controls. Because settings is the caller's object, any default column list written here is
 * visible to the caller after the dialog closes.
 */
using System.Windows.Forms;
using System.Resources;
using System.Collections.Generic;

namespace com.bravoro.zendetro.chart.screen
{
	internal partial class ColumnOrderForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.TextBox edFieldSeparator;
		private System.Windows.Forms.Label lbFieldSeparator;
		private System.Windows.Forms.GroupBox FieldSeparator;
		private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btDefault;
        private System.Windows.Forms.Label lbSep;
        private System.Windows.Forms.Label lbWhite;
        private System.Windows.Forms.Label lbComma;
        private System.Windows.Forms.Label lbPointVirgule;
        private System.Windows.Forms.Label lbTab;
        private System.Windows.Forms.Label lbColumn;
        private System.Windows.Forms.Label lbVolume;
        private System.Windows.Forms.Label lbLow;
        private System.Windows.Forms.Label lbHigh;
        private System.Windows.Forms.Label lbClose;
        private System.Windows.Forms.Label lbOpen;
        private System.Windows.Forms.Label lbDate;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.NumericUpDown nudTime;
        private System.Windows.Forms.RadioButton rbAfter;
        private System.Windows.Forms.Label lbMs;
        private System.Windows.Forms.RadioButton rbFirst;
        private System.Windows.Forms.RadioButton rbBefor;
        private System.Windows.Forms.ComboBox cmbTime;
        private System.Windows.Forms.RadioButton rbOmm;
        private System.Windows.Forms.LinkLabel lbHide;
        private System.Windows.Forms.Label lbNa;
        /// <summary>
        /// The caller's settings object, not a copy; the constructor may replace its Columns list.
        /// </summary>
        ExportSettings settings;
        ChartPanel chart;
        /// <summary>
        /// The two maps hold the same six pairs in opposite directions, so a new PriceBarField must
        /// be added to both to stay consistent.
        /// </summary>
        Dictionary<string,PriceBarField> diName2bg;
        Dictionary<PriceBarField,string> diBg2Name;
        /// <summary>
        /// Labels in a fixed order; each one's Tag equals its index here, so lbColumn is 0 and
        /// lbOpen is 5.
        /// </summary>
        Label[] labs;
        bool isLoaded;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is released only on an explicit Dispose call, where disposing is true; it
			// is skipped when it was never created.
			if( disposing && components!=null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the controls only; the other constructor calls it first so the labels exist
		/// before events and Tags are set on them.
		/// </summary>
		public ColumnOrderForm() {
			InitializeComponent();
		}

		public ColumnOrderForm(ExportSettings settings,ChartPanel chart): this() {
            this.settings=settings;
            this.chart=chart;

            // Keys are the plain English field names, for example "Close" maps to
            // PriceBarField.Close.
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

            // Array position and Tag must agree: lbHigh is labs[3] and gets Tag 3, so reordering
            // this array means renumbering the Tags.
            labs=new Label[] {lbColumn,lbVolume,lbLow,lbHigh,lbClose,lbOpen};
            lbColumn.Tag=0;
            lbVolume.Tag=1;
            lbLow.Tag=2;
            lbHigh.Tag=3;
            lbClose.Tag=4;
            lbOpen.Tag=5;
            for(int i=0;i<labs.Length;i++){
                // Moving the mouse with the left button down starts a drag; entering a label accepts it.
                labs[i].MouseMove+=new MouseEventHandler(Lb_MouseMove);
                labs[i].DragEnter+=new DragEventHandler(Lb_DragEnter);
                labs[i].DragDrop+=new DragEventHandler(Lb_DragDrop);
            }
            // When the caller has no column order yet, the default one is used; it is set in the
            // constructor, before the dialog is shown.
            if(settings.Columns==null||settings.Columns.Count==0){
            settings.Columns=new ExportSettings().Columns;
            }

            // These calls come last, after settings, the two maps, the labels' Tags and the
            // column list are all in place.
            SetIncludeHeader(settings.IncludeHeader);
            ShowColumnOrder();
            setBefAfter();
        }
	}
}
