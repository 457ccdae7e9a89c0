/*
 * Copies the result grids of the active query window into a DataSet by reflecting over non-public
 * types of the SSMS SqlEditors assembly. GetEditor loads that assembly into a shared static field,
 * invokes the script factory's non-public active document view method, and reads the view's
 * results control field. GetGridPages reads the grid results page from that control, and
 * GetDataSet walks its grid containers. Both rely on GetEditor having set the assembly field
 * first, which their call chain ensures. Every cell is read as the text the grid produces for
 * clipboard copying.
 */
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using System.Data;
using System.Reflection;
using System.IO;
using System.Collections;

namespace SqlSharp.Util
{
	public class ResultsGridHelper : MiveZa.SSMS.Interface.IResultsGridAccessor
	{
		/// <summary>
		/// Set by each GetEditor call and read by GetGridPages and GetDataSet afterwards.
		/// </summary>
		static Assembly _assembly;

		private static string SqlEditorsDllPath
		{
			get
			{
				return Path.Combine(Paths.SsmsRoot, @"Extensions\Application\SqlEditors.dll");		
			}
		}

		private static readonly byte[] _sqlEditorsToken = MiveZa.SSMS.AddIn.Common.SharedObjects.PublicToken;

		public static object GetEditor()
		{
			_assembly = LoadFromAssembly(SqlEditorsDllPath, _sqlEditorsToken);

			var type = _assembly.GetType("Microsoft.SqlServer.Management.UI.VSIntegration.Editors.ScriptFactory");
			var method = type.GetMethod(@"GetCurrentlyActiveFrameDocView", BindingFlags.NonPublic | BindingFlags.Instance);

			// Invoked on the current ScriptFactory instance with the selection monitor, false and
			// null as arguments.
			var docView = method.Invoke(ServiceCache.ScriptFactory, new object[] { ServiceCache.VSMonitorSelection, false, null });

			var sqlScriptEditor = _assembly.GetType("Microsoft.SqlServer.Management.UI.VSIntegration.Editors.SqlScriptEditorControl");
			var sqlResultsControlField = sqlScriptEditor.GetField("m_sqlResultsControl", BindingFlags.NonPublic | BindingFlags.Instance);
			// Reads the editor control's private results control field from the current document
			// view.
			return sqlResultsControlField.GetValue(docView);
		}

		public static object GetGridPages()
		{
			var resultsControl = GetEditor();

			var displaySql = _assembly.GetType("Microsoft.SqlServer.Management.UI.VSIntegration.Editors.DisplaySQLResultsControl");
			var gridResultsPage = displaySql.GetField("m_gridResultsPage", BindingFlags.NonPublic | BindingFlags.Instance);

			return gridResultsPage.GetValue(resultsControl);
		}
		
		public static DataSet GetDataSet()
		{
		    var gridResultsPageValue = GetGridPages();

		    var type = _assembly.GetType("Microsoft.SqlServer.Management.QueryExecution.ResultSetAndGridContainerCollection");
		    var gridResultsTabPage = _assembly.GetType("Microsoft.SqlServer.Management.UI.VSIntegration.Editors.GridResultsTabPage");
		    var gridResultsContainer = gridResultsTabPage.GetField("m_gridContainers", BindingFlags.NonPublic | BindingFlags.Instance);

		    // The collection holds one container per result set shown in the grids tab.
		    var collection = (CollectionBase) gridResultsContainer.GetValue(gridResultsPageValue);

		    var resultSetType = _assembly.GetType("Microsoft.SqlServer.Management.QueryExecution.QEResultSet");
		    var containerType = _assembly.GetType("Microsoft.SqlServer.Management.QueryExecution.ResultSetAndGridContainer");
		    var resultsGridType = _assembly.GetType("Microsoft.SqlServer.Management.UI.VSIntegration.Editors.GridResultsGrid");
		    var ds = new DataSet();

		    var enumerator = collection.GetEnumerator();

		    while (enumerator.MoveNext())
		    {
		        var item = enumerator.Current;
		        var resultSet = containerType.GetProperty("QEResultSet").GetValue(item, null);

		        var schemaTableField = resultSetType.GetField("m_schemaTable",
		                                                               BindingFlags.NonPublic | BindingFlags.Instance);
		        var schemaTable = schemaTableField.GetValue(resultSet) as DataTable;
		        var dt = new DataTable();

		        // One column is created per ColumnName row of the result set's schema table.
		        // Columns added by name alone are string-typed.
		        foreach (DataRow row in schemaTable.Rows)
		        {
		            dt.Columns.Add(row["ColumnName"].ToString());
		        }

		        var rowCount = (long) resultSetType.GetProperty("TotalNumberOfRows").GetValue(resultSet, null);
                var grid = containerType.GetProperty("Grid").GetValue(item, null);

                var getCellText = resultsGridType.GetMethod("GetTextBasedColumnStringForClipboardText", BindingFlags.NonPublic | BindingFlags.Instance);

                // The table is named after the grid control's Name.
                dt.TableName = resultsGridType.GetProperty("Name").GetValue(grid, null).ToString();

		        // Rows are read up to TotalNumberOfRows, one reflective call per cell.
		        for (var rowIdx = 0; rowIdx < rowCount; rowIdx++)
		        {
		            var rowValues = new object[dt.Columns.Count];
		            // Grid column indexes start at 1, so grid column colIdx fills slot colIdx - 1.
		            // For example, with 3 columns, grid columns 1 to 3 fill slots 0 to 2.
		            for (var colIdx = 1; colIdx <= dt.Columns.Count; colIdx++)
		            {
		                rowValues[colIdx - 1] = getCellText.Invoke(grid, new object[] {rowIdx, colIdx});
		            }
		            dt.Rows.Add(rowValues);
		        }
		        ds.Tables.Add(dt);
		    }

		    return ds;
		}

	    private static Assembly LoadFromAssembly(string path, byte[] publicKeyToken)
		{
			var aname = new AssemblyName {Name = path};

			aname.SetPublicKeyToken(publicKeyToken);

			return Assembly.LoadFrom(path);
		}

		DataSet MiveZa.SSMS.Interface.IResultsGridAccessor.GetDataSet()
		{
			return GetDataSet();
		}
	}
}
