using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Xunit;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

// Windows Forms under Mono is not thread-safe: test classes that build controls in parallel abort
// the test host, so the assembly's tests run one class at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProTrader.Tests.DotNetMagic
{
    public class DotNetMagicTests
    {
        private static Content NewContent(DockingManager manager, string name)
        {
            Content c = new Content(manager, new Panel(), name);
            c.UniqueName = name;
            manager.Contents.Add(c);
            return c;
        }

        [Fact]
        public void SavedLayoutLoadsIntoFreshManagerWithSameStates()
        {
            byte[] layout;
            using (Form form = new Form { Size = new Size(800, 600) })
            {
                DockingManager manager = new DockingManager(form, VisualStyle.Office2007Blue);
                Content left = NewContent(manager, "left");
                Content bottom = NewContent(manager, "bottom");
                Content floating = NewContent(manager, "float");
                left.DisplaySize = new Size(170, 100);
                manager.AddContentWithState(left, State.DockLeft);
                manager.AddContentWithState(bottom, State.DockBottom);
                floating.DisplayLocation = new Point(40, 50);
                floating.FloatingSize = new Size(300, 200);
                manager.AddContentWithState(floating, State.Floating);
                manager.HideContent(floating);
                manager.ShowContent(floating);
                MemoryStream s = new MemoryStream();
                XmlTextWriter writer = new XmlTextWriter(s, Encoding.UTF8);
                writer.WriteStartDocument();
                manager.SaveConfigToXml(writer);
                writer.Flush();
                layout = s.ToArray();
                manager.Dispose();
            }

            using (Form form = new Form { Size = new Size(800, 600) })
            {
                DockingManager manager = new DockingManager(form, VisualStyle.Office2007Blue);
                Content left = NewContent(manager, "left");
                Content bottom = NewContent(manager, "bottom");
                Content floating = NewContent(manager, "float");
                Content unnamed = NewContent(manager, "unnamed");
                manager.ShowUnmatchedOnLoad = false;
                manager.LoadConfigFromStream(new MemoryStream(layout));

                Assert.Equal(State.DockLeft, left.ParentWindowContent.State);
                Assert.Equal(170, left.ParentWindowContent.ParentZone.Width);
                Assert.Equal(State.DockBottom, bottom.ParentWindowContent.State);
                Assert.Equal(State.Floating, floating.ParentWindowContent.State);
                FloatingForm ff = floating.ParentWindowContent.ParentForm as FloatingForm;
                Assert.Equal(new Rectangle(40, 50, 300, 200), ff.Bounds);
                Assert.Null(unnamed.ParentWindowContent);
                Assert.Same(form, left.Control.Parent.Parent.Parent.Parent);
                manager.Dispose();
            }
        }

        [Fact]
        public void TabsAndTreeNodesRaiseTheirEventsWhenSelected()
        {
            using (Form form = new Form())
            {
                TabControl tabs = new TabControl();
                List<string> changes = new List<string>();
                tabs.SelectionChanged += delegate(TabControl sender, TabPage oldPage, TabPage newPage)
                {
                    changes.Add((oldPage == null ? "-" : oldPage.Title) + ">" + (newPage == null ? "-" : newPage.Title));
                };
                tabs.TabPages.AddRange(new TabPage[] { new TabPage("a"), new TabPage("b"), new TabPage("c") });
                tabs.SelectedIndex = 2;
                tabs.TabPages[0].Selected = true;
                tabs.TabPages.Remove(tabs.TabPages[0]);
                Assert.Equal(new[] { "->a", "a>c", "c>a", "a>b" }, changes);
                Assert.True(tabs.TabPages[0].Visible);
                Assert.False(tabs.TabPages[1].Visible);

                TreeControl tree = new TreeControl();
                form.Controls.Add(tabs);
                form.Controls.Add(tree);
                form.CreateControl();
                Node root = new Node("root");
                Node child = new Node("child");
                root.Nodes.Add(child);
                tree.Nodes.Add(root);
                List<string> events = new List<string>();
                tree.BeforeExpand += delegate(TreeControl sender, CancelNodeEventArgs e) { events.Add("expand " + e.Node.Text); };
                tree.AfterSelect += delegate(TreeControl sender, NodeEventArgs e) { events.Add("select " + e.Node.Text); };
                root.Expand();
                child.Select();
                Assert.Equal(new[] { "expand root", "select child" }, events);
                Assert.Same(child, tree.SelectedNode);
                Assert.Same(root, child.Parent);
                Assert.Single(tree.SelectedNodes);
            }
        }
    }
}
