/*
 * Kinds of table constraint: a check rule or a default value.
 */
namespace MiveZa.Database.Objects
{
   public enum ConstraintType
    {
       Check,
       DefaultValue
    }
}
