namespace MiveZa.SqlSharp.Components.SchemaDoc
{
    using System.Linq;
    using System.Windows.Forms;
    using Database.Objects;
    using global::SqlSharp.Util;

    /// <summary>
    /// Shows a table's structure: its description, and a row for each column.
    /// </summary>
    public class TableSchemaView : UserControl
    {
        private readonly Label _description = new Label {Dock = DockStyle.Top, AutoSize = false, Height = 24};
        private readonly DataGridView _columns = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
        };
        private Table _table;

        public TableSchemaView()
        {
            Controls.Add(_columns);
            Controls.Add(_description);
        }

        public DbObjectContext Context { get; set; }

        public Table Table
        {
            get { return _table; }
            set
            {
                _table = value;
                _description.Text = value == null ? "" : value.Name + "  " + value.Description;
                _columns.DataSource = value == null ? null : value.Columns.Select(c => new
                {
                    c.Name,
                    Type = c.ColumnType ?? c.DataType,
                    c.Nullable,
                    PrimaryKey = c.IsPrimaryKey,
                    Identity = c.AutoIncrement,
                    Default = c.DefaultValue,
                    c.Description
                }).ToList();
            }
        }
    }
}
