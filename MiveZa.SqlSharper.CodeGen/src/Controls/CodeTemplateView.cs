/*
 * Shows template folders as a tree of directories and .xslt files beside a strip of code-editor
 * tabs, and keeps the disk, the tree and the open tabs in step. DataBind builds each root from a
 * TemplateFolder through BuildMenuFromDir, and a double-click on a file node opens it through
 * ShowTab. Every tree node carries a TemplateFolder or TemplateFile in its Tag, and every tab
 * carries its file's full path in its Tag, so the rename and delete handlers match tabs to files
 * by comparing path strings. A node's kind is read from its ImageIndex, and its Level decides
 * which buttons and edits are allowed. Label edits pair up: BeforeLabelEdit records the old text,
 * and AfterLabelEdit compares the new name against it.
 */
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
using JacksonSoft.TabControl;

namespace MiveZa.SqlSharper.CodeGen.Controls
{
	public partial class CodeTemplateView : UserControl
	{
		/// <summary>
		/// These image indexes double as node-kind markers; a node built with any other index
		/// counts as neither a folder nor a file.
		/// </summary>
		private const int FolderImageIndex = 0;
		private const int FileImageIndex = 2;

	    /// <summary>
	    /// Built in code and placed in the right split panel; each page holds one CodeEditor as
	    /// Controls[0], and its Tag holds the file path.
	    /// </summary>
	    private readonly CustomTabControl _tcCode;
        /// <summary>
        /// Set in TvTemplateBeforeLabelEdit and read in TvTemplateAfterLabelEdit to reject names
        /// equal to the old one.
        /// </summary>
        private string _nameBeforeEdit;



		public string InitialDirectory
		{
			get;
			set;
		}


		public CodeTemplateView()
		{
			InitializeComponent();
			_tcCode = new CustomTabControl { Dock = DockStyle.Fill, DisplayStyle = TabStyle.VS2010 };
			_tcCode.DisplayStyleProvider.BorderColor = SystemColors.Control;
            _tcCode.DisplayStyleProvider.TextColor = SystemColors.WindowText;
			_tcCode.TabClosing += TcCodeTabClosing;
			_tcCode.SelectedIndexChanged += TcCodeTabIndexChanged;
			splitContainer1.Panel2.BackColor = Color.White;
			splitContainer1.Panel2.Controls.Add(_tcCode);
			// New waits for a node below a root, Load for an open tab, and Save for a modified
			// editor.
			tsbNew.Enabled = false;
			tsbLoadFile.Enabled = false;
			tsbSave.Enabled = false;
			this.openFileDialog1.InitialDirectory = InitialDirectory;
			this.openFileDialog1.DefaultExt = ".xslt";
		}

		public bool IsFolderNode(TreeNode node)
		{
			return node.ImageIndex == FolderImageIndex;
		}

		public bool IsFileNode(TreeNode node)
		{
			return node.ImageIndex == FileImageIndex;
		}

        /// <summary>
        /// Makes Save follow the editor now shown, so switching to an unmodified tab disables it;
        /// it returns early when no tab is selected, as after the last tab closes.
        /// </summary>
        private void TcCodeTabIndexChanged(object sender, EventArgs e)
        {
            if (_tcCode.SelectedTab == null) return;
            var editor = _tcCode.SelectedTab.Controls[0] as CodeEditor;
            if (editor == null)
                return;
            tsbSave.Enabled = editor.Modified;
        }

