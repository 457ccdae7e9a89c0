/*
 * Drives the library's tree, box, dialog and wizard controls through xUnit facts, firing the same
 * handlers a user's actions would. Two nested subclasses expose protected handlers of FileTreeView
 * and TreeViewMenu, so a test can raise a label edit, a drag-drop or a node click directly. Shown
 * hosts a control in a visible Form first, because node bounds need a created window and
 * PerformClick does nothing on a control that cannot be selected. Find fetches child controls by
 * their designer names. File tests work in a fresh folder under the temp path and delete it at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using MiveZa.Windows.Forms.Controls.Boxes;
using MiveZa.Windows.Forms.Controls.Dialogs;
using MiveZa.Windows.Forms.Controls.Trees;
using Xunit;

namespace MiveZa.Windows.Forms.Controls.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// Exposes OnAfterLabelEdit and OnDragDrop so the tests can rename and move nodes without a
        /// real edit box or mouse.
        /// </summary>
        private class FileTree : FileTreeView
        {
            public void Rename(TreeNode node, string label) => OnAfterLabelEdit(new NodeLabelEditEventArgs(node, label));

            public void Drop(TreeNode node, TreeNode target)
            {
                // The drop point is one pixel inside the target's top-left corner, converted to
                // screen coordinates because DragEventArgs carries screen positions.
                var p = PointToScreen(new Point(target.Bounds.X + 1, target.Bounds.Y + 1));
                // The dragged data wraps the TreeNode itself, with key state 0 and Move as both
                // the allowed and the chosen effect.
                OnDragDrop(new DragEventArgs(new DataObject(node), 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move));
            }
        }

        private class Menu : TreeViewMenu
        {
            /// <summary>
            /// Raises a single left click on the given node at client point 0,0.
            /// </summary>
            public void ClickNode(TreeNode node) => OnNodeMouseClick(new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
        }

        /// <summary>
        /// Searches all descendants by Name and takes the first match; with no match the indexer
        /// throws, which fails the test.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T) parent.Controls.Find(name, true)[0];

        /// <summary>
        /// A Form is shown as it is; any other control is first added to a new Form, and that form
        /// is never closed here.
        /// </summary>
        private static T Shown<T>(T control) where T : Control
        {
            var form = control as Form ?? new Form();
            if (form != control)
                form.Controls.Add(control);
            form.Show();
            return control;
        }

        [Fact]
        public void FileTreeViewListsRenamesMovesAndDeletesOnDisk()
        {
            // A GUID-named folder under the temp path keeps repeated runs from sharing files.
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            Directory.CreateDirectory(Path.Combine(root, "a"));
            File.WriteAllText(Path.Combine(root, "y.txt"), "");
            var tree = Shown(new FileTree {Dock = DockStyle.Fill});
            var rootNode = tree.AddFolder(root, "root");
            rootNode.Expand();
            // Expand fills the children, with the folder at Nodes[0] and the file at Nodes[1]; the
            // steps below rely on these indices.
            Assert.Equal(new[] {"a", "y.txt"}, rootNode.Nodes.Cast<TreeNode>().Select(n => n.Text));

            // Editing the label to z.txt must rename the file on disk, not just the node.
            tree.Rename(rootNode.Nodes[1], "z.txt");
            Assert.True(File.Exists(Path.Combine(root, "z.txt")));

            // The drop cuts the name at the last backslash: the renamed file's Tag has one, a Mono FullName has none.
            tree.Drop(rootNode.Nodes[1], rootNode.Nodes[0]);
            Assert.True(File.Exists(Path.Combine(root, "a", "z.txt")));
            Assert.Equal("z.txt", rootNode.Nodes[0].Nodes[0].Text);

            tree.SelectedNode = rootNode.Nodes[0];
            // Deleting the selected folder node removes the folder, with the moved file inside it,
            // and leaves the root without children.
            tree.DeleteSelectedNode();
            Assert.False(Directory.Exists(Path.Combine(root, "a")));
            Assert.Empty(rootNode.Nodes);
            // The recursive delete cleans up only when every assertion before it passed.
            Directory.Delete(root, true);
        }

        [Fact]
        public void FileTreeViewKeepsARenamedFolderInItsParent()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            Directory.CreateDirectory(Path.Combine(root, "a"));
            Directory.CreateDirectory(Path.Combine(root, "b"));
            var tree = Shown(new FileTree {Dock = DockStyle.Fill});
            var rootNode = tree.AddFolder(root, "root");

            // BeginEdit puts the node into label edit, as a user would before typing.
            rootNode.Nodes[0].BeginEdit();
            // The new label contains a slash, and the folder is expected to keep its place at
            // root/a instead of moving into b.
            tree.Rename(rootNode.Nodes[0], "b/a");
            Assert.True(Directory.Exists(Path.Combine(root, "a")));
            Assert.False(Directory.Exists(Path.Combine(root, "b", "a")));
            Directory.Delete(root, true);
        }

        [Fact]
        public void TreeViewMenuBindsPermittedMenusAndShowsForms()
        {
            var xml = new XmlDocument();
            // Two groups hold three leaf menus, and each leaf carries a Tag naming a form and a
            // PermissionId.
            xml.LoadXml("<?xml version=\"1.0\"?><Menus><Menu Text=\"Files\"><Menu Text=\"Open\" Tag=\"OpenForm\" PermissionId=\"p1\"/>" +
                        "<Menu Text=\"Save\" Tag=\"SaveForm\" PermissionId=\"p2\"/></Menu>" +
                        "<Menu Text=\"Admin\"><Menu Text=\"Users\" Tag=\"UsersForm\" PermissionId=\"p3\"/></Menu></Menus>");
            var menu = new Menu();
            menu.Bind(xml);
            Assert.Equal(new[] {"Files", "Admin"}, menu.Nodes.Cast<TreeNode>().Select(n => n.Text));

            // With only p1 permitted, Save and the whole Admin group drop out, and the earlier
            // nodes are replaced rather than kept.
            menu.Bind(xml, new List<string> {"p1"});
            var files = Assert.Single(menu.Nodes.Cast<TreeNode>());
            var open = Assert.Single(files.Nodes.Cast<TreeNode>());

            string shown = null;
            menu.ShowForm += (sender, tag) => shown = tag;
            // A group node raises no ShowForm; a leaf passes its Tag as the event argument.
            menu.ClickNode(files);
            Assert.Null(shown);
            menu.ClickNode(open);
            Assert.Equal("OpenForm", shown);
        }

        [Fact]
        public void TreeViewHelperRoundTripsATreeThroughXml()
        {
            var tree = new TreeView();
            tree.Nodes.Add("Files").Nodes.Add("Open").Tag = "OpenForm";
            tree.Nodes.Add("Help");

            var copy = new TreeView();
            // Text, nesting and the Tag of a node are expected to survive the trip from tree to
            // XML and back into a fresh TreeView.
            TreeViewHelper.Xml2TreeView(TreeViewHelper.TreeView2Xml(tree, null), copy);

            Assert.Equal(new[] {"Files", "Help"}, copy.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("Open", copy.Nodes[0].Nodes[0].Text);
            Assert.Equal("OpenForm", copy.Nodes[0].Nodes[0].Tag);
        }

        [Fact]
        public void BrowserBoxRaisesItsEvents()
        {
            // ShowResetButton makes the clear button visible, so its click takes effect.
            var box = Shown(new BrowserBox {ShowResetButton = true});
            var raised = new List<string>();
            box.OnBoxTextChanged += (s, e) => raised.Add("text");
            box.OnBrowserButtonClick += (s, e) => raised.Add("browse");
            box.OnResetButtonClick += (s, e) => raised.Add("reset");

            box.InnerTextBox.Text = "file.txt";
            Find<Button>(box, "btnSelect").PerformClick();
            Find<Button>(box, "btnClear").PerformClick();

            // Clear empties the text before raising reset, so a second text event comes first.
            Assert.Equal(new[] {"text", "browse", "text", "reset"}, raised);
            Assert.Equal("", box.InnerTextBox.Text);
        }

        [Fact]
        public void RemarksDialogWithMustInputNeedsText()
        {
            // With MustInput, OK is enabled only once Remarks holds non-whitespace text.
            var dialog = Shown(new RemarksDialog {MustInput = true});
            var ok = Find<Button>(dialog, "button1");
            Assert.Equal("OK", ok.Text);
            Assert.False(ok.Enabled);
            dialog.Remarks = "  ";
            Assert.False(ok.Enabled);
            dialog.Remarks = "reason";
            Assert.True(ok.Enabled);
        }

        [Fact]
        public void WizardFrameStepsAndFinishes()
        {
            var wizard = Shown(new WizardFrame());
            wizard.InnerControls = new List<Control> {new Panel(), new Panel()};
            wizard.CaptionText = new[] {"One", "Two"};
            var next = Find<Button>(wizard, "button2");
            var finish = Find<Button>(wizard, "btnFinish");
            var events = new List<string>();
            var cancel = true;
            // cancel starts true, so the first Next click is vetoed and Step stays at 1.
            wizard.BeforeDoNext += (s, e) => e.Cancel = cancel;
            wizard.OnStepChanged += (s, e) => events.Add("step" + wizard.Step);
            wizard.OnStepFinished += (s, e) => events.Add("finish");
            Assert.Equal("Next >", next.Text.Replace("&", ""));

            next.PerformClick();
            Assert.Equal(1, wizard.Step);
            cancel = false;
            // Reaching the last step shows its caption, hides Next and shows Finish.
            next.PerformClick();
            Assert.Equal("Two", wizard.CaptionLable.Text);
            Assert.False(next.Visible);
            Assert.True(finish.Visible);
            finish.PerformClick();

            // button1 steps back to 1, and the expected list shows neither the veto nor Back added
            // an event.
            Find<Button>(wizard, "button1").PerformClick();
            Assert.Equal(1, wizard.Step);
            Assert.Equal(new[] {"step2", "finish"}, events);
        }
    }
}
