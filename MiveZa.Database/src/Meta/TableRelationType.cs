/*
 * Lists table relationship kinds, each with a Description attribute holding lowercase text, such
 * as "one-to-many".
 */
using System.ComponentModel;

namespace MiveZa.Database.Meta
{
  public enum TableRelationType
  {
      [Description("none")]
      None,

      [Description("one-to-one")]
      One2One,

      [Description("one-to-many")]
      One2Many,

      [Description("many-to-many")]
      Many2Many
  }
}