		/// <summary>
		/// Only a modified editor prompts: Cancel keeps the tab via e.Cancel, Yes writes to the
		/// path in the page's Tag, and No closes without saving.
		/// </summary>
		private static void TcCodeTabClosing(object sender, TabControlCancelEventArgs e)
		{
			var editor = e.TabPage.Controls[0] as CodeEditor;
            if (editor == null) return;
			if (editor.Modified)
			{
				var r = MessageBox.Show("file has been modified,save it ?", Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				if (r == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
				else if (r == DialogResult.Yes)
					editor.SaveFile(e.TabPage.Tag.ToString());
			}
		}

        private void CodeTemplateView_Load(object sender, EventArgs e)
        {

        }

		/// <summary>
		/// Appends one root per folder in list order; existing nodes are kept.
		/// </summary>
		public void DataBind(List<TemplateFolder> folders)
        {
            folders.ForEach(BindRoot);
        }
		/// <summary>
		/// The root shows the folder's Name rather than the directory name, and gets no context
		/// menu, so it can't be deleted or renamed from a menu.
		/// </summary>
		private void BindRoot(TemplateFolder folder)
		{
            var dirInfo = new DirectoryInfo(folder.Location);
			var node = BuildMenuFromDir(dirInfo, folder,true);
            node.Text = folder.Name;
            node.ContextMenuStrip = null;
			tvTemplate.Nodes.Add(node);
			node.Expand();
		}

        /// <summary>
        /// Maps each TemplateFolder.Groups entry to a directory under root by its Value, giving a
        /// root its fixed group folders rather than whatever directories exist on disk.
        /// </summary>
        private IEnumerable<DirectoryInfo> GetSpecialGroupFolders(string root)
        {
            return TemplateFolder.Groups.Select(p => Path.Combine(root, p.Value)).Select(dirName => new DirectoryInfo(dirName));
        }

		/// <summary>
		/// Recursive: each level copies folder via CopyByXmlSerializer and points the copy at this
		/// directory, so every folder node owns its own TemplateFolder. With isMajor the children
		/// are the group folders, and below that they are the real subdirectories; subfolders come
		/// first, then one node per *.xslt file, tagged with a TemplateFile that refers to the
		/// copy.
		/// </summary>
		private TreeNode BuildMenuFromDir(DirectoryInfo dir, TemplateFolder folder, bool isMajor)
		{
			var fol = folder.CopyByXmlSerializer();
			fol.Location = dir.FullName;
            var node = new TreeNode(dir.Name, FolderImageIndex, FolderImageIndex) { Tag = fol };
            var dirs = isMajor ? GetSpecialGroupFolders(fol.Location).ToArray() : dir.GetDirectories();
			foreach (var childDir in dirs)
			{
				var childNode = BuildMenuFromDir(childDir, fol,false);
                // Menus are attached only outside built-in folders, so built-in templates offer no
                // rename, delete or add from a menu.
                if (!fol.IsBuiltIn)
                    childNode.ContextMenuStrip = cmsFolder;
				node.Nodes.Add(childNode);
			}
            var files = dir.GetFiles("*.xslt");
			foreach (var fileInfo in files)
			{
				var fileNode = new TreeNode(Path.GetFileNameWithoutExtension(fileInfo.Name), FileImageIndex, FileImageIndex)
				{
                    Tag = new TemplateFile{Folder = fol,Location= fileInfo.FullName}
				};
                if (!folder.IsBuiltIn)
                    fileNode.ContextMenuStrip = cmsFile;
	            node.Nodes.Add(fileNode);
			}
			return node;
		}


		/// <summary>
		/// A TreeView does not move its selection on a right-click, and the context-menu handlers
		/// read SelectedNode, so selecting here makes them act on the clicked node.
		/// </summary>
		private void TvTemplateNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			tvTemplate.SelectedNode = e.Node;
		}

		/// <summary>
		/// Only file nodes open. The file is read on every double-click, but ShowTab discards that
		/// text when a tab for the path already exists.
		/// </summary>
		private void TvTemplateNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			tvTemplate.SelectedNode = e.Node;
			var node = e.Node;
			if (node.ImageIndex == FileImageIndex)
			{
				var file = node.Tag as TemplateFile;
				if (file == null) return;
				ShowTab(file, FileIO.ReadText(file.Location));
			}
		}

		/// <summary>
		/// Level 0 is a root and level 1 a group folder. New needs a folder to add to, and Delete
		/// shows only at level 2 and deeper, so roots and group folders stay.
		/// </summary>
		private void TvTemplateAfterSelect(object sender, TreeViewEventArgs e)
		{
		    tsbNew.Enabled = e.Node.Level > 0;
            menuDeleteFolder.Visible = e.Node.Level > 1;
        }

        /// <summary>
        /// Root and group folders and built-in folders can't be renamed; file nodes are never
        /// cancelled here.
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

