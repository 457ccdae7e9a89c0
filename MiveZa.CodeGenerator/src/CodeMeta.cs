using System;
using System.Collections.Generic;

namespace MiveZa.CodeGenerator
{
    /// <summary>
    /// What a template is applied to: the object's metadata and the options the template reads.
    /// </summary>
    [Serializable]
    public class CodeMeta<T>
    {
        public CodeMeta()
        {
        }

        public CodeMeta(T meta)
        {
            Meta = meta;
        }

        public T Meta { get; set; }

        public List<OutputOption> Options { get; set; }
    }
}
