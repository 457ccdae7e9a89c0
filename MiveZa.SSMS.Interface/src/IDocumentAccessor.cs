/*
 * Contract for reading or rewriting the active document's text or selection, and for opening new
 * documents.
 */
namespace MiveZa.SSMS.Interface
{
    public interface IDocumentAccessor
    {
        string GetActiveDocumentSelectionText();
        string GetActiveDocumentText();
        void ReplaceSelection(string text);
        void Overwrite(string text);
        void NewDocument(string text, ScriptType scriptType = ScriptType.SqlScript);
    }
}
