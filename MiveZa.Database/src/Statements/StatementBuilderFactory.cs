using System;
using System.Reflection;

namespace MiveZa.Database.Statements
{
    public class StatementBuilderFactory
    {
        /// <summary>
        /// Finds "MiveZa.Database.&lt;X&gt;.&lt;X&gt;StatementBuilder" by reflection in the server
        /// type's own assembly, X being the server class name; it needs a public parameterless
        /// constructor, and if no such type exists CreateInstance throws rather than returning
        /// null.
        /// </summary>
        public static IStatementBuilder GetBuilder(DbBase dbBase)
        {
            var typeName = dbBase.GetType().Name;
            var className = $"MiveZa.Database.{typeName}.{typeName}StatementBuilder";
            return Activator.CreateInstance(Assembly.GetAssembly(dbBase.GetType()).GetType(className)) as IStatementBuilder;
        }
    }
}
