/*
 * Fetches the results grid as a DataSet while a modal loading dialog runs, then opens an export
 * form for it. A status field stops a second run from starting while one is active.
 */
using System;
using System.Data;
using System.Windows.Forms;
using MiveZa.SqlSharp.Components;
using MiveZa.SqlSharp.Components.QueryResultTools;
using MiveZa.VS.Extensions.Common.Commands;
using SqlSharp.Util;

namespace MiveZa.SqlSharper.Commands
{
    public class ExportQueryResultCommand : ICommand
    {
        private DataSet _dsExport;
        private Int32 _exportStatus = 0;

        public void Execute(object arg = null)
        {
            // A status of 1 means an export is in progress, so a re-entrant call returns at once.
            if (_exportStatus==1)
            {
                return;
            }
            _exportStatus = 1;
            // Cleared first so a DataSet left over from an earlier run is never shown.
            _dsExport = null;

            try
            {

                Action exportAction = ExportData;

                FormLoading loadingForm = new FormLoading(exportAction, null);
                loadingForm.ShowDialog();
                _exportStatus = 2;
                // The export form opens only if ExportData assigned a DataSet before the dialog
                // closed.
                if (_dsExport != null)
                {
                    FormExport formExport = new FormExport(_dsExport);
                    formExport.StartPosition = FormStartPosition.CenterParent;
                    formExport.Show();
                }
            }
            finally
            {
                // Reset in finally so an exception does not leave later calls blocked.
                _exportStatus = 0;
            }
        }

        private void ExportData()
        {
            _dsExport = ResultsGridHelper.GetDataSet();
        }
    }
}
