/*
 * Declares three groups, Table, View and Procedure, valued 0 to 2 in order.
 */
namespace MiveZa.SSMS.Demo
{
    public enum CodeGenerationGroup
    {
        Table,
        View,
        Procedure
    }
}
