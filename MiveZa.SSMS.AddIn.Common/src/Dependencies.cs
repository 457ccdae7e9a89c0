using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SqlSharp.Util;

namespace MiveZa.SSMS
{
    /// <summary>
    /// The assemblies beside the add-in, which the host does not find by itself.
    /// </summary>
    public static class Dependencies
    {
        /// <summary>
        /// Loaded one by one as they are enumerated, so a search stops loading at its match.
        /// </summary>
        public static IEnumerable<Assembly> Assemblies
        {
            get
            {
                foreach (var file in Directory.GetFiles(Paths.AddinRoot, "*.dll"))
                {
                    yield return Assembly.LoadFrom(file);
                }
            }
        }
    }
}
