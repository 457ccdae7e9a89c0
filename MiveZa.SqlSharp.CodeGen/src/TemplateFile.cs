/*
 * Plain data that pairs a template file's location with its TemplateFolder.
 */
namespace MiveZa.SqlSharp.CodeGen
{
    public class TemplateFile
    {
        public string Location { get; set; }

        public TemplateFolder Folder { get; set; }
    }
}
