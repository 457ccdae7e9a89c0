/*
 * Shows the template folders from the configuration as a tree of folders and .xslt files, and
 * edits the templates in a tab control built in the constructor. Tree nodes carry a TemplateFolder
 * or TemplateFile in Tag, while each tab carries its file's full path as a string in Tag and holds
 * a CodeEditor whose Tag points back to the tab. Renames, deletes and new templates change the
 * disk first, then the tree, then any open tab found by comparing those path strings. The image
 * index of a node, not its Tag type, decides whether it is treated as a folder or a file. The Save
 * button and a trailing '*' on the tab text follow the editor's Modified flag.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MiveZa.Extensions;
using MiveZa.IO;
using MiveZa.WinForm.Editor;
using ICSharpCode.TextEditor;
using JacksonSoft.TabControl;

#endregion

namespace MiveZa.SqlSharp.CodeGen.Controls
{
    public partial class CodeTemplateView : UserControl
    {
        /// <summary>
        /// Image index 0 marks folder nodes and index 2 marks file nodes; the other two images in
        /// the list are never used by this class.
        /// </summary>
        private const int FolderImageIndex = 0;
        private const int FileImageIndex = 2;
        private const string NewTemplateText = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<xsl:stylesheet version=""1.0""      xmlns:xsl=""http://www.w3.org/1999/XSL/Transform""      xmlns:msxsl=""urn:schemas-microsoft-com:xslt""      xmlns:user=""SQL Sharper"" >
<xsl:template match=""/""></xsl:template>
</xsl:stylesheet>";
        /// <summary>
        /// The tab control is created in code and placed in the right panel of the split container,
        /// so each tab holds exactly one CodeEditor at Controls[0].
        /// </summary>
        private readonly CustomTabControl _tcCode;
        /// <summary>
        /// Label text captured in TvTemplateBeforeLabelEdit, so TvTemplateAfterLabelEdit can drop a
        /// rename that only changes letter case or changes nothing.
        /// </summary>
        private string _nameBeforeEdit;

        public CodeTemplateView()
        {
            InitializeComponent();

            _tcCode = new CustomTabControl
            {
                Dock = DockStyle.Fill
                ,
                DisplayStyle = TabStyle.VS2010
            };
            _tcCode.DisplayStyleProvider.BorderColor = SystemColors.Control;
            _tcCode.DisplayStyleProvider.TextColor = SystemColors.WindowText;
            _tcCode.TabClosing += TcCodeTabClosing;
            _tcCode.SelectedIndexChanged += TcCodeTabIndexChanged;
            splitContainer1.Panel2.BackColor = Color.White;
            splitContainer1.Panel2.Controls.Add(_tcCode);

            // All three toolbar buttons start disabled: New is enabled by selecting a non-root
            // node, Load once a tab is open, and Save once an editor is modified.
            tsbNew.Enabled = false;
            tsbLoadFile.Enabled = false;
            tsbSave.Enabled = false;

            openFileDialog1.InitialDirectory = InitialDirectory;
            openFileDialog1.DefaultExt = ".xslt";
        }

        public string InitialDirectory { get; set; }

        /// <summary>
        /// A node whose ImageIndex is 1 or 3 counts as neither a folder nor a file.
        /// </summary>
        public bool IsFolderNode(TreeNode node)
        {
            return node.ImageIndex == FolderImageIndex;
        }

        public bool IsFileNode(TreeNode node)
        {
            return node.ImageIndex == FileImageIndex;
        }

        /// <summary>
        /// Save tracks the newly selected tab's Modified flag, so switching from a changed tab to
        /// an unchanged one disables it.
        /// </summary>
        private void TcCodeTabIndexChanged(object sender, EventArgs e)
        {
            if (_tcCode.SelectedTab == null || _tcCode.SelectedTab.Controls.Count == 0) return;
            var editor = _tcCode.SelectedTab.Controls[0] as CodeEditor;
            if (editor == null) return;
            tsbSave.Enabled = editor.Modified;
        }

        /// <summary>
        /// Yes saves to the path in the tab's Tag before the tab closes, No closes it and drops the
        /// changes, and Cancel keeps the tab open.
        /// </summary>
        private static void TcCodeTabClosing(object sender, TabControlCancelEventArgs e)
        {
            var editor = e.TabPage.Controls[0] as CodeEditor;
            if (editor == null) return;
            if (editor.Modified)
            {
                var result = MessageBox.Show("file has been modified,save it ?", Application.ProductName,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (result == DialogResult.Yes)
                {
                    editor.SaveFile(e.TabPage.Tag.ToString());
                }
            }
        }

        private void CodeTemplateView_Load(object sender, EventArgs e)
        {
            DataBind(Util.ConfigManager.LoadTemplateFolders());
        }

        /// <summary>
        /// Each folder becomes its own root node; roots are added without clearing any nodes
        /// already in the tree.
        /// </summary>
        public void DataBind(List<TemplateFolder> folders)
        {
            folders.ForEach(BindRoot);
        }

        /// <summary>
        /// The root shows the folder's Name instead of its directory name and gets no context menu,
        /// so roots cannot be deleted or renamed from a menu.
        /// </summary>
        private void BindRoot(TemplateFolder folder)
        {
            var dir = new DirectoryInfo(folder.Location);
            var root = BuildMenuFromDir(dir, folder, true);
            root.Text = folder.Name;
            root.ContextMenuStrip = null;
            tvTemplate.Nodes.Add(root);
            root.Expand();
        }

        /// <summary>
        /// Each group value is joined to root, so root "C:\T" and a value "Entity" give
        /// "C:\T\Entity"; the directories are not checked for existence here.
        /// </summary>
        private IEnumerable<DirectoryInfo> GetSpecialGroupFolders(string root)
        {
            return
                TemplateFolder.Groups.Select(p => Path.Combine(root, p.Value))
                    .Select(dirName => new DirectoryInfo(dirName));
        }

        /// <summary>
        /// The passed folder's Location is overwritten with dir's full path, and each child gets
        /// its own copy of the folder so every node's tag keeps its own Location while IsBuiltIn
        /// and the other copied settings are inherited. At the root only the group folders are
        /// walked; below that every real subdirectory is.
        /// </summary>
        private TreeNode BuildMenuFromDir(DirectoryInfo dir, TemplateFolder folder, bool isRoot)
        {
            folder.Location = dir.FullName;
            var node = new TreeNode(dir.Name, FolderImageIndex, FolderImageIndex) {Tag = folder};
            var dirs = isRoot ? GetSpecialGroupFolders(folder.Location).ToArray() : dir.GetDirectories();
            foreach (var d in dirs)
            {
                var f = folder.CopyByXmlSerializer();
                f.Location = d.FullName;
                var child = BuildMenuFromDir(d, f, false);
                // Nodes under a built-in folder get no context menu, so they cannot be renamed,
                // deleted or extended from the tree.
                if(!folder.IsBuiltIn)
                    child.ContextMenuStrip = cmsFolder;
                node.Nodes.Add(child);
            }
            // Only *.xslt files are listed, and they are added after all subfolders.
            // InsertFolder relies on folder nodes always coming before file nodes.
            var files = dir.GetFiles("*.xslt");
            foreach (var file in files)
            {
                var child = new TreeNode(Path.GetFileNameWithoutExtension(file.Name), FileImageIndex, FileImageIndex)
                {
                    Tag = new TemplateFile
                    {
                        Folder = folder,
                        Location = file.FullName
                    }
                };
                if (!folder.IsBuiltIn)
                    child.ContextMenuStrip = cmsFile;
                node.Nodes.Add(child);
            }

            return node;
        }

        /// <summary>
        /// A right click does not select a TreeView node by itself; selecting here lets the context
        /// menu handlers read the clicked node from SelectedNode.
        /// </summary>
        private void TvTemplateNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            tvTemplate.SelectedNode = e.Node;
        }

        private void TvTemplateNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            tvTemplate.SelectedNode = e.Node;
            var node = e.Node;
            if (node.ImageIndex == FileImageIndex) //file
            {
                var file = node.Tag as TemplateFile;
                if (file == null) return;
                ShowTab(file, FileIO.ReadText(file.Location));
            }
        }

        /// <summary>
        /// Levels are 0 for a root, 1 for a group folder and 2 or more for user folders, so New
        /// needs anything below a root and Delete is shown only for user folders.
        /// </summary>
        private void TvTemplateAfterSelect(object sender, TreeViewEventArgs e)
        {
            tsbNew.Enabled = e.Node.Level > 0;
            menuDeleteFolder.Visible = e.Node.Level > 1;
        }

        /// <summary>
        /// Roots, group folders and built-in folders cannot be renamed; file nodes always proceed
        /// to edit.
        /// </summary>
        private void TvTemplateBeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Node.ImageIndex == FolderImageIndex)
            {
                if (e.Node.Level < 2)
                {
                    e.CancelEdit = true;
                    return;
                }
                var folder = e.Node.Tag as TemplateFolder;
                if (folder != null && folder.IsBuiltIn)
                {
                    e.CancelEdit = true;
                    return;
                }
            }
            _nameBeforeEdit = e.Node.Text;
        }

        private void TvTemplateAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Label is null when the user ends the edit without changing the text.
            if (string.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;     
                return;
            }
            var name = e.Label.Trim();
            // A name that trims to empty, holds a character not allowed in file names, or matches
            // the old name ignoring case (such as "Foo" to "foo") is rejected and the node keeps
            // its text.
            if (String.IsNullOrEmpty(name) ||
                IncludesInvalidChar(name, System.IO.Path.GetInvalidFileNameChars()) ||
                String.Compare(_nameBeforeEdit,name,true) == 0)
            {
                e.CancelEdit = true;
                return;
            }

            if (e.Node.ImageIndex == FolderImageIndex)
            {
                RenameFolder(e, name);

            }
            else
            {
                try
                {
                    RenameFile(e, name);
                }
                catch (FileNotFoundException)
                {
                    // The template is gone from disk, so its node and any open tab are removed.
                    MessageBox.Show(@"file is not exists.");
                    DeleteFileNode(e.Node);
                }
                catch (IOException ex)
                {
                    // Such as a template of the new name already there: the file and node stay as
                    // they are.
                    MessageBox.Show(ex.Message);
                    e.CancelEdit = true;
                }
            }
        }

        /// <summary>
        /// The new path is the parent directory joined with name, so renaming "C:\T\A" to "B" moves
        /// the directory to "C:\T\B".
        /// </summary>
        private void RenameFolder(NodeLabelEditEventArgs e, string name)
        {
            var folder = e.Node.Tag as TemplateFolder;
            var dir = new DirectoryInfo(folder.Location);
            var newName = dir.Parent.FullName + "\\" + name;
            Directory.Move(folder.Location, newName);
            folder.Location = newName;
            // Descendant folder and file tags, and the paths of open tabs, hold absolute paths and
            // are rebuilt under the new name.
            UpdateSubNodesTag(e.Node.Nodes, newName);
        }

        /// <summary>
        /// Folder paths are rebuilt from each node's text and file paths from their file names, so
        /// after a rename to "C:\T\B" a file "C:\T\A\x.xslt" becomes "C:\T\B\x.xslt"; tab text is
        /// left unchanged.
        /// </summary>
        private void UpdateSubNodesTag(TreeNodeCollection nodes, string root)
        {
            foreach (TreeNode node in nodes)
            {
                var folder = node.Tag as TemplateFolder;
                if(folder == null)
                {
                    // A file node: its path and that of its open tab move with the folder.
                    var file = (TemplateFile) node.Tag;
                    var location = Path.Combine(root, Path.GetFileName(file.Location));
                    foreach (TabPage tab in _tcCode.TabPages)
                    {
                        if (file.Location == tab.Tag.ToString())
                            tab.Tag = location;
                    }
                    file.Location = location;
                    continue;
                }
                folder.Location = Path.Combine(root, node.Text);
                UpdateSubNodesTag(node.Nodes, folder.Location);
            }
        }

        /// <summary>
        /// The extension is always .xslt, so "C:\T\A\old.xslt" renamed to "new" becomes
        /// "C:\T\A\new.xslt". File.Move throws if the target already exists, and the node tag and
        /// tab are updated only after the move succeeds.
        /// </summary>
        private void RenameFile(NodeLabelEditEventArgs e, string name)
        {
            var file = e.Node.Tag as TemplateFile;
            var oldName = file.Location;
            var newName = Path.GetDirectoryName(oldName) + "\\" + name + ".xslt";
            File.Move(oldName, newName);
            foreach (TabPage tab in _tcCode.TabPages)
            {
                
                // An open tab for the file takes the new name and path and is brought to the
                // front.
                if (oldName == tab.Tag.ToString())
                {
                    tab.Text = Path.GetFileNameWithoutExtension(newName);
                    tab.Tag = newName;
                    _tcCode.SelectedTab = tab;
                    break;
                }
            }
            file.Location = newName;
        }

        /// <summary>
        /// True when any character of name equals any entry in invalidChars; for example "a/b" is
        /// rejected because '/' is not allowed in file names.
        /// </summary>
        private static bool IncludesInvalidChar(string name, char[] invalidChars)
        {
            return name.SelectMany(c => invalidChars, (c, invalidChar) => 
                new {c, invalidChar}).Where(c => c.c == c.invalidChar).Select(c => c.c).Any();
        }

        /// <summary>
        /// Tabs are matched by full path, so opening a file that already has a tab just selects it
        /// and ignores text.
        /// </summary>
        private void ShowTab(TemplateFile file,string text)
        {
            foreach (TabPage tabPage in _tcCode.TabPages.Cast<TabPage>().Where(tabPage => tabPage.Tag.ToString() == file.Location))
            {
                _tcCode.SelectedTab = tabPage;
                return;
            }

            var tp = new TabPage(Path.GetFileNameWithoutExtension(file.Location))
            {
                Tag = file.Location,
                ToolTipText = file.Location,
            };

            // Object initializers assign in order, so Modified is cleared after Text is set and
            // the freshly loaded text does not count as a change. Built-in templates open
            // read-only.
            var codeEditor = new CodeEditor
            {
                Dock = DockStyle.Fill,
                Text = text,
                Tag = tp,
                ShowTabs = true,
                IsReadOnly = file.Folder.IsBuiltIn,   //only built in template is read-only
                Modified = false
            };
            codeEditor.CodeChanged += EditorCodeChanged;
            codeEditor.SetHighlighting("XML");
            tp.Controls.Add(codeEditor);
            _tcCode.Controls.Add(tp);
            _tcCode.SelectedTab = tp;
            tsbLoadFile.Enabled = true;
        }

        private void EditorCodeChanged(object sender, EventArgs e)
        {
            var editor = sender as CodeEditor;
            if (editor != null)
            {
                var tabPage = editor.Tag as TabPage;
                if(tabPage == null) return;
                // The '*' suffix is added once when the editor becomes modified and trimmed when
                // it returns to unmodified, for example "Foo" to "Foo*" and back.
                if (editor.Modified && !tabPage.Text.EndsWith("*"))
                {
                    tabPage.Text += "*";
                    tsbSave.Enabled = true;
                }
                else if (!editor.Modified && tabPage.Text.EndsWith("*"))
                {
                    tabPage.Text = tabPage.Text.TrimEnd('*');
                    tsbSave.Enabled = false;
                }
            }
        }

        private void TsbNewClick(object sender, EventArgs e)
        {
            NewTemplate();
        }

        /// <summary>
        /// Selecting a file puts the new template in the file's parent folder. The file is written
        /// to disk before the node is added, and the label edit starts right away so the user can
        /// rename it at once.
        /// </summary>
        private void NewTemplate()
        {
            var node = tvTemplate.SelectedNode;
            if (node.ImageIndex == FileImageIndex)
                node = node.Parent;
            var folder = node.Tag as TemplateFolder;
            // The file name comes from the folder, the base "Template" and the ".xslt" extension.
            var path = FilePath.GetDefaultFileName(folder.Location, @"Template", ".xslt");
            FileIO.WriteText(path, NewTemplateText);
            var templateFile = new TemplateFile
            { Folder = folder, Location = path };
            // FileImageIndex is what marks this node as a file everywhere else.
            var child = new TreeNode(Path.GetFileNameWithoutExtension(path)) { Tag = templateFile, ImageIndex = FileImageIndex, SelectedImageIndex = FileImageIndex, ContextMenuStrip = cmsFile };
            node.Nodes.Add(child);
            node.ExpandAll();
            tvTemplate.SelectedNode = child;
            child.BeginEdit();
            ShowTab(templateFile, NewTemplateText);
        }

        /// <summary>
        /// The chosen file's text replaces what the current editor shows; the tab keeps its own
        /// path, so a later save writes to the template, not to the loaded file.
        /// </summary>
        private void TsbLoadFileClick(object sender, EventArgs e)
        {
            if (_tcCode.TabCount == 0) return;
            var editor = _tcCode.SelectedTab.Controls[0] as CodeEditor;
            if (editor == null) return;
            if (MessageBox.Show("This operation will cover current editor,do you want to continue?", Application.ProductName,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != DialogResult.OK) return;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                editor.Text = FileIO.ReadText(openFileDialog1.FileName);
            }
        }

        private void TsbSaveClick(object sender, EventArgs e)
        {
            SaveFile();
        }

        /// <summary>
        /// Only the selected tab is saved, and only if modified, to the path held in its Tag; the
        /// '*' is then trimmed and Save disabled.
        /// </summary>
        public void SaveFile()
        {
            if (_tcCode.TabCount == 0) return;
            var editor = _tcCode.SelectedTab.Controls[0] as CodeEditor;
            if (editor == null) return;
            if (editor.Modified)
            {
                editor.SaveFile(_tcCode.SelectedTab.Tag.ToString());
                _tcCode.SelectedTab.Text = _tcCode.SelectedTab.Text.TrimEnd('*');
                editor.Modified = false;
                tsbSave.Enabled = false;
            }
        }

        private void MenuNewTempClick(object sender, EventArgs e)
        {
            NewTemplate();
        }

        /// <summary>
        /// Both helpers cast the selected node's Tag, so they need a folder node and a file node
        /// selected respectively; the context menus ensure this by being attached only to nodes of
        /// the matching kind.
        /// </summary>
        private string GetFolderFromSelectedNode()
        {
            var folder = tvTemplate.SelectedNode.Tag as TemplateFolder;
            return folder.Location;
        }

        private string GetFileFromSelectedNode()
        {
            var file = tvTemplate.SelectedNode.Tag as TemplateFile;
            return file.Location;
        }

        /// <summary>
        /// The directory is created under the selected folder before its node is inserted, and the
        /// node then enters label edit so the user can name it.
        /// </summary>
        private void MenuNewFolderClick(object sender, EventArgs e)
        {
            var folderName = FilePath.GetDefaultFolderName(GetFolderFromSelectedNode(), "NewFolder");
            Directory.CreateDirectory(folderName);
            tvTemplate.SelectedNode = InsertFolder(folderName);
            tvTemplate.SelectedNode.ContextMenuStrip = cmsFolder;
            tvTemplate.SelectedNode.BeginEdit();
        }

        /// <summary>
        /// Folder nodes come first in alphabetical order, followed by files, and the scan stops at
        /// the first file or at the first folder that sorts after the new name. With children
        /// Alpha, Gamma and a file, a new "Beta" passes Alpha, stops at Gamma and is inserted at
        /// index 1.
        /// </summary>
        private TreeNode InsertFolder(string folder)
        {
            var node = tvTemplate.SelectedNode;
            if (node.ImageIndex == FileImageIndex)
                node = node.Parent;
            var newFolderName = new DirectoryInfo(folder).Name;
            var index = 0;
            var insertIndex = 0;
            foreach (TreeNode subNode in node.Nodes)
            {
                if (!IsFolderNode(subNode) || String.Compare(newFolderName, subNode.Text) < 0)
                {
                   break;
                }
                index++;
                insertIndex = index;
            }
            var insertedNode = node.Nodes.Insert(insertIndex, newFolderName);
            insertedNode.ImageIndex = insertedNode.SelectedImageIndex = FolderImageIndex;
            // The tag holds only the location; every other TemplateFolder setting, including
            // IsBuiltIn, keeps its default.
            insertedNode.Tag = new TemplateFolder{Location = folder};
            return insertedNode;
        }

        private void MenuDeleteFolderClick(object sender, EventArgs e)
        {
            if (
                MessageBox.Show("Are you sure to delete this folder?", Application.ProductName,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) !=
                DialogResult.Yes) return;
            var node = tvTemplate.SelectedNode;
            var templateFolder = node.Tag as TemplateFolder;
            try
            {
                // A non-recursive delete throws on a non-empty folder; the node and tab then stay.
                Directory.Delete(templateFolder.Location);
                node.Remove();
                // Tabs whose file sits directly in the deleted folder are collected and then
                // removed after the loop, outside the enumeration of TabPages.
                var tabPages = new List<TabPage>();
                foreach (TabPage tabPage in _tcCode.TabPages)
                {
                    if (templateFolder.Location == Path.GetDirectoryName(tabPage.Tag.ToString()))
                    {
                        tabPages.Add(tabPage);
                        break;
                    }
                }
                tabPages.ForEach(t=>_tcCode.TabPages.Remove(t));
            }
            catch (IOException ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void MenuRenameFileClick(object sender, EventArgs e)
        {
            tvTemplate.SelectedNode.BeginEdit();
        }

        private void MenuDeleteFileClick(object sender, EventArgs e)
        {
            if (
                MessageBox.Show("Are you sure to delete this template?", Application.ProductName, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != DialogResult.Yes) return;
            DeleteFileNode(tvTemplate.SelectedNode);
        }

        /// <summary>
        /// The path is read from the tree's selected node rather than from node. The finally block
        /// removes the node and the tab even when File.Delete throws, and the exception then still
        /// propagates to the caller.
        /// </summary>
        private void DeleteFileNode(TreeNode node)
        {
            var templatePath = GetFileFromSelectedNode();
            try
            {
                File.Delete(templatePath);
            }
            finally
            {
                node.Remove();
                var tabPages = new List<TabPage>();
                foreach (TabPage tabPage in _tcCode.TabPages)
                {
                    if (templatePath == tabPage.Tag.ToString())
                    {
                        tabPages.Add(tabPage);
                        break;
                    }
                }
                tabPages.ForEach(t => _tcCode.TabPages.Remove(t));
            }
           
        }

        /// <summary>
        /// Process.Start with a directory path opens that directory in the Windows shell; the file
        /// entry opens the folder that holds the file.
        /// </summary>
        private void MenuExplorerFolderClick(object sender, EventArgs e)
        {
            Process.Start(GetFolderFromSelectedNode());
        }

        private void MenuExplorerFileClick(object sender, EventArgs e)
        {
            Process.Start(Path.GetDirectoryName(GetFileFromSelectedNode()));
        }
    }
}
