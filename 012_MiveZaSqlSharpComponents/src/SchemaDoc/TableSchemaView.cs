namespace MiveZa.SqlSharp.Components.SchemaDoc
{
    using System.Linq;
    using System.Windows.Forms;
    using Database.Objects;
    using global::SqlSharp.Util;

    /// <summary>
    /// Shows a table's structure: its description, a row for each column, and below them its keys
    /// and indexes as the Table holds them.
    /// </summary>
    public class TableSchemaView : UserControl
    {
        private readonly Label _description = new Label {Dock = DockStyle.Top, AutoSize = false, Height = 24};
        private readonly DataGridView _columns = Grid(DockStyle.Fill);
        private readonly DataGridView _keys = Grid(DockStyle.Bottom);
        private Table _table;

        public TableSchemaView()
        {
            _keys.Height = 120;
            Controls.Add(_columns);
            Controls.Add(_keys);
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
                _keys.DataSource = value == null ? null : value.Indices.Select(i => new
                {
                    Kind = i.IsPrimaryKey ? "Primary key" : i.IsUnique ? "Unique index" : "Index",
                    i.Name,
                    Columns = string.Join(", ", i.Columns.Select(c => c.Name + " " + c.SortDirectionText)),
                    References = ""
                }).Concat(value.ForeignKeys.Select(k => new
                {
                    Kind = "Foreign key",
                    k.Name,
                    Columns = k.ColumnName,
                    References = k.RefTableName + "." + k.RefColumnName
                })).ToList();
            }
        }

        private static DataGridView Grid(DockStyle dock)
        {
            return new DataGridView
            {
                Dock = dock,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
            };
        }
    }
}
