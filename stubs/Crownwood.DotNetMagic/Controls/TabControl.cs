// Stand-in for the commercial Crownwood DotNetMagic library: the owner-drawn tab control and its pages.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
    public enum VisualAppearance
    {
        MultiDocument,
        MultiForm,
        MultiBox
    }

    public enum HideTabsModes
    {
        ShowAlways,
        HideAlways,
        HideUsingLogic,
        HideWithoutMouse
    }

    public delegate void SelectTabHandler(TabControl sender, TabPage oldPage, TabPage newPage);

    /// <summary>A page of a TabControl: a panel with a title drawn on the tab strip.</summary>
    public class TabPage : Panel
    {
        private string _title = "Page";
        private int _imageIndex = -1;
        private string _toolTip = "";
        private bool _selected;
        private Control _control;
        internal Rectangle TabRect { get; set; }

        public TabPage() { }

        public TabPage(string title) { _title = title; }

        internal bool WantsSelection() { return _selected; }

        internal TabControl Owner
        {
            get { return Parent as TabControl; }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                if (Owner != null) Owner.Invalidate();
            }
        }

        public int ImageIndex
        {
            get { return _imageIndex; }
            set { _imageIndex = value; if (Owner != null) Owner.Invalidate(); }
        }

        public string ToolTip
        {
            get { return _toolTip; }
            set { _toolTip = value; }
        }

        public Color InactiveBackColor { get; set; }
        public Color InactiveTextBackColor { get; set; }
        public Color InactiveTextColor { get; set; }
        public Color SelectBackColor { get; set; }
        public Color SelectTextBackColor { get; set; }
        public Color SelectTextColor { get; set; }

        /// <summary>Where the title text was last drawn, in the tab control's coordinates.</summary>
        public Rectangle TitleRec { get; set; }

        public bool Selected
        {
            get { return Owner != null ? Owner.SelectedTab == this : _selected; }
            set
            {
                _selected = value;
                if (value && Owner != null) Owner.SelectedTab = this;
            }
        }

        /// <summary>
        /// A control laid over the page's tab (an in-place editor, for instance). It is placed on
        /// the tab control itself, so TitleRec coordinates position it; null takes it away.
        /// </summary>
        public Control Control
        {
            get { return _control; }
            set
            {
                if (_control != null && _control.Parent != null)
                    _control.Parent.Controls.Remove(_control);
                _control = value;
                if (_control != null)
                {
                    Control host = Owner != null ? (Control)Owner : this;
                    host.Controls.Add(_control);
                    _control.BringToFront();
                }
            }
        }
    }

    public class TabPageCollection : CollectionBase
    {
        private readonly TabControl _owner;

        internal TabPageCollection(TabControl owner) { _owner = owner; }

        public TabPage this[int index]
        {
            get { return (TabPage)List[index]; }
        }

        public TabPage Add(TabPage page)
        {
            List.Add(page);
            return page;
        }

        public void AddRange(TabPage[] pages)
        {
            foreach (TabPage page in pages) Add(page);
        }

        public void Remove(TabPage page) { List.Remove(page); }
        internal bool Contains(TabPage page) { return List.Contains(page); }
        public int IndexOf(TabPage page) { return List.IndexOf(page); }

        protected override void OnInsertComplete(int index, object value) { _owner.PageAdded((TabPage)value); }
        protected override void OnRemoveComplete(int index, object value) { _owner.PageRemoved((TabPage)value, index); }
        protected override void OnClear() { _clearing = new ArrayList(InnerList); }
        protected override void OnClearComplete()
        {
            foreach (TabPage page in _clearing) _owner.PageRemoved(page, 0);
            _clearing = null;
        }
        private ArrayList _clearing;
    }

    /// <summary>
    /// Tab control that draws its own tab strip (at the top or the bottom) and shows the selected
    /// page in the remaining area. Subclasses may change how a tab is sized and how its text is drawn.
    /// </summary>
    public class TabControl : Control
    {
        private readonly TabPageCollection _pages;
        private TabPage _selected;
        private bool _positionTop = true;
        private VisualStyle _style = VisualStyle.IDE;
        private readonly ToolTip _tips = new ToolTip();
        private string _tipText;

        public event SelectTabHandler SelectionChanged;

        public TabControl()
        {
            _pages = new TabPageCollection(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            TextTips = false;
            OfficeDockSides = false;
            ShowArrows = true;
            ShowClose = true;
            ShowDropSelect = true;
        }

        public TabPageCollection TabPages { get { return _pages; } }

        /// <summary>
        /// In this stub Appearance is only stored and every tab is drawn the same way, unlike
        /// DotNetMagic, where the chosen appearance changes how the tabs and strip look.
        /// </summary>
        public VisualAppearance Appearance { get; set; }
        /// <summary>
        /// HideTabsMode is only stored here, so the tab strip is always painted, even under
        /// HideAlways, unlike DotNetMagic, which hides the tabs as the mode says.
        /// </summary>
        public HideTabsModes HideTabsMode { get; set; }
        public bool OfficeDockSides { get; set; }
        /// <summary>
        /// ShowArrows, ShowClose and ShowDropSelect are only stored in this stub, which draws no
        /// scroll arrows, close button or drop-down page list, unlike DotNetMagic, which shows
        /// these buttons on the tab strip when they are true.
        /// </summary>
        public bool ShowArrows { get; set; }
        public bool ShowClose { get; set; }
        public bool ShowDropSelect { get; set; }
        public bool TextTips { get; set; }
        public bool MultilineFullWidth { get; set; }
        public ImageList ImageList { get; set; }
        public Color ButtonActiveColor { get; set; }
        public Color ButtonInactiveColor { get; set; }
        public Color TextColor { get; set; }

        public VisualStyle Style
        {
            get { return _style; }
            set { _style = value; Invalidate(); }
        }

        public bool PositionTop
        {
            get { return _positionTop; }
            set { _positionTop = value; PerformLayout(); Invalidate(); }
        }

        private int StripHeight
        {
            get { return Math.Min(Font.Height + 8, Height); }
        }

        /// <summary>The strip the tabs are drawn on.</summary>
        public Rectangle TabsAreaRect
        {
            get
            {
                Rectangle rc = ClientRectangle;
                return new Rectangle(rc.X, _positionTop ? rc.Y : rc.Bottom - StripHeight, rc.Width, StripHeight);
            }
        }

        /// <summary>The area the selected page fills.</summary>
        public Rectangle PageAreaRect
        {
            get
            {
                Rectangle rc = ClientRectangle;
                int h = Math.Max(0, rc.Height - StripHeight);
                return new Rectangle(rc.X, _positionTop ? rc.Y + StripHeight : rc.Y, rc.Width, h);
            }
        }

        public TabPage SelectedTab
        {
            get { return _selected; }
            set
            {
                if (value != null && !_pages.Contains(value)) return;
                SelectPage(value);
            }
        }

        public int SelectedIndex
        {
            get { return _selected == null ? -1 : _pages.IndexOf(_selected); }
            set
            {
                if (value >= 0 && value < _pages.Count)
                    SelectPage(_pages[value]);
            }
        }

        private void SelectPage(TabPage page)
        {
            if (page == _selected) return;
            TabPage old = _selected;
            _selected = page;
            foreach (TabPage p in _pages) p.Visible = p == page;
            Invalidate();
            if (SelectionChanged != null) SelectionChanged(this, old, page);
        }

        internal void PageAdded(TabPage page)
        {
            page.Visible = false;
            page.Bounds = PageAreaRect;
            Controls.Add(page);
            if (_selected == null || page.WantsSelection())
                SelectPage(page);
            Invalidate();
        }

        internal void PageRemoved(TabPage page, int index)
        {
            Controls.Remove(page);
            if (page == _selected)
                SelectPage(_pages.Count == 0 ? null : _pages[Math.Min(index, _pages.Count - 1)]);
            Invalidate();
        }

        public TabPage TabPageFromPoint(Point pt)
        {
            foreach (TabPage page in _pages)
                if (page.TabRect.Contains(pt)) return page;
            return null;
        }

        /// <summary>Width a page's tab takes on the strip.</summary>
        protected virtual int GetTabPageSpace(Graphics g, TabPage page)
        {
            int width = (int)Math.Ceiling(g.MeasureString(page.Title ?? "", Font).Width) + 12;
            if (ImageList != null && page.ImageIndex >= 0 && page.ImageIndex < ImageList.Images.Count)
                width += ImageList.ImageSize.Width + 2;
            return width;
        }

        /// <summary>Draws a tab's title between xDraw and xMax and records that area as the page's TitleRec.</summary>
        protected virtual void DrawTabText(Rectangle rectTab, TabPage page, Graphics g, bool highlightText, int xMax, int xDraw)
        {
            Rectangle text = new Rectangle(xDraw, rectTab.Y, Math.Max(0, xMax - xDraw), rectTab.Height);
            page.TitleRec = text;
            Color color = highlightText ? page.SelectTextColor : page.InactiveTextColor;
            if (color.IsEmpty) color = TextColor.IsEmpty || highlightText ? ForeColor : TextColor;
            TextRenderer.DrawText(g, page.Title ?? "", Font, text, color,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            Rectangle area = PageAreaRect;
            foreach (TabPage page in _pages) page.Bounds = area;
            base.OnLayout(levent);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle strip = TabsAreaRect;
            using (Brush back = new SolidBrush(StyleColors.Back(_style)))
                g.FillRectangle(back, strip);
            int x = strip.X + 2;
            foreach (TabPage page in _pages)
            {
                int width = GetTabPageSpace(g, page);
                Rectangle tab = new Rectangle(x, _positionTop ? strip.Y + 2 : strip.Y, width, strip.Height - 2);
                page.TabRect = tab;
                bool selected = page == _selected;
                Color fill = selected ? page.SelectBackColor : page.InactiveBackColor;
                if (fill.IsEmpty) fill = selected ? SystemColors.Window : StyleColors.Back(_style);
                using (Brush b = new SolidBrush(fill)) g.FillRectangle(b, tab);
                g.DrawRectangle(selected ? SystemPens.ControlDark : SystemPens.ControlLight, tab.X, tab.Y, tab.Width - 1, tab.Height - 1);
                int xDraw = tab.X + 3;
                if (ImageList != null && page.ImageIndex >= 0 && page.ImageIndex < ImageList.Images.Count)
                {
                    ImageList.Draw(g, xDraw, tab.Y + (tab.Height - ImageList.ImageSize.Height) / 2, page.ImageIndex);
                    xDraw += ImageList.ImageSize.Width + 2;
                }
                DrawTabText(tab, page, g, selected, tab.Right - 3, xDraw);
                x += width + 1;
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                TabPage page = TabPageFromPoint(e.Location);
                if (page != null) SelectedTab = page;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (TextTips)
            {
                TabPage page = TabPageFromPoint(e.Location);
                string tip = page == null ? null : (string.IsNullOrEmpty(page.ToolTip) ? page.Title : page.ToolTip);
                if (tip != _tipText)
                {
                    _tipText = tip;
                    _tips.SetToolTip(this, tip);
                }
            }
            base.OnMouseMove(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _tips.Dispose();
            base.Dispose(disposing);
        }
    }
}
