// SSMS stand-in: the Template Browser of SSMS's studio assembly. SqlSharp.Util's TemplateBrowserHelper reads
// its selected folder by reflection (templateTreeView, SelectedFolder, Folder.FullPath).
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.SqlServer.Management.TemplateBrowser
{
    /// <summary>
    /// The Template Browser tool window: the folders and template files under a root folder.
    /// </summary>
    public class TemplateBrowserToolWindow : UserControl
    {
        private readonly TemplateTreeView templateTreeView;

        public TemplateBrowserToolWindow(string root)
        {
            templateTreeView = new TemplateTreeView(root) { Dock = DockStyle.Fill };
            Controls.Add(templateTreeView);
        }
    }

    /// <summary>
    /// A node per folder (its Tag a Folder) and per template file (its Tag the file's path).
    /// </summary>
    public class TemplateTreeView : TreeView
    {
        public TemplateTreeView(string root)
        {
            var node = new TreeNode("SQL Server Templates") { Tag = new Folder(root) };
            if (Directory.Exists(root))
            {
                Fill(node, root);
            }
            Nodes.Add(node);
            node.Expand();
        }

        /// <summary>
        /// The selected folder, or the folder of the selected template; null when nothing is selected.
        /// </summary>
        internal Folder SelectedFolder => SelectedNode?.Tag as Folder ?? SelectedNode?.Parent?.Tag as Folder;

        private static void Fill(TreeNode node, string folder)
        {
            foreach (var sub in Directory.GetDirectories(folder).OrderBy(d => d))
            {
                var child = new TreeNode(Path.GetFileName(sub)) { Tag = new Folder(sub) };
                Fill(child, sub);
                node.Nodes.Add(child);
            }
            foreach (var file in Directory.GetFiles(folder, "*.sql").OrderBy(f => f))
            {
                node.Nodes.Add(new TreeNode(Path.GetFileNameWithoutExtension(file)) { Tag = file });
            }
        }
    }

    public class Folder
    {
        public Folder(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
