using EnvDTE;
using EnvDTE80;

namespace MiveZa.VS.Extensions.Common
{
    /// <summary>
    /// The host application the add-in is loaded into; Connect sets Instance up when the host
    /// connects the add-in.
    /// </summary>
    public class Host
    {
        public static Host Instance { get; set; }

        public DTE2 DTE { get; set; }

        public AddIn AddIn { get; set; }

        /// <summary>
        /// The folder the host program runs from.
        /// </summary>
        public string Location { get; set; }
    }
}
