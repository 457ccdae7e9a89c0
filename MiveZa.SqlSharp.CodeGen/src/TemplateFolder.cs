using System.Collections.Generic;
using System.IO;

namespace MiveZa.SqlSharp.CodeGen
{
    /// <summary>
    /// A configured folder of code templates; each object kind has its group folder in it.
    /// </summary>
    public class TemplateFolder
    {
        /// <summary>
        /// The group folders under a template folder, by the object kind whose templates they hold.
        /// </summary>
        public static readonly Dictionary<string, string> Groups = new Dictionary<string, string>
        {
            {"Database", "Database"},
            {"Table", "Table"},
            {"View", "View"},
            {"Procedure", "Procedure"}
        };

        public string Name { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// The context menu entry the folder's templates are listed under; empty lists them directly.
        /// </summary>
        public string MenuItemText { get; set; }

        /// <summary>
        /// Templates shipped with the add-in, which the template manager does not let the user change.
        /// </summary>
        public bool IsBuiltIn { get; set; }

        public void EnsureMajorGroupFolders()
        {
            foreach (var group in Groups.Values)
            {
                Directory.CreateDirectory(Path.Combine(Location, group));
            }
        }
    }
}
