// Stand-in for PinkieControls.ButtonXP (a third-party XP-style button): a plain Button with the
// members the update agent's forms set (DefaultScheme, Hint, Scheme, Schemes.Blue).
using System.Windows.Forms;

namespace PinkieControls
{
    public class ButtonXP : Button
    {
        public enum Schemes
        {
            Blue
        }

        private ToolTip hintTip = new ToolTip();
        private string hint = "";

        public bool DefaultScheme { get; set; }

        public Schemes Scheme { get; set; }

        /// <summary>The text shown as a tool tip over the button.</summary>
        public string Hint
        {
            get { return hint; }
            set
            {
                hint = value;
                hintTip.SetToolTip(this, value);
            }
        }
    }
}
