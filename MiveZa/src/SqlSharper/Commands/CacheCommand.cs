/*
 * Caches the database selected in Object Explorer and runs the work inside a FormLoading shown at
 * the bottom-right of the primary screen's working area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MiveZa.SqlSharp.Components;
using MiveZa.VS.Extensions.Common.Commands;
using SqlSharp.Util.Cache;
using SqlSharp.Util;

namespace MiveZa.SqlSharper.Commands
{
    /// <summary>
    /// Cache database information
    /// </summary>
    public class CacheCommand:ICommand
    {
        /// <summary>
        /// Set by Execute and read by Cache, so Cache relies on Execute having run first. Each
        /// Execute overwrites it.
        /// </summary>
        private DbObjectContext _dbNode;

        #region ICommand Members

        public void Execute(object arg = null)
        {
            _dbNode = ObjectExplorerHelper.GetContext();
            if (_dbNode == null)
                return;
            Action action = Cache;
            var loadingForm= new FormLoading(action,string.Format("Caching {0}.{1}", _dbNode.Server, _dbNode.Database));
            loadingForm.StartPosition = FormStartPosition.Manual;
            // For example, a working-area right edge of 1920 and a form width of 300 give x =
            // 1620.
            loadingForm.Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - loadingForm.Width, Screen.PrimaryScreen.WorkingArea.Bottom - loadingForm.Height);
            loadingForm.Show();
        }

        #endregion

        void Cache()
        {
            ObjectCache.Instance.Cache(_dbNode.Server,_dbNode.Database, _dbNode.ConnectionString);
        }
    }
}
