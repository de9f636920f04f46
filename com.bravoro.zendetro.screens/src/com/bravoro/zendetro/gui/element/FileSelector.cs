/*
 * Link-style label holding a file or folder path. A folder icon and, when a path is set, a reset
 * icon are painted at its right edge. A click in the rightmost 14 px clears the value; any other
 * click opens a file or folder dialog chosen by SelectorType and writes the choice back through
 * Value. Value stores an empty path as the text "[None]" and raises ValueChanged on every set.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace com.bravoro.zendetro.gui.element {
    public class FileSelector : LinkLabel {
        
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            int w = this.ClientRectangle.Width;

            if (Enabled)
            {
                // While enabled, the icons are placed from the right edge: with a 200 px client
                // width the folder icon is drawn at X 168 and the reset icon at X 186, inside the
                // 33 px right padding.
                e.Graphics.DrawImage(fld, w - 32, 2);

                if (Value != null && Value != "")
                {
                    e.Graphics.DrawImage(reset, w - 14, 3);
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);

            int w = this.ClientRectangle.Width;
            // Mirrors the areas in OnMouseClick, so the hand cursor covers both the reset and
            // folder areas.
            if (e.X > w - 14)
            {
                Cursor = Cursors.Hand;
            }
            else if (e.X > w - 32)
            {
                Cursor = Cursors.Hand;
            }
            else
            {
                Cursor = Cursors.Default;
            }
            
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            Cursor = Cursors.Default;
        }
        
        FileFolderSelectorType selectorType;

        public FileFolderSelectorType SelectorType {
            get { return selectorType; }
            set { selectorType = value; }
        }

        /// <summary>
        /// Shared by all instances and loaded by the first constructor that finds them null; a
        /// failed load leaves them null.
        /// </summary>
        static Bitmap reset;
        static Bitmap fld;
        EventHandler onChange;
        
        public string Value {
            // The "[None]" placeholder reads back as an empty string.
            get { return (Text == "[None]")? "": Text; }
            set {
                if(String.IsNullOrEmpty(value)){
                    Text = "[None]";
                }else{
                    Text = value;
                }

                if (onChange != null) {
                    // Handlers receive null EventArgs and must not rely on them.
                    onChange(this,null);
                }
            }
        }

        public event EventHandler ValueChanged {
            add { onChange += value; }
            remove { onChange -= value; }
        }
        
        static FileSelector() {
            
        }
        /// <summary>
        /// Filter string for the file dialog; it is used only in File mode.
        /// </summary>
        public string filter = "";

        public FileSelector() {
            this.DoubleBuffered = true;
            this.BackColor = System.Drawing.Color.FromArgb(240,243,250);

            if (reset == null) {
                try {
                    reset = com.bravoro.zendetro.util.Resources.getBmp("resources.main.action_deleteBlend.gif");
                } catch { }
            }

            if (fld == null) {
                try {
                    fld = com.bravoro.zendetro.util.Resources.getBmp("resources.main.action_Get.png");
                } catch { }
            }
            
            AutoSize = true;
            TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // Keeps the text out of the 33 px strip where the icons are drawn.
            Padding = new Padding(0, 0, 0+3*11, 0);
            LinkColor = Color.FromArgb(0x3c,0x3c,0x3c);
            LinkBehavior = LinkBehavior.NeverUnderline;
        }

        void Click_Folder(object sender, EventArgs e) {
            if (selectorType == FileFolderSelectorType.File) {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = filter;
                // The current path seeds the dialog; cancelling leaves Value as it was.
                ofd.InitialDirectory = Value;

                if (ofd.ShowDialog() == DialogResult.OK) {
                    Value = ofd.FileName;
                }
            } else {
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                fbd.SelectedPath = Value;

                if (fbd.ShowDialog() == DialogResult.OK) {
                    Value = fbd.SelectedPath;
                }
            }
        }

        void Click_Reset(object sender, EventArgs e) {
            Value = "";
        }

        protected override void OnMouseClick(MouseEventArgs e) {
            base.OnMouseClick(e);

            int w = this.ClientRectangle.Width;
            // With a 200 px width, a click above X 186 clears the value; every other click, on the
            // folder icon or the text, opens the dialog.
            if (e.X > w - 14)
            {
                Click_Reset(null, null);
            }
            else if (e.X > w - 32)
            {
                Click_Folder(null, null);
            }
            else
            {
                Click_Folder(null, null);
            }
        }
    }
}
