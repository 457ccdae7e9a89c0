#region

using System;
using System.Reflection;

#endregion

namespace MiveZa.Database.Core.Clause
{
    public class ClauseFactory
    {
        public static IClauseBuilder GetBuilder(DbBase dbBase)
        {
            var typeName = dbBase.GetType().Name;

            // The builder type is found by naming convention: a DbBase subclass named X needs a
            // class MiveZa.Database.X.XClauseBuilder in its own assembly.
            var className = string.Format("MiveZa.Database.{0}.{0}ClauseBuilder", typeName);
            var type = Assembly.GetAssembly(dbBase.GetType()).GetType(className);
            // If no such type exists, GetType returns null and CreateInstance throws; a type that
            // does not implement IClauseBuilder yields null.
            return Activator.CreateInstance(type) as IClauseBuilder;
        }
    }
}
