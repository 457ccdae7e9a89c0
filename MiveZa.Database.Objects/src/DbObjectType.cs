/*
 * Lists the kinds of schema object; Unkown comes first, so it is the default value.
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
