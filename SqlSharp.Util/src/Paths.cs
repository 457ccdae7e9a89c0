using System.IO;
using MiveZa.SSMS.AddIn.Common;

namespace SqlSharp.Util
{
    public static class Paths
    {
        /// <summary>
        /// The folder of the add-in's assemblies and the files shipped beside them.
        /// </summary>
        public static string AddinRoot
        {
            get { return Path.GetDirectoryName(typeof(Paths).Assembly.Location); }
        }

        /// <summary>
        /// The folder the host program runs from.
        /// </summary>
        public static string SsmsRoot
        {
            get { return SharedObjects.SsmsRoot; }
        }
    }
}
