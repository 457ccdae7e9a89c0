/*
 * Pairs a server class's runtime type with its version string, as returned by GetDbVersion.
 */
using System;

namespace MiveZa.Database.Core
{
    public struct DbVersion
    {
        public Type DbType { get; set; }
        public string Version { get; set; }
    }
}
