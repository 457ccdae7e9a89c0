/*
 * Holds two constant GUID strings in braced form, each named for a view.
 */
namespace MiveZa.SqlSharper.Controls
{
    public class Guids
    {
        public const string SchemaView = "{D3F4E121-0B35-4D9C-B759-B7A5478BA951}";
        public const string FindObjectView = "{35F56F0D-4D0D-433C-9061-6C51639E3B2D}";
    }
}
