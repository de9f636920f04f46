// Stand-in for the commercial Crownwood DotNetMagic library: the status bar and its panels.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
    public enum PanelBorder { None, Solid, Dotted, Dashed, Raised, Sunken }

    /// <summary>A panel of the status bar: draws its border, image and text, and tells the bar how wide it wants to be.</summary>
    public class StatusPanel : Panel
    {
        private StatusBarPanelAutoSize _autoSizing = StatusBarPanelAutoSize.None;
        private StringAlignment _alignment = StringAlignment.Near;
        private PanelBorder _border = PanelBorder.Sunken;
        private int _requestedWidth = 100;
        private Image _image;

        public StatusPanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public StatusBarPanelAutoSize AutoSizing
        {
            get { return _autoSizing; }
            set { _autoSizing = value; Relayout(); }
        }

        public StringAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; Invalidate(); }
        }

        public PanelBorder PanelBorder
        {
            get { return _border; }
            set { _border = value; Invalidate(); }
        }

        public int RequestedWidth
        {
            get { return _requestedWidth; }
            set { _requestedWidth = value; Relayout(); }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; Relayout(); }
        }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Relayout(); }
        }

        internal bool Shown = true;

        protected override void SetVisibleCore(bool value)
        {
            Shown = value;
            base.SetVisibleCore(value);
            if (Parent != null) Parent.PerformLayout();
        }

        /// <summary>Width the panel needs for its image and text.</summary>
        internal int ContentWidth()
        {
            int width = 8 + (_image != null ? _image.Width + 2 : 0);
            if (!string.IsNullOrEmpty(Text)) width += TextRenderer.MeasureText(Text, Font).Width;
            return width;
        }

        private void Relayout()
        {
            Invalidate();
            if (Parent != null) Parent.PerformLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rc = ClientRectangle;
            switch (_border)
            {
                case PanelBorder.Sunken: ControlPaint.DrawBorder3D(e.Graphics, rc, Border3DStyle.SunkenOuter); break;
                case PanelBorder.Raised: ControlPaint.DrawBorder3D(e.Graphics, rc, Border3DStyle.RaisedInner); break;
                case PanelBorder.Solid: ControlPaint.DrawBorder(e.Graphics, rc, SystemColors.ControlDark, ButtonBorderStyle.Solid); break;
                case PanelBorder.Dotted: ControlPaint.DrawBorder(e.Graphics, rc, SystemColors.ControlDark, ButtonBorderStyle.Dotted); break;
                case PanelBorder.Dashed: ControlPaint.DrawBorder(e.Graphics, rc, SystemColors.ControlDark, ButtonBorderStyle.Dashed); break;
            }
            rc.Inflate(-3, -1);
            if (_image != null)
            {
                e.Graphics.DrawImage(_image, rc.X, rc.Y + (rc.Height - _image.Height) / 2, _image.Width, _image.Height);
                rc.X += _image.Width + 2;
                rc.Width -= _image.Width + 2;
            }
            using (StringFormat format = new StringFormat())
            using (Brush brush = new SolidBrush(ForeColor))
            {
                format.Alignment = _alignment;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap;
                e.Graphics.DrawString(Text, Font, brush, rc, format);
            }
            base.OnPaint(e);
        }
    }

    public class StatusPanelCollection : CollectionBase
    {
        private readonly StatusBarControl _owner;

        internal StatusPanelCollection(StatusBarControl owner) { _owner = owner; }

        public StatusPanel this[int index] { get { return (StatusPanel)List[index]; } }

        public void AddRange(StatusPanel[] panels)
        {
            foreach (StatusPanel panel in panels) List.Add(panel);
        }

        public void Insert(int index, StatusPanel panel) { List.Insert(index, panel); }
        public int IndexOf(StatusPanel panel) { return List.IndexOf(panel); }

        protected override void OnInsertComplete(int index, object value) { _owner.Controls.Add((StatusPanel)value); _owner.PerformLayout(); }
        protected override void OnRemoveComplete(int index, object value) { _owner.Controls.Remove((StatusPanel)value); _owner.PerformLayout(); }
        protected override void OnClear()
        {
            foreach (StatusPanel panel in InnerList) _owner.Controls.Remove(panel);
        }
    }

    /// <summary>Status bar: lays its visible panels out left to right (fixed, sized to contents, or sharing the rest) with an optional sizing grip.</summary>
    public class StatusBarControl : Control
    {
        private const int GripWidth = 16;
        private readonly StatusPanelCollection _panels;
        private bool _sizingGrip = true;
        private VisualStyle _style = VisualStyle.IDE;

        public StatusBarControl()
        {
            _panels = new StatusPanelCollection(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Dock = DockStyle.Bottom;
            Height = 22;
        }

        public StatusPanelCollection StatusPanels { get { return _panels; } }

        public bool SizingGrip
        {
            get { return _sizingGrip; }
            set { _sizingGrip = value; PerformLayout(); Invalidate(); }
        }

        /// <summary>
        /// In this stub Style only chooses the background fill in OnPaint, unlike DotNetMagic,
        /// where the visual style also changes how the bar and its panels are drawn.
        /// </summary>
        public VisualStyle Style
        {
            get { return _style; }
            set { _style = value; Invalidate(); }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int available = ClientSize.Width - (_sizingGrip ? GripWidth : 0) - 2;
            int fixedWidth = 0, springs = 0;
            foreach (StatusPanel panel in _panels)
            {
                if (!panel.Shown) continue;
                if (panel.AutoSizing == StatusBarPanelAutoSize.Spring) springs++;
                else fixedWidth += WidthOf(panel) + 2;
            }
            int spring = springs == 0 ? 0 : Math.Max(0, (available - fixedWidth) / springs - 2);
            int x = 2;
            foreach (StatusPanel panel in _panels)
            {
                if (!panel.Shown) continue;
                int width = panel.AutoSizing == StatusBarPanelAutoSize.Spring ? spring : WidthOf(panel);
                panel.SetBounds(x, 2, width, Math.Max(0, ClientSize.Height - 3));
                x += width + 2;
            }
            base.OnLayout(levent);
        }

        private static int WidthOf(StatusPanel panel)
        {
            return panel.AutoSizing == StatusBarPanelAutoSize.Contents ? Math.Max(panel.ContentWidth(), panel.RequestedWidth) : panel.RequestedWidth;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Brush back = new SolidBrush(StyleColors.Back(_style)))
                e.Graphics.FillRectangle(back, ClientRectangle);
            if (_sizingGrip)
                ControlPaint.DrawSizeGrip(e.Graphics, BackColor, ClientSize.Width - GripWidth, ClientSize.Height - GripWidth, GripWidth, GripWidth);
            base.OnPaint(e);
        }
    }
}
