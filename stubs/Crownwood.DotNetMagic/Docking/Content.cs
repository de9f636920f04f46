// Stand-in for the commercial Crownwood DotNetMagic library: a control that the docking manager places.
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
    /// <summary>
    /// A control with a title that a DockingManager docks, tabs, floats and hides. UniqueName
    /// identifies it in a saved layout.
    /// </summary>
    public class Content
    {
        public enum Property
        {
            Title,
            FullTitle,
            UniqueName,
            CloseOnHide,
            DisplaySize,
            DisplayLocation,
            FloatingSize
        }

        public delegate void PropChangeHandler(Content obj, Property prop);

        public event PropChangeHandler PropertyChanged;

        private readonly DockingManager _manager;
        private readonly Control _control;
        private string _title;
        private string _fullTitle;
        private string _uniqueName;
        private bool _closeOnHide;
        private Size _displaySize;
        private Point _displayLocation;
        private Size _floatingSize;

        public Content(DockingManager manager, Control control, string title)
        {
            _manager = manager;
            _control = control;
            _title = title;
            _fullTitle = title;
            _displaySize = control != null ? control.Size : new Size(150, 150);
            _floatingSize = _displaySize;
            LastState = State.DockLeft;
        }

        public DockingManager DockingManager { get { return _manager; } }
        public Control Control { get { return _control; } }

        /// <summary>The window that shows this content, or null while it is hidden.</summary>
        public WindowContent ParentWindowContent { get; internal set; }

        /// <summary>Whether the content is shown in a window.</summary>
        internal bool Visible { get { return ParentWindowContent != null; } }

        /// <summary>Where ShowContent puts the content back: the state it was last shown in.</summary>
        internal State LastState;

        public string Title
        {
            get { return _title; }
            set { if (_title == value) return; _title = value; Changed(Property.Title); }
        }

        public string FullTitle
        {
            get { return _fullTitle; }
            set { if (_fullTitle == value) return; _fullTitle = value; Changed(Property.FullTitle); }
        }

        public string UniqueName
        {
            get { return _uniqueName ?? _title; }
            set { if (_uniqueName == value) return; _uniqueName = value; Changed(Property.UniqueName); }
        }

        public bool CloseOnHide
        {
            get { return _closeOnHide; }
            set { if (_closeOnHide == value) return; _closeOnHide = value; Changed(Property.CloseOnHide); }
        }

        public Size DisplaySize
        {
            get { return _displaySize; }
            set { if (_displaySize == value) return; _displaySize = value; Changed(Property.DisplaySize); }
        }

        public Point DisplayLocation
        {
            get { return _displayLocation; }
            set { if (_displayLocation == value) return; _displayLocation = value; Changed(Property.DisplayLocation); }
        }

        public Size FloatingSize
        {
            get { return _floatingSize; }
            set { if (_floatingSize == value) return; _floatingSize = value; Changed(Property.FloatingSize); }
        }

        /// <summary>Raised only when a value changes (a handler that sets the same value again ends there).</summary>
        private void Changed(Property prop)
        {
            if (ParentWindowContent != null) ParentWindowContent.RefreshTitles();
            if (PropertyChanged != null) PropertyChanged(this, prop);
        }
    }
}
