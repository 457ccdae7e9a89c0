/*
 * Declares four groups, Database, Table, View and Procedure, valued 0 to 3 in order.
 */
namespace MiveZa.SSMS.Demo
{
    public enum ObjectGroup
    {
        Database,
        Table,
        View,
        Procedure
    }
}
