/*
 * Sorts an Object Explorer node into a context-menu group by testing its Context string against a
 * series of patterns in a fixed order: tables, views and procedures, then their folders, then the
 * database. The first pattern that matches decides. A node matching none is Other.
 */
using SqlSharp.Util;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

namespace SqlSharp.Framework
{
    public static class ObjectContextMenuGroupHelper
    {
        public static ObjectContextMenuGroup JudgeMenuGroup(INodeInformation node)
        {
            // Other stays the result when no pattern matches the context.
            var type = ObjectContextMenuGroup.Other;
            // If a context matches more than one pattern, the check that comes first here decides
            // the group.
            if (ObjectNodeContextRegex.TableRegex.IsMatch(node.Context))
            {
                type = ObjectContextMenuGroup.Table;
            }
            else if (ObjectNodeContextRegex.ViewRegex.IsMatch(node.Context))
            {
                type = ObjectContextMenuGroup.View;
            }
            else if (ObjectNodeContextRegex.SpRegex.IsMatch(node.Context))
            {
                type = ObjectContextMenuGroup.Procedure;
            }
            else if (ObjectNodeContextRegex.TableFolderRegex.IsMatch(node.Context))
            {
                type = ObjectContextMenuGroup.TableFolder;
            }
            else if (ObjectNodeContextRegex.ViewFolderRegex.IsMatch(node.Context))
            {
                type = ObjectContextMenuGroup.ViewFolder;
            }
            else if (ObjectNodeContextRegex.SpFolderRegex.IsMatch(node.Context))
            {
                type = ObjectContextMenuGroup.ProcedureFolder;
            }
            else if (ObjectNodeContextRegex.DbRegex.IsMatch(node.Context))
            {
                type = ObjectContextMenuGroup.Database;
            }
            return type;
        }
    }
}
