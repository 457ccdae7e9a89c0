/*
 * Saves the active editor's query under the current connection string in the shared history, then
 * refreshes the history window for that connection.
 */
using SqlSharp.Util;

namespace MiveZa.SqlSharp.Components.QueryHistory
{
    public class EntryPoint
    {
        public static void Add()
        {
            var documentAccessor = SsmsAccessorFactory.DocumentAccessor;
            var connectionHelper = SsmsAccessorFactory.ConnectionHelper;
            // Falls back to the whole document when nothing is selected.
            var query = documentAccessor.GetActiveDocumentSelectionText();
            if (string.IsNullOrEmpty(query))
                query = documentAccessor.GetActiveDocumentText();
            var server = connectionHelper.GetConnString();
            QueryHistoryDictionary.Instance.Add(new QueryItem { Server = server, QueryText = query });
            QueryHistoryCommand.RefreshQueryHistoryWindow(server);
        }
    }
}
