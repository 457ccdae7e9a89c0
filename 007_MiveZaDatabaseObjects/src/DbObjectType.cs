/*
 * Labels a database object as table, view, procedure, function, or the first catch-all member.
 */
namespace MiveZa.Database.Objects
{
    public enum DbObjectType
    {
        Unkown,
        Table,
        View,
        Procedure,
        Function
    }
}
