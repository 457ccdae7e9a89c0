namespace MiveZa.SqlSharper.CodeGen.Controls
{
	partial class CodeTemplateView
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CodeTemplateView));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.tsbNew = new System.Windows.Forms.ToolStripButton();
			this.tsbLoadFile = new System.Windows.Forms.ToolStripButton();
			this.tsbSave = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.tvTemplate = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.cmsFolder = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuNewTemp = new System.Windows.Forms.ToolStripMenuItem();
			this.menuNewFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.menuDeleteFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.menuExplorerFolder = new System.Windows.Forms.ToolStripMenuItem();
			this.cmsFile = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuRenameFile = new System.Windows.Forms.ToolStripMenuItem();
			this.menuDeleteFile = new System.Windows.Forms.ToolStripMenuItem();
			this.menuExplorerFile = new System.Windows.Forms.ToolStripMenuItem();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.cmsFolder.SuspendLayout();
			this.cmsFile.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsbNew,
			this.tsbLoadFile,
			this.tsbSave,
			this.toolStripSeparator});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(1026, 25);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// tsbNew
			// 
			this.tsbNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbNew.Image = ((System.Drawing.Image)(resources.GetObject("tsbNew.Image")));
			this.tsbNew.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbNew.Name = "tsbNew";
			this.tsbNew.Size = new System.Drawing.Size(23, 22);
			this.tsbNew.Text = "New Template";
			this.tsbNew.Click += new System.EventHandler(this.TsbNewClick);
			// 
			// tsbLoadFile
			// 
			this.tsbLoadFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbLoadFile.Image = ((System.Drawing.Image)(resources.GetObject("tsbLoadFile.Image")));
			this.tsbLoadFile.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbLoadFile.Name = "tsbLoadFile";
			this.tsbLoadFile.Size = new System.Drawing.Size(23, 22);
			this.tsbLoadFile.Text = "Load reference template";
			this.tsbLoadFile.Click += new System.EventHandler(this.TsbLoadFileClick);
			// 
			// tsbSave
			// 
			this.tsbSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbSave.Image = ((System.Drawing.Image)(resources.GetObject("tsbSave.Image")));
			this.tsbSave.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbSave.Name = "tsbSave";
			this.tsbSave.Size = new System.Drawing.Size(23, 22);
			this.tsbSave.Text = "Save";
			this.tsbSave.Click += new System.EventHandler(this.TsbSaveClick);
			// 
			// toolStripSeparator
			// 
			this.toolStripSeparator.Name = "toolStripSeparator";
			this.toolStripSeparator.Size = new System.Drawing.Size(6, 25);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 25);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.tvTemplate);
			this.splitContainer1.Size = new System.Drawing.Size(1026, 501);
			this.splitContainer1.SplitterDistance = 191;
			this.splitContainer1.TabIndex = 1;
			// 
			// tvTemplate
			// 
			this.tvTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvTemplate.ImageIndex = 0;
			this.tvTemplate.ImageList = this.imageList1;
			this.tvTemplate.LabelEdit = true;
			this.tvTemplate.Location = new System.Drawing.Point(0, 0);
			this.tvTemplate.Name = "tvTemplate";
			this.tvTemplate.SelectedImageIndex = 0;
			this.tvTemplate.Size = new System.Drawing.Size(191, 501);
			this.tvTemplate.TabIndex = 0;
			this.tvTemplate.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.TvTemplateBeforeLabelEdit);
			this.tvTemplate.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.TvTemplateAfterLabelEdit);
			this.tvTemplate.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TvTemplateAfterSelect);
			this.tvTemplate.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TvTemplateNodeMouseClick);
			this.tvTemplate.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TvTemplateNodeMouseDoubleClick);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "folder");
			this.imageList1.Images.SetKeyName(1, "template");
			this.imageList1.Images.SetKeyName(2, "xslt");
			this.imageList1.Images.SetKeyName(3, "includeXslt");
			// 
			// cmsFolder
			// 
			this.cmsFolder.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.menuNewTemp,
			this.menuNewFolder,
			this.menuDeleteFolder,
			this.menuExplorerFolder});
			this.cmsFolder.Name = "cmsFolder";
			this.cmsFolder.Size = new System.Drawing.Size(228, 92);
			// 
			// menuNewTemp
			// 
			this.menuNewTemp.Name = "menuNewTemp";
			this.menuNewTemp.Size = new System.Drawing.Size(227, 22);
			this.menuNewTemp.Text = "&New Template";
			this.menuNewTemp.Click += new System.EventHandler(this.MenuNewTempClick);
			// 
			// menuNewFolder
			// 
			this.menuNewFolder.Name = "menuNewFolder";
			this.menuNewFolder.Size = new System.Drawing.Size(227, 22);
			this.menuNewFolder.Text = "&New Folder";
			this.menuNewFolder.Click += new System.EventHandler(this.MenuNewFolderClick);
			// 
			// menuDeleteFolder
			// 
			this.menuDeleteFolder.Name = "menuDeleteFolder";
			this.menuDeleteFolder.Size = new System.Drawing.Size(227, 22);
			this.menuDeleteFolder.Text = "&Delete";
			this.menuDeleteFolder.Click += new System.EventHandler(this.MenuDeleteFolderClick);
			// 
			// menuExplorerFolder
			// 
			this.menuExplorerFolder.Name = "menuExplorerFolder";
			this.menuExplorerFolder.Size = new System.Drawing.Size(227, 22);
			this.menuExplorerFolder.Text = "View in &Windows Explorer";
			this.menuExplorerFolder.Click += new System.EventHandler(this.MenuExplorerFolderClick);
			// 
			// cmsFile
			// 
			this.cmsFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.menuRenameFile,
			this.menuDeleteFile,
			this.menuExplorerFile});
			this.cmsFile.Name = "cmsFolder";
			this.cmsFile.Size = new System.Drawing.Size(228, 92);
			// 
			// menuRenameFile
			// 
			this.menuRenameFile.Name = "menuRenameFile";
			this.menuRenameFile.Size = new System.Drawing.Size(227, 22);
			this.menuRenameFile.Text = "&Rename";
			this.menuRenameFile.Click += new System.EventHandler(this.MenuRenameFileClick);
			// 
			// menuDeleteFile
			// 
			this.menuDeleteFile.Name = "menuDeleteFile";
			this.menuDeleteFile.Size = new System.Drawing.Size(227, 22);
			this.menuDeleteFile.Text = "&Delete";
			this.menuDeleteFile.Click += new System.EventHandler(this.MenuDeleteFileClick);
			// 
			// menuExplorerFile
			// 
			this.menuExplorerFile.Name = "menuExplorerFile";
			this.menuExplorerFile.Size = new System.Drawing.Size(227, 22);
			this.menuExplorerFile.Text = "View in &Windows Explorer";
			this.menuExplorerFile.Click += new System.EventHandler(this.MenuExplorerFileClick);
			// 
			// CodeTemplateView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.toolStrip1);
			this.Name = "CodeTemplateView";
			this.Size = new System.Drawing.Size(1026, 526);
			this.Load += new System.EventHandler(this.CodeTemplateView_Load);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.cmsFolder.ResumeLayout(false);
			this.cmsFile.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.TreeView tvTemplate;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolStripButton tsbNew;
		private System.Windows.Forms.ToolStripButton tsbLoadFile;
		private System.Windows.Forms.ToolStripButton tsbSave;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
		private System.Windows.Forms.ContextMenuStrip cmsFolder;
		private System.Windows.Forms.ToolStripMenuItem menuNewFolder;
		private System.Windows.Forms.ToolStripMenuItem menuDeleteFolder;
		private System.Windows.Forms.ContextMenuStrip cmsFile;
		private System.Windows.Forms.ToolStripMenuItem menuRenameFile;
		private System.Windows.Forms.ToolStripMenuItem menuDeleteFile;
		private System.Windows.Forms.ToolStripMenuItem menuNewTemp;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.ToolStripMenuItem menuExplorerFolder;
		private System.Windows.Forms.ToolStripMenuItem menuExplorerFile;
	}
}
