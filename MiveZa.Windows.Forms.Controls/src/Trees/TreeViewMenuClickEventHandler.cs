namespace MiveZa.Windows.Forms.Controls.Trees
{
    /// <summary>
    /// Raised with the Tag of the clicked menu node, which names the form to show.
    /// </summary>
    public delegate void TreeViewMenuClickEventHandler(object sender, string tag);
}
