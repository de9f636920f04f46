/*
 * Order entry panel that also shows an average price field and, each time the quantity changes,
 * asks the quote controller for level 2 data on the current symbol.
 */
using PTLCompilerServices;
using PTLCompilerServices.ProjectDescriptors;
using PTLRuntime;
using PTLRuntime.Shared;
using System;
using System.Windows.Forms;
using com.bravoro.zendetro.cash.indicators;
using com.bravoro.zendetro.chart;
using com.bravoro.zendetro.commons;
using com.bravoro.zendetro.commons.external;
using com.bravoro.zendetro.gui;
using com.bravoro.zendetro.gui.element;
using com.bravoro.zendetro.util;
namespace com.bravoro.zendetro.controls.panels
{
    public class Level2OrderEntryPanel : StandartOrderEntryPanel
    {
        public Level2OrderEntryPanel(MultiDataCache app, SessionSettings sessionSettings) : base(app, sessionSettings)
        {
            avgPriceLabel.Visible = true;
            avgPriceLabel.Text = Resources.getResource("inf.AvgPrice") + ":";
            // Subscribed here and removed again in Dispose, before the base class disposes its
            // controls.
            quantityNumeric.ValueChanged += QuantityNumeric_ValueChanged;
        }
        protected override void Dispose(bool disposing)
        {
            if (quantityNumeric != null)
            {
                quantityNumeric.ValueChanged -= QuantityNumeric_ValueChanged;
            }
            base.Dispose(disposing);
        }
        void QuantityNumeric_ValueChanged(object sender, EventArgs e)
        {
            // With no symbol, data cache or quote controller there is nothing to request, so the
            // quantity change is ignored.
            if (Symbol != null && baseDataCache != null && baseDataCache.QuoteController != null)
            {
                baseDataCache.QuoteController.GetLevel2Cash(Symbol);
            }
        }
        /// <summary>
        /// Plain text pass-through to the control; no formatting or parsing of the price is done
        /// here.
        /// </summary>
        public string AvgPrice
        {
            get
            {
                return avgPriceControl.Text;
            }
            set
            {
                avgPriceControl.Text = value;
            }
        }
    }
}
