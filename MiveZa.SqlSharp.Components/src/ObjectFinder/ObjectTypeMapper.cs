/*
 * Extension methods turn a ShortObjectTypes code into either a text object-type name or a
 * DbObjectType value, with the same grouping in both: U, V and P each map to their own category,
 * while TF and FN both fall into the function category.
 */
using System;
using MiveZa.Database.Objects;

namespace MiveZa.SqlSharp.Components.ObjectFinder
{
    public static class ObjectTypeMapper
    {
        public static string ToSqlObjectType(this ShortObjectTypes shortObjectTypes)
        {
            switch (shortObjectTypes)
            {
                case ShortObjectTypes.U:
                    return "Table";
                case ShortObjectTypes.V:
                    return "View";
                case ShortObjectTypes.P:
                    return "StoredProcedure";
                case ShortObjectTypes.TF:
                case ShortObjectTypes.FN:
                    return "UserDefinedFunction";
            }

            // Any enum value not listed above falls through the switch and throws
            // NotSupportedException, so callers must screen those codes out first.
            throw new NotSupportedException();
        }

        public static DbObjectType ToDbObjectType(this ShortObjectTypes shortObjectTypes)
        {
            switch (shortObjectTypes)
            {
                case ShortObjectTypes.U:
                    return DbObjectType.Table;
                case ShortObjectTypes.V:
                    return DbObjectType.View;
                case ShortObjectTypes.P:
                    return DbObjectType.Procedure;
                case ShortObjectTypes.TF:
                case ShortObjectTypes.FN:
                    return DbObjectType.Function;
            }

            throw new NotSupportedException();
        }
    }
}
