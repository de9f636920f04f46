/*
 * Pairs a display name with a float value; ToString returns only the name, so list controls show
 * the name, and getValue returns the number.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.controls.panels
{
    public class LotItem
    {
        private string name = "";
        private float value = 0;
        public LotItem(string n, float v)
        {
            name = n;
            value = v;
        }
        public override string ToString()
        {
            return name;
        }
        public float getValue() 
        {
            return value;
        }
    }
}
