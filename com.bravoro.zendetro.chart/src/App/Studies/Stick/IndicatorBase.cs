using System;
using System.Collections;
using System.Drawing;
using com.bravoro.zendetro;
using com.bravoro.zendetro.util;
using com.bravoro.zendetro.chart;

namespace App.Studies.Stick
{
    /// <summary>
    /// Base of everything the chart panel lays out and paints as a series or layer item: the
    /// panel it belongs to, the data it draws, its window (grid) and its hit area.
    /// </summary>
    internal class IndicatorBase : ICaller
    {
        public ChartPanel chart;
        public Rectangle bounds;
        public int precision;
        protected IDoubleMatrix data;
        private int windowNumber;
        private bool ownScale;

        public virtual ArrayList Properties
        {
            get { return new ArrayList(); }
        }

        public virtual void callBack(ArrayList prop)
        {
        }

        public void SetData(IDoubleMatrix matrix)
        {
            data = matrix;
        }

        public IDoubleMatrix GetData()
        {
            return data;
        }

        public int WindowNumber() { return windowNumber; }
        public void WindowNumber(int value) { windowNumber = value; }
        public int GetGridIndex() { return windowNumber; }
        public bool OwnScale() { return ownScale; }
        public void OwnScale(bool value) { ownScale = value; }

        /// <summary>An indicator drawn in its own window with its own scale.</summary>
        public bool IsIndependent()
        {
            return windowNumber > 0 || ownScale;
        }

        /// <summary>The settings key of the item's saved default properties.</summary>
        public virtual string GetPropertiesKey(int kind)
        {
            return GetType().Name + "." + kind;
        }

        /// <summary>Opens the property dialog of the item; true when the user applied it.</summary>
        public virtual bool ShowProperties()
        {
            return chart != null && chart.PanelContext != null && chart.PanelContext.editProperties(Properties, this, GetType().Name, true);
        }
    }
}
