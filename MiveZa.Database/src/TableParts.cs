/*
 * Selects which table-definition parts to build; TableModifier passes Basic, then Extend.
 */
namespace MiveZa.Database
{
    public enum TableParts
    {
        Basic,
        Extend,
        All
    }
}
