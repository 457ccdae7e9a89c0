/*
 * Reads the current results grid into a DataSet behind a modal loading form, then shows FormExport
 * for it. Counter hands out increasing sheet numbers, starting at 1.
 */
using SqlSharp.Util;
using System.Windows.Forms;
using System.Data;
using VsShell = MiveZa.VS.Extensions.Common.Commands;

namespace MiveZa.SqlSharp.Components.QueryResultTools
{
    public class ExportQueryResultCommand: VsShell.ICommand
    {
        DataSet dsExport = null;

        int exportStatus = 0;  //0=ready,1=running 2=done


        public void Execute(object arg = null)
        {
            // exportStatus blocks re-entry while a run is in progress. The finally block resets it
            // to ready, so the done state never lasts past Execute.
            if (exportStatus == 1)
            {
                return;
            }

            exportStatus = 1;

            dsExport = null;


            try
            {
                var exportAction = new System.Action(ExportData);
                var form = new FormLoading(exportAction, null);
                form.ShowDialog();

               
                exportStatus = 2;
                // When the grid yields no DataSet, no export form opens.
                if (dsExport != null)
                {
                    var exportForm = new FormExport(dsExport) { StartPosition = FormStartPosition.CenterParent };
                    exportForm.Show();
                }
            }
            finally
            {
                exportStatus = 0;
            }
           
        }

        private void ExportData()
        {
            dsExport = SsmsAccessorFactory.ResultsGridAccessor.GetDataSet();
        }
    }

    public static class Counter
    {
        static int _sheetCounter;
        public static int SheetCounter
        {
            get
            {
                // The pre-increment means the first read returns 1 and the second 2; each read
                // advances the count.
                return ++_sheetCounter;
            }
        }
    }
}
