using MiveZa.Database.Objects;
using MiveZa.SSMS.AddIn.Common;
using SqlSharp.Util;
using SqlSharp.Util.Cache;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MiveZa.SqlSharp.Components.Commands
{
    /// <summary>
    /// Caches a database's schema once per key its caller hands in (Connect: the node's server and
    /// database). The key list is static, so a key cached by any instance is skipped by all later
    /// ones; without a key (the menu entry) the selected database is cached each time.
    /// </summary>
    public class CacheCommand : VS.Extensions.Common.Commands.ICommand
    {
        private DbObjectContext _dbNode;
        static readonly List<object> CachedNodes = new List<object>();

        private static IObjectCache _cache;
        private object _node;

        public void Execute(object arg = null)
        {
            // A key that was already cached returns before any loading form is shown.
            if (arg != null && CachedNodes.Contains(arg))
            {
                return;
            }

            this._node = arg;

            this._dbNode = SsmsAccessorFactory.ObjectExplorerAccessor.GetSelectedNodeContext();

            if (_dbNode == null)
            {
                return;
            }

            // Caching runs through FormLoading, placed at the bottom right of the primary screen's
            // working area.
            var loadingAction = new Action(Cache);
            var form = new Components.FormLoading(loadingAction, $"Caching {_dbNode.Server}.{_dbNode.Database}");
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new System.Drawing.Point(Screen.PrimaryScreen.WorkingArea.Right - form.Width,
                      Screen.PrimaryScreen.WorkingArea.Bottom - form.Height);
            form.Show();
        }


        private void Cache()
        {
            if (_cache == null)
            {
                _cache = ObjectCache.Instance;
            }

            _cache.Cache(this._dbNode.Server, this._dbNode.Database, this._dbNode.ConnectionString);

            // The node is recorded only after Cache returns, so a node whose caching throws can be
            // cached again.
            CachedNodes.Add(this._node);
        }



    }
}
