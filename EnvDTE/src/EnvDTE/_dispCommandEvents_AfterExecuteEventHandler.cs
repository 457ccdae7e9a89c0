/*
 * Handler signature for an AfterExecute event: a command Guid string, an ID and two custom values.
 */
namespace EnvDTE {
    public delegate void _dispCommandEvents_AfterExecuteEventHandler(string Guid, int ID, object CustomIn, object CustomOut);
}
