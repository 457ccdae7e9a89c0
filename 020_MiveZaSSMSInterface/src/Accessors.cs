using System.Collections.Generic;
using System.Data;
using MiveZa.SSMS.AddIn.Common;
using SqlSharp.Util;

namespace MiveZa.SSMS.Interface
{
    /// <summary>
    /// SqlScript opens a query window on the current connection, SqlPlain one without a connection.
    /// </summary>
    public enum ScriptType
    {
        SqlScript,
        SqlPlain
    }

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

    public interface IDocumentAccessor
    {
        string GetActiveDocumentSelectionText();
        string GetActiveDocumentText();
        void ReplaceSelection(string text);
        void Overwrite(string text);
        void NewDocument(string text, ScriptType scriptType = ScriptType.SqlScript);
    }

    public interface IConnectionHelper
    {
        string GetConnString();
    }

    public interface IResultsGridAccessor
    {
        DataSet GetDataSet();
    }

    public interface ITemplateBrowserAccessor
    {
        string GetSelectedFolderPath();
    }
}
