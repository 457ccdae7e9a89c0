using MiveZa.SSMS.AddIn.Common;

namespace MiveZa.SSMS.Interface
{
    /// <summary>
    /// Gives the menu group and the Object Explorer node that was selected.
    /// </summary>
    public delegate void ObjectContextEventHandler(ObjectContextMenuGroup group, object node);
}
