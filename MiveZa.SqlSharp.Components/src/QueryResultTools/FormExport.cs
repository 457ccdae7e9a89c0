using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace MiveZa.SqlSharp.Components.QueryResultTools
{
    /// <summary>
    /// Shows the result sets of a query and saves the chosen one as a CSV file, or all of them as
    /// one XML file.
    /// </summary>
    public partial class FormExport : BaseDialog
    {
        private readonly DataSet _data;

        public FormExport(DataSet data)
        {
            InitializeComponent();
            _data = data;
            foreach (DataTable table in data.Tables)
            {
                var page = new TabPage("Sheet" + Counter.SheetCounter);
                page.Controls.Add(new DataGridView {Dock = DockStyle.Fill, ReadOnly = true, DataSource = table});
                tabControlResults.TabPages.Add(page);
            }
            btnExport.Enabled = data.Tables.Count > 0;
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            if (saveFileDialogExport.ShowDialog(this) == DialogResult.OK)
                Export(saveFileDialogExport.FileName, tabControlResults.SelectedIndex);
        }

        /// <summary>
        /// A .xml file takes every result set; any other file takes the result set at index as CSV.
        /// </summary>
        public void Export(string fileName, int index)
        {
            if (string.Equals(Path.GetExtension(fileName), ".xml", StringComparison.OrdinalIgnoreCase))
            {
                _data.WriteXml(fileName, XmlWriteMode.WriteSchema);
                return;
            }
            var table = _data.Tables[index];
            var csv = new StringBuilder();
            csv.AppendLine(string.Join(",", table.Columns.Cast<DataColumn>().Select(c => Quote(c.ColumnName))));
            foreach (DataRow row in table.Rows)
                csv.AppendLine(string.Join(",", row.ItemArray.Select(v => Quote(Convert.ToString(v)))));
            File.WriteAllText(fileName, csv.ToString(), Encoding.UTF8);
        }

        private static string Quote(string value)
        {
            return value.IndexOfAny(new[] {',', '"', '\r', '\n'}) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