        /// <summary>
        /// e.Label is null when the user leaves the text unchanged or presses Escape. The trimmed
        /// name is rejected if it is empty, holds an invalid file-name character, or matches the
        /// old name ignoring case: " orders " over "Orders" trims to "orders", compares equal, and
        /// is cancelled.
        /// </summary>
        private void TvTemplateAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
                return;
            }
            var name = e.Label.Trim();
            if (string.IsNullOrEmpty(name) 
                ||  IncludesInvalidChar(name,Path.GetInvalidFileNameChars()) || string.Compare(_nameBeforeEdit,name,true)==0)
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
                    // A file missing on disk loses its node and its tab.
                    MessageBox.Show("file is not exists.");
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
        /// The new path is the parent directory plus the name, so C:\T\Sql\Old renamed to New
        /// becomes C:\T\Sql\New. The move happens before Tag changes, so a failed move leaves Tag
        /// as it was.
        /// </summary>
        private void RenameFolder(NodeLabelEditEventArgs e, string name)
        {
            var folder = e.Node.Tag as TemplateFolder;
            var prevDir = new DirectoryInfo(folder.Location);
            var loc = prevDir.Parent.FullName +"\\"+ name;
            Directory.Move(folder.Location, loc);
            folder.Location = loc;
            // Rewrites the Location of each descendant folder and file, and the paths of their
            // open tabs, from the new root and the node texts.
            UpdateSubNodesTag(e.Node.Nodes,loc);
        }

        /// <summary>
        /// Only paths in memory change, since Directory.Move already moved the contents. A folder
        /// node gets root plus its node text, and a file node gets root plus its current file name:
        /// C:\A\Old\x.xslt under a root renamed to C:\A\New becomes C:\A\New\x.xslt.
        /// </summary>
        private void UpdateSubNodesTag(TreeNodeCollection nodes,string root)
        {
            foreach (TreeNode node in nodes)
            {
                var templateFolder = node.Tag as TemplateFolder;
                if (templateFolder == null)
                {
                    // A file node: its path and that of its open tab move with the folder.
                    var templateFile = (TemplateFile) node.Tag;
                    var loc = Path.Combine(root, Path.GetFileName(templateFile.Location));
                    foreach (TabPage t in _tcCode.TabPages)
                    {
                        if (templateFile.Location == t.Tag.ToString())
                            t.Tag = loc;
                    }
                    templateFile.Location = loc;
                    continue;
                }
                templateFolder.Location = Path.Combine(root, node.Text);
                UpdateSubNodesTag(node.Nodes,templateFolder.Location);
            }
        }

        /// <summary>
        /// Keeps the directory and forces the .xslt extension, so "Orders" becomes ...\Orders.xslt.
        /// File.Move runs first, so if it throws nothing else changes and the caller's catch
        /// handles it; then any tab for the old path takes the new title and path and is selected.
        /// </summary>
        private void RenameFile(NodeLabelEditEventArgs e, string name)
        {
            var templateFile = e.Node.Tag as TemplateFile;
            var prev = templateFile.Location;
            var newName = Path.GetDirectoryName(prev) + "\\"+name+".xslt";
            File.Move(prev,newName);
            foreach(TabPage t in _tcCode.TabPages)
            {
                if (prev == t.Tag.ToString())
                {
                    t.Text = Path.GetFileNameWithoutExtension(newName);
                    t.Tag = newName;
                    _tcCode.SelectedTab = t;
                    break;
                }
            }
            templateFile.Location = newName;
           
        }

        /// <summary>
        /// Pairs every character of name with every invalid character and reports whether any pair
        /// matches; an empty name gives false.
        /// </summary>
        private static bool IncludesInvalidChar(string name, char[] invalidChars)
        {
          return  name.SelectMany(c => invalidChars, (c, invalidChar) => new {c, invalidChar}).Where(c => c.c == c.invalidChar).Select(c => c.c).Any();
        }

