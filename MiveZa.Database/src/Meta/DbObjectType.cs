/*
 * Classifies database objects; Unknown is zero, so default(DbObjectType) means unknown.
 */
namespace MiveZa.Database.Meta
{
    public enum DbObjectType
    {
        Unknown=0,
        Table,
        View,
        Procedure,
        Function
    }
}
