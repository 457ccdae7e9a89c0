using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

namespace SqlSharp.Framework
{
    /// <summary>
    /// Gives the menu group and the Object Explorer node that was right-clicked.
    /// </summary>
    public delegate void ObjectContextEventHandler(ObjectContextMenuGroup group, INodeInformation node);
}
