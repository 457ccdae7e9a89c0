namespace MiveZa.SqlSharp.CodeGen
{
    /// <summary>
    /// Describes a single template and the XSLT file that produces it.
    /// </summary>
    public class CodeTemplate
    {
        //id
        public string Id { get; set; }

        //title display in GUI
        public string Title { get; set; }

        //group name.
        public string Group { get; set; }

        //xslt transform file
        public string FilePath { get; set; }
    }
}