		/// <summary>
		/// An existing tab for the path is just selected. Otherwise a tab titled with the file name
		/// without extension gets the path in Tag and tooltip, plus an XML-highlighted CodeEditor
		/// that is read-only for built-in folders and whose Tag points back to the tab for
		/// EditorCodeChanged.
		/// </summary>
		private void ShowTab(TemplateFile file, string text)
        {
			foreach (var tabPage in _tcCode.TabPages.Cast<TabPage>().Where(tabPage => tabPage.Tag.ToString() == file.Location))
            {
				_tcCode.SelectedTab = tabPage;
				return;
			}
			var tab = new TabPage(Path.GetFileNameWithoutExtension(file.Location))
			{
				Tag = file.Location,ToolTipText = file.Location
			};
		    var codeEditor = new CodeEditor();
			codeEditor.Dock=DockStyle.Fill;
			codeEditor.Text = text;
			codeEditor.Tag = tab;
            codeEditor.ShowTabs = true;
		    codeEditor.IsReadOnly = file.Folder.IsBuiltIn;
		    // Cleared after Text is assigned and before CodeChanged is hooked, so the loaded text
		    // neither counts as an unsaved edit nor adds a marker.
		    codeEditor.Modified = false;
            codeEditor.CodeChanged += EditorCodeChanged;
		    codeEditor.SetHighlighting("XML");
			tab.Controls.Add(codeEditor);
			_tcCode.Controls.Add(tab);
			_tcCode.SelectedTab = tab;
		    tsbLoadFile.Enabled = true;
		}

        /// <summary>
        /// Mirrors editor.Modified as a trailing "*" on the tab title and in Save's state; the
        /// EndsWith checks keep the star from being added or trimmed twice.
        /// </summary>
        private void EditorCodeChanged(object sender, EventArgs e)
        {
           
            var editor = sender as CodeEditor;
            if (editor != null)
            {
                var page = editor.Tag as TabPage;
                if (page == null) return;
                if (editor.Modified && !page.Text.EndsWith("*"))
                {
                    page.Text += "*";
                    tsbSave.Enabled = true;
                }
                else if (!editor.Modified && page.Text.EndsWith("*"))
                {
                    page.Text = page.Text.TrimEnd('*');
                    tsbSave.Enabled = false;
                }
            }
        }

		private void TsbNewClick(object sender, EventArgs e)
		{
            NewTemplate();
		}
        /// <summary>
        /// Works on the selected folder, or on the parent of a selected file.
        /// TemplateCommandHelper.NewTemplate gives the new file's path; the node is appended,
        /// selected and put into label edit, and a tab opens showing a starter stylesheet with
        /// Modified false.
        /// </summary>
        private void NewTemplate()
        {
            var node = tvTemplate.SelectedNode;
            if(node.ImageIndex==FileImageIndex)
                node = node.Parent;
            var folder = node.Tag as TemplateFolder;
            var fileName = TemplateCommandHelper.NewTemplate(folder.Location);
            var xmlFile = new TemplateFile { Folder = folder, Location = fileName };
            var tn = new TreeNode(Path.GetFileNameWithoutExtension(fileName))
            {
                Tag = xmlFile,
                ImageIndex = FileImageIndex,
                SelectedImageIndex = FileImageIndex,
                ContextMenuStrip = cmsFile
            };
            node.Nodes.Add(tn);
            node.ExpandAll();
            tvTemplate.SelectedNode = tn;
            tn.BeginEdit();
            const string xml =
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n"+
                "<xsl:stylesheet version=\"1.0\"      xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"      xmlns:msxsl=\"urn:schemas-microsoft-com:xslt\"      xmlns:user=\"SQL Sharper\"  xmlns:lang=\"\">\r\n"+
                "<xsl:template match=\"/\"></xsl:template>\r\n"+
                "</xsl:stylesheet>";
            ShowTab(xmlFile, xml);
        }

