namespace MiveZa.SqlSharp.Components.SchemaDoc
{
    partial class TableSchemaView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.gridColumns = new System.Windows.Forms.DataGridView();
            this.gridKeys = new System.Windows.Forms.DataGridView();
            this.lblDescription = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.gridColumns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridKeys)).BeginInit();
            this.SuspendLayout();
            // 
            // gridColumns
            // 
            this.gridColumns.AllowUserToAddRows = false;
            this.gridColumns.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.gridColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridColumns.Location = new System.Drawing.Point(0, 24);
            this.gridColumns.Name = "gridColumns";
            this.gridColumns.ReadOnly = true;
            this.gridColumns.Size = new System.Drawing.Size(600, 256);
            this.gridColumns.TabIndex = 0;
            // 
            // gridKeys
            // 
            this.gridKeys.AllowUserToAddRows = false;
            this.gridKeys.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.gridKeys.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gridKeys.Location = new System.Drawing.Point(0, 280);
            this.gridKeys.Name = "gridKeys";
            this.gridKeys.ReadOnly = true;
            this.gridKeys.Size = new System.Drawing.Size(600, 120);
            this.gridKeys.TabIndex = 1;
            // 
            // lblDescription
            // 
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDescription.Location = new System.Drawing.Point(0, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(600, 24);
            this.lblDescription.TabIndex = 2;
            // 
            // TableSchemaView
            // 
            this.Controls.Add(this.gridColumns);
            this.Controls.Add(this.gridKeys);
            this.Controls.Add(this.lblDescription);
            this.Name = "TableSchemaView";
            this.Size = new System.Drawing.Size(600, 400);
            ((System.ComponentModel.ISupportInitialize)(this.gridColumns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridKeys)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView gridColumns;
        private System.Windows.Forms.DataGridView gridKeys;
        private System.Windows.Forms.Label lblDescription;
    }
}
