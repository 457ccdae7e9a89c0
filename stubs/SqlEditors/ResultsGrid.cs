// SSMS stand-in: the results pane of a query window (its result sets and their grids), with the
// private members under the names that SqlSharp.Util's ResultsGridHelper reads by reflection.
using System.Collections;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.QueryExecution;

namespace Microsoft.SqlServer.Management.QueryExecution
{
    using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;

    /// <summary>
    /// One result set of a run: its schema table (one row per column, "ColumnName" among them)
    /// and its rows.
    /// </summary>
    public class QEResultSet
    {
        private readonly DataTable m_schemaTable;

        public QEResultSet(DataTable data)
        {
            Data = data;
            m_schemaTable = data.CreateDataReader().GetSchemaTable();
        }

        public DataTable Data { get; }

        public long TotalNumberOfRows => Data.Rows.Count;
    }

    public class ResultSetAndGridContainer
    {
        public ResultSetAndGridContainer(QEResultSet resultSet, GridResultsGrid grid)
        {
            QEResultSet = resultSet;
            Grid = grid;
        }

        public QEResultSet QEResultSet { get; }

        public GridResultsGrid Grid { get; }
    }

    public class ResultSetAndGridContainerCollection : CollectionBase
    {
        public void Add(ResultSetAndGridContainer container)
        {
            List.Add(container);
        }
    }
}

namespace Microsoft.SqlServer.Management.UI.VSIntegration.Editors
{
    /// <summary>
    /// The grid of one result set; as in SSMS, its column 0 is the row number.
    /// </summary>
    public class GridResultsGrid : DataGridView
    {
        private readonly DataTable _data;

        public GridResultsGrid(DataTable data)
        {
            _data = data;
            DataSource = data;
            ReadOnly = true;
            AllowUserToAddRows = false;
        }

        /// <summary>
        /// The text of the cell as SSMS's grid shows and copies it, whatever the machine's culture:
        /// NULL, 2026-12-01 00:00:00.000, 1 or 0 for a bit, 0x0A1B for binary, 12.50.
        /// </summary>
        private string GetTextBasedColumnStringForClipboardText(int rowIndex, int columnIndex)
        {
            switch (_data.Rows[rowIndex][columnIndex - 1])
            {
                case System.DBNull _: return "NULL";
                case System.DateTime date: return date.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                case bool bit: return bit ? "1" : "0";
                case byte[] bytes: return "0x" + System.BitConverter.ToString(bytes).Replace("-", "");
                case var value: return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// The Results tab: a grid for each result set of the last run.
    /// </summary>
    public class GridResultsTabPage : TabPage
    {
        private readonly FlowLayoutPanel _grids = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
        private readonly ResultSetAndGridContainerCollection m_gridContainers = new ResultSetAndGridContainerCollection();

        public GridResultsTabPage() : base("Results")
        {
            Controls.Add(_grids);
        }

        public void Clear()
        {
            _grids.Controls.Clear();
            m_gridContainers.Clear();
        }

        /// <summary>
        /// Shows the result set in a grid named "Results" and its number.
        /// </summary>
        public void Add(DataTable data)
        {
            var grid = new GridResultsGrid(data) { Name = "Results" + (m_gridContainers.Count + 1), Width = _grids.ClientSize.Width - 25, Height = 150 };
            _grids.Controls.Add(grid);
            m_gridContainers.Add(new ResultSetAndGridContainer(new QEResultSet(data), grid));
        }
    }

    /// <summary>
    /// The pane below a query window's text: the Results tab and the Messages tab.
    /// </summary>
    public class DisplaySQLResultsControl : TabControl
    {
        private readonly GridResultsTabPage m_gridResultsPage = new GridResultsTabPage();

        public DisplaySQLResultsControl()
        {
            Dock = DockStyle.Fill;
            TabPages.Add(m_gridResultsPage);
            TabPages.Add("Messages");
            TabPages[1].Controls.Add(Messages);
        }

        public TextBox Messages { get; } = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };

        public void Clear()
        {
            m_gridResultsPage.Clear();
            Messages.Clear();
        }

        public void Add(DataTable data)
        {
            m_gridResultsPage.Add(data);
        }
    }
}
