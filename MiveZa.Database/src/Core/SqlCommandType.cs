/*
 * Lists the kinds of SQL statement, including paged selects.
 */
namespace MiveZa.Database.Core
{
    public enum SqlCommandType
    {
        Insert,
        Update,
        Select,
        Paging
    }

    
}