		/// <summary>
		/// After confirmation, replaces the current editor's text with a chosen file's content; the
		/// tab's path is unchanged, so a later save writes that text to the current template.
		/// </summary>
		private void TsbLoadFileClick(object sender, EventArgs e)
		{
		    if (_tcCode.TabCount == 0) return;
		    var editor = _tcCode.SelectedTab.Controls[0] as CodeEditor;
            if (editor == null) return;
            if (MessageBox.Show("This operation will cover current editor,do you want to continue?", Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.OK) return;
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
        /// Acts only on the selected tab, and only when it is modified: it writes to the path in
        /// Tag, trims the "*" and disables Save.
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
        /// Reached from the folder and file context menus, whose nodes carry the matching Tag type.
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
		/// FilePath.GetDefaultFolderName picks a name based on "NewFolder" under the selected
		/// folder; the directory is created, inserted and put into label edit.
		/// </summary>
		private void MenuNewFolderClick(object sender, EventArgs e)
		{
		    var dir = FilePath.GetDefaultFolderName(GetFolderFromSelectedNode(), "NewFolder");
		    Directory.CreateDirectory(dir);
		    tvTemplate.SelectedNode = InsertFolder(dir);
		    tvTemplate.SelectedNode.ContextMenuStrip = cmsFolder;
		    tvTemplate.SelectedNode.BeginEdit();
		}

	    /// <summary>
	    /// Counts the leading folder children whose text sorts at or before the new name, and stops
	    /// at the first file node or later folder. With folders A and C and then file x, new name
	    /// B: A gives index 1, C stops the loop, and B goes in at 1. Tag gets a new TemplateFolder
	    /// that has only Location set.
	    /// </summary>
	    private TreeNode InsertFolder(string folder)
	    {
	        var node = tvTemplate.SelectedNode;
            if (node.ImageIndex == FileImageIndex)
                node = node.Parent;
	        var nodeName = new DirectoryInfo(folder).Name;
	        var i = 0;
	        var index = 0;
	        foreach (TreeNode child in node.Nodes)
	        {
	            if (!IsFolderNode(child) || String.Compare(nodeName, child.Text) < 0)
	            {
                    break;
	            }
	            i++;
	            index = i;
	        }
	        var newNode = node.Nodes.Insert(index, nodeName);
	        newNode.ImageIndex = newNode.SelectedImageIndex = FolderImageIndex;
	        newNode.Tag = new TemplateFolder {Location = folder};
            return newNode;
	    }

		/// <summary>
		/// After the recursive delete, tabs are closed only for files directly in that folder,
		/// compared via Path.GetDirectoryName.
		/// </summary>
		private void MenuDeleteFolderClick(object sender, EventArgs e)
		{
			if (MessageBox.Show("Are you sure to delete this folder?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.Yes) return;
			var node = tvTemplate.SelectedNode;
			var folder = node.Tag as TemplateFolder;
			// The node and tabs stay if the delete throws.
			try
			{
				Directory.Delete(folder.Location,true);
				node.Remove();
				var tempPages = new List<TabPage>();
				foreach (TabPage t in _tcCode.TabPages)
				{
					if (folder.Location == Path.GetDirectoryName(t.Tag.ToString()))
					{
						tempPages.Add(t);
					}
				}
				tempPages.ForEach(t=>_tcCode.TabPages.Remove(t));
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
			if (MessageBox.Show("Are you sure to delete this template?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.Yes) return;
            DeleteFileNode(tvTemplate.SelectedNode);
		}

        /// <summary>
        /// The path comes from the selected node, so callers pass the selected node. Node and
        /// matching tab are removed in finally even if File.Delete throws, and the exception still
        /// propagates.
        /// </summary>
        private void DeleteFileNode(TreeNode node)
        {
            var file = GetFileFromSelectedNode();
            try
            {
                File.Delete(file);
            }
            finally
            {
                node.Remove();
                var tempPages = new List<TabPage>();
                foreach (TabPage t in _tcCode.TabPages)
                {
                    if (file == t.Tag.ToString())
                    {
                        tempPages.Add(t);
                        break;
                    }
                }
                tempPages.ForEach(t => _tcCode.TabPages.Remove(t));
            }
        }

		private void MenuExplorerFolderClick(object sender, EventArgs e)
		{
			// Process.Start with a directory path opens it in the shell's file browser.
			Process.Start(GetFolderFromSelectedNode());
		}

		private void MenuExplorerFileClick(object sender, EventArgs e)
		{
			Process.Start(Path.GetDirectoryName(GetFileFromSelectedNode()));
		}

	    
	}
}
