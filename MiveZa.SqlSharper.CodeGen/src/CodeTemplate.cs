/*
 * Plain property bag describing one code template by id, title, group and file path.
 */
namespace MiveZa.SqlSharper.CodeGen
{
    public class CodeTemplate
    {
        public string Id
        {
            get;set;
        }

        public string Title
        {
            get;set;
        }

        public string Group
        {
            get;set;
        }

        public string FilePath
        {
            get;set;
        }
    }
}
