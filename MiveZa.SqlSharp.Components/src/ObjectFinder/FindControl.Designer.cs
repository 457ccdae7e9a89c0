namespace MiveZa.SqlSharp.Components.ObjectFinder
{
    partial class FindControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindControl));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.txtKeywords = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButtonSearch = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.dbBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbFilter = new System.Windows.Forms.ToolStripButton();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelResults = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.gbFilter = new System.Windows.Forms.GroupBox();
            this.chbFunc = new System.Windows.Forms.CheckBox();
            this.chbSP = new System.Windows.Forms.CheckBox();
            this.chbView = new System.Windows.Forms.CheckBox();
            this.chbTable = new System.Windows.Forms.CheckBox();
            this.listViewResults = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.gbFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.txtKeywords,
            this.toolStripButtonSearch,
            this.toolStripLabel2,
            this.dbBox,
            this.toolStripSeparator1,
            this.tsbFilter});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(455, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(68, 22);
            this.toolStripLabel1.Text = "Search for";
            // 
            // txtKeywords
            // 
            this.txtKeywords.Name = "txtKeywords";
            this.txtKeywords.Size = new System.Drawing.Size(100, 25);
            this.txtKeywords.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripTextBox_KeyDown);
            // 
            // toolStripButtonSearch
            // 
            this.toolStripButtonSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSearch.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSearch.Image")));
            this.toolStripButtonSearch.ImageTransparentColor = System.Drawing.Color.White;
            this.toolStripButtonSearch.Name = "toolStripButtonSearch";
            this.toolStripButtonSearch.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSearch.Text = "Start search";
            this.toolStripButtonSearch.Click += new System.EventHandler(this.toolStripButtonSearch_Click);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(18, 22);
            this.toolStripLabel2.Text = "in";
            // 
            // dbBox
            // 
            this.dbBox.Name = "dbBox";
            this.dbBox.Size = new System.Drawing.Size(121, 25);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbFilter
            // 
            this.tsbFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFilter.Image = Resource.Filter;
            this.tsbFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFilter.Name = "tsbFilter";
            this.tsbFilter.Size = new System.Drawing.Size(23, 22);
            this.tsbFilter.Text = "Filter Objects";
            this.tsbFilter.Click += new System.EventHandler(this.tsbFilter_Click);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "table.png");
            this.imageList.Images.SetKeyName(1, "view.png");
            this.imageList.Images.SetKeyName(2, "sp.png");
            this.imageList.Images.SetKeyName(3, "function.png");
            this.imageList.Images.SetKeyName(4, "tablefunction.png");
            this.imageList.Images.SetKeyName(5, "trigger.png");
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelResults,
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 345);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(455, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelResults
            // 
            this.toolStripStatusLabelResults.Name = "toolStripStatusLabelResults";
            this.toolStripStatusLabelResults.Size = new System.Drawing.Size(15, 17);
            this.toolStripStatusLabelResults.Text = "0";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(49, 17);
            this.toolStripStatusLabel1.Text = "Results";
            // 
            // gbFilter
            // 
            this.gbFilter.Controls.Add(this.chbFunc);
            this.gbFilter.Controls.Add(this.chbSP);
            this.gbFilter.Controls.Add(this.chbView);
            this.gbFilter.Controls.Add(this.chbTable);
            this.gbFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbFilter.Location = new System.Drawing.Point(0, 25);
            this.gbFilter.Name = "gbFilter";
            this.gbFilter.Size = new System.Drawing.Size(455, 47);
            this.gbFilter.TabIndex = 3;
            this.gbFilter.TabStop = false;
            this.gbFilter.Text = "Filter";
            // 
            // chbFunc
            // 
            this.chbFunc.AutoSize = true;
            this.chbFunc.Checked = true;
            this.chbFunc.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbFunc.Location = new System.Drawing.Point(335, 20);
            this.chbFunc.Name = "chbFunc";
            this.chbFunc.Size = new System.Drawing.Size(72, 16);
            this.chbFunc.TabIndex = 3;
            this.chbFunc.Tag = "UserDefinedFunction";
            this.chbFunc.Text = "Function";
            this.chbFunc.UseVisualStyleBackColor = true;
            // 
            // chbSP
            // 
            this.chbSP.AutoSize = true;
            this.chbSP.Checked = true;
            this.chbSP.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSP.Location = new System.Drawing.Point(189, 21);
            this.chbSP.Name = "chbSP";
            this.chbSP.Size = new System.Drawing.Size(120, 16);
            this.chbSP.TabIndex = 2;
            this.chbSP.Tag = "StoredProcedure";
            this.chbSP.Text = "Stored Procedure";
            this.chbSP.UseVisualStyleBackColor = true;
            // 
            // chbView
            // 
            this.chbView.AutoSize = true;
            this.chbView.Checked = true;
            this.chbView.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbView.Location = new System.Drawing.Point(115, 21);
            this.chbView.Name = "chbView";
            this.chbView.Size = new System.Drawing.Size(48, 16);
            this.chbView.TabIndex = 1;
            this.chbView.Tag = "View";
            this.chbView.Text = "View";
            this.chbView.UseVisualStyleBackColor = true;
            // 
            // chbTable
            // 
            this.chbTable.AutoSize = true;
            this.chbTable.Checked = true;
            this.chbTable.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbTable.Location = new System.Drawing.Point(30, 21);
            this.chbTable.Name = "chbTable";
            this.chbTable.Size = new System.Drawing.Size(54, 16);
            this.chbTable.TabIndex = 0;
            this.chbTable.Tag = "Table";
            this.chbTable.Text = "Table";
            this.chbTable.UseVisualStyleBackColor = true;
            // 
            // listViewResults
            // 
            this.listViewResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listViewResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewResults.FullRowSelect = true;
            this.listViewResults.GridLines = true;
            this.listViewResults.Location = new System.Drawing.Point(0, 72);
            this.listViewResults.MultiSelect = false;
            this.listViewResults.Name = "listViewResults";
            this.listViewResults.Size = new System.Drawing.Size(455, 273);
            this.listViewResults.SmallImageList = this.imageList;
            this.listViewResults.TabIndex = 4;
            this.listViewResults.UseCompatibleStateImageBehavior = false;
            this.listViewResults.View = System.Windows.Forms.View.Details;
            this.listViewResults.SizeChanged += new System.EventHandler(this.listViewResults_SizeChanged);
            this.listViewResults.DoubleClick += new System.EventHandler(this.listViewResults_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 250;
            // 
            // FindControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listViewResults);
            this.Controls.Add(this.gbFilter);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "FindControl";
            this.Size = new System.Drawing.Size(455, 367);
            this.Load += new System.EventHandler(this.FindControl_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.gbFilter.ResumeLayout(false);
            this.gbFilter.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripTextBox txtKeywords;
        private System.Windows.Forms.ToolStripButton toolStripButtonSearch;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelResults;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.GroupBox gbFilter;
        private System.Windows.Forms.ListView listViewResults;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.CheckBox chbSP;
        private System.Windows.Forms.CheckBox chbView;
        private System.Windows.Forms.CheckBox chbTable;
        private System.Windows.Forms.ToolStripButton tsbFilter;
        private System.Windows.Forms.CheckBox chbFunc;
        private System.Windows.Forms.ToolStripComboBox dbBox;
    }
}
