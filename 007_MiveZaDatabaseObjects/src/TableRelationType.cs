/*
 * Kinds of table relation, each tagged with readable Description text such as one-to-many.
 */
using System.ComponentModel;

namespace MiveZa.Database.Objects
{
    /// <summary>
    /// Table relation.
    /// </summary>
    public enum TableRelationType
    {
        [Description("none")]
        None = 0,
        [Description("one-to-one")]
        One2One = 1,
        [Description("one-to-many")]
        One2Many = 2,
        [Description("many-to-many")]
        Many2Many = 3
    }
}
