// Stand-in for the commercial Crownwood DotNetMagic library: the docking manager, which docks,
// tabs, floats and hides contents in a container and saves and loads that layout as XML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Docking
{
    /// <summary>Where a content is shown. Workspace fills the container's middle.</summary>
    public enum State
    {
        Floating,
        DockTop,
        DockBottom,
        DockLeft,
        DockRight,
        Workspace
    }

    public enum DragFeedbackStyle
    {
        Outline,
        Diamonds
    }

    /// <summary>The contents a DockingManager knows. Removing one takes it out of its window and disposes its control.</summary>
    public class ContentCollection : CollectionBase
    {
        private readonly DockingManager _manager;

        internal ContentCollection(DockingManager manager) { _manager = manager; }

        public Content this[int index] { get { return (Content)List[index]; } }

        public Content Add(Content c)
        {
            List.Add(c);
            return c;
        }

        public void Remove(Content c) { List.Remove(c); }
        public bool Contains(Content c) { return List.Contains(c); }

        internal Content Find(string uniqueName)
        {
            foreach (Content c in InnerList)
                if (c.UniqueName == uniqueName) return c;
            return null;
        }

        protected override void OnRemoveComplete(int index, object value) { _manager.Removed((Content)value); }

        protected override void OnClear() { _cleared = new ArrayList(InnerList); }

        protected override void OnClearComplete()
        {
            foreach (Content c in _cleared) _manager.Removed(c);
            _cleared = null;
        }

        private ArrayList _cleared;
    }

    public class DockingManager : IDisposable
    {
        public delegate void ContentHandler(Content c, EventArgs cea);
        public delegate void WindowHandler(DockingManager dm, Window wd);
        public delegate void FloatingFormHandler(DockingManager dm, FloatingForm ff);
        public delegate void TabControlCreatedHandler(Crownwood.DotNetMagic.Controls.TabControl tabControl);
        public delegate void ContextMenuHandler(object sender, ContentCollection contents, ContextMenuStrip contextMenu, CancelEventArgs cea);

        public event ContentHandler ContentHidden;
        public event WindowHandler WindowActivated;
        public event FloatingFormHandler FloatingFormActivated;
        public event TabControlCreatedHandler TabControlCreated;
        public event ContextMenuHandler ContextMenu;

        private readonly ContainerControl _container;
        private readonly ContentCollection _contents;
        private readonly List<FloatingForm> _floating = new List<FloatingForm>();
        private bool _allowResize = true;

        public DockingManager(ContainerControl container, VisualStyle vs)
        {
            _container = container;
            Style = vs;
            AllowRedocking = true;
            ShowUnmatchedOnLoad = true;
            _contents = new ContentCollection(this);
            // Floating forms made while the container is hidden appear with it.
            _container.VisibleChanged += delegate
            {
                if (_container.Visible)
                    foreach (FloatingForm form in _floating)
                        if (!form.Visible) form.Show();
            };
        }

        public ContentCollection Contents { get { return _contents; } }
        public VisualStyle Style { get; set; }
        public DragFeedbackStyle FeedbackStyle { get; set; }

        /// <summary>Whether a docked window may be dragged out by its caption to float.</summary>
        public bool AllowRedocking { get; set; }

        /// <summary>The zones dock inside this control of the container (after it in docking order).</summary>
        public Control OuterControl { get; set; }

        /// <summary>Whether LoadConfigFromStream shows the contents that the layout does not name.</summary>
        public bool ShowUnmatchedOnLoad { get; set; }

        /// <summary>Whether the zones can be resized with their splitters.</summary>
        public bool AllowResize
        {
            get { return _allowResize; }
            set
            {
                _allowResize = value;
                foreach (Zone z in Zones())
                    if (z.Splitter != null) z.Splitter.Enabled = value;
            }
        }

        /// <summary>Puts the content into a new window in the given state (a new zone at that side, or a floating form).</summary>
        public WindowContent AddContentWithState(Content c, State state)
        {
            if (!_contents.Contains(c)) _contents.Add(c);
            Detach(c);
            WindowContent window = new WindowContentTabbed(this, state);
            if (state == State.Floating)
                Float(window, new Rectangle(c.DisplayLocation, c.FloatingSize.IsEmpty ? c.DisplaySize : c.FloatingSize));
            else
                NewZone(state, c.DisplaySize).AddWindow(window);
            window.AddContent(c);
            c.LastState = state;
            return window;
        }

        public void ShowContent(Content c)
        {
            if (c.Visible)
            {
                c.ParentWindowContent.CurrentContent = c;
                return;
            }
            AddContentWithState(c, c.LastState);
        }

        public void HideContent(Content c)
        {
            if (!c.Visible) return;
            Detach(c);
            if (ContentHidden != null) ContentHidden(c, EventArgs.Empty);
            if (c.CloseOnHide && _contents.Contains(c)) _contents.Remove(c);
            else if (c.Control != null)
            {
                _hidden.CreateControl();
                _hidden.Visible = false;
                _hidden.Controls.Add(c.Control);
            }
        }

        /// <summary>Shows the contents again where HideAllContents took them from (its kept layout), the rest in their last state.</summary>
        public void ShowAllContents()
        {
            if (_hiddenLayout != null) LoadConfigFromStream(new MemoryStream(_hiddenLayout.ToArray()));
            _hiddenLayout = null;
            foreach (Content c in new ArrayList(_contents)) if (!c.Visible) ShowContent(c);
        }

        public void HideAllContents()
        {
            XmlTextWriter layout = new XmlTextWriter(new MemoryStream(), null);
            SaveConfigToXml(layout);
            layout.Flush();
            _hiddenLayout = (MemoryStream)layout.BaseStream;
            foreach (Content c in new ArrayList(_contents)) HideContent(c);
        }

        private MemoryStream _hiddenLayout;

        /// <summary>
        /// Keeps the controls of hidden contents: a parent that has a window handle and is never shown, so that a
        /// hidden control still has a handle up its chain to Invoke on (its own may be gone) until it is shown again.
        /// It is not Visible once it has its handle: Mono paints a control whose parents are all Visible, shown or not,
        /// and a grid kept at this panel's size flipped its two scroll bars and repainted itself without end.
        /// </summary>
        private readonly Panel _hidden = new Panel();

        /// <summary>Collapses a docked content's zone to its captions, or opens it again.</summary>
        public void ToggleContentAutoHide(Content c)
        {
            Zone zone = c.ParentWindowContent == null ? null : c.ParentWindowContent.ParentZone;
            if (zone == null || zone.Dock == DockStyle.Fill) return;
            bool sideways = zone.Dock == DockStyle.Left || zone.Dock == DockStyle.Right;
            if (zone.ExpandedSize.IsEmpty)
            {
                zone.ExpandedSize = zone.Size;
                if (sideways) zone.Width = 24; else zone.Height = 22 * zone.Windows.Count;
            }
            else
            {
                if (sideways) zone.Width = zone.ExpandedSize.Width; else zone.Height = zone.ExpandedSize.Height;
                zone.ExpandedSize = Size.Empty;
            }
        }

        /// <summary>Writes the layout: every content, the zones from the outside in with their windows, and the floating forms (while hidden, the layout HideAllContents kept).</summary>
        public void SaveConfigToXml(XmlTextWriter xmlOut)
        {
            if (_hiddenLayout != null)
            {
                xmlOut.WriteNode(new XmlTextReader(new MemoryStream(_hiddenLayout.ToArray())), true);
                return;
            }
            xmlOut.WriteStartElement("DockingConfig");
            xmlOut.WriteAttributeString("FormatVersion", "1");
            xmlOut.WriteStartElement("Contents");
            foreach (Content c in _contents)
            {
                if (c.Visible && c.ParentWindowContent.ParentForm is FloatingForm)
                {
                    c.DisplayLocation = c.ParentWindowContent.ParentForm.Location;
                    c.FloatingSize = c.ParentWindowContent.ParentForm.Size;
                }
                xmlOut.WriteStartElement("Content");
                xmlOut.WriteAttributeString("UniqueName", c.UniqueName);
                xmlOut.WriteAttributeString("State", c.LastState.ToString());
                xmlOut.WriteAttributeString("DisplaySize", Text(c.DisplaySize));
                xmlOut.WriteAttributeString("DisplayLocation", Text(c.DisplayLocation));
                xmlOut.WriteAttributeString("FloatingSize", Text(c.FloatingSize));
                xmlOut.WriteEndElement();
            }
            xmlOut.WriteEndElement();
            List<Zone> zones = Zones();
            zones.Reverse();
            foreach (Zone zone in zones)
            {
                xmlOut.WriteStartElement("Zone");
                xmlOut.WriteAttributeString("State", zone.State.ToString());
                xmlOut.WriteAttributeString("Size", Text(zone.ExpandedSize.IsEmpty ? zone.Size : zone.ExpandedSize));
                foreach (WindowContent window in zone.Windows) WriteWindow(xmlOut, window);
                xmlOut.WriteEndElement();
            }
            foreach (FloatingForm form in _floating)
            {
                xmlOut.WriteStartElement("FloatingForm");
                xmlOut.WriteAttributeString("Location", Text(form.Location));
                xmlOut.WriteAttributeString("Size", Text(form.Size));
                WriteWindow(xmlOut, form.Window);
                xmlOut.WriteEndElement();
            }
            xmlOut.WriteEndElement();
        }

        /// <summary>Rebuilds the layout that SaveConfigToXml wrote, for the contents whose UniqueName it names.</summary>
        public void LoadConfigFromStream(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(stream);
            foreach (Content c in new ArrayList(_contents)) Detach(c);
            List<Content> named = new List<Content>();
            List<XmlElement> zones = new List<XmlElement>();
            List<XmlElement> forms = new List<XmlElement>();
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                XmlElement e = node as XmlElement;
                if (e == null) continue;
                if (e.LocalName == "Contents")
                {
                    foreach (XmlNode n in e.ChildNodes)
                    {
                        XmlElement ce = n as XmlElement;
                        Content c = ce == null ? null : _contents.Find(ce.GetAttribute("UniqueName"));
                        if (c == null) continue;
                        named.Add(c);
                        c.LastState = (State)Enum.Parse(typeof(State), ce.GetAttribute("State"));
                        c.DisplaySize = ParseSize(ce.GetAttribute("DisplaySize"));
                        c.DisplayLocation = ParsePoint(ce.GetAttribute("DisplayLocation"));
                        c.FloatingSize = ParseSize(ce.GetAttribute("FloatingSize"));
                    }
                }
                else if (e.LocalName == "Zone") zones.Add(e);
                else if (e.LocalName == "FloatingForm") forms.Add(e);
            }
            // Zones were written from the outside in; each new zone goes outside the earlier ones.
            zones.Reverse();
            foreach (XmlElement e in zones)
            {
                State state = (State)Enum.Parse(typeof(State), e.GetAttribute("State"));
                List<WindowContent> windows = new List<WindowContent>();
                foreach (XmlNode n in e.ChildNodes)
                {
                    WindowContent window = n is XmlElement ? ReadWindow((XmlElement)n, state) : null;
                    if (window != null) windows.Add(window);
                }
                if (windows.Count == 0) continue;
                Zone zone = NewZone(state, ParseSize(e.GetAttribute("Size")));
                foreach (WindowContent window in windows) zone.AddWindow(window);
            }
            foreach (XmlElement e in forms)
            {
                WindowContent window = ReadWindow(e, State.Floating);
                if (window != null)
                    Float(window, new Rectangle(ParsePoint(e.GetAttribute("Location")), ParseSize(e.GetAttribute("Size"))));
            }
            if (ShowUnmatchedOnLoad)
                foreach (Content c in new ArrayList(_contents))
                    if (!named.Contains(c)) ShowContent(c);
        }

        public void Dispose()
        {
            foreach (Content c in new ArrayList(_contents)) Detach(c);
        }

        internal void OnWindowActivated(Window window)
        {
            if (WindowActivated != null) WindowActivated(this, window);
        }

        internal void OnFloatingFormActivated(FloatingForm form)
        {
            if (FloatingFormActivated != null) FloatingFormActivated(this, form);
        }

        internal void OnTabControlCreated(Crownwood.DotNetMagic.Controls.TabControl tabs)
        {
            if (TabControlCreated != null) TabControlCreated(tabs);
        }

        /// <summary>Offers the caption's menu (Hide) to the ContextMenu handlers, then shows it unless cancelled.</summary>
        internal void ShowContextMenu(WindowDetail sender, WindowContent window, Point screen)
        {
            ContentCollection contents = new ContentCollection(this);
            foreach (Content c in window.Contents) contents.Add(c);
            ContextMenuStrip menu = new ContextMenuStrip();
            Content current = window.CurrentContent;
            menu.Items.Add("Hide", null, delegate { if (current != null) HideContent(current); });
            CancelEventArgs cea = new CancelEventArgs();
            if (ContextMenu != null) ContextMenu(sender, contents, menu, cea);
            if (!cea.Cancel) menu.Show(screen);
        }

        /// <summary>A content left the Contents: it leaves its window and its control is disposed.</summary>
        internal void Removed(Content c)
        {
            Detach(c);
            if (c.Control != null) c.Control.Dispose();
        }

        /// <summary>Takes a content out of its window; an emptied window, zone or floating form goes too.</summary>
        private void Detach(Content c)
        {
            WindowContent window = c.ParentWindowContent;
            if (window == null) return;
            FloatingForm form = window.Parent as FloatingForm;
            if (form != null)
            {
                c.DisplayLocation = form.Location;
                c.FloatingSize = form.Size;
            }
            window.RemoveContent(c);
            if (window.Contents.Count > 0) return;
            Zone zone = window.ParentZone;
            if (window.Parent != null) window.Parent.Controls.Remove(window);
            window.Dispose();
            if (zone != null && zone.Windows.Count == 0)
            {
                _container.Controls.Remove(zone);
                if (zone.Splitter != null)
                {
                    _container.Controls.Remove(zone.Splitter);
                    zone.Splitter.Dispose();
                }
                zone.Dispose();
            }
            if (form != null)
            {
                _floating.Remove(form);
                form.Dispose();
            }
        }

        private void Float(WindowContent window, Rectangle bounds)
        {
            FloatingForm form = new FloatingForm(this, window);
            form.Bounds = bounds;
            Form owner = _container as Form ?? _container.ParentForm;
            if (owner != null) form.Owner = owner;
            // Made before it is shown, the window is mapped with its owner and styles already set.
            IntPtr handle = form.Handle;
            _floating.Add(form);
            if (_container.Visible) form.Show();
        }

        /// <summary>A new zone docked just inside OuterControl (or outside all else), with its splitter inside it.</summary>
        private Zone NewZone(State state, Size size)
        {
            Zone zone = new Zone(state, _allowResize);
            if (state == State.DockLeft || state == State.DockRight) zone.Width = Math.Max(size.Width, 30);
            else if (state != State.Workspace) zone.Height = Math.Max(size.Height, 30);
            _container.Controls.Add(zone);
            if (state == State.Workspace)
            {
                zone.BringToFront();
                return zone;
            }
            if (OuterControl != null && OuterControl.Parent == _container)
                _container.Controls.SetChildIndex(zone, _container.Controls.GetChildIndex(OuterControl));
            _container.Controls.Add(zone.Splitter);
            _container.Controls.SetChildIndex(zone.Splitter, _container.Controls.GetChildIndex(zone));
            return zone;
        }

        /// <summary>This manager's zones, in docking order from the inside out.</summary>
        private List<Zone> Zones()
        {
            List<Zone> zones = new List<Zone>();
            foreach (Control c in _container.Controls)
                if (c is Zone && ((Zone)c).Windows.Exists(delegate(WindowContent w) { return w.Manager == this; })) zones.Add((Zone)c);
            return zones;
        }

        private void WriteWindow(XmlTextWriter xmlOut, WindowContent window)
        {
            xmlOut.WriteStartElement("Window");
            xmlOut.WriteAttributeString("Selected", window.CurrentContent == null ? "" : window.CurrentContent.UniqueName);
            foreach (Content c in window.Contents)
            {
                xmlOut.WriteStartElement("Content");
                xmlOut.WriteAttributeString("UniqueName", c.UniqueName);
                xmlOut.WriteEndElement();
            }
            xmlOut.WriteEndElement();
        }

        /// <summary>A window with the named contents that exist here, or null when none does.</summary>
        private WindowContent ReadWindow(XmlElement e, State state)
        {
            WindowContent window = null;
            foreach (XmlNode n in e.GetElementsByTagName("Content"))
            {
                Content c = _contents.Find(((XmlElement)n).GetAttribute("UniqueName"));
                if (c == null || c.Visible) continue;
                if (window == null) window = new WindowContentTabbed(this, state);
                window.AddContent(c);
                c.LastState = state;
            }
            if (window != null)
            {
                Content selected = _contents.Find(e.GetAttribute("Selected"));
                if (selected != null) window.CurrentContent = selected;
            }
            return window;
        }

        private static string Text(Size s) { return s.Width.ToString(CultureInfo.InvariantCulture) + "," + s.Height.ToString(CultureInfo.InvariantCulture); }
        private static string Text(Point p) { return p.X.ToString(CultureInfo.InvariantCulture) + "," + p.Y.ToString(CultureInfo.InvariantCulture); }

        private static int[] Numbers(string text)
        {
            string[] parts = (text ?? "").Split(',');
            int a, b;
            if (parts.Length != 2 || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out a)
                || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out b))
                return new int[] { 0, 0 };
            return new int[] { a, b };
        }

        private static Size ParseSize(string text) { int[] n = Numbers(text); return new Size(n[0], n[1]); }
        private static Point ParsePoint(string text) { int[] n = Numbers(text); return new Point(n[0], n[1]); }
    }
}
