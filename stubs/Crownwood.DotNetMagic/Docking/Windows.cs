// Stand-in for the commercial Crownwood DotNetMagic library: the docking windows, their caption,
// the zones docked at the container's sides and the floating form.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
    /// <summary>A docking window: a container with details (its caption) and a state.</summary>
    public class Window : ContainerControl
    {
        private readonly List<WindowDetail> _details = new List<WindowDetail>();
        internal readonly DockingManager Manager;
        internal State WindowState;

        internal Window(DockingManager manager, State state)
        {
            Manager = manager;
            WindowState = state;
        }

        public List<WindowDetail> WindowDetails { get { return _details; } }

        public State State { get { return WindowState; } }

        /// <summary>The zone the window is docked in; null while floating.</summary>
        public Zone ParentZone { get { return Parent as Zone; } }
    }

    /// <summary>A window that shows contents, one at a time.</summary>
    public class WindowContent : Window
    {
        private readonly List<Content> _contents = new List<Content>();
        private readonly Panel _body = new Panel();
        private readonly WindowDetailCaption _caption;
        private Content _current;

        internal WindowContent(DockingManager manager, State state) : base(manager, state)
        {
            _body.Dock = DockStyle.Fill;
            // A window is filled before its zone sizes it; a form shown in a zero-sized body keeps its
            // client area unmapped under Mono, so the window starts with a size of its own.
            Size = new Size(200, 200);
            _caption = new WindowDetailCaption(this);
            WindowDetails.Add(_caption);
            Controls.Add(_body);
            Controls.Add(_caption);
        }

        /// <summary>The contents of the window, in tab order.</summary>
        internal IList<Content> Contents { get { return _contents.AsReadOnly(); } }

        public Content CurrentContent
        {
            get { return _current; }
            set
            {
                if (value == null || !_contents.Contains(value)) return;
                _current = value;
                foreach (Content c in _contents)
                    if (c.Control != null) c.Control.Visible = c == value;
                CurrentChanged();
                RefreshTitles();
            }
        }

        internal void AddContent(Content c)
        {
            _contents.Add(c);
            c.ParentWindowContent = this;
            Control control = c.Control;
            if (control != null)
            {
                Form form = control as Form;
                if (form != null)
                {
                    LeaveMdi(form);
                    form.TopLevel = false;
                    form.FormBorderStyle = FormBorderStyle.None;
                }
                control.Dock = DockStyle.Fill;
                _body.Controls.Add(control);
            }
            ContentsChanged();
            CurrentContent = c;
        }

        /// <summary>
        /// A docked form leaves the MDI area it was shown in. Mono's MDI window manager stays hooked
        /// to the form's events after that and throws on its next move or resize, so its handlers go too.
        /// </summary>
        private static void LeaveMdi(Form form)
        {
            form.MdiParent = null;
            EventHandlerList events = (EventHandlerList)typeof(Component).GetProperty("Events",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form, null);
            for (Type t = form.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (System.Reflection.FieldInfo key in t.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (key.FieldType != typeof(object)) continue;
                    Delegate handlers = events[key.GetValue(null)];
                    if (handlers == null) continue;
                    foreach (Delegate d in handlers.GetInvocationList())
                        if (d.Target != null && d.Target.GetType().Name == "MdiWindowManager")
                            events.RemoveHandler(key.GetValue(null), d);
                }
        }

        internal void RemoveContent(Content c)
        {
            int index = _contents.IndexOf(c);
            if (index < 0) return;
            _contents.RemoveAt(index);
            c.ParentWindowContent = null;
            if (c.Control != null && c.Control.Parent == _body) _body.Controls.Remove(c.Control);
            ContentsChanged();
            if (_current == c)
            {
                _current = null;
                if (_contents.Count > 0) CurrentContent = _contents[Math.Min(index, _contents.Count - 1)];
            }
            RefreshTitles();
        }

        /// <summary>Called when contents come or go; a tabbed window rebuilds its tabs.</summary>
        internal virtual void ContentsChanged() { }

        internal virtual void CurrentChanged() { }

        internal virtual void RefreshTitles()
        {
            Text = _current == null ? "" : _current.Title;
            _caption.Invalidate();
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            Manager.OnWindowActivated(this);
        }
    }

    /// <summary>A content window that shows a tab for each of its contents when it has more than one.</summary>
    public class WindowContentTabbed : WindowContent
    {
        private Crownwood.DotNetMagic.Controls.TabControl _tabs;
        private bool _syncing;

        internal WindowContentTabbed(DockingManager manager, State state) : base(manager, state) { }

        internal override void ContentsChanged()
        {
            if (Contents.Count > 1 && _tabs == null)
            {
                _tabs = new Crownwood.DotNetMagic.Controls.TabControl();
                _tabs.PositionTop = false;
                _tabs.Dock = DockStyle.Bottom;
                _tabs.Height = 24;
                _tabs.Style = Manager.Style;
                _tabs.SelectionChanged += delegate(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
                {
                    if (!_syncing && newPage != null) CurrentContent = (Content)newPage.Tag;
                };
                Controls.Add(_tabs);
                Manager.OnTabControlCreated(_tabs);
            }
            if (_tabs == null) return;
            _syncing = true;
            _tabs.TabPages.Clear();
            foreach (Content c in Contents)
            {
                Crownwood.DotNetMagic.Controls.TabPage page = new Crownwood.DotNetMagic.Controls.TabPage(c.Title);
                page.Tag = c;
                _tabs.TabPages.Add(page);
            }
            _tabs.Visible = Contents.Count > 1;
            _syncing = false;
            CurrentChanged();
        }

        internal override void CurrentChanged()
        {
            if (_tabs == null) return;
            _syncing = true;
            foreach (Crownwood.DotNetMagic.Controls.TabPage page in _tabs.TabPages)
                if (page.Tag == CurrentContent) _tabs.SelectedTab = page;
            _syncing = false;
        }

        internal override void RefreshTitles()
        {
            base.RefreshTitles();
            if (_tabs == null) return;
            foreach (Crownwood.DotNetMagic.Controls.TabPage page in _tabs.TabPages)
                page.Title = ((Content)page.Tag).Title;
        }
    }

    /// <summary>A part drawn around a window's contents.</summary>
    public class WindowDetail : Control
    {
        internal readonly WindowContent ParentWindow;

        internal WindowDetail(WindowContent parent) { ParentWindow = parent; }

        /// <summary>The content the window shows now.</summary>
        public Content Content { get { return ParentWindow.CurrentContent; } }
    }

    /// <summary>
    /// The caption of a window: shows the current title and a close glyph; dragging it floats a
    /// docked window or moves a floating one; a right click asks for the context menu.
    /// </summary>
    public class WindowDetailCaption : WindowDetail
    {
        private Point _pressedAt;
        private bool _pressed;

        internal WindowDetailCaption(WindowContent parent) : base(parent)
        {
            Dock = DockStyle.Top;
            Height = 20;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        private Rectangle CloseRect { get { return new Rectangle(Width - 18, 2, 16, Height - 4); } }

        public void OnMouseDown1(MouseEventArgs e) { OnMouseDown(e); }

        public void OnMouseMove1(MouseEventArgs e) { OnMouseMove(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Brush back = new SolidBrush(Crownwood.DotNetMagic.Common.StyleColors.Back(ParentWindow.Manager.Style)))
                e.Graphics.FillRectangle(back, ClientRectangle);
            Rectangle text = new Rectangle(4, 0, Math.Max(0, Width - 26), Height);
            TextRenderer.DrawText(e.Graphics, ParentWindow.Text, Font, text, SystemColors.ControlText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            TextRenderer.DrawText(e.Graphics, "x", Font, CloseRect, SystemColors.ControlText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                _pressed = true;
                _pressedAt = e.Location;
            }
            else if (e.Button == MouseButtons.Right)
            {
                ParentWindow.Manager.ShowContextMenu(this, ParentWindow, PointToScreen(e.Location));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            bool click = _pressed && Math.Abs(e.X - _pressedAt.X) < 4 && Math.Abs(e.Y - _pressedAt.Y) < 4;
            _pressed = false;
            if (click && CloseRect.Contains(e.Location) && Content != null)
                ParentWindow.Manager.HideContent(Content);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_pressed || e.Button != MouseButtons.Left) return;
            int dx = e.X - _pressedAt.X, dy = e.Y - _pressedAt.Y;
            if (Math.Abs(dx) < 4 && Math.Abs(dy) < 4) return;
            Form floating = ParentWindow.ParentForm as FloatingForm;
            if (floating != null)
            {
                floating.Location = new Point(floating.Left + dx, floating.Top + dy);
            }
            else if (ParentWindow.Manager.AllowRedocking && Content != null)
            {
                _pressed = false;
                Content c = Content;
                Point screen = PointToScreen(e.Location);
                c.DisplayLocation = new Point(screen.X - _pressedAt.X, screen.Y - _pressedAt.Y);
                c.FloatingSize = ParentWindow.Size;
                // The window may go with its last content, so it moves after this mouse event.
                DockingManager manager = ParentWindow.Manager;
                BeginInvoke(new MethodInvoker(delegate { manager.AddContentWithState(c, State.Floating); }));
            }
        }
    }

    /// <summary>An area docked at one side of the container (or filling it) that holds windows side by side.</summary>
    public class Zone : Panel
    {
        internal readonly State ZoneState;
        internal readonly Splitter Splitter;
        internal Size ExpandedSize { get; set; }

        internal Zone(State state, bool allowResize)
        {
            ZoneState = state;
            switch (state)
            {
                case State.DockLeft: Dock = DockStyle.Left; break;
                case State.DockRight: Dock = DockStyle.Right; break;
                case State.DockTop: Dock = DockStyle.Top; break;
                case State.DockBottom: Dock = DockStyle.Bottom; break;
                default: Dock = DockStyle.Fill; break;
            }
            if (Dock != DockStyle.Fill)
            {
                Splitter = new Splitter();
                Splitter.Dock = Dock;
                Splitter.Enabled = allowResize;
            }
        }

        internal State State { get { return ZoneState; } }

        internal bool Vertical { get { return ZoneState == State.DockLeft || ZoneState == State.DockRight || ZoneState == State.Workspace; } }

        /// <summary>The zone's windows, in order (top to bottom, or left to right).</summary>
        internal List<WindowContent> Windows
        {
            get
            {
                List<WindowContent> list = new List<WindowContent>();
                foreach (Control c in Controls)
                    if (c is WindowContent) list.Add((WindowContent)c);
                list.Sort(delegate(WindowContent a, WindowContent b) { return a.TabIndex.CompareTo(b.TabIndex); });
                return list;
            }
        }

        internal void AddWindow(WindowContent window)
        {
            window.TabIndex = Controls.Count;
            Controls.Add(window);
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            List<WindowContent> windows = Windows;
            Rectangle area = ClientRectangle;
            for (int i = 0; i < windows.Count; i++)
            {
                if (Vertical)
                {
                    int h = area.Height / windows.Count;
                    windows[i].SetBounds(area.X, area.Y + i * h, area.Width, i == windows.Count - 1 ? area.Height - i * h : h);
                }
                else
                {
                    int w = area.Width / windows.Count;
                    windows[i].SetBounds(area.X + i * w, area.Y, i == windows.Count - 1 ? area.Width - i * w : w, area.Height);
                }
            }
            base.OnLayout(levent);
        }
    }

    /// <summary>A tool window holding the window of floating contents.</summary>
    public class FloatingForm : Form
    {
        internal readonly DockingManager Manager;
        internal readonly WindowContent Window;

        internal FloatingForm(DockingManager manager, WindowContent window)
        {
            Manager = manager;
            Window = window;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            window.Dock = DockStyle.Fill;
            Controls.Add(window);
        }

        /// <summary>Whether the form may be moved by its caption now.</summary>
        public bool AllowMoving { get; set; }

        public bool IsFirstWindowInFloatingWindow(Content c)
        {
            return c != null && c.ParentWindowContent == Window;
        }

        /// <summary>
        /// Mono sets the owner hint last, and with it the window type "normal", which matchbox makes a
        /// full-screen main window (under the terminal) when it reads it at the map; the styles set
        /// again make it the utility window over its owner it was made as.
        /// </summary>
        protected override void CreateHandle()
        {
            base.CreateHandle();
            UpdateStyles();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            Manager.OnFloatingFormActivated(this);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing the form hides its contents; the manager disposes the form once it is empty,
            // after this event.
            e.Cancel = true;
            base.OnFormClosing(e);
            BeginInvoke(new MethodInvoker(delegate
            {
                foreach (Content c in new List<Content>(Window.Contents)) Manager.HideContent(c);
            }));
        }
    }
}
