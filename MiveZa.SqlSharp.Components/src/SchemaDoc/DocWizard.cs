/*
 * Lets the user move tables between two multi-select list boxes and choose an output path, then
 * writes an HTML schema document for the tables in the right-hand list. The constructor fills the
 * left list with the Table objects themselves. The arrow buttons move those same objects between
 * the lists, so each entry sits in one list or the other, never both. OK checks the path and the
 * right list, then Output serializes the tables, transforms them through a template, writes the
 * file, sets DialogResult and opens the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using MiveZa.CodeGenerator;
using MiveZa.Database.Objects;
using MiveZa.IO;
using MiveZa.Xml;
using SqlSharp.Util;

namespace MiveZa.SqlSharp.Components.SchemaDoc
{
    /// <summary>
    /// Dual-list picker. Tables moved into the right list are rendered through an XSLT template to
    /// one HTML file, which is then opened.
    /// </summary>
    public class DocWizard : BaseDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Button btnBackAll;
        private Button btnBack;
        private Button btnGoAll;
        private Button btnGo;
        private ListBox listBox2;
        private ListBox listBox1;
        private SaveFileDialog saveFileDialogDoc;
        private Button btnOpen;
        private TextBox txtPath;
        private Label label1;
        private Button button2;
        private Button button1;

        public DocWizard(IEnumerable<Table> tables)
        {
            InitializeComponent();

            foreach (Table table in tables)
            {
                // The Table objects themselves are the items, so each row shows Table.ToString().
                listBox1.Items.Add(table);
            }
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            // The filter offers both .htm and .doc, but the file written is always the HTML text
            // that Output produces.
            if (saveFileDialogDoc.ShowDialog() == DialogResult.OK)
            {
                // The text box stays editable, so a typed path is used the same way as one chosen
                // here.
                txtPath.Text = saveFileDialogDoc.FileName;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // A blank path or an empty right list returns silently and keeps the dialog open.
            if (string.IsNullOrEmpty(txtPath.Text.Trim()))
            {
                return;
            }

            List<Table> tables = GetChecked();
            if (tables == null || tables.Count == 0)
            {
                return;
            }

            // The trimmed path is the one used, so leading or trailing spaces never reach the file
            // system.
            Output(tables, txtPath.Text.Trim());
        }

        /// <summary>
        /// Serializes the tables plus a KeyImage option holding the absolute path of key.png, then
        /// transforms the XML with doc.xslt. A bare file name has no parent, so no folder is
        /// created for it. Process.Start opens the file with its associated program.
        /// </summary>
        public void Output(List<Table> tables, string filePath)
        {
            // The KeyImage option travels in the same serialized XML as the tables, so the
            // template receives both in one document.
            var meta = new CodeMeta<List<Table>>(tables);
            meta.Options = new List<OutputOption>
                               {
                                   new OutputOption
                                       {
                                           Name = "KeyImage",
                                           Value =
                                               System.IO.Path.Combine(Paths.AddinRoot, @"InnerTemplate\Database\Document\key.png")
                                       }
                               };
            string xmlStr = XmlSerializerHelper.GetXmlStringFromObject(meta);
            string html =
                CodeGen.Util.CodeGenerator.GenerateFromFile(
                    string.Format(@"{0}\InnerTemplate\Database\Document\doc.xslt", Paths.AddinRoot), xmlStr);
            var parent = System.IO.Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(parent) && !System.IO.Directory.Exists(parent))
            {
                // CreateDirectory also creates every missing level, so "C:\a\b\doc.htm" works even
                // when neither a nor b exists.
                System.IO.Directory.CreateDirectory(parent);
            }
            // An exception from the transform or the write escapes before DialogResult is set, so
            // the dialog does not close as OK.
            FileIO.WriteText(filePath, html);
            DialogResult = DialogResult.OK;
            // Setting DialogResult on a modal form closes it only after this handler returns, so
            // the file still gets launched.
            Process.Start(filePath);
        }

        /// <summary>
        /// Every item in listBox2 is output, whether highlighted or not.
        /// </summary>
        private List<Table> GetChecked()
        {
            var tables = new List<Table>();
            foreach (Table item in listBox2.Items)
            {
                tables.Add(item);
            }

            return tables;
        }

        private void btnGo_Click(object sender, EventArgs e)
        {
            // The count is taken once and item 0 is moved each pass, because each removal shrinks
            // SelectedItems. With 3 selected, the current first one is moved three times.
            var indexCount = listBox1.SelectedItems.Count;
            for (int i = 0; i < indexCount; i++)
            {
                listBox2.Items.Add(listBox1.SelectedItems[0]);
                listBox1.Items.Remove(listBox1.SelectedItems[0]);
            }
        }

        private void btnGoAll_Click(object sender, EventArgs e)
        {
            // Reading Count each pass is fine because listBox1 is cleared only after the copy.
            for (int i = 0; i < listBox1.Items.Count; i++)
            {
                listBox2.Items.Add(listBox1.Items[i]);
            }
            listBox1.Items.Clear();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // This uses the same take-the-first-selected pattern as btnGo_Click, in reverse. Moved
            // tables are appended to the end of listBox1, so their original order is not restored.
            var indexCount = listBox2.SelectedItems.Count;
            for (int i = 0; i < indexCount; i++)
            {
                listBox1.Items.Add(listBox2.SelectedItems[0]);
                listBox2.Items.Remove(listBox2.SelectedItems[0]);
            }
        }

        private void btnBackAll_Click(object sender, EventArgs e)
        {
            // This copies first and clears afterwards, as btnGoAll_Click does, so the loop bound
            // stays stable while items are added.
            for (int i = 0; i < listBox2.Items.Count; i++)
            {
                listBox1.Items.Add(listBox2.Items[i]);
            }
            listBox2.Items.Clear();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            btnBackAll = new System.Windows.Forms.Button();
            btnBack = new System.Windows.Forms.Button();
            btnGoAll = new System.Windows.Forms.Button();
            btnGo = new System.Windows.Forms.Button();
            listBox2 = new System.Windows.Forms.ListBox();
            listBox1 = new System.Windows.Forms.ListBox();
            saveFileDialogDoc = new System.Windows.Forms.SaveFileDialog();
            btnOpen = new System.Windows.Forms.Button();
            txtPath = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            button2 = new System.Windows.Forms.Button();
            button1 = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // btnBackAll
            // 
            btnBackAll.Location = new System.Drawing.Point(188, 181);
            btnBackAll.Name = "btnBackAll";
            btnBackAll.Size = new System.Drawing.Size(42, 23);
            btnBackAll.TabIndex = 22;
            btnBackAll.Text = "<<";
            btnBackAll.UseVisualStyleBackColor = true;
            btnBackAll.Click += new System.EventHandler(btnBackAll_Click);
            // 
            // btnBack
            // 
            btnBack.Location = new System.Drawing.Point(187, 135);
            btnBack.Name = "btnBack";
            btnBack.Size = new System.Drawing.Size(42, 23);
            btnBack.TabIndex = 21;
            btnBack.Text = "<";
            btnBack.UseVisualStyleBackColor = true;
            btnBack.Click += new System.EventHandler(btnBack_Click);
            // 
            // btnGoAll
            // 
            btnGoAll.Location = new System.Drawing.Point(187, 82);
            btnGoAll.Name = "btnGoAll";
            btnGoAll.Size = new System.Drawing.Size(42, 23);
            btnGoAll.TabIndex = 20;
            btnGoAll.Text = ">>";
            btnGoAll.UseVisualStyleBackColor = true;
            btnGoAll.Click += new System.EventHandler(btnGoAll_Click);
            // 
            // btnGo
            // 
            btnGo.Location = new System.Drawing.Point(187, 39);
            btnGo.Name = "btnGo";
            btnGo.Size = new System.Drawing.Size(42, 23);
            btnGo.TabIndex = 19;
            btnGo.Text = ">";
            btnGo.UseVisualStyleBackColor = true;
            btnGo.Click += new System.EventHandler(btnGo_Click);
            // 
            // listBox2
            // 
            listBox2.FormattingEnabled = true;
            listBox2.ItemHeight = 12;
            listBox2.Location = new System.Drawing.Point(269, 22);
            listBox2.Name = "listBox2";
            listBox2.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            listBox2.Size = new System.Drawing.Size(137, 220);
            listBox2.TabIndex = 18;
            // 
            // listBox1
            // 
            listBox1.FormattingEnabled = true;
            listBox1.ItemHeight = 12;
            listBox1.Location = new System.Drawing.Point(21, 22);
            listBox1.Name = "listBox1";
            listBox1.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            listBox1.Size = new System.Drawing.Size(140, 220);
            listBox1.TabIndex = 17;
            // 
            // saveFileDialogDoc
            // 
            saveFileDialogDoc.Filter = "html file(*.htm)|*.htm|word files (*.doc)|*.doc";
            // 
            // btnOpen
            // 
            btnOpen.Location = new System.Drawing.Point(358, 267);
            btnOpen.Name = "btnOpen";
            btnOpen.Size = new System.Drawing.Size(75, 23);
            btnOpen.TabIndex = 16;
            btnOpen.Text = "Browser";
            btnOpen.UseVisualStyleBackColor = true;
            btnOpen.Click += new System.EventHandler(btnOpen_Click);
            // 
            // txtPath
            // 
            txtPath.Location = new System.Drawing.Point(95, 269);
            txtPath.Name = "txtPath";
            txtPath.Size = new System.Drawing.Size(249, 21);
            txtPath.TabIndex = 15;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(19, 272);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(59, 12);
            label1.TabIndex = 14;
            label1.Text = "File Path";
            // 
            // button2
            // 
            button2.CausesValidation = false;
            button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            button2.Location = new System.Drawing.Point(269, 309);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(75, 23);
            button2.TabIndex = 13;
            button2.Text = "Cancel";
            button2.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(149, 309);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(75, 23);
            button1.TabIndex = 12;
            button1.Text = "OK";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new System.EventHandler(button1_Click);
            // 
            // DocWizard
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(445, 358);
            Controls.Add(btnBackAll);
            Controls.Add(btnBack);
            Controls.Add(btnGoAll);
            Controls.Add(btnGo);
            Controls.Add(listBox2);
            Controls.Add(listBox1);
            Controls.Add(btnOpen);
            Controls.Add(txtPath);
            Controls.Add(label1);
            Controls.Add(button2);
            Controls.Add(button1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DocWizard";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Table Schema Document Wizard";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
