/*
 * Shows folders on disk as tree nodes and keeps the disk and the tree in step as the user renames,
 * drags or deletes items. Each node's Tag holds its full path, and its ImageIndex marks its kind:
 * 0 for a folder, 1 for a file. AddFolder fills a root through BindFolder, which recurses through
 * subfolders and lists the files that match the filter. Label edits and drops first move the item
 * on disk and then update or rebind the affected nodes. InsertFile and InsertFolder place new
 * nodes under the selected folder, or under a selected file's parent, in sorted position.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MiveZa.Windows.Forms.Controls.Trees
{
    public class FileTreeView:TreeView
    {
        /// <summary>
        /// Search pattern passed to GetFiles in BindFolder; a change affects only folders bound
        /// after it.
        /// </summary>
        private string fileFilter = "*.*";

        public FileTreeView()
        {
            LabelEdit = true;
            AllowDrop = true;
            NodeMouseClick += FileTreeView_NodeMouseClick;
            AfterLabelEdit += FileTreeView_AfterLabelEdit;
            ItemDrag += FileTreeView_ItemDrag;
            DragEnter += FileTreeView_DragEnter;
            DragDrop += FileTreeView_DragDrop;
            DragOver += FileTreeView_DragOver;
        }

        public string CurrentFolder
        {
            get
            {
                // For a file node the folder is its parent's path. A trailing backslash is added
                // so callers can append a name directly, e.g. C:\Work becomes C:\Work\.
                var folder = IsFolderNode(SelectedNode) ? SelectedNode.Tag.ToString() : SelectedNode.Parent.Tag.ToString();
                if (!folder.EndsWith("\\"))
                    folder = folder + "\\";
                return folder;
            }
        }


        public string FileFilter
        {
            set
            {
                // A bare extension gains the wildcard prefix: "txt" becomes "*.txt", while "*.cs"
                // is kept as it is.
                fileFilter = value;
                if (!fileFilter.StartsWith("*."))
                    fileFilter = "*." + fileFilter;
            }
        }

        /// <summary>
        ///     添加根文件夹
        /// </summary>
        public TreeNode AddFolder(string folder, string nodeText)
        {
            // Image index 0 is what makes IsFolderNode treat this root as a folder.
            var treeNode = new TreeNode(nodeText, 0, 0);
            treeNode.Tag = folder;
            Nodes.Add(treeNode);
            BindFolder(treeNode, new DirectoryInfo(folder));
            return treeNode;
        }

        public void DeleteSelectedNode()
        {
            if (IsFolderNode(SelectedNode))
            {
                // Folders are deleted recursively with their contents, and the node is removed
                // only afterwards, so if a delete throws, the tree keeps the node.
                Directory.Delete(SelectedNode.Tag.ToString(), true);
            }
            else
            {
                File.Delete(SelectedNode.Tag.ToString());
            }
            SelectedNode.Remove();
        }

        /// <summary>
        ///     在当前文件目录下插入文件
        /// </summary>
        public TreeNode InsertFile(string file)
        {
            var parentNode = IsFolderNode(SelectedNode) ? SelectedNode : SelectedNode.Parent;

            string nodeName = Path.GetFileName(file);
            int index = 0;
            int i = 0;
            // Folders come first in each child list, so the loop walks past them and past files
            // that sort at or before the new name. It stops at the first file that sorts after it
            // (string.Compare is culture-sensitive). E.g. children [Sub, a.txt, c.txt] with b.txt
            // gives index 2.
            foreach (TreeNode treeNode in parentNode.Nodes)
            {
                if (!IsFolderNode(treeNode) && string.Compare(nodeName, treeNode.Text) < 0)
                    break;
                i++;
                index = i;
            }
            var node = parentNode.Nodes.Insert(index, nodeName);
            node.ImageIndex = node.SelectedImageIndex = 1;
            node.Tag = file;
            return node;
        }

        /// <summary>
        ///     在当前文件目录下插入文件夹
        /// </summary>
        public TreeNode InsertFolder(string folder)
        {
            var parentNode = IsFolderNode(SelectedNode) ? SelectedNode : SelectedNode.Parent;

            string nodeName = new DirectoryInfo(folder).Name;
            int index = 0;
            int i = 0;

            // Only the leading run of folder nodes is searched, since the first file ends the
            // loop, so a new folder lands among the folders. E.g. [A, C, x.txt] with B gives index
            // 1.
            foreach (TreeNode treeNode in parentNode.Nodes)
            {
                if (!IsFolderNode(treeNode))
                    break;
                if (string.Compare(nodeName, treeNode.Text) < 0)
                    break;
                i++;
                index = i;
            }
            var node = parentNode.Nodes.Insert(index, nodeName);
            node.ImageIndex = node.SelectedImageIndex = 0;
            node.Tag = folder;
            return node;
        }

        public bool IsFolderNode(TreeNode node)
        {
            // The kind is read from ImageIndex alone, not from the disk.
            return node.ImageIndex == 0;
        }


        private static bool IncludesInvalidChar(string name, char[] invalidChars)
        {
            // True when any character of name appears in invalidChars; an empty name gives false.
            var matches = from ch in name
                          from invalidChar in invalidChars
                          where ch == invalidChar
                          select ch;
            return matches.Any();
        }

        private void BindFolder(TreeNode parentNode, DirectoryInfo folder)
        {
            // Clearing first lets a node that already has children be rebuilt, as after a rename
            // or a drop.
            parentNode.Nodes.Clear();
            // Subfolders are added before files, which gives the folders-first order that
            // InsertFile and InsertFolder rely on.
            var childFolders = folder.GetDirectories();
            foreach (var folderInfo in childFolders)
            {
                var node = new TreeNode(folderInfo.Name, 0, 0);
                node.Tag = folderInfo.FullName;
                parentNode.Nodes.Add(node);
                BindFolder(node, folderInfo);
            }

            var childFiles = folder.GetFiles(fileFilter);
            foreach (var fileInfo in childFiles)
            {
                var node = new TreeNode(fileInfo.Name, 1, 1);
                node.Tag = fileInfo.FullName;
                parentNode.Nodes.Add(node);
            }
        }

        private void FileTreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // A null label means the edit ended without a change; cancelling keeps the old text.
            if (string.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
                return;
            }
            // Names made only of whitespace are rejected once trimmed.
            var newName = e.Label.Trim();
            if (string.IsNullOrEmpty(newName))
            {
                e.CancelEdit = true;
                return;
            }
            DirectoryInfo folderInfo;
            string newFolder;
            if (IsFolderNode(e.Node))
            {
                if (IncludesInvalidChar(newName, Path.GetInvalidFileNameChars()))
                {
                    e.CancelEdit = true;
                    return;
                }
                folderInfo = new DirectoryInfo(e.Node.Tag.ToString());
                // The new path sits beside the old folder under the same parent. If a folder with
                // that name already exists, the edit is cancelled before Directory.Move.
                newFolder = string.Format("{0}\\{1}", folderInfo.Parent.FullName, newName);
                if (Directory.Exists(newFolder))
                {
                    e.CancelEdit = true;
                    return;
                }
                Directory.Move(e.Node.Tag.ToString(), newFolder);
                // The child nodes still hold the old paths in their Tags, so they are cleared and
                // rebuilt from the moved folder.
                e.Node.Nodes.Clear();
                e.Node.Tag = newFolder;
                BindFolder(e.Node, new DirectoryInfo(newFolder));
            }
            else //file node
            {
                if (IncludesInvalidChar(newName, Path.GetInvalidFileNameChars()))
                {
                    e.CancelEdit = true;
                    return;
                }
                // Only the name changes; the file stays in its folder, and the Tag is updated
                // after the move succeeds.
                var folder = Path.GetDirectoryName(e.Node.Tag.ToString());
                var newFile = folder + "\\" + newName;
                if (File.Exists(newFile))
                {
                    e.CancelEdit = true;
                    return;
                }
                File.Move(e.Node.Tag.ToString(), newFile);
                e.Node.Tag = newFile;
            }
        }

        private void FileTreeView_DragDrop(object sender, DragEventArgs e)
        {
            TreeView tv = (TreeView) sender;

            Point p = tv.PointToClient(new Point(e.X, e.Y));
            TreeNode targetNode = tv.GetNodeAt(p);

            // Data that is not a TreeNode gives null here, so the drop is ignored.
            var dropNode = (TreeNode) e.Data.GetData("System.Windows.Forms.TreeNode");

            if (targetNode == null || dropNode == null)
            {
                return;
            }
            // Drops onto the dragged node itself, onto its current parent or onto any of its
            // descendants are ignored. IsChild searches the whole subtree, so a folder can't be
            // moved into itself.
            if ((targetNode == dropNode) || (targetNode == dropNode.Parent)||IsChild(targetNode,dropNode))
            {
                return;
            }
            // Dropping on a file means dropping into the folder that holds it.
            targetNode = IsFolderNode(targetNode) ? targetNode : targetNode.Parent;
            var folder = targetNode.Tag.ToString();
            var sourcePath = dropNode.Tag.ToString();
            // This selection must come before InsertFile, which adds the moved file under
            // SelectedNode.
            SelectedNode = targetNode; //select taget node
            // Substring from the last backslash keeps that backslash, e.g. \b.txt from C:\A\b.txt.
            var newPath = folder + "\\" + sourcePath.Substring(sourcePath.LastIndexOf('\\'));
            if (IsFolderNode(dropNode))
            {
                if (Directory.Exists(newPath))
                {
                    return; //cancel
                }
                Directory.Move(sourcePath, newPath);
                dropNode.Remove();
                // The whole target folder is rebound, so the moved folder appears with its
                // subtree.
                BindFolder(targetNode, new DirectoryInfo(folder));
            }
            else
            {
                if (File.Exists(newPath))
                {
                    return; //cancel
                }
                File.Move(sourcePath, newPath);
                dropNode.Remove();
                InsertFile(newPath);
            }
            targetNode.Expand();
        }

        private void FileTreeView_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag that enters is offered as a move whatever its data; DragDrop checks the
            // data later.
            e.Effect = DragDropEffects.Move;
        }

        private void FileTreeView_DragOver(object sender, DragEventArgs e)
        {
            TreeView tv = sender as TreeView;

            Point p = tv.PointToClient(new Point(e.X, e.Y));


            int tvHeight = tv.Height;
            // pTvY is the pointer's distance from the bottom edge. In the lower half the node
            // after the hovered one is scrolled into view, and in the upper half the node before
            // it. E.g. height 200 with y 150 gives pTvY 50, which is the lower half.
            int pTvY = tvHeight - p.Y;

            if (pTvY < tvHeight/2 && pTvY > 0) //控制滚动距离 列表在下半部分
            {
                var target = tv.GetNodeAt(p.X, p.Y); //鼠标所指向的Node
                if (target != null && target.NextVisibleNode != null)
                    target.NextVisibleNode.EnsureVisible();
            }
            if (pTvY > tvHeight/2 && pTvY < tvHeight) //控制滚动距离 列表在上半部分
            {
                var target = tv.GetNodeAt(p.X, p.Y); //鼠标所指向的Node
                if (target != null && target.PrevVisibleNode != null)
                    target.PrevVisibleNode.EnsureVisible();
            }
        }

        private void FileTreeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Root nodes (level 0) can't be dragged, so the roots added by AddFolder stay in
            // place.
            if (((TreeNode) e.Item).Level == 0) return;
            DoDragDrop(e.Item, DragDropEffects.Move);
        }

        private void FileTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Selecting on every mouse click, right clicks included, lets the members that work
            // from SelectedNode act on the node last clicked.
            SelectedNode = e.Node;
        }

        /// <summary>
        /// 判断是不是target是不是source的子 
        /// </summary>
        /// <param name="target"></param>
        /// <param name="source"></param>
        /// <returns>说明target是source的一个子</returns>
        private bool IsChild(TreeNode target, TreeNode source)
        {
            // Depth-first search of the source's descendants that returns at the first match.
            foreach (TreeNode node in source.Nodes)
            {
                if (target == node)
                    return true;
                if (node.Nodes.Count > 0 && IsChild(target, node))
                    return true;
            }
            return false;
        }
    }
}
