/*
 * Names the two constraint kinds: check rules and default values.
 */
namespace MiveZa.Database.Meta
{
    public enum ConstraintType
    {
        Check, 
        DefaultValue
    }
}
