// Stand-in for the commercial Crownwood DotNetMagic library: the wizard control and its pages.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
    /// <summary>A step of a wizard: a page with a caption and a subtitle shown in the header.</summary>
    public class WizardPage : TabPage
    {
        private string _captionTitle = "";
        private string _subTitle = "";

        public string CaptionTitle
        {
            get { return _captionTitle; }
            set { _captionTitle = value; RefreshHeader(); }
        }

        public string SubTitle
        {
            get { return _subTitle; }
            set { _subTitle = value; RefreshHeader(); }
        }

        /// <summary>A full page hides the header while it is shown.</summary>
        public bool FullPage { get; set; }

        private void RefreshHeader()
        {
            WizardControl wizard = Parent == null ? null : Parent.Parent as WizardControl;
            if (wizard != null) wizard.HeaderPanel.Invalidate();
        }
    }

    public class WizardPageCollection : CollectionBase
    {
        private readonly WizardControl _owner;

        internal WizardPageCollection(WizardControl owner) { _owner = owner; }

        public WizardPage this[int index] { get { return (WizardPage)List[index]; } }

        public void AddRange(WizardPage[] pages)
        {
            foreach (WizardPage page in pages) List.Add(page);
        }

        protected override void OnInsertComplete(int index, object value) { _owner.PagesChanged(); }
        protected override void OnRemoveComplete(int index, object value) { _owner.PageRemoved((WizardPage)value); }
        protected override void OnClear()
        {
            foreach (WizardPage page in InnerList) _owner.PageRemoved(page);
        }
    }

    /// <summary>
    /// Wizard: a header with the page's caption, the current page, and a trailer with Back, Next,
    /// Finish and Cancel buttons that step through the pages.
    /// </summary>
    public class WizardControl : Control
    {
        public delegate void WizardPageHandler(WizardPage wp, WizardControl wc);

        private readonly WizardPageCollection _pages;
        private readonly Panel _pageArea = new Panel();
        private readonly Panel _header = new Panel();
        private readonly Panel _trailer = new Panel();
        private readonly Button _back = new Button();
        private readonly Button _next = new Button();
        private readonly Button _finish = new Button();
        private readonly Button _cancel = new Button();
        private int _selectedIndex = -1;

        public event WizardPageHandler WizardPageEnter;
        public event CancelEventHandler NextClick;
        public event EventHandler FinishClick;
        public event EventHandler CancelClick;

        public WizardControl()
        {
            _pages = new WizardPageCollection(this);
            _pageArea.Dock = DockStyle.Fill;
            _header.Dock = DockStyle.Top;
            _header.Height = 66;
            _header.BackColor = SystemColors.Window;
            _header.Paint += OnHeaderPaint;
            _trailer.Dock = DockStyle.Bottom;
            _trailer.Height = 48;
            _back.Text = "< Back";
            _next.Text = "Next >";
            _finish.Text = "Finish";
            _cancel.Text = "Cancel";
            foreach (Button b in new Button[] { _back, _next, _finish, _cancel })
            {
                b.Size = new Size(75, 23);
                b.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
                _trailer.Controls.Add(b);
            }
            _trailer.Resize += delegate { PlaceButtons(); };
            _back.Click += delegate { Step(-1, null); };
            _next.Click += delegate { Step(1, NextClick); };
            _finish.Click += delegate { if (FinishClick != null) FinishClick(this, EventArgs.Empty); };
            _cancel.Click += delegate { if (CancelClick != null) CancelClick(this, EventArgs.Empty); };
            Controls.Add(_pageArea);
            Controls.Add(_header);
            Controls.Add(_trailer);
            PlaceButtons();
            UpdateButtons();
        }

        public WizardPageCollection WizardPages { get { return _pages; } }
        public Panel HeaderPanel { get { return _header; } }
        public Panel TrailerPanel { get { return _trailer; } }
        public Button FinishButton { get { return _finish; } }
        /// <summary>
        /// In this stub Style is only stored and nothing here reads it, so the header, trailer and
        /// buttons look the same for every VisualStyle, whereas the library's wizard draws itself
        /// in the chosen style.
        /// </summary>
        public VisualStyle Style { get; set; }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value < 0 || value >= _pages.Count || value == _selectedIndex) return;
                _selectedIndex = value;
                WizardPage page = _pages[value];
                foreach (WizardPage p in _pages) p.Visible = p == page;
                _header.Visible = !page.FullPage;
                _header.Invalidate();
                UpdateButtons();
                if (WizardPageEnter != null) WizardPageEnter(page, this);
            }
        }

        internal void PagesChanged()
        {
            foreach (WizardPage page in _pages)
            {
                if (page.Parent != _pageArea)
                {
                    page.Visible = false;
                    page.Dock = DockStyle.Fill;
                    _pageArea.Controls.Add(page);
                }
            }
            if (_selectedIndex < 0) SelectedIndex = 0;
            UpdateButtons();
        }

        internal void PageRemoved(WizardPage page)
        {
            _pageArea.Controls.Remove(page);
            if (_selectedIndex >= _pages.Count)
            {
                _selectedIndex = -1;
                SelectedIndex = _pages.Count - 1;
            }
            UpdateButtons();
        }

        private void Step(int delta, CancelEventHandler handler)
        {
            if (handler != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                handler(this, e);
                if (e.Cancel) return;
            }
            SelectedIndex = _selectedIndex + delta;
        }

        private void UpdateButtons()
        {
            _back.Enabled = _selectedIndex > 0;
            _next.Enabled = _selectedIndex >= 0 && _selectedIndex < _pages.Count - 1;
        }

        private void PlaceButtons()
        {
            int x = _trailer.ClientSize.Width - 8;
            int y = (_trailer.ClientSize.Height - 23) / 2;
            foreach (Button b in new Button[] { _cancel, _finish, _next, _back })
            {
                x -= b.Width;
                b.Location = new Point(x, y);
                x -= 6;
            }
        }

        private void OnHeaderPaint(object sender, PaintEventArgs e)
        {
            if (_selectedIndex < 0) return;
            WizardPage page = _pages[_selectedIndex];
            using (Font bold = new Font(Font, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, page.CaptionTitle, bold, new Point(12, 10), SystemColors.ControlText);
                TextRenderer.DrawText(e.Graphics, page.SubTitle, Font, new Rectangle(24, 30, _header.Width - 36, _header.Height - 32), SystemColors.ControlText, TextFormatFlags.WordBreak);
            }
        }
    }
}
