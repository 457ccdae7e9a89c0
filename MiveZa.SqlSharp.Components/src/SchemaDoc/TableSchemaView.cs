/*
 * Setting Table fills the description label and both read-only grids, and setting it to null
 * clears all three. The grids hold lists built at the moment of assignment, so later changes to
 * the Table's columns, indices or keys appear only when Table is set again.
 */
using System.Linq;
using System.Windows.Forms;
using MiveZa.Database.Objects;
using SqlSharp.Util;

namespace MiveZa.SqlSharp.Components.SchemaDoc
{
    /// <summary>
    /// Shows a table's structure: its description, a row for each column, and below them its keys
    /// and indexes as the Table holds them.
    /// </summary>
    public partial class TableSchemaView : UserControl
    {
        private Table _table;

        public TableSchemaView()
        {
            InitializeComponent();
        }

        public DbObjectContext Context { get; set; }

        public Table Table
        {
            get { return _table; }
            set
            {
                _table = value;
                lblDescription.Text = value == null ? "" : value.Name + "  " + value.Description;
                // DataGridView makes one column for each property of the anonymous rows; Type uses
                // ColumnType and falls back to DataType when ColumnType is null.
                gridColumns.DataSource = value == null ? null : value.Columns.Select(c => new
                {
                    c.Name,
                    Type = c.ColumnType ?? c.DataType,
                    c.Nullable,
                    PrimaryKey = c.IsPrimaryKey,
                    Identity = c.AutoIncrement,
                    Default = c.DefaultValue,
                    c.Description
                }).ToList();
                // Indices and foreign keys are projected to anonymous types with the same property
                // names, types and order, which makes them one type, so Concat can merge them; the
                // primary key test comes before the unique test.
                gridKeys.DataSource = value == null ? null : value.Indices.Select(i => new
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
    }
}
