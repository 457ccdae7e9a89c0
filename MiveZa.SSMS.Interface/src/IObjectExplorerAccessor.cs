using System.Collections.Generic;
using MiveZa.SSMS.AddIn.Common;
using SqlSharp.Util;

namespace MiveZa.SSMS.Interface
{
    public interface IObjectExplorerAccessor
    {
        /// <summary>
        /// The server, database and object of the selected node; null when nothing is selected.
        /// </summary>
        DbObjectContext GetSelectedNodeContext();

        /// <summary>
        /// Called with the node's menu group each time the selection changes.
        /// </summary>
        IList<ObjectContextEventHandler> Actions { get; }

        /// <summary>
        /// Puts the menu on the context menu of the nodes of its group.
        /// </summary>
        void AppendContextMenu(ObjectContextMenu menu);

        void Disconnect();
    }
}
