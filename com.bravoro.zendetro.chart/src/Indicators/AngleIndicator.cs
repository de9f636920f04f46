/*
 * A trend line that is always drawn as a ray and adds an editable Angle property, shown with two
 * decimal places, to the inherited property list.
 */
using System.Collections;
using System.Windows.Forms;


using com.bravoro.zendetro;

using com.bravoro.zendetro.chart;

using com.bravoro.zendetro.util;

namespace Indicators
{
	internal partial class AngleIndicator:TrendLine
	{
		private double angle;
        
        public AngleIndicator(ChartPanel p) :base(p,4)
		{
			this.angle=0;
			this.isRay=true;
			rayStyle=0;
		}

		public override ArrayList Properties
		{
			get{
                ArrayList pr=base.Properties;
                DynProperty pro=   new DynProperty("Angle",angle,DynProperty.DOUBLE,"General");
                pro.DecimalPlaces=2;
                pr.Add(pro);
                return pr;
                
			}
		}

		public override void callBack(ArrayList prop)
		{
            // The angle is read first; base.callBack then gets the same list.
            this.angle=(double)DynProperty.getPropValue(prop,"Angle");
            base.callBack(prop);
		}
		
		
	}
}
