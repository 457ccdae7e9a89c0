/*
 * Names four SQL command kinds: insert, update, select and paging.
 */
namespace MiveZa.Database
{
    public enum SqlCommandType
    {
        Insert,
        Update,
        Select,
        Paging
    }
}
