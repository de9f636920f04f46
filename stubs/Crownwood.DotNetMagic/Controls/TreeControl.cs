// Stand-in for the commercial Crownwood DotNetMagic library: the tree control, its nodes and events,
// built on the Windows Forms TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    public enum SelectMode { Single, Multiple, Row, Manual }
    public enum DrawStyle { Plus, Triangle, Gradient }
    public enum TreeBorderStyle { None, FixedSingle, Fixed3D }
    public enum TreeControlStyles { StandardPlain, StandardThemed, Explorer, Group }
    public enum ViewControllers { None, VScrollBar, HScrollBar, Both }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(Node node) { Node = node; }
        public Node Node { get; private set; }
    }

    public class CancelNodeEventArgs : NodeEventArgs
    {
        public CancelNodeEventArgs(Node node) : base(node) { }
        public bool Cancel { get; set; }
    }

    public class LabelEditEventArgs : CancelNodeEventArgs
    {
        public LabelEditEventArgs(Node node, string label) : base(node) { Label = label; }
        public string Label { get; set; }
    }

    /// <summary>A node starts to be dragged; Object is what is dragged (the node itself by default).</summary>
    public class StartDragEventArgs : CancelNodeEventArgs
    {
        public StartDragEventArgs(Node node) : base(node) { Object = node; }
        public object Object { get; set; }
    }

    public delegate void NodeEventHandler(TreeControl sender, NodeEventArgs e);
    public delegate void CancelNodeEventHandler(TreeControl sender, CancelNodeEventArgs e);
    public delegate void LabelEditEventHandler(TreeControl sender, LabelEditEventArgs e);
    public delegate void StartDragEventHandler(TreeControl sender, StartDragEventArgs e);

    /// <summary>A tree node; it owns the TreeView item that shows it.</summary>
    public class Node
    {
        internal readonly TreeNode Item = new TreeNode();
        internal NodeCollection Collection;
        private readonly NodeCollection _nodes;
        private Node _parent;
        private Image _image;

        public Node() : this("") { }

        public Node(string text)
        {
            Item.Tag = this;
            Item.Text = text;
            _nodes = new NodeCollection(null, this);
        }

        public string Text { get { return Item.Text; } set { Item.Text = value; } }
        public object Tag { get; set; }
        public NodeCollection Nodes { get { return _nodes; } }
        public Node Parent { get { return _parent; } internal set { _parent = value; } }
        public string Tooltip { get { return Item.ToolTipText; } set { Item.ToolTipText = value; } }
        public Font NodeFont { get { return Item.NodeFont; } set { Item.NodeFont = value; } }
        public Color ForeColor { get { return Item.ForeColor; } set { Item.ForeColor = value; } }
        public bool Checked { get { return Item.Checked; } set { Item.Checked = value; } }
        public Icon Icon { get; set; }

        public int ImageIndex
        {
            get { return Item.ImageIndex; }
            set { Item.ImageIndex = value; Item.SelectedImageIndex = value; }
        }

        public Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
                if (Tree != null) Tree.ShowImages(this);
            }
        }

        internal TreeControl Tree
        {
            get { return Item.TreeView == null ? null : Item.TreeView.Parent as TreeControl; }
        }

        public void Select()
        {
            if (Tree != null) Tree.SelectedNode = this;
        }

        public void Expand() { Item.Expand(); }
        public void Collapse() { Item.Collapse(); }
        public void CollapseAll() { Item.Collapse(false); }

        public void BeginEdit()
        {
            if (Item.TreeView == null) return;
            Item.TreeView.LabelEdit = true;
            Item.BeginEdit();
        }
    }

    /// <summary>The child nodes of a tree or of a node, kept in step with the TreeView items.</summary>
    public class NodeCollection : CollectionBase
    {
        private readonly TreeControl _tree;
        private readonly Node _owner;

        internal NodeCollection(TreeControl tree, Node owner)
        {
            _tree = tree;
            _owner = owner;
        }

        private TreeNodeCollection Items
        {
            get { return _owner != null ? _owner.Item.Nodes : _tree.View.Nodes; }
        }

        public Node this[int index] { get { return (Node)List[index]; } }

        public int Add(Node node) { return List.Add(node); }

        public void AddRange(Node[] nodes)
        {
            foreach (Node node in nodes) Add(node);
        }

        public void Remove(Node node) { List.Remove(node); }

        protected override void OnInsert(int index, object value)
        {
            Node node = (Node)value;
            if (node.Collection != null) node.Collection.Remove(node);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            Node node = (Node)value;
            node.Collection = this;
            node.Parent = _owner;
            Items.Insert(index, node.Item);
            if (node.Tree != null) node.Tree.ShowImages(node);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            Node node = (Node)value;
            node.Item.Remove();
            node.Collection = null;
            node.Parent = null;
        }

        protected override void OnClear()
        {
            foreach (Node node in InnerList)
            {
                node.Collection = null;
                node.Parent = null;
            }
            Items.Clear();
        }
    }

    /// <summary>Tree control: a TreeView inside, with nodes, selection (Ctrl+click adds), expanding, label editing and dragging.</summary>
    public class TreeControl : Control
    {
        internal readonly TreeView View = new TreeView();
        private readonly NodeCollection _nodes;
        private readonly List<Node> _selectedNodes = new List<Node>();
        // The node last selected, kept here: Mono's TreeView loses its selection when its handle goes (a dialog closing).
        private Node _selected;
        private readonly ImageList _nodeImages = new ImageList();
        private ImageList _imageList;
        private bool _labelEdit;
        private TreeBorderStyle _borderStyle = TreeBorderStyle.Fixed3D;

        public event NodeEventHandler AfterSelect;
        public event CancelNodeEventHandler BeforeExpand;
        public event CancelNodeEventHandler BeforeCollapse;
        public event LabelEditEventHandler AfterLabelEdit;
        public event StartDragEventHandler NodeDrag;

        public TreeControl()
        {
            _nodes = new NodeCollection(this, null);
            View.Dock = DockStyle.Fill;
            View.HideSelection = false;
            View.ShowNodeToolTips = true;
            View.BeforeExpand += delegate(object s, TreeViewCancelEventArgs e) { e.Cancel = RaiseCancel(BeforeExpand, e.Node); };
            View.BeforeCollapse += delegate(object s, TreeViewCancelEventArgs e) { e.Cancel = RaiseCancel(BeforeCollapse, e.Node); };
            View.AfterSelect += OnViewAfterSelect;
            View.AfterLabelEdit += OnViewAfterLabelEdit;
            View.ItemDrag += OnViewItemDrag;
            View.MouseDown += delegate(object s, MouseEventArgs e) { OnMouseDown(ToOwn(e)); };
            View.MouseUp += delegate(object s, MouseEventArgs e) { OnMouseUp(ToOwn(e)); };
            View.MouseMove += delegate(object s, MouseEventArgs e) { OnMouseMove(ToOwn(e)); };
            View.MouseClick += delegate(object s, MouseEventArgs e) { OnMouseClick(ToOwn(e)); };
            View.MouseDoubleClick += delegate(object s, MouseEventArgs e) { OnMouseDoubleClick(ToOwn(e)); };
            View.KeyDown += delegate(object s, KeyEventArgs e) { OnKeyDown(e); };
            View.KeyUp += delegate(object s, KeyEventArgs e) { OnKeyUp(e); };
            View.KeyPress += delegate(object s, KeyPressEventArgs e) { OnKeyPress(e); };
            Controls.Add(View);
        }

        public NodeCollection Nodes { get { return _nodes; } }

        public Node SelectedNode
        {
            get { return _selected != null && _selected.Item.TreeView == View ? _selected : null; }
            set { View.SelectedNode = value == null ? null : value.Item; _selected = value; }
        }

        /// <summary>The selected nodes: the selected one, plus those added with Ctrl+click.</summary>
        public ReadOnlyCollection<Node> SelectedNodes
        {
            get { return _selectedNodes.AsReadOnly(); }
        }

        public Node FocusNode
        {
            get { return SelectedNode; }
            set { SelectedNode = value; }
        }

        public ImageList ImageList
        {
            get { return _imageList; }
            set { _imageList = value; View.ImageList = value ?? (_nodeImages.Images.Count > 0 ? _nodeImages : null); }
        }

        public bool LabelEdit
        {
            get { return _labelEdit; }
            set { _labelEdit = value; View.LabelEdit = value; }
        }

        public TreeBorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                _borderStyle = value;
                View.BorderStyle = value == TreeBorderStyle.None ? System.Windows.Forms.BorderStyle.None
                    : value == TreeBorderStyle.FixedSingle ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.Fixed3D;
            }
        }

        public bool AutoEdit { get; set; }
        /// <summary>
        /// SelectMode is only stored here: Ctrl+click in OnViewAfterSelect adds to SelectedNodes
        /// under every mode, unlike DotNetMagic, where Single mode keeps one selected node.
        /// </summary>
        public SelectMode SelectMode { get; set; }
        /// <summary>
        /// BoxDrawStyle, BorderColor and the Group and Hot colours below are only stored in this
        /// stub and never reach the drawing, unlike DotNetMagic, which paints with them.
        /// </summary>
        public DrawStyle BoxDrawStyle { get; set; }
        public ViewControllers ViewControllers { get; set; }
        public Color BorderColor { get; set; }
        public bool GroupArrows { get; set; }
        public Color GroupBackColor { get; set; }
        public Color GroupSelectedBackColor { get; set; }
        public Color GroupSelectedNoFocusBackColor { get; set; }
        public TextRenderingHint GroupTextRenderingHint { get; set; }
        public Color HotBackColor { get; set; }
        public Color HotForeColor { get; set; }
        public Color SelectedNoFocusBackColor { get; set; }

        public void SetTreeControlStyle(TreeControlStyles style)
        {
            View.ShowLines = style != TreeControlStyles.Group && style != TreeControlStyles.Explorer;
            View.FullRowSelect = style == TreeControlStyles.Explorer;
        }

        public Node GetNodeAt(int x, int y)
        {
            TreeNode item = View.GetNodeAt(x - View.Left, y - View.Top);
            return item == null ? null : (Node)item.Tag;
        }

        public void SelectNode(Node node) { SelectedNode = node; }

        public void EnsureDisplayed(Node node)
        {
            if (node != null) node.Item.EnsureVisible();
        }

        public void ExpandAll() { View.ExpandAll(); }
        public void CollapseAll() { View.CollapseAll(); }

        /// <summary>Shows the Image of a node and its children through an image list of the tree's own.</summary>
        internal void ShowImages(Node node)
        {
            if (node.Image != null && _imageList == null)
            {
                string key = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(node.Image).ToString();
                if (!_nodeImages.Images.ContainsKey(key)) _nodeImages.Images.Add(key, node.Image);
                View.ImageList = _nodeImages;
                node.Item.ImageKey = key;
                node.Item.SelectedImageKey = key;
            }
            foreach (Node child in node.Nodes) ShowImages(child);
        }

        private MouseEventArgs ToOwn(MouseEventArgs e)
        {
            return new MouseEventArgs(e.Button, e.Clicks, e.X + View.Left, e.Y + View.Top, e.Delta);
        }

        private bool RaiseCancel(CancelNodeEventHandler handler, TreeNode item)
        {
            if (handler == null) return false;
            CancelNodeEventArgs args = new CancelNodeEventArgs((Node)item.Tag);
            handler(this, args);
            return args.Cancel;
        }

        private void OnViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            Node node = _selected = (Node)e.Node.Tag;
            foreach (Node n in _selectedNodes) n.Item.BackColor = Color.Empty;
            if ((ModifierKeys & Keys.Control) == 0) _selectedNodes.Clear();
            if (_selectedNodes.Contains(node)) _selectedNodes.Remove(node);
            else _selectedNodes.Add(node);
            foreach (Node n in _selectedNodes)
                if (n != node) n.Item.BackColor = SystemColors.GradientInactiveCaption;
            if (AfterSelect != null) AfterSelect(this, new NodeEventArgs(node));
        }

        private void OnViewAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            View.LabelEdit = _labelEdit;
            if (AfterLabelEdit == null) return;
            LabelEditEventArgs args = new LabelEditEventArgs((Node)e.Node.Tag, e.Label);
            AfterLabelEdit(this, args);
            e.CancelEdit = args.Cancel;
        }

        private void OnViewItemDrag(object sender, ItemDragEventArgs e)
        {
            StartDragEventArgs args = new StartDragEventArgs((Node)((TreeNode)e.Item).Tag);
            if (NodeDrag != null) NodeDrag(this, args);
            if (!args.Cancel && args.Object != null)
                DoDragDrop(args.Object, DragDropEffects.Copy | DragDropEffects.Move);
        }
    }
}
