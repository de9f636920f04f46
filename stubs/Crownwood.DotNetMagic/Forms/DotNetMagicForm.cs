// Stand-in for the commercial Crownwood DotNetMagic library: the styled top-level form.
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Forms
{
    /// <summary>A plain Form that carries the visual style chosen for the application.</summary>
    public class DotNetMagicForm : Form
    {
        private VisualStyle _style = VisualStyle.Office2003;

        public VisualStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                Invalidate();
            }
        }
    }
}
