/*
 * Declares an internal class named PostgreSql that has no members.
 */
namespace MiveZa.Database.Core
{
    internal class PostgreSql
    {
    }
}
